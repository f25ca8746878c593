// Stand-in for the Elsa workflow engine, which is not served here: the store interfaces and query specifications (Stores.cs keeps them in memory).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Elsa.Models;
using Elsa.Persistence.Specifications;

namespace Elsa.Persistence
{
    public interface IWorkflowDefinitionStore
    {
        /// <summary>The first definition matching the specification, or null.</summary>
        Task<WorkflowDefinition> FindAsync(ISpecification<WorkflowDefinition> specification, CancellationToken cancellationToken = default);

        Task<IEnumerable<WorkflowDefinition>> FindManyAsync(ISpecification<WorkflowDefinition> specification, OrderBy<WorkflowDefinition> orderBy = null, Paging paging = null, CancellationToken cancellationToken = default);

        Task<int> CountAsync(ISpecification<WorkflowDefinition> specification, CancellationToken cancellationToken = default);

        /// <summary>The version of the definition that the options ask for, or null.</summary>
        Task<WorkflowDefinition> FindByDefinitionIdAsync(string definitionId, VersionOptions versionOptions, CancellationToken cancellationToken = default);

        /// <summary>Adds the definition, or replaces the one with its Id.</summary>
        Task SaveAsync(WorkflowDefinition entity, CancellationToken cancellationToken = default);
    }

    public interface IWorkflowInstanceStore
    {
        /// <summary>The instance, or null.</summary>
        Task<WorkflowInstance> FindByIdAsync(string id, CancellationToken cancellationToken = default);

        /// <summary>Adds the instance, or replaces the one with its Id.</summary>
        Task SaveAsync(WorkflowInstance entity, CancellationToken cancellationToken = default);
    }

    public interface IWorkflowExecutionLogStore
    {
        Task<IEnumerable<WorkflowExecutionLogRecord>> FindManyAsync(ISpecification<WorkflowExecutionLogRecord> specification, OrderBy<WorkflowExecutionLogRecord> orderBy = null, Paging paging = null, CancellationToken cancellationToken = default);

        Task SaveAsync(WorkflowExecutionLogRecord entity, CancellationToken cancellationToken = default);
    }
}

namespace Elsa.Persistence.Specifications
{
    /// <summary>A condition on stored items.</summary>
    public interface ISpecification<T>
    {
        Expression<Func<T, bool>> ToExpression();
    }

    public abstract class Specification<T> : ISpecification<T>
    {
        public abstract Expression<Func<T, bool>> ToExpression();
    }

    public enum SortDirection
    {
        Ascending,
        Descending
    }

    /// <summary>Sort order of a query: the key and the direction.</summary>
    public class OrderBy<T>
    {
        public OrderBy(Expression<Func<T, object>> orderByExpression, SortDirection sortDirection = SortDirection.Ascending)
        {
            OrderByExpression = orderByExpression;
            SortDirection = sortDirection;
        }

        public Expression<Func<T, object>> OrderByExpression { get; }

        public SortDirection SortDirection { get; }
    }

    public static class OrderBySpecification
    {
        public static OrderBy<T> OrderBy<T>(Expression<Func<T, object>> orderByExpression) => new OrderBy<T>(orderByExpression, SortDirection.Ascending);
    }

    /// <summary>A page of a query: how many to skip and how many to take.</summary>
    public class Paging
    {
        public Paging(int skip, int take)
        {
            Skip = skip;
            Take = take;
        }

        public int Skip { get; }

        public int Take { get; }

        /// <summary>Page numbers start at 0.</summary>
        public static Paging Page(int page, int pageSize) => new Paging(page * pageSize, pageSize);
    }
}

namespace Elsa.Persistence.Specifications.WorkflowDefinitions
{
    /// <summary>The versions of one definition, optionally narrowed to the version the options ask for.</summary>
    public class WorkflowDefinitionIdSpecification : Specification<WorkflowDefinition>
    {
        public WorkflowDefinitionIdSpecification(string id, VersionOptions versionOptions = null)
        {
            Id = id;
            VersionOptions = versionOptions;
        }

        public string Id { get; set; }

        public VersionOptions VersionOptions { get; set; }

        public override Expression<Func<WorkflowDefinition, bool>> ToExpression()
        {
            var id = Id;
            var versionOptions = VersionOptions;
            if (versionOptions == null)
                return x => x.DefinitionId == id;
            return x => x.DefinitionId == id && versionOptions.Matches(x);
        }

        public WorkflowDefinitionIdSpecification WithVersionOptions(VersionOptions versionOptions)
        {
            VersionOptions = versionOptions;
            return this;
        }
    }
}

namespace Elsa.Persistence.Specifications.WorkflowExecutionLogRecords
{
    /// <summary>The log records of one instance.</summary>
    public class WorkflowInstanceIdSpecification : Specification<WorkflowExecutionLogRecord>
    {
        public WorkflowInstanceIdSpecification(string workflowInstanceId)
        {
            WorkflowInstanceId = workflowInstanceId;
        }

        public string WorkflowInstanceId { get; }

        public override Expression<Func<WorkflowExecutionLogRecord, bool>> ToExpression()
        {
            var id = WorkflowInstanceId;
            return x => x.WorkflowInstanceId == id;
        }
    }
}

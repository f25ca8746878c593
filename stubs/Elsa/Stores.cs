// Stand-in for the Elsa workflow engine, which is not served here: the stores of definitions, instances and execution logs, kept in memory whatever persistence the options name (068's WorkFlowDbConn).
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Elsa.Models;
using Elsa.Persistence.Specifications;
using Elsa.Persistence.Specifications.WorkflowDefinitions;

namespace Elsa.Persistence
{
    /// <summary>Entities kept in a list, found by specification, in the order they were first saved.</summary>
    public abstract class MemoryStore<T> where T : Entity
    {
        private readonly List<T> _items = new List<T>();

        /// <summary>
        /// The cancellation token is ignored. The entity object itself is kept, not a copy, so
        /// later changes to it show in the store at once, unlike a database store.
        /// </summary>
        public Task SaveAsync(T entity, CancellationToken cancellationToken = default)
        {
            lock (_items)
            {
                var index = _items.FindIndex(i => i.Id == entity.Id);
                if (index < 0) _items.Add(entity);
                else _items[index] = entity;
            }
            return Task.CompletedTask;
        }

        public Task<IEnumerable<T>> FindManyAsync(ISpecification<T> specification, OrderBy<T> orderBy = null, Paging paging = null, CancellationToken cancellationToken = default)
        {
            IEnumerable<T> found;
            // The specification is compiled and run over the list rather than translated into a
            // database query; paging is applied after any ordering.
            lock (_items) found = _items.Where(specification.ToExpression().Compile()).ToList();
            if (orderBy != null)
            {
                var key = orderBy.OrderByExpression.Compile();
                found = orderBy.SortDirection == SortDirection.Ascending ? found.OrderBy(key) : found.OrderByDescending(key);
            }
            if (paging != null) found = found.Skip(paging.Skip).Take(paging.Take);
            return Task.FromResult<IEnumerable<T>>(found.ToList());
        }

        public Task<T> FindByIdAsync(string id, CancellationToken cancellationToken = default)
        {
            lock (_items) return Task.FromResult(_items.FirstOrDefault(i => i.Id == id));
        }

        /// <summary>
        /// With no order given, this returns the first match in first-save order.
        /// </summary>
        public async Task<T> FindAsync(ISpecification<T> specification, CancellationToken cancellationToken = default)
            => (await FindManyAsync(specification, cancellationToken: cancellationToken)).FirstOrDefault();

        public async Task<int> CountAsync(ISpecification<T> specification, CancellationToken cancellationToken = default)
            => (await FindManyAsync(specification, cancellationToken: cancellationToken)).Count();
    }

    public class MemoryWorkflowDefinitionStore : MemoryStore<WorkflowDefinition>, IWorkflowDefinitionStore
    {
        public Task<WorkflowDefinition> FindByDefinitionIdAsync(string definitionId, VersionOptions versionOptions, CancellationToken cancellationToken = default)
            => FindAsync(new WorkflowDefinitionIdSpecification(definitionId, versionOptions), cancellationToken);
    }

    public class MemoryWorkflowInstanceStore : MemoryStore<WorkflowInstance>, IWorkflowInstanceStore
    {
    }

    public class MemoryWorkflowExecutionLogStore : MemoryStore<WorkflowExecutionLogRecord>, IWorkflowExecutionLogStore
    {
    }
}

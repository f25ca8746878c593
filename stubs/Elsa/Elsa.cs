// Stand-in for the Elsa workflow engine, which is not served here: options builder, outcome names and small helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.AspNetCore.Builder;

namespace Elsa
{
    /// <summary>Names of activity outcomes.</summary>
    public static class OutcomeNames
    {
        public const string Done = "Done";
    }

    /// <summary>Collects the workflow set-up: the activity types and the chosen persistence.</summary>
    public class ElsaOptionsBuilder
    {
        private readonly List<Type> _activityTypes = new List<Type>();

        /// <summary>The registered activity types, each once, in the order added.</summary>
        public IReadOnlyList<Type> ActivityTypes => _activityTypes;

        /// <summary>The persistence options set by a Use...Persistence call.</summary>
        public object PersistenceOptions { get; set; }

        public ElsaOptionsBuilder AddActivity(Type activityType)
        {
            if (activityType == null) throw new ArgumentNullException(nameof(activityType));
            if (!_activityTypes.Contains(activityType))
                _activityTypes.Add(activityType);
            return this;
        }
    }

    public static class AssemblyExtensions
    {
        /// <summary>The concrete classes of the assembly that implement T.</summary>
        public static IEnumerable<Type> GetAllWithInterface<T>(this Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            return types.Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(T).IsAssignableFrom(t));
        }
    }

    public static class DictionaryExtensions
    {
        public static bool HasKey<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) => dictionary != null && dictionary.ContainsKey(key);
    }

    public static class ApplicationBuilderExtensions
    {
        /// <summary>
        /// Adds the workflow engine's middleware: its web API, which the designer calls. That API is
        /// not here, so nothing is added and the pipeline is returned as it was.
        /// </summary>
        public static IApplicationBuilder UseElsaFeatures(this IApplicationBuilder app) => app;
    }
}

namespace Elsa.Events
{
    using Elsa.Models;
    using Elsa.Services.Models;
    using MediatR;

    /// <summary>Raised (through MediatR) when a definition version is published.</summary>
    public class WorkflowDefinitionPublished : INotification
    {
        public WorkflowDefinitionPublished(WorkflowDefinition workflowDefinition)
        {
            WorkflowDefinition = workflowDefinition;
        }

        public WorkflowDefinition WorkflowDefinition { get; }
    }

    /// <summary>Raised (through MediatR) when an instance has finished.</summary>
    public class WorkflowCompleted : INotification
    {
        public WorkflowCompleted(WorkflowExecutionContext workflowExecutionContext)
        {
            WorkflowExecutionContext = workflowExecutionContext;
        }

        public WorkflowExecutionContext WorkflowExecutionContext { get; }
    }
}

namespace Elsa.Builders
{
    using System.Linq.Expressions;
    using Elsa.Services;
    using Elsa.Services.Models;

    /// <summary>Sets the properties of an activity when a workflow is built in code.</summary>
    public interface ISetupActivity<T> where T : IActivity
    {
        ISetupActivity<T> Set<TProperty>(Expression<Func<T, TProperty>> propertyAccessor, Func<ActivityExecutionContext, TProperty> valueFactory);

        ISetupActivity<T> Set<TProperty>(Expression<Func<T, TProperty>> propertyAccessor, Func<TProperty> valueFactory);

        ISetupActivity<T> Set<TProperty>(Expression<Func<T, TProperty>> propertyAccessor, TProperty value);
    }
}

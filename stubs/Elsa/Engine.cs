// Stand-in for the Elsa workflow engine, which is not served here: a plain engine that runs the parts' own activities.
// The registry turns stored definitions into blueprints, the publisher drafts and publishes them, the launchpad starts
// an instance for a definition and runs its activities along the connections by the outcomes they return, keeps it
// waiting at the activities that suspend, resumes one with its input and raises the events (through MediatR) that
// 068's listeners handle. Designed property values are taken as literal text; expressions and scripts, timers, the
// built-in control-flow activities' own behaviour and the engine's web API (the designer) are not here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CYVIVO.Services;
using Elsa.ActivityResults;
using Elsa.Attributes;
using Elsa.Events;
using Elsa.Metadata;
using Elsa.Models;
using Elsa.Persistence;
using Elsa.Persistence.Specifications.WorkflowDefinitions;
using Elsa.Services;
using Elsa.Services.Models;
using MediatR;
using Newtonsoft.Json;

namespace Elsa
{
    public static class ServiceContainerExtensions
    {
        /// <summary>
        /// Registers the engine in the application's service container, one of each service: the options (the
        /// activities they name), the stores, registry, publisher and launchpad, MediatR, and the modules' handlers
        /// of the engine's events.
        /// </summary>
        public static ServiceContainer AddElsa(this ServiceContainer services, Action<ElsaOptionsBuilder> configure)
        {
            var options = new ElsaOptionsBuilder();
            configure?.Invoke(options);
            services.Register(options);
            services.Register<IWorkflowDefinitionStore, MemoryWorkflowDefinitionStore>(ServiceLifeStyle.Singleton);
            services.Register<IWorkflowInstanceStore, MemoryWorkflowInstanceStore>(ServiceLifeStyle.Singleton);
            services.Register<IWorkflowExecutionLogStore, MemoryWorkflowExecutionLogStore>(ServiceLifeStyle.Singleton);
            services.Register<IActivityTypeService, ActivityTypeService>(ServiceLifeStyle.Singleton);
            services.Register<IWorkflowRegistry, WorkflowRegistry>(ServiceLifeStyle.Singleton);
            services.Register<IWorkflowPublisher, WorkflowPublisher>(ServiceLifeStyle.Singleton);
            services.Register<IWorkflowLaunchpad, WorkflowLaunchpad>(ServiceLifeStyle.Singleton);
            services.Register<IMediator, Mediator>(ServiceLifeStyle.Singleton);
            var assemblies = CYVIVO.AppRuntime.GetAllModules().Select(m => m.Assembly).ToList();
            AddNotificationHandlers<WorkflowDefinitionPublished>(services, assemblies);
            AddNotificationHandlers<WorkflowCompleted>(services, assemblies);
            return services;
        }

        /// <summary>MediatR asks the container for all the handlers of a notification at once.</summary>
        private static void AddNotificationHandlers<T>(ServiceContainer services, IEnumerable<Assembly> assemblies) where T : INotification
        {
            IEnumerable<INotificationHandler<T>> handlers = assemblies.SelectMany(a => a.GetAllWithInterface<INotificationHandler<T>>())
                .Select(t => (INotificationHandler<T>)services.Resolve(t)).ToArray();
            services.Register(handlers);
        }
    }
}

namespace Elsa.Services
{
    /// <summary>The registered activity types, by type name (the activity attribute's Type, else the class name).</summary>
    public class ActivityTypeService : IActivityTypeService
    {
        private readonly ElsaOptionsBuilder _options;

        public ActivityTypeService(ElsaOptionsBuilder options)
        {
            _options = options;
        }

        public Task<ActivityType> GetActivityTypeAsync(string type, CancellationToken cancellationToken = default)
        {
            var found = _options.ActivityTypes.FirstOrDefault(t => (t.GetCustomAttribute<ActivityAttribute>()?.Type ?? t.Name) == type);
            return Task.FromResult(found == null ? null : new ActivityType { TypeName = type, Type = found });
        }
    }

    /// <summary>Turns the stored version of a definition into the blueprint that runs.</summary>
    public class WorkflowRegistry : IWorkflowRegistry
    {
        private readonly IWorkflowDefinitionStore _definitions;

        public WorkflowRegistry(IWorkflowDefinitionStore definitions)
        {
            _definitions = definitions;
        }

        public async Task<IWorkflowBlueprint> GetAsync(string definitionId, string tenantId, VersionOptions versionOptions, CancellationToken cancellationToken = default)
        {
            var definition = await _definitions.FindByDefinitionIdAsync(definitionId, versionOptions, cancellationToken);
            if (definition == null) return null;
            return new WorkflowBlueprint
            {
                Id = definition.DefinitionId,
                Version = definition.Version,
                Activities = definition.Activities.Select(a => (IActivityBlueprint)new ActivityBlueprint(a.Id, a.Type, a.Name, a.DisplayName) { Properties = a.Properties }).ToList(),
                Connections = definition.Connections.ToList(),
            };
        }
    }

    /// <summary>Versions of a design: one latest, at most one published; a new version is numbered after the others.</summary>
    public class WorkflowPublisher : IWorkflowPublisher
    {
        private readonly IWorkflowDefinitionStore _definitions;
        private readonly IMediator _mediator;

        public WorkflowPublisher(IWorkflowDefinitionStore definitions, IMediator mediator)
        {
            _definitions = definitions;
            _mediator = mediator;
        }

        public WorkflowDefinition New()
        {
            var id = Guid.NewGuid().ToString("N");
            return new WorkflowDefinition { Id = id, VersionId = id, DefinitionId = Guid.NewGuid().ToString("N"), Version = 1, IsLatest = true };
        }

        /// <summary>The latest version when it is a draft; a new, unsaved version of it when it is published.</summary>
        public async Task<WorkflowDefinition> GetDraftAsync(string definitionId, CancellationToken cancellationToken = default)
        {
            var latest = await _definitions.FindByDefinitionIdAsync(definitionId, VersionOptions.Latest, cancellationToken);
            if (latest == null || !latest.IsPublished) return latest;
            var draft = New();
            draft.DefinitionId = latest.DefinitionId;
            draft.Version = latest.Version + 1;
            draft.PersistenceBehavior = latest.PersistenceBehavior;
            draft.Activities = latest.Activities.ToList();
            draft.Connections = latest.Connections.ToList();
            return draft;
        }

        public Task<WorkflowDefinition> SaveDraftAsync(WorkflowDefinition workflowDefinition, CancellationToken cancellationToken = default)
        {
            workflowDefinition.IsPublished = false;
            return SaveAsync(workflowDefinition, cancellationToken);
        }

        public async Task<WorkflowDefinition> PublishAsync(WorkflowDefinition workflowDefinition, CancellationToken cancellationToken = default)
        {
            workflowDefinition.IsPublished = true;
            await SaveAsync(workflowDefinition, cancellationToken);
            await _mediator.Publish(new WorkflowDefinitionPublished(workflowDefinition), cancellationToken);
            return workflowDefinition;
        }

        private async Task<WorkflowDefinition> SaveAsync(WorkflowDefinition definition, CancellationToken cancellationToken)
        {
            var versions = (await _definitions.FindManyAsync(new WorkflowDefinitionIdSpecification(definition.DefinitionId), cancellationToken: cancellationToken)).ToList();
            var others = versions.Where(v => v.Id != definition.Id).ToList();
            if (others.Count > 0 && others.Count == versions.Count)
                definition.Version = others.Max(v => v.Version) + 1;
            foreach (var other in others)
            {
                other.IsLatest = false;
                if (definition.IsPublished) other.IsPublished = false;
                await _definitions.SaveAsync(other, cancellationToken);
            }
            definition.IsLatest = true;
            await _definitions.SaveAsync(definition, cancellationToken);
            return definition;
        }
    }

    /// <summary>Starts instances of published definitions and runs them.</summary>
    public class WorkflowLaunchpad : IWorkflowLaunchpad
    {
        private readonly IWorkflowRegistry _registry;
        private readonly IWorkflowInstanceStore _instances;
        private readonly IWorkflowExecutionLogStore _logs;
        private readonly IActivityTypeService _activityTypes;
        private readonly IMediator _mediator;
        private readonly IServiceProvider _services;

        public WorkflowLaunchpad(IWorkflowRegistry registry, IWorkflowInstanceStore instances, IWorkflowExecutionLogStore logs,
            IActivityTypeService activityTypes, IMediator mediator, IServiceProvider services)
        {
            _registry = registry;
            _instances = instances;
            _logs = logs;
            _activityTypes = activityTypes;
            _mediator = mediator;
            _services = services;
        }

        /// <summary>A new, saved instance of the published version, to start at its first activity (one that no connection leads to).</summary>
        public async Task<StartableWorkflow> FindStartableWorkflowAsync(string workflowDefinitionId, CancellationToken cancellationToken = default)
        {
            var blueprint = (WorkflowBlueprint)await _registry.GetAsync(workflowDefinitionId, null, VersionOptions.Published, cancellationToken);
            var start = blueprint?.Activities.FirstOrDefault(a => blueprint.Connections.All(c => c.TargetActivityId != a.Id)) ?? blueprint?.Activities.FirstOrDefault();
            if (start == null) return null;
            var instance = new WorkflowInstance { Id = Guid.NewGuid().ToString("N"), DefinitionId = blueprint.Id, Version = blueprint.Version };
            await _instances.SaveAsync(instance, cancellationToken);
            return new StartableWorkflow(blueprint, instance, start.Id);
        }

        /// <summary>
        /// Resumes the instance at an activity it waits at, or runs a new instance from the given activity; anything
        /// else runs nothing (Executed is false).
        /// </summary>
        public async Task<RunWorkflowResult> ExecutePendingWorkflowAsync(string workflowInstanceId, string activityId, WorkflowInput input = null, CancellationToken cancellationToken = default)
        {
            var instance = await _instances.FindByIdAsync(workflowInstanceId, cancellationToken);
            var resume = instance != null && instance.BlockingActivities.Contains(new BlockingActivity(activityId, null));
            if (instance == null || !resume && instance.WorkflowStatus != WorkflowStatus.Idle)
                return new RunWorkflowResult(instance, activityId, false);
            var blueprint = (WorkflowBlueprint)await _registry.GetAsync(instance.DefinitionId, null, VersionOptions.SpecificVersion(instance.Version), cancellationToken);
            if (((IWorkflowBlueprint)blueprint)?.GetActivity(activityId) == null)
                return new RunWorkflowResult(instance, activityId, false);
            lock (instance)
            {
                Run(new WorkflowExecutionContext(instance, blueprint), activityId, input?.Input, resume);
            }
            return new RunWorkflowResult(instance, activityId, true);
        }

        /// <summary>
        /// Runs the activity, then the activities its outcomes connect to (or that it schedules), until every branch
        /// has ended or waits. A fault stops the run; an instance with no waiting activity left has finished.
        /// </summary>
        private void Run(WorkflowExecutionContext workflow, string activityId, object input, bool resume)
        {
            var instance = workflow.WorkflowInstance;
            var blueprint = (WorkflowBlueprint)workflow.WorkflowBlueprint;
            instance.Fault = null;
            var pending = new Queue<ScheduledActivity>();
            pending.Enqueue(new ScheduledActivity(activityId, input));
            var firstPass = true;
            while (pending.Count > 0)
            {
                var next = pending.Dequeue();
                var activityBlueprint = ((IWorkflowBlueprint)blueprint).GetActivity(next.ActivityId);
                var result = Execute(workflow, (ActivityBlueprint)activityBlueprint, next.Input, firstPass && resume, firstPass);
                firstPass = false;
                _logs.SaveAsync(new WorkflowExecutionLogRecord
                {
                    Id = Guid.NewGuid().ToString("N"), WorkflowInstanceId = instance.Id, ActivityId = next.ActivityId, Timestamp = DateTime.Now,
                    EventName = result.GetType().Name,
                    Message = result is FaultResult f ? f.Message : result is OutcomeResult o ? string.Join(",", o.Outcomes) : null,
                }).Wait();
                switch (result)
                {
                    case FaultResult fault:
                        instance.Fault = new WorkflowFault(fault.Message, next.ActivityId);
                        instance.WorkflowStatus = WorkflowStatus.Faulted;
                        _instances.SaveAsync(instance).Wait();
                        return;
                    case SuspendResult _:
                        instance.BlockingActivities.Add(new BlockingActivity(next.ActivityId, activityBlueprint.Type));
                        break;
                    case OutcomeResult outcome:
                        instance.BlockingActivities.Remove(new BlockingActivity(next.ActivityId, null));
                        foreach (var connection in blueprint.Connections.Where(c => c.SourceActivityId == next.ActivityId && outcome.Outcomes.Contains(c.Outcome)))
                            pending.Enqueue(new ScheduledActivity(connection.TargetActivityId));
                        break;
                    case ScheduleActivitiesResult schedule:
                        instance.BlockingActivities.Remove(new BlockingActivity(next.ActivityId, null));
                        foreach (var scheduled in schedule.Activities) pending.Enqueue(scheduled);
                        break;
                }
            }
            instance.WorkflowStatus = instance.BlockingActivities.Count == 0 ? WorkflowStatus.Finished : WorkflowStatus.Suspended;
            _instances.SaveAsync(instance).Wait();
            if (instance.WorkflowStatus == WorkflowStatus.Finished)
                _mediator.Publish(new WorkflowCompleted(workflow)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Makes the activity (from the service container), gives it its property values (those it kept when it last
        /// ran, else the designed ones), runs or resumes it and keeps its input properties in the instance's
        /// ActivityData. What it throws becomes a fault.
        /// </summary>
        private IActivityExecutionResult Execute(WorkflowExecutionContext workflow, ActivityBlueprint activityBlueprint, object input, bool resume, bool firstPass)
        {
            try
            {
                var type = _activityTypes.GetActivityTypeAsync(activityBlueprint.Type).Result?.Type
                    ?? throw new InvalidOperationException(string.Format("工作流节点类型[{0}]未登记", activityBlueprint.Type));
                var activity = (IActivity)_services.GetService(type);
                activity.Id = activityBlueprint.Id;
                var data = workflow.WorkflowInstance.ActivityData;
                var inputProperties = type.GetProperties().Where(p => p.CanRead && p.CanWrite && Attribute.IsDefined(p, typeof(ActivityInputAttribute), true)).ToList();
                foreach (var property in inputProperties)
                {
                    object value;
                    if (data.TryGetValue(activityBlueprint.Id, out var kept))
                    {
                        if (!kept.TryGetValue(property.Name, out value)) continue;
                    }
                    else
                    {
                        var designed = activityBlueprint.Properties.FirstOrDefault(p => string.Equals(p.Name, property.Name, StringComparison.OrdinalIgnoreCase));
                        if (designed == null) continue;
                        value = FromText(designed.Expressions.TryGetValue("Literal", out var text) ? text : designed.Expressions.Values.FirstOrDefault(), property.PropertyType);
                    }
                    if (!Equals(property.GetValue(activity), value)) property.SetValue(activity, value);
                }
                var context = new ActivityExecutionContext(workflow, activityBlueprint, input, firstPass);
                var result = (resume ? activity.ResumeAsync(context) : activity.ExecuteAsync(context)).AsTask().GetAwaiter().GetResult();
                data[activityBlueprint.Id] = inputProperties.ToDictionary(p => p.Name, p => p.GetValue(activity));
                return result;
            }
            catch (Exception e)
            {
                return new FaultResult((e as TargetInvocationException)?.InnerException ?? e);
            }
        }

        /// <summary>A designed value as the property's type: text, an enum name or number, a number or flag, else JSON.</summary>
        private static object FromText(string text, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (text == null || target == typeof(string)) return text;
            if (text.Length == 0) return type.IsValueType && target == type ? Activator.CreateInstance(type) : null;
            if (target.IsEnum) return Enum.Parse(target, text, true);
            if (target.IsPrimitive || target == typeof(decimal)) return Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
            return JsonConvert.DeserializeObject(text, type);
        }
    }
}

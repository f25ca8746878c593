// Stand-in for the Elsa workflow engine, which is not served here: the activity base class and the engine's service interfaces (Engine.cs and Stores.cs implement them).
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Elsa.ActivityResults;
using Elsa.Metadata;
using Elsa.Models;
using Elsa.Services.Models;

namespace Elsa.Services
{
    /// <summary>A step of a workflow.</summary>
    public interface IActivity
    {
        string Id { get; set; }

        ValueTask<IActivityExecutionResult> ExecuteAsync(ActivityExecutionContext context);

        ValueTask<IActivityExecutionResult> ResumeAsync(ActivityExecutionContext context);
    }

    /// <summary>
    /// Base of the activities: ExecuteAsync runs OnExecute when the workflow reaches the activity,
    /// ResumeAsync runs OnResume when input arrives for a suspended one; both return their result.
    /// </summary>
    public abstract class Activity : IActivity
    {
        public string Id { get; set; }

        /// <summary>Whether the workflow's business object is saved after this activity runs.</summary>
        public virtual bool SaveWorkflowContext { get; set; }

        public virtual ValueTask<IActivityExecutionResult> ExecuteAsync(ActivityExecutionContext context) => new ValueTask<IActivityExecutionResult>(OnExecute(context));

        public virtual ValueTask<IActivityExecutionResult> ResumeAsync(ActivityExecutionContext context) => new ValueTask<IActivityExecutionResult>(OnResume(context));

        protected virtual IActivityExecutionResult OnExecute(ActivityExecutionContext context) => Done();

        /// <summary>Unless the activity says otherwise, it runs with the input as it does on arrival (111's custom form is sent again this way).</summary>
        protected virtual IActivityExecutionResult OnResume(ActivityExecutionContext context) => OnExecute(context);

        /// <summary>Finished with the outcome "Done".</summary>
        protected OutcomeResult Done() => Outcome(OutcomeNames.Done);

        protected OutcomeResult Outcome(string outcome) => new OutcomeResult(new[] { outcome });

        /// <summary>Waits for input.</summary>
        protected SuspendResult Suspend() => new SuspendResult();

        protected FaultResult Fault(string message) => new FaultResult(message);

        /// <summary>Goes on at the given activities.</summary>
        protected ScheduleActivitiesResult Schedule(IEnumerable<ScheduledActivity> activities) => new ScheduleActivitiesResult(activities);
    }

    /// <summary>Starts workflows and resumes suspended ones.</summary>
    public interface IWorkflowLaunchpad
    {
        /// <summary>The workflow of this definition, ready to start, or null.</summary>
        Task<StartableWorkflow> FindStartableWorkflowAsync(string workflowDefinitionId, CancellationToken cancellationToken = default);

        /// <summary>Resumes the instance at the activity it waits at, with the input.</summary>
        Task<RunWorkflowResult> ExecutePendingWorkflowAsync(string workflowInstanceId, string activityId, WorkflowInput input = null, CancellationToken cancellationToken = default);
    }

    /// <summary>The runnable workflows, by definition and version.</summary>
    public interface IWorkflowRegistry
    {
        /// <summary>The blueprint of the definition at the version asked for, or null.</summary>
        Task<IWorkflowBlueprint> GetAsync(string definitionId, string tenantId, VersionOptions versionOptions, CancellationToken cancellationToken = default);
    }

    /// <summary>Drafts and publishes definitions.</summary>
    public interface IWorkflowPublisher
    {
        /// <summary>A new, unsaved draft.</summary>
        WorkflowDefinition New();

        /// <summary>The draft of the definition, or null when it has none.</summary>
        Task<WorkflowDefinition> GetDraftAsync(string definitionId, CancellationToken cancellationToken = default);

        Task<WorkflowDefinition> SaveDraftAsync(WorkflowDefinition workflowDefinition, CancellationToken cancellationToken = default);

        /// <summary>Saves the definition as the published version of its design and raises <see cref="Elsa.Events.WorkflowDefinitionPublished"/>.</summary>
        Task<WorkflowDefinition> PublishAsync(WorkflowDefinition workflowDefinition, CancellationToken cancellationToken = default);
    }

    /// <summary>The activity types, by name.</summary>
    public interface IActivityTypeService
    {
        Task<ActivityType> GetActivityTypeAsync(string type, CancellationToken cancellationToken = default);
    }
}

// Stand-in for the Elsa workflow engine, which is not served here: the contexts an activity runs in, and blueprints.
using System.Collections.Generic;
using System.Linq;
using Elsa.Models;

namespace Elsa.Services.Models
{
    /// <summary>One running workflow: its instance and the object it works on.</summary>
    public class WorkflowExecutionContext
    {
        public WorkflowExecutionContext(WorkflowInstance workflowInstance, IWorkflowBlueprint workflowBlueprint = null)
        {
            WorkflowInstance = workflowInstance ?? new WorkflowInstance();
            WorkflowBlueprint = workflowBlueprint;
        }

        public WorkflowInstance WorkflowInstance { get; }

        public IWorkflowBlueprint WorkflowBlueprint { get; }

        /// <summary>The business object the workflow carries, if any.</summary>
        public object WorkflowContext { get; set; }

        /// <summary>The variable, or null when none has that name.</summary>
        public object GetVariable(string name) => WorkflowInstance.Variables.Get(name);

        public void SetVariable(string name, object value) => WorkflowInstance.Variables.Set(name, value);
    }

    /// <summary>What an activity sees while it runs: its blueprint, its input and the workflow.</summary>
    public class ActivityExecutionContext
    {
        public ActivityExecutionContext(WorkflowExecutionContext workflowExecutionContext, IActivityBlueprint activityBlueprint, object input = null, bool isFirstPass = true)
        {
            WorkflowExecutionContext = workflowExecutionContext;
            ActivityBlueprint = activityBlueprint;
            Input = input;
            IsFirstPass = isFirstPass;
        }

        public WorkflowExecutionContext WorkflowExecutionContext { get; }

        public IActivityBlueprint ActivityBlueprint { get; }

        public string ActivityId => ActivityBlueprint?.Id;

        /// <summary>The input the activity was started or resumed with.</summary>
        public object Input { get; set; }

        /// <summary>True on the first run of the workflow burst that reached this activity.</summary>
        public bool IsFirstPass { get; set; }

        /// <summary>The workflow variable, or null when none has that name.</summary>
        public object GetVariable(string name) => WorkflowExecutionContext?.GetVariable(name);

        public void SetVariable(string name, object value) => WorkflowExecutionContext.SetVariable(name, value);

        /// <summary>Sets the business object the workflow carries.</summary>
        public void SetWorkflowContext(object value) => WorkflowExecutionContext.WorkflowContext = value;
    }

    /// <summary>An activity of a workflow as it runs.</summary>
    public interface IActivityBlueprint
    {
        string Id { get; }

        string Name { get; }

        string DisplayName { get; }

        /// <summary>The activity type name, e.g. "Audit".</summary>
        string Type { get; }
    }

    public class ActivityBlueprint : IActivityBlueprint
    {
        public ActivityBlueprint()
        {
        }

        public ActivityBlueprint(string id, string type, string name = null, string displayName = null)
        {
            Id = id;
            Type = type;
            Name = name;
            DisplayName = displayName;
        }

        public string Id { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string Type { get; set; }

        /// <summary>The designed property values that the activity gets when it runs.</summary>
        public ICollection<ActivityDefinitionProperty> Properties { get; set; } = new List<ActivityDefinitionProperty>();
    }

    /// <summary>A workflow as it runs: a version of a definition and its activities.</summary>
    public interface IWorkflowBlueprint
    {
        string Id { get; }

        int Version { get; }

        ICollection<IActivityBlueprint> Activities { get; }

        /// <summary>The activity with this id, or null.</summary>
        IActivityBlueprint GetActivity(string id);
    }

    public class WorkflowBlueprint : IWorkflowBlueprint
    {
        public string Id { get; set; }

        public int Version { get; set; }

        public ICollection<IActivityBlueprint> Activities { get; set; } = new List<IActivityBlueprint>();

        /// <summary>Which activity follows which, by outcome.</summary>
        public ICollection<ConnectionDefinition> Connections { get; set; } = new List<ConnectionDefinition>();

        public IActivityBlueprint GetActivity(string id) => Activities?.FirstOrDefault(a => a.Id == id);
    }

    /// <summary>The input handed to a workflow when it starts or resumes.</summary>
    public class WorkflowInput
    {
        public WorkflowInput(object input = null)
        {
            Input = input;
        }

        public object Input { get; }
    }

    /// <summary>A workflow ready to start at one of its starting activities.</summary>
    public class StartableWorkflow
    {
        public StartableWorkflow(IWorkflowBlueprint workflowBlueprint, WorkflowInstance workflowInstance, string activityId)
        {
            WorkflowBlueprint = workflowBlueprint;
            WorkflowInstance = workflowInstance;
            ActivityId = activityId;
        }

        public IWorkflowBlueprint WorkflowBlueprint { get; }

        public WorkflowInstance WorkflowInstance { get; }

        public string ActivityId { get; }
    }

    /// <summary>What running a workflow gave: the instance and whether any activity ran.</summary>
    public class RunWorkflowResult
    {
        public RunWorkflowResult(WorkflowInstance workflowInstance, string activityId, bool executed)
        {
            WorkflowInstance = workflowInstance;
            ActivityId = activityId;
            Executed = executed;
        }

        public WorkflowInstance WorkflowInstance { get; }

        public string ActivityId { get; }

        public bool Executed { get; }
    }
}

// Stand-in for the Elsa workflow engine, which is not served here: definitions, instances and their parts.
using System;
using System.Collections.Generic;

namespace Elsa.Models
{
    /// <summary>What the engine stores: definitions, instances and log records, each by its id.</summary>
    public abstract class Entity
    {
        public string Id { get; set; }
    }

    /// <summary>A version of a workflow design: its activities and the connections between them.</summary>
    public class WorkflowDefinition : Entity
    {
        /// <summary>Shared by every version of one design.</summary>
        public string DefinitionId { get; set; }

        /// <summary>Id of this version.</summary>
        public string VersionId { get; set; }

        public int Version { get; set; }

        public bool IsPublished { get; set; }

        public bool IsLatest { get; set; }

        public WorkflowPersistenceBehavior PersistenceBehavior { get; set; }

        public ICollection<ActivityDefinition> Activities { get; set; } = new List<ActivityDefinition>();

        public ICollection<ConnectionDefinition> Connections { get; set; } = new List<ConnectionDefinition>();
    }

    /// <summary>When a running workflow is saved.</summary>
    public enum WorkflowPersistenceBehavior
    {
        /// <summary>When it suspends.</summary>
        Suspended,

        /// <summary>After each burst of activities that run without waiting.</summary>
        WorkflowBurst,
    }

    /// <summary>An activity as designed: its type and the expressions of its properties.</summary>
    public class ActivityDefinition
    {
        public string Id { get; set; }

        /// <summary>The activity type name, e.g. "Audit".</summary>
        public string Type { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public ICollection<ActivityDefinitionProperty> Properties { get; set; } = new List<ActivityDefinitionProperty>();
    }

    /// <summary>A designed property value: expression text by syntax name.</summary>
    public class ActivityDefinitionProperty
    {
        public string Name { get; set; }

        public IDictionary<string, string> Expressions { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>A link from one activity's outcome to the next activity.</summary>
    public class ConnectionDefinition
    {
        public ConnectionDefinition()
        {
        }

        public ConnectionDefinition(string sourceActivityId, string targetActivityId, string outcome)
        {
            SourceActivityId = sourceActivityId;
            TargetActivityId = targetActivityId;
            Outcome = outcome;
        }

        public string SourceActivityId { get; set; }

        public string TargetActivityId { get; set; }

        public string Outcome { get; set; }
    }

    /// <summary>A running (or ended) workflow: its variables, the data of its activities and the activities it waits at.</summary>
    public class WorkflowInstance : Entity
    {
        public string DefinitionId { get; set; }

        public int Version { get; set; }

        public Variables Variables { get; set; } = new Variables();

        /// <summary>Property values of each activity, by activity id.</summary>
        public IDictionary<string, IDictionary<string, object>> ActivityData { get; set; } = new Dictionary<string, IDictionary<string, object>>();

        /// <summary>The activities that wait for input.</summary>
        public HashSet<BlockingActivity> BlockingActivities { get; set; } = new HashSet<BlockingActivity>();

        /// <summary>Set when an activity failed.</summary>
        public WorkflowFault Fault { get; set; }

        public WorkflowStatus WorkflowStatus { get; set; }
    }

    /// <summary>Where an instance stands.</summary>
    public enum WorkflowStatus
    {
        /// <summary>Made, no activity has run yet.</summary>
        Idle,

        /// <summary>Waits at its blocking activities.</summary>
        Suspended,

        /// <summary>Ran to its end.</summary>
        Finished,

        /// <summary>An activity failed (see the instance's Fault).</summary>
        Faulted,
    }

    /// <summary>Workflow variables by name.</summary>
    public class Variables
    {
        public IDictionary<string, object> Data { get; set; } = new Dictionary<string, object>();

        public bool Has(string name) => Data.ContainsKey(name);

        /// <summary>The value, or null when no variable has that name.</summary>
        public object Get(string name) => Data.TryGetValue(name, out var value) ? value : null;

        public void Set(string name, object value) => Data[name] = value;
    }

    /// <summary>An activity the instance waits at.</summary>
    public class BlockingActivity
    {
        public BlockingActivity()
        {
        }

        public BlockingActivity(string activityId, string activityType)
        {
            ActivityId = activityId;
            ActivityType = activityType;
        }

        public string ActivityId { get; set; }

        public string ActivityType { get; set; }

        public override bool Equals(object obj) => obj is BlockingActivity other && other.ActivityId == ActivityId;

        public override int GetHashCode() => ActivityId?.GetHashCode() ?? 0;
    }

    /// <summary>Why an instance failed.</summary>
    public class WorkflowFault
    {
        public WorkflowFault()
        {
        }

        public WorkflowFault(string message, string faultedActivityId)
        {
            Message = message;
            FaultedActivityId = faultedActivityId;
        }

        public string Message { get; set; }

        public string FaultedActivityId { get; set; }
    }

    /// <summary>An activity to run next, with the input it gets.</summary>
    public class ScheduledActivity
    {
        public ScheduledActivity()
        {
        }

        public ScheduledActivity(string activityId, object input = null)
        {
            ActivityId = activityId;
            Input = input;
        }

        public string ActivityId { get; set; }

        public object Input { get; set; }
    }

    /// <summary>Which version of a definition to take.</summary>
    public class VersionOptions
    {
        private VersionOptions(bool isLatest, bool isPublished, int? version)
        {
            IsLatest = isLatest;
            IsPublished = isPublished;
            Version = version;
        }

        /// <summary>The newest version, draft or not.</summary>
        public static VersionOptions Latest => new VersionOptions(true, false, null);

        /// <summary>The published version.</summary>
        public static VersionOptions Published => new VersionOptions(false, true, null);

        /// <summary>The version with this number.</summary>
        public static VersionOptions SpecificVersion(int version) => new VersionOptions(false, false, version);

        public bool IsLatest { get; }

        public bool IsPublished { get; }

        public int? Version { get; }

        /// <summary>True when the definition is the version these options ask for.</summary>
        public bool Matches(WorkflowDefinition definition)
        {
            if (definition == null) return false;
            if (Version.HasValue) return definition.Version == Version.Value;
            if (IsLatest) return definition.IsLatest;
            if (IsPublished) return definition.IsPublished;
            return true;
        }

        public override string ToString() => Version.HasValue ? Version.Value.ToString() : IsLatest ? "Latest" : IsPublished ? "Published" : "All";
    }

    /// <summary>One line of an instance's execution log.</summary>
    public class WorkflowExecutionLogRecord : Entity
    {
        public string WorkflowInstanceId { get; set; }

        public string ActivityId { get; set; }

        public DateTime Timestamp { get; set; }

        public string EventName { get; set; }

        public string Message { get; set; }
    }
}

// Stand-in for the Elsa workflow engine, which is not served here: the activity result types.
using System;
using System.Collections.Generic;
using System.Linq;
using Elsa.Models;

namespace Elsa.ActivityResults
{
    /// <summary>What an activity returns when it has run: an outcome, a suspension, a fault or activities to schedule.</summary>
    public interface IActivityExecutionResult
    {
    }

    /// <summary>The activity finished with the named outcomes.</summary>
    public class OutcomeResult : IActivityExecutionResult
    {
        public OutcomeResult(IEnumerable<string> outcomes)
        {
            Outcomes = (outcomes ?? Enumerable.Empty<string>()).ToList();
        }

        public IReadOnlyList<string> Outcomes { get; }
    }

    /// <summary>The activity waits for input before the workflow goes on.</summary>
    public class SuspendResult : IActivityExecutionResult
    {
    }

    /// <summary>The activity failed.</summary>
    public class FaultResult : IActivityExecutionResult
    {
        public FaultResult(string message)
        {
            Message = message;
        }

        public FaultResult(Exception exception) : this(exception?.Message)
        {
            Exception = exception;
        }

        public string Message { get; }

        public Exception Exception { get; }
    }

    /// <summary>The workflow goes on at the given activities, each with its own input.</summary>
    public class ScheduleActivitiesResult : IActivityExecutionResult
    {
        public ScheduleActivitiesResult(IEnumerable<ScheduledActivity> activities)
        {
            Activities = (activities ?? Enumerable.Empty<ScheduledActivity>()).ToList();
        }

        public IReadOnlyList<ScheduledActivity> Activities { get; }
    }
}

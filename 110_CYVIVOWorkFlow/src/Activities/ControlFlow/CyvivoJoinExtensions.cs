/*
 * Adds fluent overloads for setting the Mode input of a CyvivoJoin activity when a workflow is
 * built in code. The mode can be given as a fixed value, as a parameterless delegate, or as a
 * delegate that reads the execution context.
 */
using Elsa.Attributes;
using Elsa.Design;
using Elsa.Services;
using Elsa.Services.Models;
using Microsoft.Extensions.Logging;
using CYVIVO.Domain.Validation;
using CYVIVO.WorkFlow.Core;
using System;

namespace CYVIVO.WorkFlow.Activities.ControlFlow
{
    public static class CyvivoJoinExtensions
    {
        /// <summary>
        /// The context-taking form lets the mode be worked out at run time. All three overloads
        /// pass their argument to Set on Mode and return its builder, so calls can be chained.
        /// </summary>
        public static Elsa.Builders.ISetupActivity<CyvivoJoin> WithMode(this Elsa.Builders.ISetupActivity<CyvivoJoin> activity, Func<ActivityExecutionContext, CyvivoJoin.JoinMode> value) => activity.Set(x => x.Mode, value);
        public static Elsa.Builders.ISetupActivity<CyvivoJoin> WithMode(this Elsa.Builders.ISetupActivity<CyvivoJoin> activity, Func<CyvivoJoin.JoinMode> value) => activity.Set(x => x.Mode, value);
        public static Elsa.Builders.ISetupActivity<CyvivoJoin> WithMode(this Elsa.Builders.ISetupActivity<CyvivoJoin> activity, CyvivoJoin.JoinMode value) => activity.Set(x => x.Mode, value);
    }
}

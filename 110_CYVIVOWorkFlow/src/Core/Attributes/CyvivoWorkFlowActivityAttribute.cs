/*
 * Adds an icon type to Elsa's activity attribute and can be applied only to classes.
 */
using System;
using CYVIVO.WorkFlow.Core.Enums;
using Elsa.Attributes;

namespace CYVIVO.WorkFlow.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CyvivoWorkFlowActivityAttribute : ActivityAttribute
    {
        /// <summary>
        /// 图标类型
        /// </summary>
        public ActivityIconType IconType { get; set; }
    }
}

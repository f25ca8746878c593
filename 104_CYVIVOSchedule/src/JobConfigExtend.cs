/*
 * Adds a read-only computed CronExpressionTip property to JobConfig that renders the cron
 * expression as readable text, declared as depending on CronExpressionProperty.
 */
using CronExpressionDescriptor;
using CYVIVO.Common.Schdules;
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Schedule
{
    /// <summary>
    /// 实体扩展属性
    /// </summary>
    [CompiledPropertyDeclarer]
    public class JobConfigExtend
    {
        /// <summary>
        /// Cron表达式Tip
        /// </summary>
        [Label("Cron表达式Tip")]
        public static readonly Property<string> CronExpressionTipProperty =
            P<JobConfig>.RegisterExtensionReadOnly(
                "CronExpressionTip",
                typeof(JobConfigExtend),
                GetCronExpressionTip,
                new IManagedProperty[] { JobConfig.CronExpressionProperty });

        /// <summary>
        /// Returns an empty string for an empty expression and otherwise the descriptor's text.
        /// </summary>
        public static string GetCronExpressionTip(JobConfig me)
        {
            var str = string.Empty;
            if (me.CronExpression.IsNotEmpty())
            {
                try
                {
                    str = ExpressionDescriptor.GetDescription(me.CronExpression);
                }
                catch (Exception exception)
                {
                    // An unparseable expression shows the parser's error message as the tip, so
                    // reading the property does not throw on bad input.
                    str = exception.Message;

                }
            }
            return str;
        }
    }


}

/*
 * Executes every enabled overdue rule in turn, first logging the current organization and
 * identity, then one success or failure line per rule.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.WMS.INV.OverDueRules;
using System;

namespace CYVIVO.WMS.Job
{
	/// <summary>
	/// 超期规则计算JOB
	/// </summary>
	[Job("超期规则执行Job,建议间隔时间设置为30分钟以上", typeof(JobParameter))]
	public class OverDueRuleRunJob : JobBase
	{
		/// <summary>
		/// 执行
		/// </summary>
		/// <param name="param"></param>
		protected override void ExecuteJob(object param)
		{
			AddLog(string.Format("当前组织[{0}]，当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.IdentityId));
            //获取启用的超期规则列表
            EntityList<OverDueRule> rules = AppRuntime.Service.Resolve<OverDueRuleController>().GetOverDueRulesForJob();

			// Each rule runs in its own try block, so an exception is logged with the rule name
			// and the remaining rules still execute.
			foreach (var rule in rules)
			{
				try
				{
					AppRuntime.Service.Resolve<OverDueRuleController>().ExecuteOverRule(rule);
					AddLog("超期规则[" + rule.Name + "]执行成功 !");
				}
				catch (Exception ex)
				{
					AddLog("超期规则[" + rule.Name + "]执行失败，错误信息: " + ex.Message);
					continue;
				}
			}
		}
	}
}

/*
 * Runs each enabled stock-count rule once per pass. Settings for all the rules are fetched in one
 * call by id, and then each rule executes with its matching setting. A failing rule is logged and
 * the loop moves on, so the rest still run, and every rule is followed by a 10 ms pause.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Domain;
using CYVIVO.WMS.INV;
using CYVIVO.WMS.INV.Count;
using System.Linq;
using System;
using System.Threading;

namespace CYVIVO.WMS.Job
{
	[Job("盘点规则执行Job,建议间隔时间设置为30分钟以上", typeof(JobParameter))]
	public class CountRuleRunJob : JobBase
	{
		protected override void ExecuteJob(object param)
		{
			AddLog(string.Format("当前组织[{0}],当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.IdentityId));
			var rules = AppRuntime.Service.Resolve<StockCountRuleController>().GetStockCountRulesForJob();
			if (rules != null && rules.Count > 0)
			{
				var settings = AppRuntime.Service.Resolve<StockCountRuleController>().GetStockCountRuleRunSettings(rules.Select(p => p.Id).ToList());

				foreach (var rule in rules)
				{
					try
					{
						// FirstOrDefault gives null when a rule has no setting, and that null is
						// passed to the controller as is.
						AppRuntime.Service.Resolve<StockCountRuleController>().ExecuteRule(rule, settings.FirstOrDefault(f => f.StockCountRuleId == rule.Id));
						AddLog("盘点规则[" + rule.Name + "]执行成功 !");
					}
					catch (Exception ex)
					{
						AddLog("盘点规则[" + rule.Name + "]执行失败，错误信息: " + ex.Message);
						continue;
					}
					finally
					{
						Thread.Sleep(10);
					}
				}
			}
			else
			{
				AddLog("没有启用的盘点规则!");
			}
		}

	}
}

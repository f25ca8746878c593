/*
 * Runs the enabled replenishment rules whose run setting allows a run now. A rule needs a matching
 * setting, the current time must fall between the setting's two daily times, and at least
 * RunInterval minutes must have passed since its LastTime. Failures are logged per rule, and a 10
 * ms pause follows each attempted run.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Domain;
using CYVIVO.WMS.INV;
using CYVIVO.WMS.Shipment;
using System.Linq;
using System;
using System.Threading;

namespace CYVIVO.WMS.Job
{
	[Job("补货规则执行Job,建议间隔时间设置为15分钟以上", typeof(JobParameter))]
	public class ReplenishRuleRunJob : JobBase
	{
		protected override void ExecuteJob(object param)
		{
			AddLog(string.Format("当前组织[{0}],当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.IdentityId));

			var rules = AppRuntime.Service.Resolve<ReplenishRuleController>().GetReplenishRulesForJob();
			if (rules != null && rules.Count > 0)
			{
                // Settings for all the rules come from one call, and each rule then picks its own
                // by ReplenishRuleId.
                var settings = AppRuntime.Service.Resolve<ReplenishRuleController>().GetReplenishRunSettingList(rules.Select(p => p.Id).Distinct().ToList());

                foreach (var rule in rules)
				{
                    //1.补货设置运行时间处理
                    var setting = settings.FirstOrDefault(p => p.ReplenishRuleId == rule.Id);
                    if (setting == null)
                    {
                        AddLog("补货规则[" + rule.Name + "]没有运行设置，跳过!");
                        continue;
                    }
                    var d = DateTime.Now;//当前日期
                    string FormStr = setting.RunningTime1.ToString("t");
                    string ToStr = setting.RunningTime2.ToString("t");
                    // Formatting with the short time pattern and parsing back gives today's date
                    // at that time, so only the time of day is compared and seconds are dropped.
                    DateTime FromDate = Convert.ToDateTime(FormStr);
                    DateTime ToDate = Convert.ToDateTime(ToStr);
                    //开始时间晚于当前时间
                    if (DateTime.Compare(d, FromDate) < 0)
                    {
                        continue;
                    }
                    if (DateTime.Compare(d, ToDate) > 0)
                    {
                        continue;
                    }
                    //2.补货最小间隔时间处理
                    //1.最后一次运行时间为空，直接执行补货
                    if (rule.LastTime.HasValue)
                    {
                        // Example: with a window of 08:00 to 18:00, now 10:30 and LastTime 10:00,
                        // jj is 30. With RunInterval 60 the rule is skipped; with 30 it runs. The
                        // int cast truncates, so 59.9 minutes counts as 59.
                        TimeSpan t = d - rule.LastTime.Value;
                        var jj = (int)t.TotalMinutes;
                        //最后一次间隔时间，小于补货设置中的最小时间间隔，跳过
                        if (jj < setting.RunInterval)
                        {
                            continue;
                        }
                    }

                    try
					{
						AppRuntime.Service.Resolve<ReplenishRuleController>().ReplenishRuleRun(rule);
						AddLog("补货规则[" + rule.Name + "]执行成功 !");
					}
					catch (Exception ex)
					{
						AddLog("补货规则[" + rule.Name + "]执行失败，错误信息: " + ex.Message);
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
				AddLog("没有启用的补货规则!");
			}
		}
	}
}

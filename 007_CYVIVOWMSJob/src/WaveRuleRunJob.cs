/*
 * Runs the enabled wave rules whose run setting allows a run now. A rule without a matching
 * setting is skipped without a log line, the current time must lie between the setting's two daily
 * times, and at least RunInterval minutes must have passed since LastTime. Each eligible rule is
 * executed alone by id, a failure is logged without stopping the loop, and a 10 ms pause follows
 * each attempt.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Domain;
using CYVIVO.WMS.INV;
using CYVIVO.WMS.Shipment;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Threading;

namespace CYVIVO.WMS.Job
{
    [Job("波次规则执行Job,建议间隔时间设置为15或30分钟以上", typeof(JobParameter))]
    public class WaveRuleRunJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            AddLog(string.Format("当前组织[{0}],当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.IdentityId));

            var rules = AppRuntime.Service.Resolve<WaveRuleController>().GetWaveRulesForJob();
            if (rules != null && rules.Count > 0)
            {
                // Ids are de-duplicated before the single settings query, and each rule then takes
                // the first setting with its WaveRuleId.
                var settings = AppRuntime.Service.Resolve<WaveRuleController>().GetWaveRuleRunSettingList(rules.Select(p => p.Id).Distinct().ToList());

                foreach (var rule in rules)
                {
                    //1.波次设置运行时间处理
                    var setting = settings.FirstOrDefault(p => p.WaveRuleId == rule.Id);
                    if (setting == null)
                    {
                        continue;
                    }
                    var d = DateTime.Now;//当前日期
                    string FormStr = setting.RunningTime1.ToString("t");
                    string ToStr = setting.RunningTime2.ToString("t");
                    // Parsing the short-time strings gives today's date at that time with no
                    // seconds. For example, RunningTime1 08:00 and RunningTime2 17:30 admit a run
                    // at 09:15 but not at 17:31.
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
                    //2.波次最小间隔时间处理
                    //1.最后一次运行时间为空，直接执行波次
                    if (rule.LastTime.HasValue)
                    {
                        TimeSpan t = d - rule.LastTime.Value;
                        // Whole minutes since the last run, truncated: 59.9 minutes becomes 59,
                        // which a RunInterval of 60 still skips.
                        var jj = (int)t.TotalMinutes;
                        //最后一次间隔时间，小于波次设置中的最小时间间隔，跳过
                        if (jj < setting.RunInterval)
                        {
                            continue;
                        }
                    }

                    try
                    {
                        // Executes with a one-element id list, so each rule succeeds or fails on
                        // its own.
                        AppRuntime.Service.Resolve<WaveRuleController>().ExecuteWaveRule(new List<double>() { rule.Id });
                        AddLog("波次规则[" + rule.Name + "]执行成功 !");
                    }
                    catch (Exception ex)
                    {
                        AddLog("波次规则[" + rule.Name + "]执行失败，错误信息: " + ex.Message);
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
                AddLog("没有启用的波次规则!");
            }
        }
    }
}

/*
 * Alert plug that turns the timed-out repair orders of one configured enterprise and process into
 * a single text alert. Run fetches them from RepairController and returns null when there are
 * none. Otherwise it lists each machine number and error report in a numbered message and sets
 * Value through JudgeEarlyOrNight.
 */
using CYVIVO.Common.Alert;
using CYVIVO.Domain;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.EMS.Repairs;
using CYVIVO.EMS.Repairs.Manages;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using System;
using System.Linq;
using System.Text;
using CYVIVO.ERPInterface.Common.Datas;

namespace CYVIVO.EMS.AlertPlugs
{
    /// <summary>
    /// 维修单超时提醒
    /// </summary>
    [RootEntity]
    [Serializable]
    [Alert("设备维修单超时提醒", typeof(EmsRepairAlertPlugConfig), typeof(StringAlertResult), "设备维修单超时提醒")]
    public class EmsRepairAlertPlug : AlertBase
    {
        /// <summary>
        /// 提醒
        /// </summary>
        /// <returns></returns>
        public override AlertResultBase Run()
        {

            var config = Context.Config as EmsRepairAlertPlugConfig;


            EntityList<Repair> repairList = AppRuntime.Service.Resolve<RepairController>().GetTimeOutRepairList(config.EnterpriseId, config.ProcessId, config.TimeOut);

            if (repairList.Any())
            {
                var result = new StringAlertResult();
                StringBuilder sb = new StringBuilder();
                // The header names the enterprise and process from the config, and the numbered
                // lines follow it, starting at (1).
                sb.Append("[" + config.Enterprise.Name + "]车间[" + config.Process.Name + "]工序:\\n\r");
                int i = 1;
                foreach (var r in repairList)
                {
                    sb.Append("(" + i + ")故障机台:" + r.MachineNo + "，故障内容:" + r.ErrorReport + "。\\n\r");
                    i++;
                }

                sb.Append("这些机台还没有人员接单，请机修负责人关注");
                result.Message = sb.ToString();
                // Value is 1 when the current time falls inside today's early window, and 2
                // otherwise.
                result.Value = (JudgeEarlyOrNight(config.EarlyStartDate, config.NightStartDate, DateTime.Now) ? 1 : 2);
                return result;
            }
            else
                return null;
        }

        public bool JudgeEarlyOrNight(DateTime earlyBeginDate, DateTime nightBeginDate, DateTime nowDate)
        {

            bool result = false;
            // Both bounds are today's date plus the hour, minute and millisecond of each argument,
            // so only their time of day counts. For example, early 08:00 and night 20:00 give true
            // at 14:30, and false at 20:00 or 07:59.
            if (nowDate >= DateTime.Now.Date.AddHours(earlyBeginDate.Hour).AddMinutes(earlyBeginDate.Minute).AddMilliseconds(earlyBeginDate.Millisecond)
                && nowDate < DateTime.Now.Date.AddHours(nightBeginDate.Hour).AddMinutes(nightBeginDate.Minute).AddMilliseconds(nightBeginDate.Millisecond))

                result = true;
            return result;

        }


    }
}

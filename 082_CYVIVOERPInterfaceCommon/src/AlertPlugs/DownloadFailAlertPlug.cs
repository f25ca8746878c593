/*
 * Builds the scheduled alert for failed ERP download jobs. Run reads the saved
 * DownloadFailAlertPlugConfig, turns its Period into a day window that ends now, asks
 * InterfaceAlertController for the failure statistics in that window, and formats them as a
 * numbered text message. The config class stores Period through the managed property system and
 * round-trips it as JSON through Initialize and ToString.
 */
using Newtonsoft.Json;
using CYVIVO.Common.Alert;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CYVIVO.ERPInterface.Common.AlertPlugs
{
    /// <summary>
    /// 下载接口失败预警
    /// </summary>
    [Serializable]
    [RootEntity]
    [Alert("ERP接口调度下载失败预警", typeof(DownloadFailAlertPlugConfig), typeof(StringAlertResult), "ERP接口调度下载失败预警")]
    public class DownloadFailAlertPlug: AlertBase
    {
        /// <summary>
        /// Throws when the context holds no DownloadFailAlertPlugConfig, returns null when nothing
        /// failed, and otherwise returns a StringAlertResult.
        /// </summary>
        public override AlertResultBase Run()
        {
            DownloadFailAlertPlugConfig config = Context.Config as DownloadFailAlertPlugConfig;
            if (config == null)
            {
                throw new ValidationException("预警配置为空，请维护。".L10N());
            }

            int period = config.Period;
            DateTime end = DateTime.Now;
            // Period counts back in whole days from the current time, so a Period of 7 with end at
            // 10:00 today gives a start at 10:00 seven days earlier.
            DateTime start = end.AddDays(period * -1);//预警天数范围
            IList<DownloadFailStatistics> downloadFailStatisticList = AppRuntime.Service.Resolve<InterfaceAlertController>().GetDownloadFailStatistics(start, end);
            // An empty list leads to the null return below, so no result is produced when no
            // downloads failed.
            if(downloadFailStatisticList.Any())
            {
                StringAlertResult result = new StringAlertResult();
                StringBuilder msg = new StringBuilder();
                msg.Append("ERP接口调度下载失败统计:\\n\r".L10N());
                msg.Append("日期:{0} - {1}\\n\r".L10nFormat(start.ToString(), end.ToString()));
                int rowNumber = 1;
                foreach (var item in downloadFailStatisticList)
                {
                    // Each row is written as number, job type, direction and fail count, with the
                    // number padded by "00": rows one and two become 01 and 02, and row 100
                    // becomes 100.
                    msg.Append("({0}){1} - {2} - {3}\\n\r".L10nFormat(rowNumber.ToString("00"), item.JobType, item.JobDirection, item.FailCount));
                    rowNumber++;
                }
                msg.Append("\\n\r");
                msg.Append("请接口负责人及时查看并处理接口失败问题。");
                result.Message = msg.ToString();
                // The result value is the total of all fail counts, so rows with 3 and 2 failures
                // give a Value of 5.
                result.Value = downloadFailStatisticList.Sum(p => p.FailCount);
                return result;
            }
            return null;
        }
    }

    /// <summary>
    /// 下载失败预警配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("ERP接口调度下载失败预警配置")]
    public class DownloadFailAlertPlugConfig : AlertConfig
    {
        /// <summary>
        /// 周期
        /// </summary>
        [Label("预警天数范围")]
        public static readonly Property<int> PeriodProperty = P<DownloadFailAlertPlugConfig>.Register(e => e.Period);
        /// <summary>
        /// 预警周期
        /// </summary>
        public int Period
        {
            get { return GetProperty(PeriodProperty); }
            set { SetProperty(PeriodProperty, value); }
        }

        /// <summary>
        /// A null, empty or whitespace-only string leaves Period unchanged.
        /// </summary>
        public override void Initialize(string value)
        {
            if (value.IsNullOrWhiteSpace())
            {
                return;
            }

            var data = JsonConvert.DeserializeObject<DownloadFailAlertPlugConfig>(value);
            this.Period = data.Period;
        }

        public override string ToString()
        {
            // Writes only Period as JSON, which is the shape Initialize reads back.
            return JsonConvert.SerializeObject(new { Period = this.Period });
        }
    }
}

/*
 * Holds the settings for the upload failure alert: one Period, labelled as the alert day range,
 * stored through the managed property system. Initialize reads Period back from a JSON string, and
 * ToString writes it out in that same form.
 */
using Newtonsoft.Json;
using CYVIVO.Common.Alert;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.ERPInterface.Common.AlertPlugs
{
    /// <summary>
    /// 上传失败预警配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("ERP接口调度上传失败预警")]
    public class UploadFailAlertPlugConfig : AlertConfig
    {
        /// <summary>
        /// 周期
        /// </summary>
        [Label("预警天数范围")]
        public static readonly Property<int> PeriodProperty = P<UploadFailAlertPlugConfig>.Register(e => e.Period);
        /// <summary>
        /// 预警周期
        /// </summary>
        public int Period
        {
            get { return GetProperty(PeriodProperty); }
            set { SetProperty(PeriodProperty, value); }
        }

        public override void Initialize(string value)
        {
            // Blank input keeps the current Period.
            if (value.IsNullOrWhiteSpace())
            {
                return;
            }

            // The JSON is read into a DownloadFailAlertPlugConfig, and only its Period is copied.
            var data = JsonConvert.DeserializeObject<DownloadFailAlertPlugConfig>(value);
            this.Period = data.Period;
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(new { Period = this.Period });
        }
    }
}

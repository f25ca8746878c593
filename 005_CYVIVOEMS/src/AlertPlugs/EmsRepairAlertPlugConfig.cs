/*
 * Holds the settings for an alert on overdue equipment repair orders: the workshop, the process, a
 * timeout in minutes, and the day and night shift start times. The values live in managed
 * properties and round-trip through a JSON string. ToString copies all five into a private
 * ConfigData object and serializes it. Initialize deserializes that same shape and copies every
 * field back. Initialize therefore expects text produced by ToString, or text using the same
 * property names.
 */
using System;
using Newtonsoft.Json;
using CYVIVO.Common.Alert;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Tech.Processs;

namespace CYVIVO.EMS.AlertPlugs
{
    /// <summary>
    /// 设备维修单超时提醒配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("设备维修单超时提醒")]
    public class EmsRepairAlertPlugConfig : AlertConfig
    {
        /// <summary>
        /// 车间
        /// </summary>
        [Label("车间")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<EmsRepairAlertPlugConfig>.RegisterRefId(e => e.EnterpriseId, ReferenceType.Normal);
        /// <summary>
        /// The workshop id is a non-nullable double, so the serialized JSON always contains a
        /// number for it.
        /// </summary>
        public double EnterpriseId { get { return (double)GetRefId(EnterpriseIdProperty); } set { SetRefId(EnterpriseIdProperty, value); } }

        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<EmsRepairAlertPlugConfig>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);
        public Enterprise Enterprise { get { return GetRefEntity(EnterpriseProperty); } set { SetRefEntity(EnterpriseProperty, value); } }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<EmsRepairAlertPlugConfig>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        public double ProcessId { get { return (double)GetRefId(ProcessIdProperty); } set { SetRefId(ProcessIdProperty, value); } }

        public static readonly RefEntityProperty<Process> ProcessProperty = P<EmsRepairAlertPlugConfig>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process { get { return GetRefEntity(ProcessProperty); } set { SetRefEntity(ProcessProperty, value); } }

        /// <summary>
        /// 超时时间(分钟)
        /// </summary>
        [Label("超时时间(分钟)")]
        public static readonly Property<int> TimeOutProperty = P<EmsRepairAlertPlugConfig>.Register(e => e.TimeOut);
        /// <summary>
        /// This is the number of minutes used as the overdue threshold; for example, 30 means
        /// thirty minutes.
        /// </summary>
        public int TimeOut { get { return GetProperty(TimeOutProperty); } set { SetProperty(TimeOutProperty, value); } }

        /// <summary>
        /// 白班开始时间
        /// </summary>
        [Label("白班开始时间")]
        public static readonly Property<DateTime> EarlyStartDateProperty = P<EmsRepairAlertPlugConfig>.Register(e => e.EarlyStartDate);
        /// <summary>
        /// Both shift start times are full DateTime values, and the JSON keeps the whole value,
        /// including the date part.
        /// </summary>
        public DateTime EarlyStartDate { get { return GetProperty(EarlyStartDateProperty); } set { SetProperty(EarlyStartDateProperty, value); } }

        /// <summary>
        /// 夜班开始时间
        /// </summary>
        [Label("夜班开始时间")]
        public static readonly Property<DateTime> NightStartDateProperty = P<EmsRepairAlertPlugConfig>.Register(e => e.NightStartDate);
        public DateTime NightStartDate { get { return GetProperty(NightStartDateProperty); } set { SetProperty(NightStartDateProperty, value); } }

        /// <summary>
        /// 从JSON读取配置；空值保持当前配置
        /// </summary>
        public override void Initialize(string value)
        {
            // Null, empty or whitespace-only text leaves every current property unchanged.
            if (string.IsNullOrWhiteSpace(value)) return;
            // JSON property names are matched to ConfigData. A name missing from the text leaves
            // that field at its default, such as 0 for TimeOut, and the default is then copied
            // onto this config. Malformed JSON throws from Newtonsoft.Json instead of returning.
            var data = JsonConvert.DeserializeObject<ConfigData>(value);
            // For the JSON literal null, DeserializeObject returns null, so that input is also
            // ignored.
            if (data == null) return;
            this.EnterpriseId = data.EnterpriseId;
            this.ProcessId = data.ProcessId;
            this.TimeOut = data.TimeOut;
            this.EarlyStartDate = data.EarlyStartDate;
            this.NightStartDate = data.NightStartDate;
        }

        public override string ToString()
        {
            // This produces a single JSON object with ConfigData's five property names. For
            // example, a TimeOut of 30 appears as "TimeOut":30, which Initialize reads back into
            // the same field.
            return JsonConvert.SerializeObject(new ConfigData
            {
                EnterpriseId = this.EnterpriseId,
                ProcessId = this.ProcessId,
                TimeOut = this.TimeOut,
                EarlyStartDate = this.EarlyStartDate,
                NightStartDate = this.NightStartDate
            });
        }

        /// <summary>
        /// This private transfer shape keeps the JSON limited to these five values instead of the
        /// whole entity. Renaming one of its properties changes the JSON names, so text written
        /// under the old names would no longer fill that field.
        /// </summary>
        private class ConfigData
        {
            public double EnterpriseId { get; set; }
            public double ProcessId { get; set; }
            public int TimeOut { get; set; }
            public DateTime EarlyStartDate { get; set; }
            public DateTime NightStartDate { get; set; }
        }
    }
}

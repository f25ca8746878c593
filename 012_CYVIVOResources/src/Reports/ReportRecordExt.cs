/*
 * Defines a report-record entity mapped to TM_REPORT_RECORD. It exposes a batch number, which is
 * also its display member, and an optional report time. Values live in registered properties
 * rather than fields, and the config class maps all of them to columns.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Resources.Reports
{
    /// <summary>
    /// 报工记录实体扩展模型
    /// </summary>
    [RootEntity, Label("报工记录"), DisplayMember(nameof(BatchNo))]
    [Serializable]
    public class ReportRecordExt : DataEntity
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ReportRecordExt() { }

        /// <summary>
        /// 批次编号属性
        /// </summary>
        [Label("批次号")]
        public static readonly Property<String> BatchNoProperty = P<ReportRecordExt>.Register(e => e.BatchNo);

        /// <summary>
        /// 批次编号
        /// </summary>
        public String BatchNo
        {
            // Carries no Required or length attribute, so the metadata shown here accepts an empty
            // batch number.
            get { return GetProperty(BatchNoProperty); }
            set { SetProperty(BatchNoProperty, value); }
        }

        /// <summary>
        /// 报工时间属性
        /// </summary>
        [Label("报工时间")]
        public static readonly Property<DateTime?> ReportTimeProperty = P<ReportRecordExt>.Register(e => e.ReportTime);

        /// <summary>
        /// 报工时间
        /// </summary>
        public DateTime? ReportTime
        {
            // Nullable, so a record without a report time reads back as null.
            get { return GetProperty(ReportTimeProperty); }
            set { SetProperty(ReportTimeProperty, value); }
        }
    }

    /// <summary>
    /// 报工记录实体扩展模型的配置类型
    /// </summary>
    internal class ReportRecordExtConfig : EntityConfig<ReportRecordExt>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("TM_REPORT_RECORD").MapAllProperties();

            // Enabled after the mapping call, in the same order as the other entity configs.
            Meta.EnablePhantoms();
        }
    }
}

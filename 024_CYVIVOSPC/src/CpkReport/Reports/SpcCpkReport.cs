/*
 * Defines the report header entity: a name, used as its display member, and a link to the setting
 * it belongs to. The link is stored as a double id and is also exposed as the referenced
 * CpkReportSetting entity. Details point back to a report by its id, and the detail DAO filters
 * details through this report's setting id.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.SPC.CpkReport.Settings;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.SPC.CpkReport.Reports
{
    /// <summary>
    /// CPK报表
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("CPK报表")]
    [DisplayMember("Name")]
    public class SpcCpkReport : DataEntity
    { 
        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<SpcCpkReport>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Cpk报表配置Id
        /// </summary>
        [Label("CPK报表设定")]
        public static readonly IRefIdProperty CpkReportSettingIdProperty = P<SpcCpkReport>.RegisterRefId(e => e.CpkReportSettingId);
        public double CpkReportSettingId
        {
            // The id is exposed as a non-nullable double, unlike the nullable setting id on the
            // detail criteria.
            get { return (double)GetRefId(CpkReportSettingIdProperty); }
            set { SetRefId(CpkReportSettingIdProperty, value); }
        }

        /// <summary>
        /// 参考实体 - CPK报表配置
        /// </summary>
        public static readonly RefEntityProperty<CpkReportSetting> CpkReportSettingProperty = P<SpcCpkReport>.RegisterRef(e => e.CpkReportSetting, CpkReportSettingIdProperty);
        /// <summary>
        /// Registered on CpkReportSettingIdProperty, so this entity and the id describe the same
        /// link.
        /// </summary>
        public CpkReportSetting CpkReportSetting
        {
            get { return GetRefEntity(CpkReportSettingProperty); }
            set { SetRefEntity(CpkReportSettingProperty, value); }
        }

    }
}

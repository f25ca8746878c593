/*
 * Defines one result row of a report: the report it belongs to, the number of measured points, the
 * Cp, Ca and Cpk values, a topic string, and a read-only name taken from the report. The report id
 * is required, and the reference property is registered on that id, so the id and the entity
 * describe one link. SpcCpkReportDetailCriteria is named as the condition query type, so detail
 * lists are fetched through it.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
    
namespace CYVIVO.SPC.CpkReport.Reports
{
    /// <summary>
    /// CPK报表明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("CPK报表明细")]
    [ConditionQueryType(typeof(SpcCpkReportDetailCriteria))]
    public class SpcCpkReportDetail : DataEntity
    {
        /// <summary>
        /// CPK报表Id
        /// </summary>
        [Label("CPK报表")]
        public static readonly IRefIdProperty SpcCpkReportIdProperty = P<SpcCpkReportDetail>.RegisterRefId(e => e.SpcCpkReportId, ReferenceType.Required);
        /// <summary>
        /// Registered as Required, so every detail must refer to a report; the DAO joins on this id
        /// when filtering by setting.
        /// </summary>
        public double SpcCpkReportId
        {
            get { return (double)GetRefId(SpcCpkReportIdProperty); }
            set { SetRefId(SpcCpkReportIdProperty, value); }
        }

        /// <summary>
        /// 参考实体 - CPK报表
        /// </summary>
        public static readonly RefEntityProperty<SpcCpkReport> SpcCpkReportProperty = P<SpcCpkReportDetail>.RegisterRef(e => e.SpcCpkReport, SpcCpkReportIdProperty);
        public SpcCpkReport SpcCpkReport
        {
            get { return GetRefEntity(SpcCpkReportProperty); }
            set { SetRefEntity(SpcCpkReportProperty, value); }
        }

        /// <summary>
        /// 检测点数
        /// </summary>
        [Label("检测点数")]
        public static readonly Property<int> PointQtyProperty = P<SpcCpkReportDetail>.Register(e => e.PointQty);
        public int PointQty
        {
            get { return GetProperty(PointQtyProperty); }
            set { SetProperty(PointQtyProperty, value); }
        }



        /// <summary>
        /// CPK值
        /// </summary>
        [Label("CPK值")]
        public static readonly Property<double?> CpkProperty = P<SpcCpkReportDetail>.Register(e => e.Cpk);
        /// <summary>
        /// Nullable, so null means no value was stored, which differs from 0.
        /// </summary>
        public double? Cpk
        {
            get { return GetProperty(CpkProperty); }
            set { SetProperty(CpkProperty, value); }
        }
        

        /// <summary>
        /// Ca值
        /// </summary>
        [Label("Ca值")]
        public static readonly Property<double?> CaProperty = P<SpcCpkReportDetail>.Register(e => e.Ca);
        /// <summary>
        /// Ca, Cp and Cpk are independent nullable doubles; nothing in this entity derives one from
        /// another.
        /// </summary>
        public double? Ca
        {
            get { return GetProperty(CaProperty); }
            set { SetProperty(CaProperty, value); }
        }
        

        /// <summary>
        /// Cp值
        /// </summary>
        [Label("Cp值")]
        public static readonly Property<double?> CpProperty = P<SpcCpkReportDetail>.Register(e => e.Cp);
        public double? Cp
        {
            get { return GetProperty(CpProperty); }
            set { SetProperty(CpProperty, value); }
        }

        /// <summary>
        /// 控制图定义
        /// </summary>
        [Label("控制图定义")]
        public static readonly Property<string> ControlChartDefinitionNameProperty = P<SpcCpkReportDetail>.RegisterView(e => e.ControlChartDefinitionName, p => p.SpcCpkReport.Name);
        /// <summary>
        /// Read-only view property whose value is the linked report's Name. It is filled when the
        /// DAO loads view properties, and it has no setter.
        /// </summary>
        public string ControlChartDefinitionName
        {
            get { return GetProperty(ControlChartDefinitionNameProperty); }
        }

        /// <summary>
        /// 分析组合详情
        /// </summary>
        [Label("分析组合详情")]
        public static readonly Property<string> TopicProperty = P<SpcCpkReportDetail>.Register(e => e.Topic);
        /// <summary>
        /// The config gives this column a length of 2000.
        /// </summary>
        public string Topic
        {
            get { return GetProperty(TopicProperty); }
            set { SetProperty(TopicProperty, value); }
        }
    }
}

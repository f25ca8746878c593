/*
 * Holds an anti-counterfeit record that ties host, handle, hidden label and link codes to a work
 * order, a UDI model, and production, printing and work-report details. Every value lives in a
 * registered framework property and is read and written through GetProperty and SetProperty rather
 * than backing fields, and WOSecurityConfig maps all of these properties to a table. Two module
 * settings, the report process and the report workshop, are attached to the entity type by
 * attribute. The ISecuritySegment members at the end return the host code directly and hand the
 * record's work order id to WOSecurityController, which produces the production and expiry date
 * strings.
 */
using CYVIVO.MES.Securitys;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Common;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.MES.WOSecuritys.Configs;
using CYVIVO.Items;
using CYVIVO.Domain;
using CYVIVO.MES.WOSecuritys.Algorithms;

namespace CYVIVO.MES.WOSecuritys
{
    /// <summary>
    /// Four of the string code fields here (host, handle, second handle, hidden label) are mirrored
    /// as filters on WOSecurityCriteria, so renaming or retyping them means changing both classes
    /// in step.
    /// </summary>
    [Serializable]
    [CriteriaQuery]
    [RootEntity]
    [Label("防伪信息")]
    [EntityWithConfig(typeof(ReportProcessConfig))]
    [EntityWithConfig(typeof(ReportWorkShopConfig))]
    public class WOSecurity : DataEntity, ISecuritySegment
    {
        /// <summary>
		/// 主机号
		/// </summary>
		[Label("主机号")]
        public static readonly Property<string> HostCodeStrProperty = P<WOSecurity>.Register(e => e.HostCodeStr);
        /// <summary>
        /// GetHostCodeStrSegment returns this value unchanged, so it is the piece of the record
        /// exposed through ISecuritySegment.
        /// </summary>
        public string HostCodeStr
        {
            get { return GetProperty(HostCodeStrProperty); }
            set { SetProperty(HostCodeStrProperty, value); }
        }

        /// <summary>
        /// 原主机号（换码前）
        /// </summary>
        [Label("原主机号")]
        public static readonly Property<string> OldHostCodeProperty = P<WOSecurity>.Register(e => e.OldHostCode);
        /// <summary>
        /// Nothing in this class copies HostCodeStr into this field when the host code changes; the
        /// code that reassigns the host code must fill it.
        /// </summary>
        public string OldHostCode
        {
            get { return GetProperty(OldHostCodeProperty); }
            set { SetProperty(OldHostCodeProperty, value); }
        }

        /// <summary>
        /// 手柄号
        /// </summary>
        [Label("手柄号")]
        public static readonly Property<string> HandleCodeStrProperty = P<WOSecurity>.Register(e => e.HandleCodeStr);
        public string HandleCodeStr
        {
            get { return GetProperty(HandleCodeStrProperty); }
            set { SetProperty(HandleCodeStrProperty, value); }
        }

        /// <summary>
        /// 双手柄号
        /// </summary>
        [Label("双手柄号")]
        public static readonly Property<string> HandleCodeStrBProperty = P<WOSecurity>.Register(e => e.HandleCodeStrB);
        public string HandleCodeStrB
        {
            get { return GetProperty(HandleCodeStrBProperty); }
            set { SetProperty(HandleCodeStrBProperty, value); }
        }

        /// <summary>
        /// 内置标签码
        /// </summary>
        [Label("内置标签码")]
        public static readonly Property<string> HideCodeProperty = P<WOSecurity>.Register(e => e.HideCode);
        public string HideCode
        {
            get { return GetProperty(HideCodeProperty); }
            set { SetProperty(HideCodeProperty, value); }
        }

        /// <summary>
        /// 关联码A
        /// </summary>
        [Label("关联码A")]
        public static readonly Property<string> UnionCodeAProperty = P<WOSecurity>.Register(e => e.UnionCodeA);
        /// <summary>
        /// The three link codes A, B and C are separate plain strings, and nothing here orders,
        /// validates or requires them.
        /// </summary>
        public string UnionCodeA
        {
            get { return GetProperty(UnionCodeAProperty); }
            set { SetProperty(UnionCodeAProperty, value); }
        }

        /// <summary>
        /// 关联码B
        /// </summary>
        [Label("关联码B")]
        public static readonly Property<string> UnionCodeBProperty = P<WOSecurity>.Register(e => e.UnionCodeB);
        public string UnionCodeB
        {
            get { return GetProperty(UnionCodeBProperty); }
            set { SetProperty(UnionCodeBProperty, value); }
        }

        /// <summary>
        /// 关联码C
        /// </summary>
        [Label("关联码C")]
        public static readonly Property<string> UnionCodeCProperty = P<WOSecurity>.Register(e => e.UnionCodeC);
        public string UnionCodeC
        {
            get { return GetProperty(UnionCodeCProperty); }
            set { SetProperty(UnionCodeCProperty, value); }
        }

        /// <summary>
        /// 生产编号
        /// </summary>
        [Label("生产编号")]
        public static readonly Property<string> PutCodeNumProperty = P<WOSecurity>.Register(e => e.PutCodeNum);
        /// <summary>
        /// WOSecurityConfig puts a database index on this column, so lookups by production number
        /// are the indexed path into WO_Security.
        /// </summary>
        public string PutCodeNum
        {
            get { return GetProperty(PutCodeNumProperty); }
            set { SetProperty(PutCodeNumProperty, value); }
        }

        /// <summary>
        /// 关联时间
        /// </summary>
        [Label("关联时间")]
        public static readonly Property<string> UnionTimeProperty = P<WOSecurity>.Register(e => e.UnionTime);
        /// <summary>
        /// Stored as a string rather than a DateTime, so its format is whatever the writer
        /// supplies, and any sorting or comparing of it is textual.
        /// </summary>
        public string UnionTime
        {
            get { return GetProperty(UnionTimeProperty); }
            set { SetProperty(UnionTimeProperty, value); }
        }

        /// <summary>
        /// 生产部门
        /// </summary>
        [Label("生产部门")]
        public static readonly Property<string> DepartMentNameProperty = P<WOSecurity>.Register(e => e.DepartMentName);
        public string DepartMentName
        {
            get { return GetProperty(DepartMentNameProperty); }
            set { SetProperty(DepartMentNameProperty, value); }
        }

        /// <summary>
        /// 机器名称
        /// </summary>
        [Label("机器名称")]
        public static readonly Property<string> ProdNameProperty = P<WOSecurity>.Register(e => e.ProdName);
        public string ProdName
        {
            get { return GetProperty(ProdNameProperty); }
            set { SetProperty(ProdNameProperty, value); }
        }

        /// <summary>
        /// 机器名称
        /// </summary>
        [Label("机器名称")]
        public static readonly Property<string> ModelTypeNameProperty = P<WOSecurity>.Register(e => e.ModelTypeName);
        public string ModelTypeName
        {
            get { return GetProperty(ModelTypeNameProperty); }
            set { SetProperty(ModelTypeNameProperty, value); }
        }

        /// <summary>
        /// 区分类型
        /// </summary>
        [Label("区分类型")]
        public static readonly Property<string> LanguageTypeNameProperty = P<WOSecurity>.Register(e => e.LanguageTypeName);
        /// <summary>
        /// The type distinction is held twice, as free text here and as the nullable LangType
        /// below; this class does not derive one from the other, so code that reads both must set
        /// both.
        /// </summary>
        public string LanguageTypeName
        {
            get { return GetProperty(LanguageTypeNameProperty); }
            set { SetProperty(LanguageTypeNameProperty, value); }
        }

        /// <summary>
        /// 区分类型
        /// </summary>
        [Label("区分类型")]
        public static readonly Property<LangType?> LangTypeProperty = P<WOSecurity>.Register(e => e.LangType);
        /// <summary>
        /// Null means no type has been chosen, a state kept apart from every real value of
        /// LangType.
        /// </summary>
        public LangType? LangType
        {
            get { return GetProperty(LangTypeProperty); }
            set { SetProperty(LangTypeProperty, value); }
        }

        /// <summary>
        /// Id
        /// </summary>
        [Label("Id")]
        public static readonly Property<String> DataUnionIDProperty = P<WOSecurity>.Register(e => e.DataUnionID);
        /// <summary>
        /// A string identifier separate from the entity's own key; this class neither generates nor
        /// checks it.
        /// </summary>
        public String DataUnionID
        {
            get { return GetProperty(DataUnionIDProperty); }
            set { SetProperty(DataUnionIDProperty, value); }
        }

        /// <summary>
        /// 是否报工
        /// </summary>
        [Label("是否报工")]
        public static readonly Property<bool> IsReportProperty = P<WOSecurity>.Register(e => e.IsReport);
        /// <summary>
        /// Together with FailCount, Remark, FailReason and ReportResult, this records the outcome
        /// of work reporting; the class only stores these values, and updating them is left to the
        /// reporting code.
        /// </summary>
        public bool IsReport
        {
            get { return GetProperty(IsReportProperty); }
            set { SetProperty(IsReportProperty, value); }
        }

        /// <summary>
        /// 报工失败次数
        /// </summary>
        [Label("报工失败次数")]
        [DefaultValue(0)]
        public static readonly Property<int> FailCountProperty = P<WOSecurity>.Register(e => e.FailCount);
        /// <summary>
        /// Registered with a default of 0, so a new record starts with no failed attempts; nothing
        /// here increments or caps the count.
        /// </summary>
        public int FailCount
        {
            get { return GetProperty(FailCountProperty); }
            set { SetProperty(FailCountProperty, value); }
        }

        /// <summary>
        /// 报工备注
        /// </summary>
        [Label("报工备注")]
        public static readonly Property<string> RemarkProperty = P<WOSecurity>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
    }

        /// <summary>
        /// 防伪码
        /// </summary>
        [Label("防伪码")]
        public static readonly Property<string> SecurityCodeProperty = P<WOSecurity>.Register(e => e.SecurityCode);
        public string SecurityCode
        {
            get { return GetProperty(SecurityCodeProperty); }
            set { SetProperty(SecurityCodeProperty, value); }
        }

        /// <summary>
        /// 机器配置
        /// </summary>
        [Label("机器配置")]
        public static readonly Property<MachineConfig?> MachineConfigProperty = P<WOSecurity>.Register(e => e.MachineConfig);
        /// <summary>
        /// MachineConfig and RequestResult are nullable value types, so "not set" stays distinct
        /// from every real value.
        /// </summary>
        public MachineConfig? MachineConfig
        {
            get { return GetProperty(MachineConfigProperty); }
            set { SetProperty(MachineConfigProperty, value); }
        }

        /// <summary>
        /// 请求结果
        /// </summary>
        [Label("请求结果")]
        public static readonly Property<RequestResult?> RequestResultProperty = P<WOSecurity>.Register(e => e.RequestResult);
        public RequestResult? RequestResult
        {
            get { return GetProperty(RequestResultProperty); }
            set { SetProperty(RequestResultProperty, value); }
        }

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<WOSecurity>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Association);
        /// <summary>
        /// Nullable reference id; null means no work order is linked, and GetProductionDate,
        /// GetLoseEfficacyDate and GetDueDate pass that null on to the controller.
        /// </summary>
        public double? WorkOrderId
        {
            get { return (double?)GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<WOSecurity>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
		/// <summary>
		/// Registered against WorkOrderIdProperty, so this entity and that id describe the same
		/// link.
		/// </summary>
		public WorkOrder WorkOrder
		{
			get { return GetRefEntity(WorkOrderProperty); }
			set { SetRefEntity(WorkOrderProperty, value); }
		}

        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<WOSecurity>.RegisterView(e => e.WorkOrderNo, p => p.WorkOrder.No);
        /// <summary>
        /// Read-only view value projected from the linked WorkOrder's No through RegisterView; it
        /// has no setter and changes only when the work order link changes.
        /// </summary>
        public string WorkOrderNo { get { return GetProperty(WorkOrderNoProperty); } }

        /// <summary>
        /// UDI码
        /// </summary>
        [Label("UDI码")]
        public static readonly Property<string> UdiProperty = P<WOSecurity>.Register(e => e.Udi);
        public string Udi
        {
            get { return GetProperty(UdiProperty); }
            set { SetProperty(UdiProperty, value); }
        }

        /// <summary>
        /// DI码
        /// </summary>
        [Label("DI码")]
        public static readonly Property<string> DiCodeProperty = P<WOSecurity>.Register(e => e.DiCode);
        public string DiCode
        {
            get { return GetProperty(DiCodeProperty); }
            set { SetProperty(DiCodeProperty, value); }
        }

        /// <summary>
        /// 报工结果
        /// </summary>
        [Label("报工结果")]
        public static readonly Property<ReportResult> ReportResultProperty = P<WOSecurity>.Register(e => e.ReportResult);
        public ReportResult ReportResult
        {
            get { return GetProperty(ReportResultProperty); }
            set { SetProperty(ReportResultProperty, value); }
        }

        /// <summary>
        /// 机器型号
        /// </summary>
        [Label("机器型号")]
        public static readonly IRefIdProperty UdiModelIdProperty = P<WOSecurity>.RegisterRefId<double>(e => e.UdiModelId, ReferenceType.Association);
        /// <summary>
        /// Reference id for UdiModel, paired with UdiModelProperty below in the same way
        /// WorkOrderId is paired with WorkOrder.
        /// </summary>
        public double? UdiModelId
        {
            get { return (double?)GetRefId(UdiModelIdProperty); }
            set { SetRefId(UdiModelIdProperty, value); }
        }
        public static readonly RefEntityProperty<UdiModel> UdiModelProperty = P<WOSecurity>.RegisterRef(e => e.UdiModel, UdiModelIdProperty);
        public UdiModel UdiModel
        {
            get { return GetRefEntity(UdiModelProperty); }
            set { SetRefEntity(UdiModelProperty, value); }
        }

        /// <summary>
        /// 检验员号
        /// </summary>
        [Label("检验员号")]
        public static readonly Property<string> InspectorNoProperty = P<WOSecurity>.Register(e => e.InspectorNo);
        public string InspectorNo
        {
            get { return GetProperty(InspectorNoProperty); }
            set { SetProperty(InspectorNoProperty, value); }
        }

        /// <summary>
        /// 合格证日期
        /// </summary>
        [Label("合格证日期")]
        public static readonly Property<DateTime?> QualifiedDateProperty = P<WOSecurity>.Register(e => e.QualifiedDate);
        /// <summary>
        /// Nullable, so a record with no certificate date stays null instead of holding
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? QualifiedDate
        {
            get { return GetProperty(QualifiedDateProperty); }
            set { SetProperty(QualifiedDateProperty, value); }
        }

        /// <summary>
        /// 客户名/备注
        /// </summary>
        [Label("客户名/备注")]
        public static readonly Property<string> CustomerRemarkProperty = P<WOSecurity>.Register(e => e.CustomerRemark);
        public string CustomerRemark
        {
            get { return GetProperty(CustomerRemarkProperty); }
            set { SetProperty(CustomerRemarkProperty, value); }
        }

        /// <summary>
        /// 额外配件号
        /// </summary>
        [Label("额外配件号")]
        public static readonly Property<string> AccessoriesSnProperty = P<WOSecurity>.Register(e => e.AccessoriesSn);
        public string AccessoriesSn
        {
            get { return GetProperty(AccessoriesSnProperty); }
            set { SetProperty(AccessoriesSnProperty, value); }
        }

        /// <summary>
        /// 失败原因
        /// </summary>
        [Label("失败原因")]
        public static readonly Property<string> FailReasonProperty = P<WOSecurity>.Register(e => e.FailReason);
        public string FailReason
        {
            get { return GetProperty(FailReasonProperty); }
            set { SetProperty(FailReasonProperty, value); }
        }

        /// <summary>
        /// 产品英文名称
        /// </summary>
        [Label("产品英文名称")]
        public static readonly Property<string> ProdNameEnProperty = P<WOSecurity>.Register(e => e.ProdNameEn);
        public string ProdNameEn
        {
            get { return GetProperty(ProdNameEnProperty); }
            set { SetProperty(ProdNameEnProperty, value); }
        }

        /// <summary>
        /// 中国制造
        /// </summary>
        [Label("中国制造")]
        public static readonly Property<bool> MadeInChinaProperty = P<WOSecurity>.Register(e => e.MadeInChina);
        /// <summary>
        /// This flag and the box and certificate variants below are three independent booleans;
        /// none is derived from another here.
        /// </summary>
        public bool MadeInChina
        {
            get { return GetProperty(MadeInChinaProperty); }
            set { SetProperty(MadeInChinaProperty, value); }
        }

        /// <summary>
        /// 中国制造（彩盒）
        /// </summary>
        [Label("中国制造（彩盒）")]
        public static readonly Property<bool> MadeInChinaForBoxProperty = P<WOSecurity>.Register(e => e.MadeInChinaForBox);
        public bool MadeInChinaForBox
        {
            get { return GetProperty(MadeInChinaForBoxProperty); }
            set { SetProperty(MadeInChinaForBoxProperty, value); }
        }

        /// <summary>
        /// 中国制造（合格证）
        /// </summary>
        [Label("中国制造（合格证）")]
        public static readonly Property<bool> MadeInChinaForQualifiedProperty = P<WOSecurity>.Register(e => e.MadeInChinaForQualified);
        public bool MadeInChinaForQualified
        {
            get { return GetProperty(MadeInChinaForQualifiedProperty); }
            set { SetProperty(MadeInChinaForQualifiedProperty, value); }
        }

        /// <summary>
        /// 批号
        /// </summary>
        [Label("批号")]
        public static readonly Property<string> BatchNoProperty = P<WOSecurity>.Register(e => e.BatchNo);
        public string BatchNo
        {
            get { return GetProperty(BatchNoProperty); }
            set { SetProperty(BatchNoProperty, value); }
        }

        /// <summary>
        /// 生产日期
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<string> ManufactureDateProperty = P<WOSecurity>.Register(e => e.ManufactureDate);
        /// <summary>
        /// The production date is kept both as free text here and as the nullable DateTime
        /// ProduceDate below; the class does not convert between them, so the two can disagree if
        /// only one is written.
        /// </summary>
        public string ManufactureDate
        {
            get { return GetProperty(ManufactureDateProperty); }
            set { SetProperty(ManufactureDateProperty, value); }
        }

        /// <summary>
        /// 生产日期（日期）
        /// </summary>
        [Label("生产日期（日期）")]
        public static readonly Property<DateTime?> ProduceDateProperty = P<WOSecurity>.Register(e => e.ProduceDate);
        public DateTime? ProduceDate
        {
            get { return GetProperty(ProduceDateProperty); }
            set { SetProperty(ProduceDateProperty, value); }
        }

        /// <summary>
        /// 工序Id
        /// </summary>
        [Label("工序Id")]
        public static readonly Property<double> ProcessIdProperty = P<WOSecurity>.Register(e => e.ProcessId);
        /// <summary>
        /// ProcessId and StationId are plain doubles, not reference properties like WorkOrderId, so
        /// no Process or station entity is loaded through them, and nothing here ties ProcessId to
        /// the process chosen in ReportProcessConfig.
        /// </summary>
        public double ProcessId
        {
            get { return GetProperty(ProcessIdProperty); }
            set { SetProperty(ProcessIdProperty, value); }
        }

        /// <summary>
        /// 工位Id
        /// </summary>
        [Label("工位Id")]
        public static readonly Property<double> StationIdProperty = P<WOSecurity>.Register(e => e.StationId);
        public double StationId
        {
            get { return GetProperty(StationIdProperty); }
            set { SetProperty(StationIdProperty, value); }
        }

        /// <summary>
        /// 已打印
        /// </summary>
        [Label("已打印")]
        public static readonly Property<bool> WasPrintedProperty = P<WOSecurity>.Register(e => e.WasPrinted);
        /// <summary>
        /// Only stored here; this class never sets it, so marking a record as printed is left to
        /// the printing code.
        /// </summary>
        public bool WasPrinted
        {
            get { return GetProperty(WasPrintedProperty); }
            set { SetProperty(WasPrintedProperty, value); }
        }

        /// <summary>
        /// Satisfies ISecuritySegment by returning the stored host code, which is null when none
        /// has been set.
        /// </summary>
        public string GetHostCodeStrSegment()
        {
            return this?.HostCodeStr;
        }

        /// <summary>
        /// Resolves WOSecurityController from the service container on each call and passes this
        /// record's work order id, possibly null, to GetWorkOrderSecurityCreateDate; the controller
        /// decides the returned string and its format.
        /// </summary>
        public string GetProductionDate()
        {
            return AppRuntime.Service.Resolve<WOSecurityController>().GetWorkOrderSecurityCreateDate(this?.WorkOrderId);
        }
        /// <summary>
        /// Asks the controller for the expiry date tied to this record's work order, resolving the
        /// controller anew on each call.
        /// </summary>
        public string GetLoseEfficacyDate()
        {
            return AppRuntime.Service.Resolve<WOSecurityController>().GetLoseEfficacyDate(this?.WorkOrderId);
        }
        /// <summary>
        /// Calls the same controller method with the same work order id as GetLoseEfficacyDate, so
        /// for one record both return the same string.
        /// </summary>
        public string GetDueDate()
        {
            return AppRuntime.Service.Resolve<WOSecurityController>().GetLoseEfficacyDate(this?.WorkOrderId);
        }
    }
}

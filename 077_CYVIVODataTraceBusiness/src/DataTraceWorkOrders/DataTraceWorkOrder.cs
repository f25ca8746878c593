/*
 * Defines the traceability production work order as a root entity and maps it to the DTRC_PRE_WO
 * table. Each value lives in a managed property registered through P<DataTraceWorkOrder>. Every
 * accessor goes through GetProperty/SetProperty or GetRefId/SetRefId rather than a backing field,
 * so the framework holds and tracks the state. Two links are modelled as an id property plus an
 * entity reference bound to it: one to TraceMainData and one to the posting Employee.
 * DataTraceWorkOrderConfig maps all those properties to columns, indexes the trace main data id
 * and turns on InvOrg handling. Printing is delegated to DataTraceWorkOrderPrintable through the
 * BillPrintable attribute.
 */
using CYVIVO.MES.WorkOrders;
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Common.Prints;

namespace CYVIVO.DataTrace.Business.DataTraceWorkOrders
{
    #region 实体
    /// <summary>
    /// 追溯生产订单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("追溯生产订单")]
    [BillPrintable(typeof(DataTraceWorkOrderPrintable))]
    public class DataTraceWorkOrder : DataTraceAuditBase
    {
        /// <summary>
        /// 追溯主数据
        /// </summary>
        [Label("追溯主数据")]
        public static readonly IRefIdProperty TraceMainDataIdProperty = P<DataTraceWorkOrder>.RegisterRefId(e => e.TraceMainDataId); public double TraceMainDataId { get { return this.GetRefId(TraceMainDataIdProperty); } set { this.SetRefId(TraceMainDataIdProperty, value); } }
        /// <summary>
        /// The reference is registered against TraceMainDataIdProperty, so TraceMainData and
        /// TraceMainDataId describe the same link. The id is a non-nullable double, unlike
        /// PostUserId, so the column carries a value for every row.
        /// DataTraceWorkOrderActivityListQueryer passes this id to the controller to list work
        /// orders, which is why the config indexes it.
        /// </summary>
        public static readonly RefEntityProperty<TraceMainData> TraceMainDataProperty = P<DataTraceWorkOrder>.RegisterRef(e => e.TraceMainData, TraceMainDataIdProperty); public TraceMainData TraceMainData { get { return GetRefEntity(TraceMainDataProperty); } set { this.SetRefEntity(TraceMainDataProperty, value); } }

        /// <summary>
        /// 文件编号
        /// </summary>
        [Label("文件编号")]
        public static readonly Property<string> DocumentNoProperty = P<DataTraceWorkOrder>.Register(e => e.DocumentNo);
        /// <summary>
        ///文件编号
        /// </summary>
        public string DocumentNo
        {
            // Reads through the managed property store; there is no backing field, so a new
            // property needs its own registered Property<T> before MapAllProperties can persist
            // it.
            get { return this.GetProperty(DocumentNoProperty); }
            set { this.SetProperty(DocumentNoProperty, value); }
        }

        /// <summary>
        /// 生产订单号
        /// </summary>
        [Label("生产订单号")]
        public static readonly Property<string> ErpWorkOrderNoProperty = P<DataTraceWorkOrder>.Register(e => e.ErpWorkOrderNo);
        /// <summary>
        /// 生产订单号
        /// </summary>
        public string ErpWorkOrderNo
        {
            // ErpWorkOrderNo and ErpWorkOrderLineNo are plain strings kept side by side; nothing
            // in this class combines them or checks that either is set.
            get { return this.GetProperty(ErpWorkOrderNoProperty); }
            set { this.SetProperty(ErpWorkOrderNoProperty, value); }
        }

        /// <summary>
        /// 生产订单行号
        /// </summary>
        [Label("生产订单行号")]
        public static readonly Property<string> ErpWorkOrderLineNoProperty = P<DataTraceWorkOrder>.Register(e => e.ErpWorkOrderLineNo);
        /// <summary>
        /// 生产订单行号
        /// </summary>
        public string ErpWorkOrderLineNo
        {
            get { return this.GetProperty(ErpWorkOrderLineNoProperty); }
            set { this.SetProperty(ErpWorkOrderLineNoProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> PlanQtyProperty = P<DataTraceWorkOrder>.Register(e => e.PlanQty);
        /// <summary>
        /// 数量
        /// </summary>
        public decimal PlanQty
        {
            // PlanQty is a decimal, so a quantity such as 12.5 is kept exactly, without binary
            // floating-point rounding.
            get { return this.GetProperty(PlanQtyProperty); }
            set { this.SetProperty(PlanQtyProperty, value); }
        }

        /// <summary>
        /// 产品代码
        /// </summary>
        [Label("产品代码")]
        public static readonly Property<string> ItemCodeProperty = P<DataTraceWorkOrder>.Register(e => e.ItemCode);
        /// <summary>
        ///产品代码
        /// </summary>
        public string ItemCode
        {
            // ItemCode, ItemName and SpecificationModel are stored as independent text copies, and
            // no item entity is referenced here, so this class never refreshes them from item
            // data.
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<DataTraceWorkOrder>.Register(e => e.ItemName);
        /// <summary>
        ///产品名称
        /// </summary>
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<DataTraceWorkOrder>.Register(e => e.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel
        {
            get { return this.GetProperty(SpecificationModelProperty); }
            set { this.SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// 车间
        /// </summary>
        [Label("车间")]
        public static readonly Property<string> WorkShopNameProperty = P<DataTraceWorkOrder>.Register(e => e.WorkShopName);
        /// <summary>
        /// 车间
        /// </summary>
        public string WorkShopName
        {
            // WorkShopName and ResourceName hold names only, with no id or reference, so within
            // this entity they can only be matched as text.
            get { return this.GetProperty(WorkShopNameProperty); }
            set { this.SetProperty(WorkShopNameProperty, value); }
        }

        /// <summary>
        /// 产线
        /// </summary>
        [Label("产线")]
        public static readonly Property<string> ResourceNameProperty = P<DataTraceWorkOrder>.Register(e => e.ResourceName);
        /// <summary>
        /// 产线
        /// </summary>
        public string ResourceName
        {
            get { return this.GetProperty(ResourceNameProperty); }
            set { this.SetProperty(ResourceNameProperty, value); }
        }

        /// <summary>
        /// 下达人
        /// </summary>
        [Label("下达人")]
        public static readonly Property<string> PostUserNameProperty = P<DataTraceWorkOrder>.Register(e => e.PostUserName);
        /// <summary>
        ///下达人
        /// </summary>
        public string PostUserName
        {
            // PostUserName is stored separately from PostUserId and PostUser; this class never
            // derives one from the other, so setting PostUser leaves the name unchanged unless the
            // caller also sets it.
            get { return this.GetProperty(PostUserNameProperty); }
            set { this.SetProperty(PostUserNameProperty, value); }
        }
        /// <summary>
        /// 下达人
        /// </summary>
        [Label("下达人")]
        public static readonly IRefIdProperty PostUserIdProperty = P<DataTraceWorkOrder>.RegisterRefId(e => e.PostUserId); public double? PostUserId { get { return this.GetRefId(PostUserIdProperty); } set { this.SetRefId(PostUserIdProperty, value); } }
        /// <summary>
        /// PostUserId is a nullable double, so a work order may have no posting employee; PostUser
        /// is bound to that id and resolves the Employee from it.
        /// </summary>
        public static readonly RefEntityProperty<Employee> PostUserProperty = P<DataTraceWorkOrder>.RegisterRef(e => e.PostUser, PostUserIdProperty); public Employee PostUser { get { return GetRefEntity(PostUserProperty); } set { this.SetRefEntity(PostUserProperty, value); } }

        /// <summary>
        /// 下达日期
        /// </summary>
        [Label("下达日期")]
        public static readonly Property<DateTime?> PostDateProperty = P<DataTraceWorkOrder>.Register(e => e.PostDate);
        /// <summary>
        /// 下达日期
        /// </summary>
        public DateTime? PostDate
        {
            // PostDate is nullable, so an unset posting date is stored as null, whereas the
            // planned start and end dates are non-nullable DateTime and always hold some value.
            get { return this.GetProperty(PostDateProperty); }
            set { this.SetProperty(PostDateProperty, value); }
        }

        /// <summary>
        /// 开工日期
        /// </summary>
        [Label("开工日期")]
        public static readonly Property<DateTime> PlanStartDateProperty = P<DataTraceWorkOrder>.Register(e => e.PlanStartDate);
        /// <summary>
        /// 开工日期
        /// </summary>
        public DateTime PlanStartDate
        {
            get { return this.GetProperty(PlanStartDateProperty); }
            set { this.SetProperty(PlanStartDateProperty, value); }
        }

        /// <summary>
        /// 完工日期
        /// </summary>
        [Label("完工日期")]
        public static readonly Property<DateTime> PlanEndDateProperty = P<DataTraceWorkOrder>.Register(e => e.PlanEndDate);
        /// <summary>
        /// 完工日期
        /// </summary>
        public DateTime PlanEndDate
        {
            // Nothing in this class checks that PlanEndDate is not earlier than PlanStartDate.
            get { return this.GetProperty(PlanEndDateProperty); }
            set { this.SetProperty(PlanEndDateProperty, value); }
        }

        /// <summary>
        /// 销售订单号
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> SoCodeProperty = P<DataTraceWorkOrder>.Register(e => e.SoCode);
        /// <summary>
        ///销售订单号
        /// </summary>
        public string SoCode
        {
            // SoCode and CustomerName are free text copied onto the order; no sales order or
            // customer entity is referenced.
            get { return this.GetProperty(SoCodeProperty); }
            set { this.SetProperty(SoCodeProperty, value); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<DataTraceWorkOrder>.Register(e => e.CustomerName);
        /// <summary>
        ///客户名称
        /// </summary>
        public string CustomerName
        {
            get { return this.GetProperty(CustomerNameProperty); }
            set { this.SetProperty(CustomerNameProperty, value); }
        }

        /// <summary>
        /// 生产类型
        /// </summary>
        [Label("生产类型")]
        public static readonly Property<WorkOrderTypeEnum?> WorkOrderTypeEnumProperty = P<DataTraceWorkOrder>.Register(e => e.WorkOrderTypeEnum);
        /// <summary>
        /// 生产类型
        /// </summary>
        public WorkOrderTypeEnum? WorkOrderTypeEnum
        {
            // The property shares its name with its enum type from CYVIVO.MES.WorkOrders, and it
            // is nullable, so an order can carry no production type.
            get { return this.GetProperty(WorkOrderTypeEnumProperty); }
            set { this.SetProperty(WorkOrderTypeEnumProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<DataTraceWorkOrder>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }
    }
    #endregion

    #region 实体配置
    /// <summary>
    /// 追溯生产订单配置
    /// </summary>
    internal class DataTraceWorkOrderConfig : EntityConfig<DataTraceWorkOrder>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties turns every property registered above into a column of DTRC_PRE_WO,
            // so a newly registered property gets a column without further configuration here.
            Meta.MapTable("DTRC_PRE_WO").MapAllProperties();
            // The index on the trace main data id serves listing work orders per trace record,
            // which is the lookup the activity list queryer asks for.
            Meta.Property(DataTraceWorkOrder.TraceMainDataIdProperty).ColumnMeta.HasIndex();
            // Enables the framework's InvOrg handling for this entity, as
            // ProductAllowPassBillDetailConfig also does.
            Meta.EnableInvOrg();
        }
    }
    #endregion
}

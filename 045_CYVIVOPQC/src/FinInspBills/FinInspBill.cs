/*
 * Defines the finished-product inspection bill as a root entity built on BillBase, along with the
 * configuration that validates it and maps it to storage. Each reference is registered as a pair:
 * a nullable double id property, and an entity property bound to that id. The sample,
 * standard-detail and attachment lists load lazily on first access. Read-only view properties pull
 * display names through reference chains, such as WorkOrder to Customer. The bill hands its
 * inspection details to BillBase by flattening every sample's own detail list. The config class
 * replaces the base required rules on item and inspection mode before mapping everything to one
 * table.
 */
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using System;
using System.Linq;
using CYVIVO.PQC.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.Common;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Core.Inspections;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Stations;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.QMS.Resources;
using CYVIVO.PQC.Common;

namespace CYVIVO.PQC.FinInspBills
{
    /// <summary>
    /// Four of the referenced ids (work order, workshop, line and factory) carry Required, while
    /// process, station and work group may stay null. Data authorization is declared on FactoryId
    /// against EmployeeEnterprise, and the EntityWithConfig attributes attach per-entity settings
    /// to this bill.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(FinInspBillCriteria))]
    [EntityWithConfig(typeof(NoConfig))] //系统默认参数
    [EntityWithConfig(typeof(FinInspNeedSignConfig))]//送检时是否需要签名
    [EntityWithConfig(typeof(FinInspIsShowFillCommandConfig))]//是否显示填充按钮
    [EntityWithConfig(typeof(FinInspBillProcessConfig))]//流程工序
    [EntityWithConfig(typeof(FinInspBillAuditorConfig))]//审核
    [EntityDataAuth(typeof(EmployeeEnterprise), "FactoryId", true)]
    [Label("成品检验单")]
    [DisplayMemberAttribute("No")]
    public class FinInspBill : BillBase
    {
        /// <summary>
        /// Every new bill starts as a production inspection, so a caller that needs another type
        /// must overwrite InspectionType after construction.
        /// </summary>
        public FinInspBill()
        {
            // 质检类型
            this.InspectionType = InspectionType.ProductionInspection;
        }
        #region 属性
        #region 工序
        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<FinInspBill>.RegisterRefId(e => e.ProcessId);
        /// <summary>
        /// The stored id comes back from GetRefNullableId and is cast to double?, so a bill with no
        /// process reports null here.
        /// </summary>
        public double? ProcessId
        {
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// Registered against ProcessIdProperty, so this entity property and ProcessId describe the
        /// same reference.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Tech.Processs.Process> ProcessProperty = P<FinInspBill>.RegisterRef(e => e.Process, ProcessIdProperty);
        public CYVIVO.Tech.Processs.Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        #endregion
        #region 工单
        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        [Required]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<FinInspBill>.RegisterRefId(e => e.WorkOrderId);
        /// <summary>
        /// Required, so a bill without a work order fails validation; CustomerName further down is
        /// also reached through this reference.
        /// </summary>
        public double? WorkOrderId
        {
            get { return (double?)GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.QMS.WorkOrders.WorkOrder> WorkOrderProperty = P<FinInspBill>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public CYVIVO.QMS.WorkOrders.WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
        #endregion
        #region 车间
        /// <summary>
        /// 车间
        /// </summary>
        [Label("车间")]
        [Required]
        public static readonly IRefIdProperty WorkShopIdProperty = P<FinInspBill>.RegisterRefId(e => e.WorkShopId);
        public double? WorkShopId
        {
            get { return (double?)GetRefNullableId(WorkShopIdProperty); }
            set { SetRefNullableId(WorkShopIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.QMS.Resources.WorkShop> WorkShopProperty = P<FinInspBill>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        public CYVIVO.QMS.Resources.WorkShop WorkShop
        {
            get { return GetRefEntity(WorkShopProperty); }
            set { SetRefEntity(WorkShopProperty, value); }
        }
        #endregion
        #region 产线
        /// <summary>
        /// 产线
        /// </summary>
        [Label("产线")]
        [Required]
        public static readonly IRefIdProperty LineIdProperty = P<FinInspBill>.RegisterRefId(e => e.LineId);
        /// <summary>
        /// Required, and the LineName view below reads its text through this reference.
        /// </summary>
        public double? LineId
        {
            get { return (double?)GetRefNullableId(LineIdProperty); }
            set { SetRefNullableId(LineIdProperty, value); }
        }
        public static readonly RefEntityProperty<WipResource> LineProperty = P<FinInspBill>.RegisterRef(e => e.Line, LineIdProperty);
        public WipResource Line
        {
            get { return GetRefEntity(LineProperty); }
            set { SetRefEntity(LineProperty, value); }
        }
        #endregion
        #region 工位
        /// <summary>
        /// 工位
        /// </summary>
        [Label("工位")]
        public static readonly IRefIdProperty StationIdProperty = P<FinInspBill>.RegisterRefId(e => e.StationId);
        public double? StationId
        {
            get { return (double?)GetRefNullableId(StationIdProperty); }
            set { SetRefNullableId(StationIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Tech.Stations.Station> StationProperty = P<FinInspBill>.RegisterRef(e => e.Station, StationIdProperty);
        public CYVIVO.Tech.Stations.Station Station
        {
            get { return GetRefEntity(StationProperty); }
            set { SetRefEntity(StationProperty, value); }
        }
        #endregion
        #region 班组
        /// <summary>
        /// 班组
        /// </summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<FinInspBill>.RegisterRefId(e => e.WorkGroupId);
        public double? WorkGroupId
        {
            get { return (double?)GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.WorkGroup> WorkGroupProperty = P<FinInspBill>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
        public CYVIVO.Resources.Employees.WorkGroup WorkGroup
        {
            get { return GetRefEntity(WorkGroupProperty); }
            set { SetRefEntity(WorkGroupProperty, value); }
        }
        #endregion
        #region 工厂
        /// <summary>
        /// 工厂
        /// </summary>
        [Label("工厂")]
        [Required]
        public static readonly IRefIdProperty FactoryIdProperty = P<FinInspBill>.RegisterRefId(e => e.FactoryId);
        /// <summary>
        /// FactoryId is the property named in the class's EntityDataAuth attribute, which ties data
        /// authorization to the bill's factory.
        /// </summary>
        public double? FactoryId
        {
            get { return (double?)GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<FinInspBill>.RegisterRef(e => e.Factory, FactoryIdProperty);
        public Enterprise Factory
        {
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }
        #endregion
        #region 是否成品检验
        /// <summary>
        /// 是否成品检验
        /// </summary>
        [Label("是否成品检验")]
        public static readonly Property<bool> IsFinInspProperty = P<FinInspBill>.Register(e => e.IsFinInsp);
        public bool IsFinInsp
        {
            get { return GetProperty(IsFinInspProperty); }
            set { SetProperty(IsFinInspProperty, value); }
        }
        #endregion
        #region 检验样本数
        /// <summary>
        /// 检验样本数
        /// </summary>
        [Label("检验样本数")]
        public static readonly Property<decimal> SampleQtyProperty = P<FinInspBill>.Register(e => e.SampleQty);
        /// <summary>
        /// Non-nullable, so a bill that never records a sample count holds 0, while Aql, Ac and Re
        /// below stay null until set.
        /// </summary>
        public decimal SampleQty
        {
            get { return GetProperty(SampleQtyProperty); }
            set { SetProperty(SampleQtyProperty, value); }
        }
        #endregion
        #region AQL
        /// <summary>
        /// AQL
        /// </summary>
        [Label("AQL")]
        public static readonly Property<decimal?> AqlProperty = P<FinInspBill>.Register(e => e.Aql);
        public decimal? Aql
        {
            get { return GetProperty(AqlProperty); }
            set { SetProperty(AqlProperty, value); }
        }
        #endregion
        #region Ac
        /// <summary>
        /// Ac
        /// </summary>
        [Label("Ac")]
        public static readonly Property<decimal?> AcProperty = P<FinInspBill>.Register(e => e.Ac);
        public decimal? Ac
        {
            get { return GetProperty(AcProperty); }
            set { SetProperty(AcProperty, value); }
        }
        #endregion
        #region Re
        /// <summary>
        /// Re
        /// </summary>
        [Label("Re")]
        public static readonly Property<decimal?> ReProperty = P<FinInspBill>.Register(e => e.Re);
        public decimal? Re
        {
            get { return GetProperty(ReProperty); }
            set { SetProperty(ReProperty, value); }
        }
        #endregion
        #region AsnId
        /// <summary>
        /// AsnId
        /// </summary>
        [Label("AsnId")]
        public static readonly Property<double> AsnIdProperty = P<FinInspBill>.Register(e => e.AsnId);
        /// <summary>
        /// AsnId is a plain double rather than a registered reference, so it has no entity
        /// navigation and holds 0 when unset.
        /// </summary>
        public double AsnId
        {
            get { return GetProperty(AsnIdProperty); }
            set { SetProperty(AsnIdProperty, value); }
        }
        #endregion
        #region 是否显示填充按钮
        /// <summary>
        /// 是否显示填充按钮
        /// </summary>
        [Label("是否显示填充按钮")]
        public static readonly Property<bool> IsShowProperty = P<FinInspBill>.Register(e => e.IsShow);
        public bool IsShow
        {
            get { return GetProperty(IsShowProperty); }
            set { SetProperty(IsShowProperty, value); }
        }
        #endregion
        #region 单据明细
        /// <summary>
        /// 单据明细
        /// </summary>
        [Label("单据明细")]
        public static readonly ListProperty<EntityList<FinInspSample>> DetailListProperty = P<FinInspBill>.RegisterList(e => e.DetailList);
        /// <summary>
        /// Loaded lazily on first access; each FinInspSample carries its own DetailList, which
        /// BillDetails flattens.
        /// </summary>
        public EntityList<FinInspSample> DetailList { get { return GetLazyList(DetailListProperty); } }
        #endregion
        /// <summary>
        /// Lazy list like DetailList, but BillDetails does not include it.
        /// </summary>
        public static readonly ListProperty<EntityList<FinStdDetail>> StandardDetailsProperty = P<FinInspBill>.RegisterList(e => e.StandardDetails);

        public EntityList<FinStdDetail> StandardDetails { get { return GetLazyList(StandardDetailsProperty); } }

        #region 附件清单
        /// <summary>
        /// 附件清单
        /// </summary>
        [Label("附件清单")]
        public static readonly ListProperty<EntityList<FinInspBillAttachment>> AttachmentListProperty = P<FinInspBill>.RegisterList(e => e.AttachmentList);
        public EntityList<FinInspBillAttachment> AttachmentList { get { return GetLazyList(AttachmentListProperty); } }
        #endregion

        #region Views
        /// <summary>
        /// View properties are computed from the referenced Line's Name and expose only a getter,
        /// so they cannot be assigned on the bill.
        /// </summary>
        [Label("产线")]
        public static readonly Property<string> LineNameProperty
            = P<FinInspBill>.RegisterView(e => e.LineName,
            p => p.Line.Name);
        public string LineName
        {
            get
            {
                return GetProperty(LineNameProperty);
            }
        }

        /// <summary>
        /// InspectionMode is declared on BillBase; this view follows it to its Name.
        /// </summary>
        [Label("检验方式")]
        public static readonly Property<string> InspectionModeNameProperty
            = P<FinInspBill>.RegisterView(e => e.InspectionModeName,
            p => p.InspectionMode.Name);
        public string InspectionModeName
        {
            get
            {
                return GetProperty(InspectionModeNameProperty);
            }
        }

        /// <summary>
        /// Follows two references, the bill's Item and then that item's Model, before reading the
        /// model name.
        /// </summary>
        [Label("产品机型")]
        public static readonly Property<string> ProductModelNameProperty
            = P<FinInspBill>.RegisterView(e => e.ProductModelName,
            p => p.Item.Model.Name);
        public string ProductModelName
        {
            get
            {
                return GetProperty(ProductModelNameProperty);
            }
        }

        /// <summary>
        /// Goes through WorkOrder to its Customer, so its value depends on the required work order
        /// reference.
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty
            = P<FinInspBill>.RegisterView(e => e.CustomerName,
            p => p.WorkOrder.Customer.Name);
        public string CustomerName
        {
            get
            {
                return GetProperty(CustomerNameProperty);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Flattens two levels: for two samples holding 3 and 4 details, the result is one
        /// EntityList of 7, and with no samples it is empty. Reading it triggers the lazy load of
        /// DetailList.
        /// </summary>
        public override EntityList BillDetails
        {
            get { return this.DetailList.SelectMany(p => p.DetailList).AsEntityList(); }
        }

        /// <summary>
        /// Always 0 for this bill type, whatever its references hold.
        /// </summary>
        public override double ContextSourceId
        {
            get { return 0; }
        }
    }

    /// <summary>
    /// Validation and storage setup for FinInspBill, applied through EntityConfig.
    /// </summary>
    internal class FinInspBillConfig : EntityConfig<FinInspBill>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            //先remove再加，不对外开放
            rules.ClearRules(BillBase.ItemIdProperty);
            rules.ClearRules(BillBase.InspectionModeIdProperty);
            // Both message builders ignore the entity and return a fixed localized text, so every
            // failing bill shows the same message.
            rules.AddRule(BillBase.ItemIdProperty, new RequiredRule { MessageBuilder = e => "产品编码不能为空".L10N() });
            rules.AddRule(BillBase.InspectionModeIdProperty, new RequiredRule { MessageBuilder = e => "检验方式不能为空".L10N() });

            // Base rules are declared after the replacements, so anything the base adds in this
            // call is not removed by the ClearRules calls above.
            base.AddValidations(rules);
        }

        protected override void ConfigMeta()
        {
            // All properties are mapped first, and the following lines adjust or exclude single
            // columns, so they must run after MapAllProperties.
            base.Meta.MapTable("PQC_FIN_INSP_BILL").MapAllProperties();
            base.Meta.Property(BillBase.MemoProperty).ColumnMeta.HasLength(2000);
            base.Meta.Property(BillBase.BatchNoProperty).ColumnMeta.HasLength(3000);
            // FailedListAuditorsDisplay gets no column, so its value is never persisted with the
            // bill.
            base.Meta.Property(BillBase.FailedListAuditorsDisplayProperty).DontMapColumn();

            base.Meta.EnablePhantoms();
            //如果有查询，加索引
            base.Meta.Property(DataEntity.CreateDateProperty).ColumnMeta.HasIndex();
        }
    }
}

/*
 * Defines the delivery plan record as a domain entity managed by the framework, together with the
 * configuration that maps it to a database table. Each value sits behind a static property
 * descriptor registered through P<DeliveryPlan>. The matching CLR property only forwards to
 * GetProperty or SetProperty on the base DataEntity, so the class declares no instance fields of
 * its own. The machine, sale order and sale order detail references are each a pair: a nullable
 * double id descriptor, and an entity descriptor built from that id. The view region declares
 * values read through those references, and DeliveryPlanConfig ties the registered descriptors to
 * the WMS_DELIVERY_PLAN table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Shipment.DeliveryPlans.Configs;
using CYVIVO.WMS.Shipment.DeliveryPlans;
using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech;

namespace CYVIVO.WMS.Shipment.DeliveryPlans
{
    #region Entity

    /// <summary>
    /// The class attributes bind the entity to DeliveryPlanNoConfig, make No its display member,
    /// mark it as a root entity, and name DeliveryPlanCriteria as the type used for condition
    /// queries.
    /// </summary>
    [CYVIVO.Common.Configs.EntityWithConfig(typeof(DeliveryPlanNoConfig))]
    [CYVIVO.ObjectModel.Label("发货计划(WMS)")]
    [CYVIVO.ObjectModel.DisplayMember(nameof(No))]
    [CYVIVO.RootEntity]
    [ConditionQueryType(typeof(DeliveryPlanCriteria))]
    [Serializable]
    public class DeliveryPlan : CYVIVO.Domain.DataEntity
    {
        #region Properties

        #region No
        /// <summary>
        /// The framework works with the descriptor, not the CLR property; the Register lambda only
        /// names the property being described, and every property below follows this
        /// descriptor-plus-wrapper shape.
        /// </summary>
        [CYVIVO.ObjectModel.Label("单号")]
        public static readonly CYVIVO.Domain.Property<string> NoProperty = CYVIVO.Domain.P<DeliveryPlan>.Register(e => e.No);
        /// <summary>
        /// Reads and writes go through the descriptor into the base entity's property store rather
        /// than a backing field, so changing a value means calling SetProperty with the right
        /// descriptor.
        /// </summary>
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }
        #endregion

        #region LineNo
        /// <summary>
        /// Being an int, LineNo cannot hold null, unlike the nullable date, weight and flag fields
        /// further down.
        /// </summary>
        [CYVIVO.ObjectModel.Label("行号")]
        public static readonly CYVIVO.Domain.Property<int> LineNoProperty = CYVIVO.Domain.P<DeliveryPlan>.Register(e => e.LineNo);
        public int LineNo
        {
            get { return this.GetProperty(LineNoProperty); }
            set { this.SetProperty(LineNoProperty, value); }
        }
        #endregion

        #region State
        /// <summary>
        /// PlanState and CarState are separate enums, and this class keeps no rule linking them or
        /// limiting transitions, so any value can be assigned directly.
        /// </summary>
        [CYVIVO.ObjectModel.Label("状态")]
        public static readonly CYVIVO.Domain.Property<PlanState> StateProperty = CYVIVO.Domain.P<DeliveryPlan>.Register(e => e.State);
        public PlanState State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }
        #endregion

        #region MachineId
        /// <summary>
        /// The id is registered as a double but exposed as double?, so null stands for no machine
        /// being referenced.
        /// </summary>
        [CYVIVO.ObjectModel.Label("机台号")]
        public static readonly CYVIVO.Domain.IRefIdProperty MachineIdProperty = CYVIVO.Domain.P<DeliveryPlan>.RegisterRefId<double>(e => e.MachineId, ReferenceType.Normal);
        public double? MachineId
        {
            // GetRefNullableId returns an untyped value, which is cast back to double? here; the
            // setter passes the nullable value through unchanged.
            get { return (double?)GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        /// <summary>
        /// Static field initializers run in textual order, so MachineIdProperty must stay declared
        /// above this line; if it were moved below, RegisterRef would receive a null id descriptor.
        /// The same ordering holds for the sale order and sale order detail pairs.
        /// </summary>
        [CYVIVO.ObjectModel.Label("机台号")]
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Resources.WipResources.WipResource> MachineProperty = CYVIVO.Domain.P<DeliveryPlan>.RegisterRef(e => e.Machine, MachineIdProperty);
        /// <summary>
        /// Machine and MachineId are two views of one reference, because MachineProperty was
        /// registered with MachineIdProperty as its id.
        /// </summary>
        public CYVIVO.Resources.WipResources.WipResource Machine
        {
            get { return this.GetRefEntity(MachineProperty); }
            set { this.SetRefEntity(MachineProperty, value); }
        }
        #endregion

        #region SaleOrderId
        [CYVIVO.ObjectModel.Label("销售订单")]
        public static readonly CYVIVO.Domain.IRefIdProperty SaleOrderIdProperty = CYVIVO.Domain.P<DeliveryPlan>.RegisterRefId<double>(e => e.SaleOrderId, ReferenceType.Normal);
        public double? SaleOrderId
        {
            get { return (double?)GetRefNullableId(SaleOrderIdProperty); }
            set { SetRefNullableId(SaleOrderIdProperty, value); }
        }

        /// <summary>
        /// CustomerCode, CustomerName, RequirementDeliveryDate and SaleOrderCodeView all read their
        /// values through this reference.
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.SO.SaleOrders.SaleOrder> SaleOrderProperty = CYVIVO.Domain.P<DeliveryPlan>.RegisterRef(e => e.SaleOrder, SaleOrderIdProperty);
        public CYVIVO.SO.SaleOrders.SaleOrder SaleOrder
        {
            get { return this.GetRefEntity(SaleOrderProperty); }
            set { this.SetRefEntity(SaleOrderProperty, value); }
        }
        #endregion

        #region SaleOrderDetailId
        /// <summary>
        /// The detail id is stored separately from SaleOrderId, and nothing in this class checks
        /// that the referenced detail belongs to the referenced order.
        /// </summary>
        [CYVIVO.ObjectModel.Label("销售订单明细行号")]
        public static readonly CYVIVO.Domain.IRefIdProperty SaleOrderDetailIdProperty = CYVIVO.Domain.P<DeliveryPlan>.RegisterRefId<double>(e => e.SaleOrderDetailId, ReferenceType.Normal);
        public double? SaleOrderDetailId
        {
            get { return (double?)GetRefNullableId(SaleOrderDetailIdProperty); }
            set { SetRefNullableId(SaleOrderDetailIdProperty, value); }
        }

        /// <summary>
        /// ItemCode, ItemName, ItemSpecificationModel, UnitName and SaleOrderDtlLineNoView read
        /// through this reference rather than through SaleOrder.
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.SO.SaleOrders.SaleOrderDetail> SaleOrderDetailProperty = CYVIVO.Domain.P<DeliveryPlan>.RegisterRef(e => e.SaleOrderDetail, SaleOrderDetailIdProperty);
        public CYVIVO.SO.SaleOrders.SaleOrderDetail SaleOrderDetail
        {
            get { return this.GetRefEntity(SaleOrderDetailProperty); }
            set { this.SetRefEntity(SaleOrderDetailProperty, value); }
        }
        #endregion

        #region Qty
        /// <summary>
        /// Despite its name, Qty carries the Chinese label for area; as a non-nullable decimal it
        /// cannot be null.
        /// </summary>
        [CYVIVO.ObjectModel.Label("面积")]
        public static readonly Property<decimal> QtyProperty = P<DeliveryPlan>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }
        #endregion

        #region CabinetType
        [CYVIVO.ObjectModel.Label("柜型/车型")]
        public static readonly Property<string> CabinetTypeProperty = P<DeliveryPlan>.Register(e => e.CabinetType);
        public string CabinetType
        {
            get { return this.GetProperty(CabinetTypeProperty); }
            set { this.SetProperty(CabinetTypeProperty, value); }
        }
        #endregion

        #region PlanDeliveryDate
        /// <summary>
        /// PlanDeliveryDate is a non-nullable DateTime while ActualDeliveryDate below is nullable,
        /// so only the actual date can be left null.
        /// </summary>
        [CYVIVO.ObjectModel.Label("计划交货日期")]
        public static readonly Property<DateTime> PlanDeliveryDateProperty = P<DeliveryPlan>.Register(e => e.PlanDeliveryDate);
        public DateTime PlanDeliveryDate
        {
            get { return this.GetProperty(PlanDeliveryDateProperty); }
            set { this.SetProperty(PlanDeliveryDateProperty, value); }
        }
        #endregion

        #region ActualDeliveryDate
        [CYVIVO.ObjectModel.Label("实际发货时间")]
        public static readonly Property<DateTime?> ActualDeliveryDateProperty = P<DeliveryPlan>.Register(e => e.ActualDeliveryDate);
        public DateTime? ActualDeliveryDate
        {
            get { return this.GetProperty(ActualDeliveryDateProperty); }
            set { this.SetProperty(ActualDeliveryDateProperty, value); }
        }
        #endregion 

        #region CarNumber
        [CYVIVO.ObjectModel.Label("车牌号")]
        public static readonly Property<string> CarNumberProperty = P<DeliveryPlan>.Register(e => e.CarNumber);
        public string CarNumber
        {
            get { return this.GetProperty(CarNumberProperty); }
            set { this.SetProperty(CarNumberProperty, value); }
        }
        #endregion

        #region Contacts
        [CYVIVO.ObjectModel.Label("联系人")]
        public static readonly Property<string> ContactsProperty = P<DeliveryPlan>.Register(e => e.Contacts);
        public string Contacts
        {
            get { return this.GetProperty(ContactsProperty); }
            set { this.SetProperty(ContactsProperty, value); }
        }
        #endregion

        #region ContactNumber
        [CYVIVO.ObjectModel.Label("联系电话")]
        public static readonly Property<string> ContactNumberProperty = P<DeliveryPlan>.Register(e => e.ContactNumber);
        public string ContactNumber
        {
            get { return this.GetProperty(ContactNumberProperty); }
            set { this.SetProperty(ContactNumberProperty, value); }
        }
        #endregion
        
        #region Remark
        [CYVIVO.ObjectModel.Label("备注")]
        public static readonly Property<string> RemarkProperty = P<DeliveryPlan>.Register(e => e.Remark);
        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }
        #endregion

        #region ShipmentNumber
        [CYVIVO.ObjectModel.Label("运编号")]
        public static readonly Property<string> ShipmentNumberProperty = P<DeliveryPlan>.Register(e => e.ShipmentNumber);
        public string ShipmentNumber
        {
            get { return this.GetProperty(ShipmentNumberProperty); }
            set { this.SetProperty(ShipmentNumberProperty, value); }
        }
        #endregion

        #region LadingBillNo
        [CYVIVO.ObjectModel.Label("提单号")]
        public static readonly Property<string> LadingBillNoProperty = P<DeliveryPlan>.Register(e => e.LadingBillNo);
        public string LadingBillNo
        {
            get { return this.GetProperty(LadingBillNoProperty); }
            set { this.SetProperty(LadingBillNoProperty, value); }
        }
        #endregion

        #region Isplan
        /// <summary>
        /// As a nullable bool, IsPlan has three states: true, false and null.
        /// </summary>
        [CYVIVO.ObjectModel.Label("有无计划")]
        public static readonly Property<bool?> IsPlanProperty = P<DeliveryPlan>.Register(e => e.IsPlan);
        public bool? IsPlan
        {
            get { return this.GetProperty(IsPlanProperty); }
            set { this.SetProperty(IsPlanProperty, value); }
        }
        #endregion

        #region CarState
        [CYVIVO.ObjectModel.Label("车辆状态")]
        public static readonly CYVIVO.Domain.Property<CarState> CarStateProperty = CYVIVO.Domain.P<DeliveryPlan>.Register(e => e.CarState);
        public CarState CarState
        {
            get { return this.GetProperty(CarStateProperty); }
            set { this.SetProperty(CarStateProperty, value); }
        }
        #endregion

        #region IsLetPass
        [CYVIVO.ObjectModel.Label("是否放行")]
        [System.ComponentModel.DefaultValue(0)]
        public static readonly Property<bool?> IsLetPassProperty = P<DeliveryPlan>.Register(e => e.IsLetPass);
        public bool? IsLetPass
        {
            get { return this.GetProperty(IsLetPassProperty); }
            set { this.SetProperty(IsLetPassProperty, value); }
        }
        #endregion

        #region EnteringTime
        /// <summary>
        /// EnteringTime, LeavingTime, WeighingTime and WeighingDownTime are all nullable and set
        /// independently; this class neither orders them nor checks that leaving comes after
        /// entering.
        /// </summary>
        [CYVIVO.ObjectModel.Label("进厂时间")]
        public static readonly Property<DateTime?> EnteringTimeProperty = P<DeliveryPlan>.Register(e => e.EnteringTime);
        public DateTime? EnteringTime
        {
            get { return this.GetProperty(EnteringTimeProperty); }
            set { this.SetProperty(EnteringTimeProperty, value); }
        }
        #endregion

        #region leavingTime
        [CYVIVO.ObjectModel.Label("出厂时间")]
        public static readonly Property<DateTime?> LeavingTimeProperty = P<DeliveryPlan>.Register(e => e.LeavingTime);
        public DateTime? LeavingTime
        {
            get { return this.GetProperty(LeavingTimeProperty); }
            set { this.SetProperty(LeavingTimeProperty, value); }
        }
        #endregion

        #region WeighingTime
        [CYVIVO.ObjectModel.Label("过毛时间")]
        public static readonly Property<DateTime?> WeighingTimeProperty = P<DeliveryPlan>.Register(e => e.WeighingTime);
        public DateTime? WeighingTime
        {
            get { return this.GetProperty(WeighingTimeProperty); }
            set { this.SetProperty(WeighingTimeProperty, value); }
        }
        #endregion

        #region WeighingDownTime
        [CYVIVO.ObjectModel.Label("过皮时间")]
        public static readonly Property<DateTime?> WeighingDownTimeProperty = P<DeliveryPlan>.Register(e => e.WeighingDownTime);
        public DateTime? WeighingDownTime
        {
            get { return this.GetProperty(WeighingDownTimeProperty); }
            set { this.SetProperty(WeighingDownTimeProperty, value); }
        }
        #endregion

        #region EnteringWeight
        /// <summary>
        /// The labels mark EnteringWeight as the gross weighing and LeavingWeight as the tare
        /// weighing, pairing them with WeighingTime and WeighingDownTime respectively.
        /// </summary>
        [CYVIVO.ObjectModel.Label("过毛重量")]
        public static readonly Property<decimal?> EnteringWeightProperty = P<DeliveryPlan>.Register(e => e.EnteringWeight);
        public decimal? EnteringWeight
        {
            get { return this.GetProperty(EnteringWeightProperty); }
            set { this.SetProperty(EnteringWeightProperty, value); }
        }
        #endregion

        #region LeavingWeight
        [CYVIVO.ObjectModel.Label("过皮重量")]
        public static readonly Property<decimal?> LeavingWeightProperty = P<DeliveryPlan>.Register(e => e.LeavingWeight);
        public decimal? LeavingWeight
        {
            get { return this.GetProperty(LeavingWeightProperty); }
            set { this.SetProperty(LeavingWeightProperty, value); }
        }
        #endregion

        #region NetWeight
        /// <summary>
        /// NetWeight is stored like any other property, and nothing in this class derives it from
        /// EnteringWeight and LeavingWeight, so it changes only when written. For example, gross
        /// 12.5 and tare 4.0 give a NetWeight of 8.5 only if some caller sets 8.5.
        /// </summary>
        [CYVIVO.ObjectModel.Label("净重")]
        public static readonly Property<decimal?> NetWeightProperty = P<DeliveryPlan>.Register(e => e.NetWeight);
        public decimal? NetWeight
        {
            get { return this.GetProperty(NetWeightProperty); }
            set { this.SetProperty(NetWeightProperty, value); }
        }
        #endregion

        #region Assistant
        /// <summary>
        /// Assistant and Transportation are free-text strings, not references.
        /// </summary>
        [CYVIVO.ObjectModel.Label("助理")]
        public static readonly Property<string> AssistantProperty = P<DeliveryPlan>.Register(e => e.Assistant);
        public string Assistant
        {
            get { return this.GetProperty(AssistantProperty); }
            set { this.SetProperty(AssistantProperty, value); }
        }
        #endregion

        #region Transportation
        [CYVIVO.ObjectModel.Label("储运")]
        public static readonly Property<string> TransportationProperty = P<DeliveryPlan>.Register(e => e.Transportation);
        public string Transportation
        {
            get { return this.GetProperty(TransportationProperty); }
            set { this.SetProperty(TransportationProperty, value); }
        }
        #endregion

        #region View
        #region CustomerCode
        /// <summary>
        /// RegisterView takes the property plus a path lambda, so this value is defined by
        /// following SaleOrder, then Customer, to Code; the CLR property exposes only a getter.
        /// </summary>
        [CYVIVO.ObjectModel.Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<DeliveryPlan>.RegisterView(e => e.CustomerCode, p => p.SaleOrder.Customer.Code);
        public string CustomerCode
        {
            get { return this.GetProperty(CustomerCodeProperty); }
        }
        #endregion

        #region CustomerName
        [CYVIVO.ObjectModel.Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<DeliveryPlan>.RegisterView(e => e.CustomerName, p => p.SaleOrder.Customer.Name);
        public string CustomerName
        {
            get { return this.GetProperty(CustomerNameProperty); }
        }
        #endregion

        #region ItemCode
        /// <summary>
        /// MaxLength(240) is attached to this view value. Unlike most properties in the view
        /// region, ItemCode and ItemName also expose a setter that calls SetProperty.
        /// </summary>
        [CYVIVO.Domain.MaxLength(240)]
        [CYVIVO.ObjectModel.Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<DeliveryPlan>.RegisterView(e => e.ItemCode, p => p.SaleOrderDetail.Item.Code);
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }
        #endregion

        #region ItemName
        [CYVIVO.Domain.MaxLength(240)]
        [CYVIVO.ObjectModel.Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<DeliveryPlan>.RegisterView(e => e.ItemName, p => p.SaleOrderDetail.Item.Name);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }
        #endregion

        #region ItemSpecificationModel
        /// <summary>
        /// Like the customer views, this property is read-only, and its path runs through
        /// SaleOrderDetail and its Item.
        /// </summary>
        [CYVIVO.ObjectModel.Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<DeliveryPlan>.RegisterView(e => e.ItemSpecificationModel, p => p.SaleOrderDetail.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return this.GetProperty(ItemSpecificationModelProperty); }
        }
        #endregion

        #region UnitName
        /// <summary>
        /// UnitName follows the detail's own Unit reference, not anything on the item.
        /// </summary>
        [CYVIVO.ObjectModel.Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<DeliveryPlan>.RegisterView(e => e.UnitName, p => p.SaleOrderDetail.Unit.Name);
        public string UnitName
        {
            get { return this.GetProperty(UnitNameProperty); }
        }
        #endregion

        #region RequirementDeliveryDate
        /// <summary>
        /// RequirementDeliveryDate comes from the sale order header and is separate from the plan's
        /// own PlanDeliveryDate and ActualDeliveryDate.
        /// </summary>
        [CYVIVO.ObjectModel.Label("通知发货时间")]
        public static readonly Property<DateTime?> RequirementDeliveryDateProperty = P<DeliveryPlan>.RegisterView(e => e.RequirementDeliveryDate, p => p.SaleOrder.RequirementDeliveryDate);
        public DateTime? RequirementDeliveryDate
        {
            get { return this.GetProperty(RequirementDeliveryDateProperty); }
        }
        #endregion

        #region SaleOrderCodeView
        /// <summary>
        /// The View suffix keeps this order code, read through the reference, apart from
        /// SaleOrderId, which holds the numeric reference itself.
        /// </summary>
        [CYVIVO.ObjectModel.Label("销售订单号")]
        public static readonly Property<string> SaleOrderCodeViewProperty = P<DeliveryPlan>.RegisterView(e => e.SaleOrderCodeView, p => p.SaleOrder.Code);
        public string SaleOrderCodeView
        {
            get { return this.GetProperty(SaleOrderCodeViewProperty); }
        }
        #endregion
        #region SaleOrderDtlLineNoView
        /// <summary>
        /// This property is declared as Property&lt;string&gt; and shares its label with
        /// SaleOrderDetailIdProperty; that descriptor holds the stored id, while this one reads the
        /// line number from the detail.
        /// </summary>
        [CYVIVO.ObjectModel.Label("销售订单明细行号")]
        public static readonly Property<string> SaleOrderDtlLineNoViewProperty = P<DeliveryPlan>.RegisterView(e => e.SaleOrderDtlLineNoView, p => p.SaleOrderDetail.LineNo);
        public string SaleOrderDtlLineNoView
        {
            get { return this.GetProperty(SaleOrderDtlLineNoViewProperty); }
        }
        #endregion
        #endregion

        #endregion
    }
    #endregion


    #region Extentions
    /// <summary>
    /// EntityConfig for DeliveryPlan; ConfigMeta sets up the entity's persistence metadata through
    /// Meta.
    /// </summary>
    internal class DeliveryPlanConfig : EntityConfig<DeliveryPlan>
    {
        protected override void ConfigMeta()
        {
            // MapTable names the table and MapAllProperties maps the registered descriptors, so a
            // new property added to the entity needs no extra mapping line here.
            Meta.MapTable("WMS_DELIVERY_PLAN").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
    #endregion
}

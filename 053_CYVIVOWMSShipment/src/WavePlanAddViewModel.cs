/*
 * Holds the input for creating a wave plan: warehouse, wave type, sow type and fineness, the
 * auto-allot flag, default assign and turnover rules, plan code, and the shipper by code and by
 * Customer reference. The fields it shares with WavePlan use the same names and value types.
 * Required marks the inputs that must be supplied: warehouse, wave type, sow type, both rules, sow
 * fineness and shipper code. Unlike WavePlan, Code is optional here, and the shipper also has an
 * optional id reference.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 波次计划添加模型
    /// </summary>
    [Serializable]
    [RootEntity]
    [CYVIVO.ObjectModel.Label("波次计划添加模型")]
    public class WavePlanAddViewModel : ViewModel
    {
        /// <summary>
        /// 仓库ID
        /// </summary>
        [Label("仓库")]
        [Required]
        public readonly static IRefIdProperty WarehouseIdProperty = P<WavePlanAddViewModel>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Weak);
        /// <summary>
        /// Required sits on WarehouseIdProperty. The id is a non-nullable double, and the Warehouse
        /// entity below is registered against it.
        /// </summary>
        public double WarehouseId
        {
            get { return GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        public readonly static RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<WavePlanAddViewModel>.RegisterRef<CYVIVO.Warehouses.Warehouse>(e => e.Warehouse, WarehouseIdProperty);
        public CYVIVO.Warehouses.Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 波次类型
        /// </summary>
        [Label("波次类型")]
        [Required]
        public readonly static Property<CYVIVO.Core.Enums.OrderType> OrderTypeProperty = P<WavePlanAddViewModel>.Register<CYVIVO.Core.Enums.OrderType>(e => e.OrderType);
        public CYVIVO.Core.Enums.OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 播种方式
        /// </summary>
        [Label("播种方式")]
        [Required]
        public readonly static Property<CYVIVO.Inventory.Commom.SowType> SowTypeProperty = P<WavePlanAddViewModel>.Register<CYVIVO.Inventory.Commom.SowType>(e => e.SowType);
        public CYVIVO.Inventory.Commom.SowType SowType
        {
            get { return GetProperty(SowTypeProperty); }
            set { SetProperty(SowTypeProperty, value); }
        }

        /// <summary>
        /// 自动分配播种工位
        /// </summary>
        [Label("自动分配播种工位")]
        public readonly static Property<bool> IsAutoAllotProperty = P<WavePlanAddViewModel>.Register<bool>(e => e.IsAutoAllot);
        /// <summary>
        /// Among the scalar and id inputs, only IsAutoAllot, Code and ShipperId lack Required. The
        /// entity-side properties carry none either.
        /// </summary>
        public bool IsAutoAllot
        {
            get { return GetProperty(IsAutoAllotProperty); }
            set { SetProperty(IsAutoAllotProperty, value); }
        }

        /// <summary>
        ///分配规则ID
        /// </summary>
        [Label("默认分配规则")]
        [Required]
        public readonly static IRefIdProperty AssignRuleIdProperty = P<WavePlanAddViewModel>.RegisterRefId<double>(e => e.AssignRuleId, ReferenceType.Weak);
        /// <summary>
        /// Labelled as the default assign rule. Required applies to this id property, and
        /// AssignRuleProperty below is bound to it.
        /// </summary>
        public double AssignRuleId
        {
            get { return GetRefId(AssignRuleIdProperty); }
            set { SetRefId(AssignRuleIdProperty, value); }
        }

        /// <summary>
        /// Declared before its XML comment, so that comment documents the AssignRule property below
        /// it rather than this field.
        /// </summary>
        public readonly static RefEntityProperty<CYVIVO.Inventory.Strategy.AssignRule> AssignRuleProperty = P<WavePlanAddViewModel>.RegisterRef<CYVIVO.Inventory.Strategy.AssignRule>(e => e.AssignRule, AssignRuleIdProperty);
        /// <summary>
        /// 分配规则 
        /// </summary>
        public CYVIVO.Inventory.Strategy.AssignRule AssignRule
        {
            get { return GetRefEntity(AssignRuleProperty); }
            set { SetRefEntity(AssignRuleProperty, value); }
        }

        /// <summary>
        ///周转规则ID
        /// </summary>
        [Label("默认周转规则")]
        [Required]
        public readonly static IRefIdProperty TurnOverRuleIdProperty = P<WavePlanAddViewModel>.RegisterRefId<double>(e => e.TurnOverRuleId, ReferenceType.Weak);
        /// <summary>
        /// Same id/entity pattern as AssignRuleId, labelled as the default turnover rule and
        /// Required.
        /// </summary>
        public double TurnOverRuleId
        {
            get { return GetRefId(TurnOverRuleIdProperty); }
            set { SetRefId(TurnOverRuleIdProperty, value); }
        }
        /// <summary>
        /// 周转规则 
        /// </summary>
        public readonly static RefEntityProperty<CYVIVO.Inventory.Strategy.TurnOverRule> TurnOverRuleProperty = P<WavePlanAddViewModel>.RegisterRef<CYVIVO.Inventory.Strategy.TurnOverRule>(e => e.TurnOverRule, TurnOverRuleIdProperty);
        public CYVIVO.Inventory.Strategy.TurnOverRule TurnOverRule
        {
            get { return GetRefEntity(TurnOverRuleProperty); }
            set { SetRefEntity(TurnOverRuleProperty, value); }
        }

        /// <summary>
        /// 播种细度
        /// </summary>
        [Label("播种细度")]
        [Required]
        public readonly static Property<SowFineness> SowSmallProperty = P<WavePlanAddViewModel>.Register<SowFineness>(e => e.SowFineness);

        /// <summary>
        /// As in WavePlan, the descriptor is named SowSmallProperty. It is Required here but has no
        /// Required attribute on the entity.
        /// </summary>
        public SowFineness SowFineness
        {
            get { return GetProperty(SowSmallProperty); }
            set { SetProperty(SowSmallProperty, value); }
        }

        /// <summary>
        /// 编码
        /// </summary>
        [Label("波次计划编码")]
        public readonly static Property<string> CodeProperty = P<WavePlanAddViewModel>.Register<string>(e => e.Code);
        /// <summary>
        /// No Required attribute, whereas WavePlan.CodeProperty is Required and NotDuplicate, so
        /// this model accepts a missing plan code.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 货主编码
        /// </summary>
        [Label("货主编码")]
        [Required]
        public readonly static Property<string> ShipperCodeProperty = P<WavePlanAddViewModel>.Register<string>(e => e.ShipperCode);
        /// <summary>
        /// Required here. WavePlan.ShipperCode caps the same value at 80 characters, but this
        /// property declares no limit.
        /// </summary>
        public string ShipperCode
        {
            get { return GetProperty(ShipperCodeProperty); }
            set { SetProperty(ShipperCodeProperty, value); }
        }

        /// <summary>
        /// 货主ID
        /// </summary>
        [Label("货主")]
        public readonly static IRefIdProperty ShipperIdProperty = P<WavePlanAddViewModel>.RegisterRefId<double>(e => e.ShipperId, ReferenceType.Weak);
        /// <summary>
        /// Nullable (GetRefNullableId) and not Required, so ShipperCode is the mandatory shipper
        /// input and this reference is optional.
        /// </summary>
        public double? ShipperId
        {
            get { return GetRefNullableId(ShipperIdProperty); }
            set { SetRefNullableId(ShipperIdProperty, value); }
        }

        /// <summary>
        /// 货主
        /// </summary>
        public readonly static RefEntityProperty<CYVIVO.CSM.Customers.Customer> ShipperProperty = P<WavePlanAddViewModel>.RegisterRef<CYVIVO.CSM.Customers.Customer>(e => e.Shipper, ShipperIdProperty);
        /// <summary>
        /// Customer entity bound to ShipperIdProperty. WavePlan has no matching reference and keeps
        /// only ShipperCode.
        /// </summary>
        public CYVIVO.CSM.Customers.Customer Shipper
        {
            get { return GetRefEntity(ShipperProperty); }
            set { SetRefEntity(ShipperProperty, value); }
        }
    }
}

/*
 * Defines a stored shipping plan analysis record, the table mapping for it, and a query object
 * that loads it. The entity holds plan fields (priority, quantity, dates, carrier, receiver
 * details, warehouse text and kitting state). It also holds id-plus-entity references to an item
 * and a customer, read-only view columns taken through those references, and a list of detail
 * rows. The config class maps every property to one table and sets explicit lengths for three text
 * columns. The criteria class carries a number filter and a newest-only flag and hands itself to
 * KittingController, whose result it returns as the list.
 */
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using System.Xml.Serialization;
using CYVIVO.WMS.Shipment.Kittings;
using CYVIVO.CSM.Customers;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Enums;
using CYVIVO.Packages;
using CYVIVO.LES;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.Shipment.Kittings
{
    #region CL01~02: ShippingPlanAnalysis
    /// <summary>
    /// Root entity displayed by its No value; NoConfig is given as its config type and
    /// ShippingPlanAnalysisCriteria is registered as the type used for condition queries.
    /// </summary>
    [Serializable]
    [ObjectModel.Label("发货计划分析")]
    [RootEntity]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig))]
    [ConditionQueryType(typeof(ShippingPlanAnalysisCriteria))]
    [DisplayMember(nameof(No))]
    public class ShippingPlanAnalysis : DataEntity
    {
        /// <summary>
        /// Every managed property below follows one pattern: a static registered descriptor plus an
        /// instance accessor that reads and writes through GetProperty/SetProperty, so no backing
        /// fields are declared in the class.
        /// </summary>
        [Label("优先级")]
        public static readonly Property<int> PriorityProperty = P<ShippingPlanAnalysis>.Register(e => e.Priority);
        public int Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }

        [Label("方案编号")]
        public static readonly Property<string> NoProperty = P<ShippingPlanAnalysis>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        [Label("方案描述")]
        public static readonly Property<string> ProjectDescProperty = P<ShippingPlanAnalysis>.Register(e => e.ProjectDesc);
        public string ProjectDesc
        {
            get { return GetProperty(ProjectDescProperty); }
            set { SetProperty(ProjectDescProperty, value); }
        }


        [Label("销售订单号")]
        public static readonly Property<string> SaleNoProperty = P<ShippingPlanAnalysis>.Register(e => e.SaleNo);
        public string SaleNo
        {
            get { return GetProperty(SaleNoProperty); }
            set { SetProperty(SaleNoProperty, value); }
        }

        /// <summary>
        /// The descriptor is named ItemExtPropProperty while the accessor is ItemExtPropName; the
        /// lambda passed to Register is what binds them, so renaming either one means keeping that
        /// lambda in step.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<String> ItemExtPropProperty = P<ShippingPlanAnalysis>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// Decimal quantity; nothing in this class checks its range, so zero or negative values are
        /// accepted at this level.
        /// </summary>
        [Label("计划发货数")]
        public static readonly Property<decimal> ShippingQtyProperty = P<ShippingPlanAnalysis>.Register(e => e.ShippingQty);
        public decimal ShippingQty
        {
            get { return GetProperty(ShippingQtyProperty); }
            set { SetProperty(ShippingQtyProperty, value); }
        }

        /// <summary>
        /// Both plan dates are non-nullable DateTime, unlike KittingType below, so there is no null
        /// state to mark an absent date.
        /// </summary>
        [Label("计划发货日期")]
        public static readonly Property<DateTime> ShippingDateProperty = P<ShippingPlanAnalysis>.Register(e => e.ShippingDate);
        public DateTime ShippingDate
        {
            get { return GetProperty(ShippingDateProperty); }
            set { SetProperty(ShippingDateProperty, value); }
        }

        [Label("计划交货日期")]
        public static readonly Property<DateTime> DeliveryDateProperty = P<ShippingPlanAnalysis>.Register(e => e.DeliveryDate);
        public DateTime DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }

        [Label("承运商")]
        public static readonly Property<string> CarrierProperty = P<ShippingPlanAnalysis>.Register(e => e.Carrier);
        public string Carrier
        {
            get { return GetProperty(CarrierProperty); }
            set { SetProperty(CarrierProperty, value); }
        }

        [Label("收货地址")]
        public static readonly Property<string> ReceiveAddressProperty = P<ShippingPlanAnalysis>.Register(e => e.ReceiveAddress);
        public string ReceiveAddress
        {
            get { return GetProperty(ReceiveAddressProperty); }
            set { SetProperty(ReceiveAddressProperty, value); }
        }

        [Label("收货人")]
        public static readonly Property<string> ReceiverProperty = P<ShippingPlanAnalysis>.Register(e => e.Receiver);
        public string Receiver
        {
            get { return GetProperty(ReceiverProperty); }
            set { SetProperty(ReceiverProperty, value); }
        }

        [Label("收货人电话")]
        public static readonly Property<string> ReceivePhoneProperty = P<ShippingPlanAnalysis>.Register(e => e.ReceivePhone);
        public string ReceivePhone
        {
            get { return GetProperty(ReceivePhoneProperty); }
            set { SetProperty(ReceivePhoneProperty, value); }
        }

        /// <summary>
        /// Item link stored as a non-nullable double id; RegisterRef pairs ItemProperty with this
        /// id descriptor, so the id and the Item entity are two views of one reference.
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<ShippingPlanAnalysis>.RegisterRefId(e => e.ItemId);
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<ShippingPlanAnalysis>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Customer reference uses the same id-plus-entity pairing as Item and is also
        /// non-nullable.
        /// </summary>
        public static readonly IRefIdProperty CustomerIdProperty = P<ShippingPlanAnalysis>.RegisterRefId(e => e.CustomerId);
        public double CustomerId
        {
            get { return GetRefId(CustomerIdProperty); }
            set { SetRefId(CustomerIdProperty, value); }
        }
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ShippingPlanAnalysis>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// Warehouse ids and names are kept as plain strings of up to 500 characters each (see the
        /// config), not as references, so nothing in this class ties them to Warehouse rows or
        /// keeps the two strings consistent with each other.
        /// </summary>
        [Label("仓库Id集合")]
        public static readonly Property<string> WarehouseIdsProperty = P<ShippingPlanAnalysis>.Register(e => e.WarehouseIds);
        public string WarehouseIds
        {
            get { return GetProperty(WarehouseIdsProperty); }
            set { SetProperty(WarehouseIdsProperty, value); }
        }


        [Label("仓库")]
        public static readonly Property<string> WarehouseNamesProperty = P<ShippingPlanAnalysis>.Register(e => e.WarehouseNames);
        public string WarehouseNames
        {
            get { return GetProperty(WarehouseNamesProperty); }
            set { SetProperty(WarehouseNamesProperty, value); }
        }

        /// <summary>
        /// Nullable enum, so null is a state distinct from every KittingType value.
        /// </summary>
        [Label("齐套情况")]
        public static readonly Property<KittingType?> KittingTypeProperty = P<ShippingPlanAnalysis>.Register(e => e.KittingType);
        public KittingType? KittingType
        {
            get { return GetProperty(KittingTypeProperty); }
            set { SetProperty(KittingTypeProperty, value); }
        }


        /// <summary>
        /// Detail rows point back here through ShippingPlanAnalysisDetail's composition id; the
        /// list has only a getter through GetLazyList, so callers work on the returned list instead
        /// of assigning a new one.
        /// </summary>
        public static readonly ListProperty<EntityList<ShippingPlanAnalysisDetail>> ShippingPlanAnalysisDetailListProperty = P<ShippingPlanAnalysis>.RegisterList(e => e.ShippingPlanAnalysisDetailList);
        public EntityList<ShippingPlanAnalysisDetail> ShippingPlanAnalysisDetailList
        {
            get { return GetLazyList(ShippingPlanAnalysisDetailListProperty); }
        }

        /// <summary>
        /// View properties are read-only: RegisterView takes the value through the Item reference
        /// path (p.Item.Code), so they have no setter and change only when the referenced item
        /// does.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ShippingPlanAnalysis>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ShippingPlanAnalysis>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// Same read-only view pattern, taken through the Customer reference instead of Item.
        /// </summary>
        [Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<ShippingPlanAnalysis>.RegisterView(e => e.CustomerCode, p => p.Customer.Code);
        public string CustomerCode
        {
            get { return GetProperty(CustomerCodeProperty); }
        }

        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<ShippingPlanAnalysis>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }

    }
    #endregion
    #region CL01~02: ShippingPlanAnalysisConfig
    /// <summary>
    /// Metadata configuration for ShippingPlanAnalysis, applied in the ConfigMeta override.
    /// </summary>
    internal class ShippingPlanAnalysisConfig : EntityConfig<ShippingPlanAnalysis>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SHIP_PlAN_AN")
            .MapAllProperties();

            // MapAllProperties has already mapped every property; these lines set column lengths
            // of 2000 for the description and 500 for each warehouse string, which caps how much
            // text one plan can hold there.
            Meta.Property(p => p.ProjectDesc).ColumnMeta.HasLength(2000);
            Meta.Property(p => p.WarehouseNames).ColumnMeta.HasLength(500);
            Meta.Property(p => p.WarehouseIds).ColumnMeta.HasLength(500);
            // Called after the column settings, matching the detail config.
            Meta.EnablePhantoms();
        }
    }
    #endregion


    #region CL01~02: ShippingPlanAnalysisCriteria
    /// <summary>
    /// ShippingPlanAnalysisCriteria: 计划查询
    /// </summary>
    [Serializable]
    [Label("计划查询")]
    [QueryEntity]
    public class ShippingPlanAnalysisCriteria : Criteria
    {
        /// <summary>
        /// Filter value only; how it is matched against plans is decided inside
        /// KittingController.GetShippingPlanAnalyses.
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> NoProperty = P<ShippingPlanAnalysisCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// Flag with no label; this class does not read it itself, it only travels to the
        /// controller with the rest of the criteria.
        /// </summary>
        public static readonly Property<bool> LoadNewestProperty = P<ShippingPlanAnalysisCriteria>.Register(e => e.LoadNewest);
        public bool LoadNewest
        {
            get { return GetProperty(LoadNewestProperty); }
            set { SetProperty(LoadNewestProperty, value); }
        }




        /// <summary>
        /// Fetch does no filtering of its own: it resolves KittingController from
        /// AppRuntime.Service, passes this whole criteria object, and returns the controller's list
        /// as is.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<KittingController>().GetShippingPlanAnalyses(this);
        }
    }
    #endregion


}

/*
 * Defines the scrap-order header as a root data entity. Each field is registered once as a static
 * property object, and the instance accessors read and write values through
 * GetProperty/SetProperty keyed by those objects. The factory, department and shipper references
 * are each stored as an id property paired with an entity property registered against that id, so
 * both views address one reference. Detail and label rows hang off two child lists that expose
 * only getters. The controller moves SilkScrapOrderState from Create through Submit to Finish and
 * fills ScrapQty from the details. Order numbers come from the rule in SilkScrapNoConfig, which
 * the EntityWithConfig attribute attaches here.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.WMS.SilkScraps.Configs;
using CYVIVO.CSM.Customers;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Common.Configs;

namespace CYVIVO.WMS.SilkScraps
{
    /// <summary>
    /// 草丝报废单
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SilkScrapCriteria))]
    [EntityWithConfig(typeof(SilkScrapNoConfig))]
    [global::CYVIVO.ObjectModel.Label("草丝报废")]
    public class SilkScrap : DataEntity
    {
        #region 属性声明
        /// <summary>
        /// 单号属性
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("单号")]
        public static readonly Property<string> NoProperty = P<SilkScrap>.Register(e => e.No);
        /// <summary>
        /// 单号
        /// </summary>
        public string No
        {
            // GetSilkScrapNo in the controller produces a value for this field from the configured
            // number rule; this setter stores whatever it is given without checks.
            get { return GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 订单状态属性
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("订单状态")]
        public static readonly Property<SilkScrapOrderState> SilkScrapOrderStateProperty = P<SilkScrap>.Register(e => e.SilkScrapOrderState);
        /// <summary>
        /// 订单状态
        /// </summary>
        public SilkScrapOrderState SilkScrapOrderState
        {
            // Submit sets Submit, undo sets Create, and processing sets Finish only when the value
            // is already Submit; each step also copies the same value onto every detail row, so
            // header and details move together.
            get { return GetProperty(SilkScrapOrderStateProperty); }
            set { this.SetProperty(SilkScrapOrderStateProperty, value); }
        }

        /// <summary>
        /// 订单类型属性
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("订单类型")]
        public static readonly Property<SilkScrapOrderType> SilkScrapOrderTypeProperty = P<SilkScrap>.Register(e => e.SilkScrapOrderType);
        /// <summary>
        /// 订单类型
        /// </summary>
        public SilkScrapOrderType SilkScrapOrderType
        {
            get { return GetProperty(SilkScrapOrderTypeProperty); }
            set { this.SetProperty(SilkScrapOrderTypeProperty, value); }
        }

        /// <summary>
        /// 工厂编号属性
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<SilkScrap>.RegisterRefId(e => e.FactoryId, ReferenceType.Unspecified);
        /// <summary>
        /// 工厂编号
        /// </summary>
        public double FactoryId
        {
            // The id is a non-nullable double, unlike EnterpriseId and ShipperId, so the getter
            // casts the stored id straight to double rather than to double?.
            get { return (double)GetRefId(FactoryIdProperty); }
            set { SetRefId(FactoryIdProperty, value); }
        }

        /// <summary>
        /// 工厂属性
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<SilkScrap>.RegisterRef(e => e.Factory, FactoryIdProperty);
        /// <summary>
        /// 工厂
        /// </summary>
        public Enterprise Factory
        {
            // Reads and writes go through FactoryProperty, which was registered against
            // FactoryIdProperty, so setting the entity and setting FactoryId address the same
            // reference.
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }     

        /// <summary>
        /// 部门编号属性
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("生产部门")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<SilkScrap>.RegisterRefId(e => e.EnterpriseId, ReferenceType.Unspecified);
        /// <summary>
        /// 部门编号
        /// </summary>
        public double? EnterpriseId
        {
            // Nullable, so a header may have no department; the nullable ref-id helpers are used
            // here instead of GetRefId/SetRefId.
            get { return (double?)GetRefNullableId(EnterpriseIdProperty); }
            set { SetRefNullableId(EnterpriseIdProperty, value); }
        }

        /// <summary>
        /// 部门属性
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<SilkScrap>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);
        /// <summary>
        /// 部门
        /// </summary>
        public Enterprise Enterprise
        {
            get { return GetRefEntity(EnterpriseProperty); }
            set { SetRefEntity(EnterpriseProperty, value); }
        }     

        /// <summary>
        /// 报废数属性
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("报废数")]
        public static readonly Property<decimal> ScrapQtyProperty = P<SilkScrap>.Register(e => e.ScrapQty);
        /// <summary>
        /// 报废数
        /// </summary>
        public decimal ScrapQty
        {
            // ScrapSilkScrap overwrites this with the sum of the detail ScrapQty values when an
            // order is finished. For example, details of 2.5 and 4 give 6.5, and an order with no
            // details gets 0.
            get { return GetProperty(ScrapQtyProperty); }
            set { this.SetProperty(ScrapQtyProperty, value); }
        }

        /// <summary>
        /// 报废单明细属性
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("报废单明细")]
        public static readonly ListProperty<EntityList<SilkScrapDetail>> SilkScrapDetailListProperty = P<SilkScrap>.RegisterList(e => e.SilkScrapDetailList);
        /// <summary>
        /// 报废单明细
        /// </summary>
        public EntityList<SilkScrapDetail> SilkScrapDetailList
        {
            // There is no setter: callers add or remove SilkScrapDetail rows through the returned
            // list, and the controller walks it to check each detail and restate its state.
            get { return GetLazyList(SilkScrapDetailListProperty); }
        }

        /// <summary>
        /// 报废单标签明细属性
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("报废单标签明细")]
        public static readonly ListProperty<EntityList<SilkScrapLabel>> SilkScrapLabelListProperty = P<SilkScrap>.RegisterList(e => e.SilkScrapLabelList);
        /// <summary>
        /// 报废单标签明细
        /// </summary>
        public EntityList<SilkScrapLabel> SilkScrapLabelList
        {
            // The controller reads and removes label rows through queries on SilkScrapId and
            // SilkScrapDetailId rather than through this list.
            get { return GetLazyList(SilkScrapLabelListProperty); }
        }

        /// <summary>
        /// 货主编号属性
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("货主")]
        public static readonly IRefIdProperty ShipperIdProperty = P<SilkScrap>.RegisterRefId(e => e.ShipperId, ReferenceType.Unspecified);
        /// <summary>
        /// 货主编号
        /// </summary>
        public double? ShipperId
        {
            get { return (double?)GetRefNullableId(ShipperIdProperty); }
            set { SetRefNullableId(ShipperIdProperty, value); }
        }

        /// <summary>
        /// 货主属性
        /// </summary>
        public static readonly RefEntityProperty<Customer> ShipperProperty = P<SilkScrap>.RegisterRef(e => e.Shipper, ShipperIdProperty);
        /// <summary>
        /// 货主
        /// </summary>
        public Customer Shipper
        {
            // This Customer reference is paired with ShipperIdProperty; ShipperCode and
            // ShipperName are separate stored fields that these accessors do not fill from the
            // entity.
            get { return GetRefEntity(ShipperProperty); }
            set { SetRefEntity(ShipperProperty, value); }
        }     

        /// <summary>
        /// 货主编码属性
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("货主编码")]
        [global::CYVIVO.Domain.MaxLength(80)]
        public static readonly Property<string> ShipperCodeProperty = P<SilkScrap>.Register(e => e.ShipperCode);
        /// <summary>
        /// 货主编码
        /// </summary>
        public string ShipperCode
        {
            // The MaxLength attribute limits this field to 80 characters; ShipperName below allows
            // 240.
            get { return GetProperty(ShipperCodeProperty); }
            set { this.SetProperty(ShipperCodeProperty, value); }
        }

        /// <summary>
        /// 货主名称属性
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("货主名称")]
        [global::CYVIVO.Domain.MaxLength(240)]
        public static readonly Property<string> ShipperNameProperty = P<SilkScrap>.Register(e => e.ShipperName);
        /// <summary>
        /// 货主名称
        /// </summary>
        public string ShipperName
        {
            get { return GetProperty(ShipperNameProperty); }
            set { this.SetProperty(ShipperNameProperty, value); }
        }

        /// <summary>
        /// 过账日期属性
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("过账日期")]
        public static readonly Property<DateTime?> PostingDateProperty = P<SilkScrap>.Register(e => e.PostingDate);
        /// <summary>
        /// 过账日期
        /// </summary>
        public DateTime? PostingDate
        {
            // This is nullable, and none of the controller's submit, undo or process steps sets
            // it, so it stays null until a caller assigns it.
            get { return GetProperty(PostingDateProperty); }
            set { this.SetProperty(PostingDateProperty, value); }
        }
        #endregion
    }
}

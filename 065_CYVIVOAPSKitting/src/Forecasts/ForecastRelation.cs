/*
 * Defines the forecast offset supply–demand link: each ForecastRelation ties a demand id to a
 * supply id for one item, with the quantity supplied and a supply factor. ForecastRelationConfig
 * maps every registered property to table APS_FORECAST_REL and turns off data sync and phantoms
 * for this entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.Forecasts
{
    /// <summary>
    /// 预测冲销
    /// </summary>
    [LabelAttribute("预测冲销供需关系")]
    [Serializable]
    [RootEntity]
    public class ForecastRelation : DataEntity
    {
        #region Property

        /// <summary>
        /// 需求对象ID
        /// </summary>
        [LabelAttribute("需求对象ID")]
        public static readonly Property<double> DemandIdProperty = P<ForecastRelation>.Register(e => e.DemandId);
        /// <summary>
        /// DemandId and SupplyId are plain double values rather than reference properties, so
        /// unlike ItemId no entity is registered or loaded for them.
        /// </summary>
        public double DemandId
        {
            get { return GetProperty(DemandIdProperty); }
            set { SetProperty(DemandIdProperty, value); }
        }

        /// <summary>
        /// 供给对象ID
        /// </summary>
        [LabelAttribute("供给对象ID")]
        public static readonly Property<double> SupplyIdProperty = P<ForecastRelation>.Register(e => e.SupplyId);
        public double SupplyId
        {
            get { return GetProperty(SupplyIdProperty); }
            set { SetProperty(SupplyIdProperty, value); }
        }

        /// <summary>
        /// 物料ID
        /// </summary>
        [LabelAttribute("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ForecastRelation>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// ItemId and Item are two views of one reference: ItemProperty is registered on
        /// ItemIdProperty, so the Item entity is resolved through the id stored here.
        /// </summary>
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<ForecastRelation>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }


        /// <summary>
        /// 供应数量
        /// </summary>
        [LabelAttribute("供应数量")]
        public static readonly Property<decimal> QtyProperty = P<ForecastRelation>.Register(e => e.Qty);
        /// <summary>
        /// The quantity supplied to the demand through this one link.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 供给系数
        /// </summary>
        [LabelAttribute("供给系数")]
        public static readonly Property<decimal> UnitQtyProperty = P<ForecastRelation>.Register(e => e.UnitQty);
        /// <summary>
        /// The supply factor kept alongside Qty; this class never combines the two, so any per-unit
        /// arithmetic belongs to the code that reads them.
        /// </summary>
        public decimal UnitQty
        {
            get { return GetProperty(UnitQtyProperty); }
            set { SetProperty(UnitQtyProperty, value); }
        }
        #endregion

    }

    // 对象数据库映射
    class ForecastRelationConfig : EntityConfig<ForecastRelation>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property registered above, ItemId included, so adding a
            // property to the entity also means adding its column to APS_FORECAST_REL.
            Meta.MapTable("APS_FORECAST_REL").MapAllProperties();
            Meta.DisableDataSync();
            Meta.DisablePhantoms();
        }

    }
}

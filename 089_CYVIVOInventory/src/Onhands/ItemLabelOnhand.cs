/*
 * Links a label number to one batch/LPN onhand row. Each record stores the referenced LotLpnOnhand
 * id and the label text in No. The id property and the entity property share one registered
 * reference, so assigning either LotLpnOnhand or LotLpnOnhandId updates the same link. The config
 * maps every registered property to a table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 标签库存（标签与批次LPN库存的对应中间表）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("标签库存")]
    public class ItemLabelOnhand : DataEntity
    {
        /// <summary>
        /// 批次LPN库存
        /// </summary>
        [Label("批次LPN库存")]
        public static readonly IRefIdProperty LotLpnOnhandIdProperty = P<ItemLabelOnhand>.RegisterRefId(e => e.LotLpnOnhandId, ReferenceType.Normal);
        public double LotLpnOnhandId
        {
            // The stored reference id is unboxed to double; LotLpnOnhandProperty below is
            // registered on this same id property.
            get { return (double)GetRefId(LotLpnOnhandIdProperty); }
            set { SetRefId(LotLpnOnhandIdProperty, value); }
        }
        public static readonly RefEntityProperty<LotLpnOnhand> LotLpnOnhandProperty = P<ItemLabelOnhand>.RegisterRef(e => e.LotLpnOnhand, LotLpnOnhandIdProperty);
        public LotLpnOnhand LotLpnOnhand
        {
            get { return GetRefEntity(LotLpnOnhandProperty); }
            set { SetRefEntity(LotLpnOnhandProperty, value); }
        }

        /// <summary>
        /// 标签号
        /// </summary>
        [Label("标签号")]
        public static readonly Property<string> NoProperty = P<ItemLabelOnhand>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
    }

    internal class ItemLabelOnhandConfig : EntityConfig<ItemLabelOnhand>
    {
        protected override void ConfigMeta()
        {
            // MapTable is called without a table name here, unlike the other onhand configs, so
            // the framework chooses the table name.
            Meta.MapTable().MapAllProperties();
        }
    }
}

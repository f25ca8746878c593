/*
 * Maps the pile (pallet) entity to table INV_PILE. Its code serves as the LPN, and a lazily loaded
 * list of PileDetail rows holds its contents. PileController reads and writes BillNo,
 * BusinessType, PileState and ItemState to track which bill holds a pile and whether it may be
 * used. PileConfig indexes Code because piles are looked up by code.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.Boxs;

namespace CYVIVO.Inventory.Piles
{
    /// <summary>
    /// 垛（托盘）：垛号即LPN，记录当前所在单据与业务、状态及垛上的明细
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("垛")]
    [DisplayMember(nameof(Pile.Code))]
    public class Pile : DataEntity
    {
        #region Property

        /// <summary>
        /// Code is the key callers use for every lookup and bulk update. The index is not declared
        /// unique here, so CreatePile rejects an existing code before saving.
        /// </summary>
        [Label("垛号")]
        public static readonly Property<string> CodeProperty = P<Pile>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// ValidatePileModel compares this value to a box model code, ignoring case. A null model
        /// never equals a non-null code.
        /// </summary>
        [Label("垛型")]
        public static readonly Property<string> ModelProperty = P<Pile>.Register(e => e.Model);
        public string Model
        {
            get { return GetProperty(ModelProperty); }
            set { SetProperty(ModelProperty, value); }
        }

        /// <summary>
        /// This is the bill currently holding the pile. ValidatePileBillNo treats a non-empty value
        /// other than the caller's bill as occupied. Recycling, and a cancel that empties the pile,
        /// set it back to null.
        /// </summary>
        [Label("单据号")]
        public static readonly Property<string> BillNoProperty = P<Pile>.Register(e => e.BillNo);
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }

        [Label("业务类型")]
        public static readonly Property<BusinessType?> BusinessTypeProperty = P<Pile>.Register(e => e.BusinessType);
        public BusinessType? BusinessType
        {
            get { return GetProperty(BusinessTypeProperty); }
            set { SetProperty(BusinessTypeProperty, value); }
        }

        /// <summary>
        /// PileState is not nullable. NotMove makes ValidatePileState throw, out-storage sets
        /// InUse, and recycle or an emptying cancel sets Idle.
        /// </summary>
        [Label("垛状态")]
        public static readonly Property<BoxState> PileStateProperty = P<Pile>.Register(e => e.PileState);
        public BoxState PileState
        {
            get { return GetProperty(PileStateProperty); }
            set { SetProperty(PileStateProperty, value); }
        }

        [Label("货物状态")]
        public static readonly Property<ItemState?> ItemStateProperty = P<Pile>.Register(e => e.ItemState);
        public ItemState? ItemState
        {
            get { return GetProperty(ItemStateProperty); }
            set { SetProperty(ItemStateProperty, value); }
        }

        [Label("货架编码")]
        public static readonly Property<string> ShelfCodeProperty = P<Pile>.Register(e => e.ShelfCode);
        public string ShelfCode
        {
            get { return GetProperty(ShelfCodeProperty); }
            set { SetProperty(ShelfCodeProperty, value); }
        }

        /// <summary>
        /// CreatePileLog copies this value into the log unless PileData supplies its own location.
        /// </summary>
        [Label("当前位置")]
        public static readonly Property<string> CurLocationProperty = P<Pile>.Register(e => e.CurLocation);
        public string CurLocation
        {
            get { return GetProperty(CurLocationProperty); }
            set { SetProperty(CurLocationProperty, value); }
        }
        [Label("批次")]
        public static readonly Property<string> LotProperty = P<Pile>.Register(e => e.Lot);
        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value); }
        }

        /// <summary>
        /// LPN（即垛号）
        /// </summary>
        public string Lpn
        {
            // Lpn is a read-only alias with no column of its own, so changing Code changes Lpn.
            get { return Code; }
        }

        [Label("明细")]
        public static readonly ListProperty<EntityList<PileDetail>> PileDetailListProperty = P<Pile>.RegisterList(e => e.PileDetailList);
        public EntityList<PileDetail> PileDetailList
        {
            // The list is loaded on first access. Controller methods add details to it or remove
            // them, then save the pile to persist the change.
            get { return GetLazyList(PileDetailListProperty); }
        }

        #endregion
    }

    internal class PileConfig : EntityConfig<Pile>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("INV_PILE").MapAllProperties();
            Meta.Property(Pile.CodeProperty).ColumnMeta.HasIndex();
            Meta.EnablePhantoms();
        }
    }
}

/*
 * Describes the PCB and PCBA settings of one item as a root entity: flags, panel count, enum
 * classifications, optional SMT and DIP fixture encodings and a lazy list of PcbPropertyDetail
 * rows. Each value lives in the managed property store, where a static registration names the slot
 * and the instance accessor reads or writes it through GetProperty or SetProperty. References come
 * in pairs: an id property registered with RegisterRefId, and an entity property registered with
 * RegisterRef over that id. The link to Item goes through ItemId, and ItemType is a read-only view
 * value taken from that Item.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Elec.Core.Fixtures;
using CYVIVO.Core.FixtureAccounts;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;


namespace CYVIVO.Elec.Core.Items
{
    /// <summary>
    /// PCB物料属性表
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("PCB物料属性")]
    public class PcbItemProperty : DataEntity
    {
        #region 属性

        /// <summary>
        /// 启用PCB
        /// </summary>
        [Label("启用PCB")]
        public static readonly Property<bool> IsUsePCBProperty = P<PcbItemProperty>.Register(e => e.IsUsePCB);
        /// <summary>
        /// 启用PCB
        /// </summary>
        public bool IsUsePCB
        {
            // PcbPropertyController reads this flag; a PCB item counts as combined only when it is
            // true and CombineType is Combine.
            get { return GetProperty(IsUsePCBProperty); }
            set { SetProperty(IsUsePCBProperty, value); }
        }

        /// <summary>
        /// 启用PCBA
        /// </summary>
        [Label("启用PCBA")]
        public static readonly Property<bool> IsUsePCBAProperty = P<PcbItemProperty>.Register(e => e.IsUsePCBA);
        /// <summary>
        /// 启用PCBA
        /// </summary>
        public bool IsUsePCBA
        {
            // PCBA counterpart of IsUsePCB; a combined PCBA needs this flag together with
            // ProCombineType.Combine.
            get { return GetProperty(IsUsePCBAProperty); }
            set { SetProperty(IsUsePCBAProperty, value); }
        }

        /// <summary>
        /// 拼板数
        /// </summary>
        [Label("拼板数")]
        public static readonly Property<Int32> PanelQtyProperty = P<PcbItemProperty>.Register(e => e.PanelQty);
        /// <summary>
        /// 拼板数
        /// </summary>
        public Int32 PanelQty
        {
            // PcbPropertyController.GetPanelQty returns this value, and returns 0 when the item
            // has no row.
            get { return GetProperty(PanelQtyProperty); }
            set { SetProperty(PanelQtyProperty, value); }
        }

        /// <summary>
        /// 可暴露时间
        /// </summary>
        [Label("可暴露时间")]
        public static readonly Property<Int32> ExposedHourProperty = P<PcbItemProperty>.Register(e => e.ExposedHour);
        /// <summary>
        /// 可暴露时间
        /// </summary>
        public Int32 ExposedHour
        {
            get { return GetProperty(ExposedHourProperty); }
            set { SetProperty(ExposedHourProperty, value); }
        }


        /// <summary>
        /// 组合方式
        /// </summary>
        [Label("组合方式")]
        public static readonly Property<String> CombineModeProperty = P<PcbItemProperty>.Register(e => e.CombineMode);
        /// <summary>
        /// 组合方式
        /// </summary>
        public String CombineMode
        {
            // PcbPropertyController writes this from the summed detail Qty, e.g. a total of 4
            // fills the {0} slot of the {0}组合1 pattern with 4. The setter stores any string as
            // given.
            get { return GetProperty(CombineModeProperty); }
            set { SetProperty(CombineModeProperty , value); }
        }


        /// <summary>
        /// 阴阳板
        /// </summary>
        [Label("阴阳板")]
        public static readonly Property<Boolean> IsTwoPanelProperty = P<PcbItemProperty>.Register(e => e.IsTwoPanel);
        /// <summary>
        /// 阴阳板
        /// </summary>
        public Boolean IsTwoPanel
        {
            get { return GetProperty(IsTwoPanelProperty); }
            set { SetProperty(IsTwoPanelProperty, value); }
        }

        /// <summary>
        /// PCB信息
        /// </summary>
        public static readonly ListProperty<EntityList<PcbPropertyDetail>> DetailsProperty = P<PcbItemProperty>
           .RegisterList(e => e.Details);
        /// <summary> PCB明细信息 </summary>
        public EntityList<PcbPropertyDetail> Details
        {
            // GetLazyList fills the child rows when they are needed. There is no setter, so
            // callers change the list contents, not the list itself.
            get { return GetLazyList(DetailsProperty); }
        }
        /// <summary>
        /// 拼板类型
        /// </summary>
        [Label("拼板类型")]
        public static readonly Property<PanelType> PanelTypeProperty = P<PcbItemProperty>.Register(e => e.PanelType);
        public PanelType PanelType
        {
            get { return GetProperty(PanelTypeProperty); }
            set { SetProperty(PanelTypeProperty, value); }
        }

        /// <summary>
        /// 材质类型
        /// </summary>
        [Label("材质类型")]
        public static readonly Property<MaterialType> MaterialTypeProperty = P<PcbItemProperty>.Register(e => e.MaterialType);
        public MaterialType MaterialType
        {
            get { return GetProperty(MaterialTypeProperty); }
            set { SetProperty(MaterialTypeProperty, value); }
        }

        /// <summary>
        /// 表面工艺
        /// </summary>
        [Label("表面工艺")]
        public static readonly Property<TechnologyType> TechnologyTypeProperty = P<PcbItemProperty>.Register(e => e.TechnologyType);
        public TechnologyType TechnologyType
        {
            get { return GetProperty(TechnologyTypeProperty); }
            set { SetProperty(TechnologyTypeProperty, value); }
        }

        /// <summary>
        /// 组合板
        /// </summary>
        [Label("组合板")]
        public static readonly Property<CombineType> CombineTypeProperty = P<PcbItemProperty>.Register(e => e.CombineType);
        /// <summary>
        /// Only CombineType.Combine counts in the controller's PCB combine checks; any other value
        /// means the PCB item is not combined.
        /// </summary>
        public CombineType CombineType
        {
            get { return GetProperty(CombineTypeProperty); }
            set { SetProperty(CombineTypeProperty, value); }
        }

        /// <summary>
        /// SMTEncodeId
        /// </summary>
        public static readonly IRefIdProperty SMTEncodeIdProperty = P<PcbItemProperty>.RegisterRefId(e => e.SMTEncodeId, ReferenceType.Normal);
        /// <summary>
        /// SMTEncodeId
        /// </summary>
        public Double? SMTEncodeId
        {
            // Null means no SMT fixture encoding is referenced. The result of GetRefNullableId is
            // cast to Double? to match this property's type.
            get { return (Double?)GetRefNullableId(SMTEncodeIdProperty); }
            set { SetRefNullableId(SMTEncodeIdProperty, value); }
        }

        /// <summary>
        /// SMT 制具编码
        /// </summary>
        public static readonly RefEntityProperty<FixtureEncode> SMTEncodeProperty = P<PcbItemProperty>.RegisterRef(e => e.SMTEncode, SMTEncodeIdProperty);
        /// <summary>
        /// SMT 制具编码
        /// </summary>
        public FixtureEncode SMTEncode
        {
            // Resolved through SMTEncodeProperty, which is registered over SMTEncodeIdProperty, so
            // this entity and SMTEncodeId describe the same link.
            get { return GetRefEntity(SMTEncodeProperty); }
            set { SetRefEntity(SMTEncodeProperty, value); }
        }


        /// <summary>
        /// DIPEncodeId
        /// </summary>
        public static readonly IRefIdProperty DIPEncodeIdProperty = P<PcbItemProperty>.RegisterRefId(e => e.DIPEncodeId, ReferenceType.Normal);
        /// <summary>
        /// DIPEncodeId
        /// </summary>
        public Double? DIPEncodeId
        {
            // Same nullable id pattern as SMTEncodeId, here for the DIP fixture encoding paired
            // with DIPEncode.
            get { return (Double?)GetRefNullableId(DIPEncodeIdProperty); }
            set { SetRefNullableId(DIPEncodeIdProperty, value); }
        }

        /// <summary>
        /// DIP 制具编码
        /// </summary>
        public static readonly RefEntityProperty<FixtureEncode> DIPEncodeProperty = P<PcbItemProperty>.RegisterRef(e => e.DIPEncode, DIPEncodeIdProperty);
        /// <summary>
        /// DIP 制具编码
        /// </summary>
        public FixtureEncode DIPEncode
        {
            get { return GetRefEntity(DIPEncodeProperty); }
            set { SetRefEntity(DIPEncodeProperty, value); }
        }

        /// <summary>
        /// 产品组合类型
        /// </summary>
        [Label("产品组合类型")]
        public static readonly Property<ProCombineType> ProCombineTypeProperty = P<PcbItemProperty>.Register(e => e.ProCombineType);
        /// <summary>
        /// 产品组合类型
        /// </summary>
        public ProCombineType ProCombineType
        {
            // The controller's PCBA combine checks test this for ProCombineType.Combine.
            get { return GetProperty(ProCombineTypeProperty); }
            set { SetProperty(ProCombineTypeProperty, value); }
        }

        /// <summary>
        /// ItemId
        /// </summary>
        [NotDuplicate]
        public static readonly IRefIdProperty ItemIdProperty = P<PcbItemProperty>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// ItemId
        /// </summary>
        public Double ItemId
        {
            // Unlike the fixture ids, this id is not nullable, so every row points at an item. Its
            // registration is marked NotDuplicate, and the controller's single-item lookups by
            // ItemId take the first match.
            get { return (Double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary> 物料 </summary>
        public static readonly RefEntityProperty<Item> IWarmingroperty = P<PcbItemProperty>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // Goes through the IWarmingroperty registration, which is tied to ItemIdProperty;
            // ItemType below is read through this reference.
            get { return GetRefEntity(IWarmingroperty); }
            set { SetRefEntity(IWarmingroperty, value); }
        }

        /// <summary>
        /// 物料类型
        /// </summary>
        [Label("物料类型")]
        public static readonly Property<ItemType> ItemTypeProperty = P<PcbItemProperty>.RegisterView(e => e.ItemType,p=>p.Item.Type);
        /// <summary>
        /// 物料类型
        /// </summary>
        public ItemType ItemType
        {
            // Getter only: RegisterView derives the value from Item.Type. The controller's queries
            // pass LoadWithViewProperty so that this value is loaded with the row.
            get { return GetProperty(ItemTypeProperty); }
        }


        #endregion
    }
}

/*
 * Records which standard craft card and machine one production note uses, as a child row owned by
 * its ProductionNote, with a version number, a history flag, an approval state, two optional
 * ratios and a lazily loaded list of ProductBatchPara. Each public property has no backing field:
 * it wraps a static Property registered through P<ProductBatchCraft>, and its getter and setter
 * pass that static object as the key to GetProperty/SetProperty or to the reference helpers. Each
 * reference is split into an id property and an entity property registered against that id. The
 * view properties are registered with a path lambda, so their values are read through the
 * ProductionNote or StCraftCard references instead of being set directly.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.StandardCraftCards;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.WipResources;
using System;
using System.ComponentModel;

namespace CYVIVO.MES.ProductionNotes
{
    /// <summary>
    ///产品批次工艺
    /// </summary>
    [ChildEntity]
    [Serializable()]
    [Label("产品批次工艺")]
    public class ProductBatchCraft : DataEntity
	{
		#region 特性


        /// <summary>
        /// 产品工艺版本
        /// </summary>
        [Label("产品工艺版本")]
        public static readonly Property<int> CraftVersionProperty = P<ProductBatchCraft>.Register(e => e.CraftVersion);

        /// <summary>
        /// 产品工艺版本
        /// </summary>
        [Label("产品工艺版本")]
        public int CraftVersion
        {
            // The lambda in the Register call names this property, so the static field and the
            // wrapper must stay paired; a renamed property needs a matching lambda, or the key no
            // longer points at it.
            get { return GetProperty(CraftVersionProperty); }
            set { SetProperty(CraftVersionProperty, value); }
        }
        /// <summary>
        /// 是否历史版本
        /// </summary>
        [Label("是否历史版本")]
        [DefaultValue(false)]
        public static readonly Property<bool> IsHistoryVerProperty = P<ProductBatchCraft>.Register(e => e.IsHistoryVer);

        /// <summary>
        /// 是否历史版本
        /// </summary>
        [Label("是否历史版本")]
        public bool IsHistoryVer
        {
            get { return GetProperty(IsHistoryVerProperty); }
            set { SetProperty(IsHistoryVerProperty, value); }
        }
        /// <summary>
        /// 工艺卡
        /// </summary>
        [Label("工艺卡")]
        public static readonly IRefIdProperty StCraftCardIdProperty = P<ProductBatchCraft>.RegisterRefId<double>(e => e.StCraftCardId, ReferenceType.Association);

        /// <summary>
        /// 工艺卡
        /// </summary>>
		[Label("工艺卡")]
        public double? StCraftCardId
        {
            // The card link is optional: the id is a nullable double and is registered as an
            // Association, so a row can exist with no card and this getter then returns null.
            get { return (double?)GetRefNullableId(StCraftCardIdProperty); }
            set { SetRefNullableId(StCraftCardIdProperty, value); }
        }

        /// <summary>
        /// 工艺卡
        /// </summary>>
        [Label("工艺卡")]
        public static readonly RefEntityProperty<StandardCraftCard> StCraftCardProperty = P<ProductBatchCraft>.RegisterRef<StandardCraftCard>(e => e.StCraftCard, StCraftCardIdProperty);

        /// <summary>
        /// 工艺卡
        /// </summary>
		[Label("工艺卡")]
        public StandardCraftCard StCraftCard
        {
            // StCraftCardProperty was registered against StCraftCardIdProperty, so this entity and
            // StCraftCardId describe one link rather than two separate values.
            get { return GetRefEntity(StCraftCardProperty); }
            set { SetRefEntity(StCraftCardProperty, value); }
        }
        /// <summary>
        /// 是否已送审
        /// </summary>
        [Label("是否已送审")]
        public static readonly Property<YesNo> NeedApprovalProperty = P<ProductBatchCraft>.Register(e => e.NeedApproval);

        /// <summary>
        /// 是否已送审
        /// </summary>
        [Label("是否已送审")]
        public YesNo NeedApproval
        {
            get { return GetProperty(NeedApprovalProperty); }
            set { SetProperty(NeedApprovalProperty, value); }
        }
        /// <summary>
        /// 生产通知单
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<ProductBatchCraft>.RegisterRefId<double>(e => e.ProductionNoteId, ReferenceType.Parent);

        /// <summary>
        /// 生产通知单
        /// </summary>>
		[Label("生产通知单")]
        public double ProductionNoteId
        {
            // This is the only reference registered as ReferenceType.Parent, which makes the
            // ProductionNote the owner of this child row; the getter casts to a non-nullable
            // double, so each row is expected to carry a note id.
            get { return (double)GetRefId(ProductionNoteIdProperty); }
            set { SetRefId(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// 生产通知单
        /// </summary>>
        [Label("生产通知单")]
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<ProductBatchCraft>.RegisterRef<ProductionNote>(e => e.ProductionNote, ProductionNoteIdProperty);

        /// <summary>
        /// 生产通知单
        /// </summary>
		[Label("生产通知单")]
        public ProductionNote ProductionNote
        {
            // Backed by ProductionNoteProperty, which is registered against
            // ProductionNoteIdProperty; ProductionNoteNo, MachineCode and MachineName all read
            // their values through this reference.
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }
        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<ProductBatchCraft>.RegisterRefId<double>(e => e.MachineId, ReferenceType.Association);

        /// <summary>
        /// 机台号
        /// </summary>>
		[Label("机台号")]
        public double? MachineId
        {
            // Optional like the card id: nullable and registered as an Association, so a row
            // without its own machine reads null here.
            get { return (double?)GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        /// <summary>
        /// 机台号
        /// </summary>>
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<ProductBatchCraft>.RegisterRef<WipResource>(e => e.Machine, MachineIdProperty);

        /// <summary>
        /// 机台号
        /// </summary>
		[Label("机台号")]
        public WipResource Machine
        {
            // This is the row's own machine; MachineCode and MachineName below do not read it,
            // they follow the note's machine instead.
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }
        /// <summary>
        /// 牵伸比
        /// </summary>
        [Label("牵伸比")]
        public static readonly Property<decimal?> QianShengRateProperty = P<ProductBatchCraft>.Register(e => e.QianShengRate);

        /// <summary>
        /// 牵伸比
        /// </summary>
        [Label("牵伸比")]
        public decimal? QianShengRate
        {
            // Nullable decimal, so a ratio that was never entered reads as null rather than as
            // zero; code doing arithmetic with it must handle the null case.
            get { return GetProperty(QianShengRateProperty); }
            set { SetProperty(QianShengRateProperty, value); }
        }
        /// <summary>
        /// 回缩比
        /// </summary>
        [Label("回缩比")]
        public static readonly Property<decimal?> HuiSuoRateProperty = P<ProductBatchCraft>.Register(e => e.HuiSuoRate);

        /// <summary>
        /// 回缩比
        /// </summary>
        [Label("回缩比")]
        public decimal? HuiSuoRate
        {
            // Same nullable rule as QianShengRate: a value that was never entered is null, not
            // zero.
            get { return GetProperty(HuiSuoRateProperty); }
            set { SetProperty(HuiSuoRateProperty, value); }
        }
        /// <summary>
        /// 产品批次-设备参数
        /// </summary>
        [Label("产品批次-设备参数")]
        public static readonly ListProperty<EntityList<ProductBatchPara>> ProductBatchParatListProperty = P<ProductBatchCraft>.RegisterList(e => e.ProductBatchParatList);

        /// <summary>
        /// 产品批次-设备参数
        /// </summary>
		[Label("产品批次-设备参数")]
        public EntityList<ProductBatchPara> ProductBatchParatList
        {
            // Read-only wrapper: callers add and remove ProductBatchPara items in the returned
            // list, because there is no setter to replace the list itself.
            get { return GetLazyList(ProductBatchParatListProperty); }
        }
        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<ProductBatchCraft>.RegisterView(e => e.ProductionNoteNo, p => p.ProductionNote.No);
        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("生产通知单号")]
        public string ProductionNoteNo
        {
            // Read-only view value taken along the path ProductionNote.No, so it depends on the
            // parent reference rather than on anything stored in this row.
            get { return GetProperty(ProductionNoteNoProperty); }
        }
        /// <summary>
        /// 机台号编码
        /// </summary>
        [Label("机台号编码")]
        public static readonly Property<string> MachineCodeProperty = P<ProductBatchCraft>.RegisterView(e => e.MachineCode, p => p.ProductionNote.Machine.Code);
        /// <summary>
        /// 机台号编码
        /// </summary>
        [Label("机台号编码")]
        public string MachineCode
        {
            // The path is ProductionNote.Machine.Code, the machine of the parent note; a different
            // MachineId set on this row does not change this value.
            get { return GetProperty(MachineCodeProperty); }
        }
        /// <summary>
        /// 机台名称
        /// </summary>
        [Label("机台名称")]
        public static readonly Property<string> MachineNameProperty = P<ProductBatchCraft>.RegisterView(e => e.MachineName, p => p.ProductionNote.Machine.Name);
        /// <summary>
        /// 机台名称
        /// </summary>
        [Label("机台名称")]
        public string MachineName
        {
            // Follows the same path as MachineCode, through ProductionNote.Machine, so it can
            // differ from the name of this row's own Machine.
            get { return GetProperty(MachineNameProperty); }
        }
        /// <summary>
        /// 工艺卡名称
        /// </summary>
        [Label("工艺卡名称")]
        public static readonly Property<string> StCraftCardNameProperty = P<ProductBatchCraft>.RegisterView(e => e.StCraftCardName, p => p.StCraftCard.Name);
        /// <summary>
        /// 工艺卡名称
        /// </summary>
        [Label("工艺卡名称")]
        public string StCraftCardName
        {
            // View value taken along StCraftCard.Name; unlike the note views it also has a setter
            // that writes through SetProperty with the same key.
            get { return GetProperty(StCraftCardNameProperty); }
            set { SetProperty(StCraftCardNameProperty, value); }
        }
        /// <summary>
        /// 工艺卡版本
        /// </summary>
        [Label("工艺卡版本")]
        public static readonly Property<string> StCraftCardVersionProperty = P<ProductBatchCraft>.RegisterView(e => e.StCraftCardVersion, p => p.StCraftCard.Version);
        /// <summary>
        /// 工艺卡版本
        /// </summary>
        [Label("工艺卡版本")]
        public string StCraftCardVersion
        {
            // Taken from StCraftCard.Version, a string, and kept apart from CraftVersion, the int
            // stored on this row; the two are separate values.
            get { return GetProperty(StCraftCardVersionProperty); }
            set { SetProperty(StCraftCardVersionProperty, value); }
        }
        /// <summary>
        /// 是否新增
        /// </summary>
        [Label("是否新增")]
        public static readonly Property<bool> IsFirstProperty = P<ProductBatchCraft>.Register(e => e.IsFirst);

        /// <summary>
        /// 是否新增
        /// </summary>
        [Label("是否新增")]
        public bool IsFirst
        {
            // ProductBatchCraftConfig tells the mapping not to give this property a column, so its
            // value is not saved with the row.
            get { return GetProperty(IsFirstProperty); }
            set { SetProperty(IsFirstProperty, value); }
        }
        #endregion
    }
}

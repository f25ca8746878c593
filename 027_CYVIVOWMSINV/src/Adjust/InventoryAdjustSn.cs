/*
 * Defines a stored record of one serial number against an inventory adjustment and one of its
 * detail rows. It holds the serial's quantity, its confirmed and adjusted quantities and its
 * original state. Every value sits in a registered managed property that the accessors read and
 * write through GetProperty and SetProperty. Reference ids link the row to an item, the adjustment
 * and the detail row, and read-only view properties pull fields such as item code, adjustment
 * number and detail state through those links. The config class maps the entity to the
 * INV_ADJUST_SN table and adds a rule that rejects a new row whose original state is still Create.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Rbac;
using CYVIVO.WMS.Common;
using System;

namespace CYVIVO.WMS.INV.Adjust
{
	/// <summary>
	/// 盘点明细行序列号(InventoryAdjustSn)<br />
	/// </summary>
	[Serializable]
	[RootEntity]
	[DisplayMember(nameof(No))]
	[Label("序列号")]
    public class InventoryAdjustSn : DataEntity
    {
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            get { return GetProperty<string>(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }
        [Required]
        [Label("行号")]
        [MaxLength(80)]
        public static readonly Property<string> LineNoProperty = P<InventoryAdjustSn>.Register(e => e.LineNo);

        /// <summary>
        /// 上级条码
        /// </summary>
        public string PackageNo
        {
            get { return GetProperty<string>(PackageNoProperty); }
            set { SetProperty(PackageNoProperty, value); }
        }
        /// <summary>
        /// PackageNo has the same 80-character limit as LineNo and No but, unlike them, is not
        /// marked Required, so a serial may be saved without a parent barcode.
        /// </summary>
        [Label("上级条码")]
        [MaxLength(80)]
        public static readonly Property<string> PackageNoProperty = P<InventoryAdjustSn>.Register(e => e.PackageNo);


        /// <summary>
        /// 序列号
        /// </summary>
		public string No
        {
            get { return GetProperty<string>(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        [Label("序列号")]
        [MaxLength(80)]
        [Required]
        public static readonly Property<string> NoProperty = P<InventoryAdjustSn>.Register(e => e.No);

        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// The item link is registered as Active, like the detail link and unlike the Passive link
        /// to the adjustment.
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<InventoryAdjustSn>.RegisterRefId(e => e.ItemId, ReferenceType.Active);

        /// <summary>
        /// ItemProperty is paired with ItemIdProperty, so the Item entity and the ItemId value
        /// describe the same stored reference, and the view properties below read through it.
        /// </summary>
        public static readonly RefEntityProperty<Items.Item> ItemProperty = P<InventoryAdjustSn>.RegisterRef(e => e.Item, ItemIdProperty);
        public Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<InventoryAdjustSn>.RegisterView(e => e.ItemCode, p => p.Item.Code);

        /// <summary>
        /// ItemCode has only a getter because its value comes from the view registration above,
        /// which follows Item to Item.Code, so it cannot be assigned on this entity.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty<string>(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<InventoryAdjustSn>.RegisterView(e => e.ItemName, p => p.Item.Name);

        public string ItemName
        {
            get { return GetProperty<string>(ItemNameProperty); }
        }


        /// <summary>
        /// 物料规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<InventoryAdjustSn>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);

        public string ItemSpecificationModel
        {
            get { return GetProperty<string>(ItemSpecificationModelProperty); }
        }

        /// <summary>
        /// 物料单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<InventoryAdjustSn>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);

        /// <summary>
        /// The unit name goes two references deep, from Item to its Unit and then to the unit's
        /// Name.
        /// </summary>
        public string ItemUnitName
        {
            get { return GetProperty<string>(ItemUnitNameProperty); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty<decimal>(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// Qty is a plain decimal, whereas ConfirmQty and AdjustQty are nullable, so those two can
        /// stay null until a count is confirmed or an adjustment is set.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<InventoryAdjustSn>.Register(e => e.Qty);

        /// <summary>
        /// 盘点调整单
        /// </summary>
        public double InventoryAdjustId
        {
            get { return (double)GetRefId(InventoryAdjustIdProperty); }
            set { SetRefId(InventoryAdjustIdProperty, value); }
        }
        [Label("库存调整单")]
        public static readonly IRefIdProperty InventoryAdjustIdProperty = P<InventoryAdjustSn>.RegisterRefId(e => e.InventoryAdjustId, ReferenceType.Passive);

        /// <summary>
        /// InventoryAdjust is paired with InventoryAdjustIdProperty; InvAdjustNo further down reads
        /// the adjustment's No through this reference.
        /// </summary>
        public static readonly RefEntityProperty<InventoryAdjust> InventoryAdjustProperty = P<InventoryAdjustSn>.RegisterRef(e => e.InventoryAdjust, InventoryAdjustIdProperty);
        public InventoryAdjust InventoryAdjust
        {
            get { return GetRefEntity(InventoryAdjustProperty); }
            set { SetRefEntity(InventoryAdjustProperty, value); }
        }
        /// <summary>
        /// 盘点明细
        /// </summary>
        public double InventoryAdjustDetailId
        {
            get { return (double)GetRefId(InventoryAdjustDetailIdProperty); }
            set { SetRefId(InventoryAdjustDetailIdProperty, value); }
        }
        [Label("行号")]
        public static readonly IRefIdProperty InventoryAdjustDetailIdProperty = P<InventoryAdjustSn>.RegisterRefId(e => e.InventoryAdjustDetailId, ReferenceType.Active);

        /// <summary>
        /// The detail-row reference feeds DetailLineNo and DetailState, so those two follow
        /// whichever detail row InventoryAdjustDetailId points to.
        /// </summary>
        public static readonly RefEntityProperty<InventoryAdjustDetail> InventoryAdjustDetailProperty = P<InventoryAdjustSn>.RegisterRef(e => e.InventoryAdjustDetail, InventoryAdjustDetailIdProperty);
        public InventoryAdjustDetail InventoryAdjustDetail
        {
            get { return GetRefEntity(InventoryAdjustDetailProperty); }
            set { SetRefEntity(InventoryAdjustDetailProperty, value); }
        }
        /// <summary>
        /// 确认数量
        /// </summary>
        public decimal? ConfirmQty
        {
            get { return GetProperty<decimal?>(ConfirmQtyProperty); }
            set { SetProperty(ConfirmQtyProperty, value); }
        }
        /// <summary>
        /// A null ConfirmQty means no confirmed count is recorded, which is distinct from a
        /// confirmed count of zero.
        /// </summary>
        [Label("确认数量")]
        public static readonly Property<decimal?> ConfirmQtyProperty = P<InventoryAdjustSn>.Register(e => e.ConfirmQty);
        /// <summary>
        /// 调整数量
        /// </summary>
        public decimal? AdjustQty
        {
            get { return GetProperty<decimal?>(AdjustQtyProperty); }
            set { SetProperty(AdjustQtyProperty, value); }
        }
        [Label("调整数量")]
        public static readonly Property<decimal?> AdjustQtyProperty = P<InventoryAdjustSn>.Register(e => e.AdjustQty);
        /// <summary>
        /// 原状态
        /// </summary>
        public SNState OldState
        {
            // OldState stores the serial's state as it was before adjustment; the validation rule
            // in the config class does not accept Create here for a new row.
            get { return GetProperty<SNState>(OldStateProperty); }
            set { SetProperty(OldStateProperty, value); }
        }
        [Label("原状态")]
        public static readonly Property<SNState> OldStateProperty = P<InventoryAdjustSn>.Register(e => e.OldState);
        /// <summary>
        /// 盘点单号
        /// </summary>
        public string InvAdjustNo
        {
            get { return GetProperty<string>(InvAdjustNoProperty); }
        }
        /// <summary>
        /// InvAdjustNo is read-only and taken from the parent adjustment's No rather than stored on
        /// this row.
        /// </summary>
        public static readonly Property<string> InvAdjustNoProperty = P<InventoryAdjustSn>.RegisterView(e => e.InvAdjustNo, p => p.InventoryAdjust.No);

        /// <summary>
        /// 行号
        /// </summary>
        public string DetailLineNo
        {
            get { return GetProperty<string>(DetailLineNoProperty); }
        }

        /// <summary>
        /// DetailLineNo comes from the referenced detail row and is kept apart from this row's own
        /// stored LineNo, so the two values can differ.
        /// </summary>
        public static readonly Property<string> DetailLineNoProperty = P<InventoryAdjustSn>.RegisterView(e => e.DetailLineNo, p => p.InventoryAdjustDetail.LineNo);

        /// <summary>
        /// 明细状态
        /// </summary>
        public AdjustState DetailState
        {
            get { return GetProperty<AdjustState>(DetailStateProperty); }
        }
        /// <summary>
        /// DetailState mirrors the detail row's AdjustState, so each serial shows its detail's
        /// state without storing a copy.
        /// </summary>
        [Label("明细状态")]
        public static readonly Property<AdjustState> DetailStateProperty = P<InventoryAdjustSn>.RegisterView(e => e.DetailState, p => p.InventoryAdjustDetail.AdjustState);

    }

    #region 元数据

    /// <summary>
    /// 盘点明细行序列号(InventoryAdjustSn)配置类<br />
    /// </summary>
    internal class InventoryAdjustSnConfig : EntityConfig<InventoryAdjustSn>
    {
        protected override void ConfigMeta()
        {
            // The registered properties are mapped onto the INV_ADJUST_SN table in one call rather
            // than column by column.
            Meta.MapTable("INV_ADJUST_SN").MapAllProperties();
            Meta.EnablePhantoms();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The base rules are declared first, and the serial-specific rule is added after them.
            base.AddValidations(rules);
            rules.AddRule((o, e) =>
            {
                var entity = (o as InventoryAdjustSn);
                // The check applies only to rows that have not yet been saved, so rows already
                // stored keep whatever OldState they hold.
                if (entity.PersistenceStatus == PersistenceStatus.New)
                {
                    // Create is treated as the unset value: a new row with OldState = Create gets
                    // the message that the original state cannot be empty, while a new row with
                    // any other state passes.
                    if (entity.OldState == SNState.Create)
                    {
                        e.BrokenDescription = ("原状态不能为空").L10N();
                    }
                }
            });
        }
    }
    #endregion
}

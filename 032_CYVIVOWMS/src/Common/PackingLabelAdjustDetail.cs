/*
 * Defines the detail row of a label-reuse bill and maps it to the PACK_LABEL_ADJUST_DTL table.
 * Each row holds one SN, an item reference, read-only ItemCode and ItemName taken from that item,
 * and a parent reference to its PackingLabelAdjust. The controller creates these rows when SNs are
 * imported and reads their SNs when it audits a bill.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 标签重用单明细SQL生成器
    /// </summary>
    internal class PackingLabelAdjustDetailConfig : EntityConfig<PackingLabelAdjustDetail>
    {
        protected override void ConfigMeta()
        {
            // Every registered property of the entity is mapped to a column of this table.
            Meta.MapTable("PACK_LABEL_ADJUST_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
    /// <summary>
    /// 标签重用单明细
    /// </summary>
    [Serializable]
    [LabelAttribute("标签重用明细")]
    [ChildEntity]
    public class PackingLabelAdjustDetail : DataEntity
    {
        #region 标准属性
        /// <summary>
        /// 序列号
        /// </summary>
        [LabelAttribute("序列号")]
        public static readonly Property<string> SnProperty = P<PackingLabelAdjustDetail>.Register(e => e.Sn);
        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn
        {
            // Sn is the label number that an audit reissues as a new PackingLabelEx. Rows of one
            // bill may repeat an SN, and the audit keeps only distinct values.
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }
        /// <summary>
        /// 物料ID
        /// </summary>
        [LabelAttribute("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<PackingLabelAdjustDetail>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId
        {
            // ItemId is not nullable, and all rows of one bill must share the same value, which
            // PackLabelAdjustValidData checks.
            get { return GetRefId<double>(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<PackingLabelAdjustDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        #endregion
        #region ViewProperty
        /// <summary>
        /// 物料编码
        /// </summary>
        [LabelAttribute("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PackingLabelAdjustDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // ItemCode has no setter; it is filled from Item.Code when a query eager-loads view
            // properties, as the controller's detail query does.
            get { return GetProperty(ItemCodeProperty); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [LabelAttribute("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PackingLabelAdjustDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // ItemName is read-only like ItemCode and comes from Item.Name.
            get { return GetProperty(ItemNameProperty); }
        }
        #endregion
        #region 导航属性
        /// <summary>
        /// 单据
        /// </summary>
        public static readonly IRefIdProperty PackingLabelAdjustIdProperty = P<PackingLabelAdjustDetail>.RegisterRefId(e => e.PackingLabelAdjustId, ReferenceType.Parent);
        /// <summary>
        /// 单据
        /// </summary>
        public static readonly RefEntityProperty<PackingLabelAdjust> PackingLabelAdjustProperty = P<PackingLabelAdjustDetail>.RegisterRef(e => e.PackingLabelAdjust, PackingLabelAdjustIdProperty);
        /// <summary>
        /// 单据
        /// </summary>
        public double PackingLabelAdjustId
        {
            // Registered with ReferenceType.Parent, this id links the row to its owning bill; both
            // the detail lookup and the SN exists filter match on it.
            get { return GetRefId<double>(PackingLabelAdjustIdProperty); }
            set { SetRefId(PackingLabelAdjustIdProperty, value); }
        }
        /// <summary>
        /// 单据
        /// </summary>
        public PackingLabelAdjust PackingLabelAdjust
        {
            get { return GetRefEntity<PackingLabelAdjust>(PackingLabelAdjustProperty); }
            set { SetRefEntity(PackingLabelAdjustProperty, value); }
        }
        #endregion
    }
}

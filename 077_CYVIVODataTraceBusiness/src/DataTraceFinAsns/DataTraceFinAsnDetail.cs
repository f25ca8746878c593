/*
 * Defines the line entity of a traced finished-goods receipt. Each row stores item code, name,
 * specification model, unit and quantity copied from a receipt line, plus a serial number. The row
 * points to its parent DataTraceFinAsn through a strong reference id and to the item master
 * through a plain reference id. Each id property is paired with an entity property registered on
 * it, so the id and the resolved object stay on the same reference. The config class maps the
 * properties to table DTRC_FIN_ASN_DTL and indexes the parent id column.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.DataTrace.Business.DataTraceFinAsns
{
    /// <summary>
    /// 追溯成品入库单明细实体
    /// </summary>
    [Serializable]
    [Label("追溯-成品入库单明细")]
    [RootEntity]
    public class DataTraceFinAsnDetail : DataEntity
    {
        #region 构造函数
        /// <summary>
        /// 默认构造函数
        /// </summary>
		public DataTraceFinAsnDetail()
        {
        } 
        #endregion

        /// <summary>
        /// 成品入库单Id
        /// </summary>
        [Label("成品入库单")]
        public static readonly IRefIdProperty DataTraceFinAsnIdProperty = P<DataTraceFinAsnDetail>.RegisterRefId<double>(e => e.DataTraceFinAsnId, ReferenceType.Strong);
        /// <summary>
        /// 成品入库单
        /// </summary>
        public static readonly RefEntityProperty<DataTraceFinAsn> DataTraceFinAsnProperty = P<DataTraceFinAsnDetail>.RegisterRef(e => e.DataTraceFinAsn, DataTraceFinAsnIdProperty);

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<DataTraceFinAsnDetail>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Reference);
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<DataTraceFinAsnDetail>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<DataTraceFinAsnDetail>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<DataTraceFinAsnDetail>.Register(e => e.ItemName);
        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<DataTraceFinAsnDetail>.Register(e => e.SpecificationModel);
        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<DataTraceFinAsnDetail>.Register(e => e.UnitName);

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<DataTraceFinAsnDetail>.Register(e => e.Qty);

        /// <summary>
        /// 序列号
        /// </summary>
        [Label("序列号")]
        public static readonly Property<string> SnProperty = P<DataTraceFinAsnDetail>.Register(e => e.Sn);

        #region 属性

        /// <summary>
        /// 成品入库单Id
        /// </summary>
        public double DataTraceFinAsnId
        {
            // Reference ids are stored as double, and the getter casts the stored value back. This
            // matches the double ids the controller passes when it builds and queries receipts.
            get { return (double)GetRefId(DataTraceFinAsnIdProperty); }
            set { SetRefId(DataTraceFinAsnIdProperty, value); }
        }
        /// <summary>
        /// 成品入库单
        /// </summary>
        public DataTraceFinAsn DataTraceFinAsn
        {
            // Resolves the parent receipt through DataTraceFinAsnProperty, which is registered on
            // DataTraceFinAsnIdProperty. Setting either accessor therefore addresses the same
            // link.
            get { return GetRefEntity(DataTraceFinAsnProperty); }
            set { SetRefEntity(DataTraceFinAsnProperty, value); }
        }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId
        {
            // The item link is registered as ReferenceType.Reference, unlike the strong parent
            // link. Code, name, model and unit are kept in their own columns rather than read
            // through Item.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // A stored copy rather than a value read through Item, so it keeps what was copied
            // when the receipt was traced.
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { this.SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { this.SetProperty(UnitNameProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            // Filled by the controller from the receipt line's ExpectQty. The release bill's Qty
            // is the sum of these values over one receipt.
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn
        {
            // The controller's detail builder does not set it, so rows created there keep the
            // default value.
            get { return GetProperty(SnProperty); }
            set { this.SetProperty(SnProperty, value); }
        }


        #endregion
    }
    /// <summary>
    /// 追溯成品入库单明细实体配置信息
    /// </summary>
    class DataTraceFinAsnDetailConfig : EntityConfig<DataTraceFinAsnDetail>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property registered above onto the table.
            this.Meta.MapTable("DTRC_FIN_ASN_DTL").MapAllProperties();
            // Indexes the parent id column, which is how rows of one receipt are found.
            this.Meta.Property(DataTraceFinAsnDetail.DataTraceFinAsnIdProperty).ColumnMeta.HasIndex();
            this.Meta.EnableInvOrg();
        }
    }
}

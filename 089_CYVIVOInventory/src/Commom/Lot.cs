/*
 * Defines the lot entity in the framework's registered-property model. Each static Property field
 * registers a value, and the matching instance property reads and writes it through
 * GetProperty/SetProperty or the reference helpers. Item is referenced through a non-nullable
 * double id; Supplier uses a nullable id. ItemCode is a read-only view of Item.Code. LotConfig
 * maps every registered property to table INV_LOT, indexes Code and enables phantoms for the
 * entity.
 */
using System;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Commom
{
    /// <summary>
    /// 批次
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("批次")]
    [ConditionQueryType(typeof(LotCriteria))]
    [DisplayMember(nameof(Lot.Code))]
    public class Lot : DataEntity
    {
        /// <summary>
        /// 默认批次编码（无批次管理的库存都挂在此批次下）
        /// </summary>
        public const string DefaultLotCode = "LotDefault";

        #region Property

        /// <summary>
        /// Registered with ReferenceType.Normal; the getter unboxes the stored id as a non-nullable
        /// double.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<Lot>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// RegisterRef ties the Item accessor to ItemIdProperty, so the entity and the id describe
        /// one reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<Lot>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// RegisterView derives the value from Item.Code, so reading it goes through the Item
        /// reference.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<Lot>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// There is no setter; change Item to change this value.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// Unlike the item, this reference uses ReferenceType.None and a nullable id, so a lot may
        /// have no supplier.
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<Lot>.RegisterRefId(e => e.SupplierId, ReferenceType.None);
        public double? SupplierId
        {
            // GetRefNullableId is used here instead of GetRefId because the id may be absent.
            get { return (double?)GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<Lot>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
        /// A plain nullable value, not a registered reference, so no entity is attached to it.
        /// </summary>
        [Label("ASN明细")]
        public static readonly Property<double?> AsnDetailIdProperty = P<Lot>.Register(e => e.AsnDetailId);
        public double? AsnDetailId
        {
            get { return GetProperty(AsnDetailIdProperty); }
            set { SetProperty(AsnDetailIdProperty, value); }
        }

        /// <summary>
        /// Indexed in LotConfig for lookups by batch number; DefaultLotCode is one possible value.
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> CodeProperty = P<Lot>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<Lot>.Register(e => e.StorerCode);
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        /// <summary>
        /// Non-nullable decimal, so an unset lot reads as the type default rather than null.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<Lot>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// The property and its name are stored separately, and nothing here keeps them in step.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<Lot>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("物料扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<Lot>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        [Label("序号")]
        public static readonly Property<int> SeqNoProperty = P<Lot>.Register(e => e.SeqNo);
        public int SeqNo
        {
            get { return GetProperty(SeqNoProperty); }
            set { SetProperty(SeqNoProperty, value); }
        }

        [Label("ASN单号")]
        public static readonly Property<string> AsnNoProperty = P<Lot>.Register(e => e.AsnNo);
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }

        [Label("色母批次")]
        public static readonly Property<string> ColorMasterBatchProperty = P<Lot>.Register(e => e.ColorMasterBatch);
        public string ColorMasterBatch
        {
            get { return GetProperty(ColorMasterBatchProperty); }
            set { SetProperty(ColorMasterBatchProperty, value); }
        }

        /// <summary>
        /// LotAtt01–LotAtt12 are generic lot attributes whose meaning comes only from their labels.
        /// Their types differ: 01–03 and 12 are DateTime?, 05 is decimal?, and the rest are
        /// strings.
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> LotAtt01Property = P<Lot>.Register(e => e.LotAtt01);
        public DateTime? LotAtt01
        {
            get { return GetProperty(LotAtt01Property); }
            set { SetProperty(LotAtt01Property, value); }
        }

        [Label("失效日期")]
        public static readonly Property<DateTime?> LotAtt02Property = P<Lot>.Register(e => e.LotAtt02);
        public DateTime? LotAtt02
        {
            get { return GetProperty(LotAtt02Property); }
            set { SetProperty(LotAtt02Property, value); }
        }

        [Label("入库日期")]
        public static readonly Property<DateTime?> LotAtt03Property = P<Lot>.Register(e => e.LotAtt03);
        public DateTime? LotAtt03
        {
            get { return GetProperty(LotAtt03Property); }
            set { SetProperty(LotAtt03Property, value); }
        }

        [Label("生产批次")]
        public static readonly Property<string> LotAtt04Property = P<Lot>.Register(e => e.LotAtt04);
        public string LotAtt04
        {
            get { return GetProperty(LotAtt04Property); }
            set { SetProperty(LotAtt04Property, value); }
        }

        /// <summary>
        /// A nullable decimal even though it is labelled as a count.
        /// </summary>
        [Label("复检次数")]
        public static readonly Property<decimal?> LotAtt05Property = P<Lot>.Register(e => e.LotAtt05);
        public decimal? LotAtt05
        {
            get { return GetProperty(LotAtt05Property); }
            set { SetProperty(LotAtt05Property, value); }
        }

        [Label("批次属性06")]
        public static readonly Property<string> LotAtt06Property = P<Lot>.Register(e => e.LotAtt06);
        public string LotAtt06
        {
            get { return GetProperty(LotAtt06Property); }
            set { SetProperty(LotAtt06Property, value); }
        }

        [Label("批次属性07")]
        public static readonly Property<string> LotAtt07Property = P<Lot>.Register(e => e.LotAtt07);
        public string LotAtt07
        {
            get { return GetProperty(LotAtt07Property); }
            set { SetProperty(LotAtt07Property, value); }
        }

        [Label("批次属性08")]
        public static readonly Property<string> LotAtt08Property = P<Lot>.Register(e => e.LotAtt08);
        public string LotAtt08
        {
            get { return GetProperty(LotAtt08Property); }
            set { SetProperty(LotAtt08Property, value); }
        }

        [Label("批次属性09")]
        public static readonly Property<string> LotAtt09Property = P<Lot>.Register(e => e.LotAtt09);
        public string LotAtt09
        {
            get { return GetProperty(LotAtt09Property); }
            set { SetProperty(LotAtt09Property, value); }
        }

        [Label("批次属性10")]
        public static readonly Property<string> LotAtt10Property = P<Lot>.Register(e => e.LotAtt10);
        public string LotAtt10
        {
            get { return GetProperty(LotAtt10Property); }
            set { SetProperty(LotAtt10Property, value); }
        }

        [Label("批次属性11")]
        public static readonly Property<string> LotAtt11Property = P<Lot>.Register(e => e.LotAtt11);
        public string LotAtt11
        {
            get { return GetProperty(LotAtt11Property); }
            set { SetProperty(LotAtt11Property, value); }
        }

        [Label("批次属性12")]
        public static readonly Property<DateTime?> LotAtt12Property = P<Lot>.Register(e => e.LotAtt12);
        public DateTime? LotAtt12
        {
            get { return GetProperty(LotAtt12Property); }
            set { SetProperty(LotAtt12Property, value); }
        }
        #endregion
    }

    /// <summary>
    /// Mapping configuration for Lot, applied through EntityConfig.
    /// </summary>
    internal class LotConfig : EntityConfig<Lot>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, so a newly registered property gets
            // a column without further change here.
            Meta.MapTable("INV_LOT").MapAllProperties();
            // The index on the batch-number column supports lookups by Code.
            Meta.Property(Lot.CodeProperty).ColumnMeta.HasIndex();
            Meta.EnablePhantoms();
        }
    }
}

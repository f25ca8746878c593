/*
 * Defines a stored label record for silk, identified by a barcode number, with an optional link to
 * an item, quantity, lot and colour batch fields, a print flag, and warehouse and location codes.
 * Each value is a managed property: it is registered once as a static field through
 * P<CalronexSilkLabel>, and its accessor reads and writes through GetProperty and SetProperty, so
 * no value lives in a backing field of its own. The ConditionQueryType attribute ties condition
 * queries on this root entity to CalronexSilkLabelCriteria. CalronexSilkLabelConfig maps every
 * registered property to a table and enables phantoms.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using RequiredAttribute = CYVIVO.Domain.RequiredAttribute;

namespace CYVIVO.WMS.Labels
{
    /// <summary>
    /// 草丝标签
    /// </summary>
    [Serializable, RootEntity, Label("松原草丝标签"),ConditionQueryType(typeof(CalronexSilkLabelCriteria))]
	public class CalronexSilkLabel : DataEntity
	{
        /// <summary>
        /// 标签条码
        /// </summary>
        [Required, NotDuplicate, Label("条码")]
        public static readonly Property<string> NoProperty = P<CalronexSilkLabel>.Register(e => e.No);
        /// <summary>
        /// No is the barcode. The Required and NotDuplicate attributes on its registration declare
        /// that it must be filled and must not repeat, but the setter only hands the value to
        /// SetProperty.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<CalronexSilkLabel>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// ItemId is the nullable key of the linked item, and null means no item is linked. The
        /// getter casts the result of GetRefNullableId to double?, so the stored key is read back
        /// as a nullable double.
        /// </summary>
        public double? ItemId
        {
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// ItemProperty is registered against ItemIdProperty, its second argument. The Item entity
        /// and the ItemId key therefore describe the same reference and are not two independent
        /// links.
        /// </summary>
        public static readonly RefEntityProperty<Items.Item> ItemProperty = P<CalronexSilkLabel>.RegisterRef(e => e.Item, ItemIdProperty);
        public Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<CalronexSilkLabel>.Register(e => e.ItemCode);
        /// <summary>
        /// ItemCode is a separate stored string. Nothing in this class copies Item.Code into it or
        /// keeps the two in step when Item changes.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 数量(主)
        /// </summary>
        [Label("数量(主)")]
        public static readonly Property<decimal> QtyProperty = P<CalronexSilkLabel>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotProperty = P<CalronexSilkLabel>.Register(e => e.Lot);
        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductLotProperty = P<CalronexSilkLabel>.Register(e => e.ProductLot);
        public string ProductLot
        {
            get { return GetProperty(ProductLotProperty); }
            set { SetProperty(ProductLotProperty, value); }
        }

        /// <summary>
        /// 色母号
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMasterBatchProperty = P<CalronexSilkLabel>.Register(e => e.ColorMasterBatch);
        public string ColorMasterBatch
        {
            get { return GetProperty(ColorMasterBatchProperty); }
            set { SetProperty(ColorMasterBatchProperty, value); }
        }

        /// <summary>
        /// 色母附加值
        /// </summary>
        [Label("色母附加值")]
        public static readonly Property<string> ColorAddedValueProperty = P<CalronexSilkLabel>.Register(e => e.ColorAddedValue);
        public string ColorAddedValue
        {
            get { return GetProperty(ColorAddedValueProperty); }
            set { SetProperty(ColorAddedValueProperty, value); }
        }

        /// <summary>
        /// 生产方案编码
        /// </summary>
        [Label("生产方案编码")]
        public static readonly Property<string> ProductionSchemeCodeProperty = P<CalronexSilkLabel>.Register(e => e.ProductionSchemeCode);
        public string ProductionSchemeCode
        {
            get { return GetProperty(ProductionSchemeCodeProperty); }
            set { SetProperty(ProductionSchemeCodeProperty, value); }
        }

        /// <summary>
        /// 团/卷数
        /// </summary>
        [Label("团/卷数")]
        public static readonly Property<decimal?> VolumeQtyProperty = P<CalronexSilkLabel>.Register(e => e.VolumeQty);
        /// <summary>
        /// VolumeQty is nullable, unlike Qty, so an unset count can be told apart from a count of
        /// zero.
        /// </summary>
        public decimal? VolumeQty
        {
            get { return GetProperty(VolumeQtyProperty); }
            set { SetProperty(VolumeQtyProperty, value); }
        }

        /// <summary>
        /// 卷号/架次
        /// </summary>
        [Label("卷号/架次")]
        public static readonly Property<string> VolumeNoSortieProperty = P<CalronexSilkLabel>.Register(e => e.VolumeNoSortie);
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }        

        /// <summary>
        /// 打印
        /// </summary>
        [Label("是否打印")]
        public static readonly Property<bool> IsPrintedProperty = P<CalronexSilkLabel>.Register(e => e.IsPrinted);
        /// <summary>
        /// IsPrinted is a plain stored flag, and nothing in this class sets it.
        /// </summary>
        public bool IsPrinted
        {
            get { return GetProperty(IsPrintedProperty); }
            set { SetProperty(IsPrintedProperty, value); }
        }

        /// <summary>
		/// 仓库
		/// </summary>
		[Label("编码编码")]
		public static readonly Property<string> WhCodeProperty = P<CalronexSilkLabel>.Register(e => e.WhCode);
        /// <summary>
        /// WhCode and LocCode below are stored as plain code strings rather than as references to
        /// other entities, so their values are not checked against any entity here.
        /// </summary>
        public string WhCode
        {
            get { return GetProperty(WhCodeProperty); }
            set { SetProperty(WhCodeProperty, value); }
        }

        /// <summary>
        /// 储位
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> LocCodeProperty = P<CalronexSilkLabel>.Register(e => e.LocCode);
        public string LocCode
        {
            get { return GetProperty(LocCodeProperty); }
            set { SetProperty(LocCodeProperty, value); }
        }        
    }
    /// <summary>
    /// Maps all properties to the CALRONEX_SILKLABEL table and enables phantoms for this root
    /// entity.
    /// </summary>
    internal class CalronexSilkLabelConfig : EntityConfig<CalronexSilkLabel>
	{
		/// <summary>
		/// The table is mapped first, and MapAllProperties is chained onto that mapping, so every
		/// property registered in CalronexSilkLabel is mapped to that one table. A new Property
		/// added to the class is picked up without a change here.
		/// </summary>
		protected override void ConfigMeta()
		{
			Meta.MapTable("CALRONEX_SILKLABEL").MapAllProperties();
			// Phantoms are enabled only after the table and properties are mapped.
			Meta.EnablePhantoms();
		}
	}
}

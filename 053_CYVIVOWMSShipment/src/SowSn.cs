/*
 * Defines the persisted sowing serial-number record. Each record ties one serial number, lot,
 * quantity and sown flag to a wave plan line, a shipping order line, an assignment and a sowing
 * grid. It also references a sowing detail, a sowing pool and an item. Each value is a static
 * registered property with an instance accessor that reads and writes through the base entity's
 * property store. View properties expose line numbers and item attributes by following those
 * references. A separate config class maps the entity to the SOW_SN table.
 */
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Data;
namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 播种序列号
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("播种序列号")]
    public class SowSn:DataEntity
    {

        #region 属性定义
        /// <summary>
        /// 波次计划编码
        /// </summary>
		[Label("波次计划编码")]
        public static readonly Property<string> WavePlanCodeProperty = P<SowSn>.Register(e => e.WavePlanCode);
        /// <summary>
        /// Held as a plain string rather than a registered reference, so no wave plan entity is
        /// linked or loaded through it.
        /// </summary>
        public string WavePlanCode 
        {
            // Reads go through the entity's property store, keyed by the static
            // WavePlanCodeProperty field, rather than a backing field. Every stored property below
            // uses the same pattern.
            get { return GetProperty(WavePlanCodeProperty); }
            set { SetProperty(WavePlanCodeProperty, value); }
        }
        /// <summary>
        /// 波次明细行号
        /// </summary>
		[Label("波次明细行号")]
        public static readonly Property<string> WaveDetailLineNoProperty = P<SowSn>.Register(e => e.WaveDetailLineNo);
        public string WaveDetailLineNo 
        {
            get { return GetProperty(WaveDetailLineNoProperty); }
            set { SetProperty(WaveDetailLineNoProperty, value); }
        }
        /// <summary>
        /// 上级条码
        /// </summary>
		[Label("上级条码")]
        public static readonly Property<string> PackageNoProperty = P<SowSn>.Register(e => e.PackageNo);
        /// <summary>
        /// The parent barcode is kept as text only; nothing in this class resolves it to another
        /// entity.
        /// </summary>
        public string PackageNo 
        {
            get { return GetProperty(PackageNoProperty); }
            set { SetProperty(PackageNoProperty, value); }
        }
        /// <summary>
        /// 序列号
        /// </summary>
		[Label("序列号")]
        public static readonly Property<string> SNProperty = P<SowSn>.Register(e => e.SN);
        /// <summary>
        /// The serial number is a free string here; this class sets no uniqueness or format rule on
        /// it.
        /// </summary>
        public string SN 
        {
            get { return GetProperty(SNProperty); }
            set { SetProperty(SNProperty, value); }
        }
        /// <summary>
        /// 批次号
        /// </summary>
		[Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<SowSn>.Register(e => e.LotCode);
        public string LotCode 
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }
        /// <summary>
        /// 数量
        /// </summary>
		[Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<SowSn>.Register(e => e.Qty);
        /// <summary>
        /// Quantity is decimal, so fractional amounts can be stored alongside the serial number.
        /// </summary>
        public decimal Qty 
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// 是否播种
        /// </summary>
		[Label("是否播种")]
        public static readonly Property<bool> IsSowProperty = P<SowSn>.Register(e => e.IsSow);
        /// <summary>
        /// A simple flag that callers set when the serial number has been sown; the class itself
        /// never changes it.
        /// </summary>
        public bool IsSow 
        {
            get { return GetProperty(IsSowProperty); }
            set { SetProperty(IsSowProperty, value); }
        }
        /// <summary>
        /// 发运单号
        /// </summary>
		[Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<SowSn>.Register(e => e.ShippingOrderNo);
        public string ShippingOrderNo 
        {
            get { return GetProperty(ShippingOrderNoProperty); }
            set { SetProperty(ShippingOrderNoProperty, value); }
        }
        /// <summary>
        /// 发运单明细行号
        /// </summary>
		[Label("发运单明细行号")]
        public static readonly Property<string> ShippingOrderDetailLineNoProperty = P<SowSn>.Register(e => e.ShippingOrderDetailLineNo);
        public string ShippingOrderDetailLineNo 
        {
            get { return GetProperty(ShippingOrderDetailLineNoProperty); }
            set { SetProperty(ShippingOrderDetailLineNoProperty, value); }
        }
        /// <summary>
        /// 发运单分配明细行号
        /// </summary>
		[Label("发运单分配明细行号")]
        public static readonly Property<string> AssignIdProperty = P<SowSn>.Register(e => e.AssignId);
        /// <summary>
        /// The assignment line is stored as a string id, unlike the Double ids used for the
        /// registered references below.
        /// </summary>
        public string AssignId 
        {
            get { return GetProperty(AssignIdProperty); }
            set { SetProperty(AssignIdProperty, value); }
        }
        /// <summary>
        /// 播种格号
        /// </summary>
		[Label("播种格号")]
        public static readonly Property<string> SowGridNumProperty = P<SowSn>.Register(e => e.SowGridNum);
        public string SowGridNum 
        {
            get { return GetProperty(SowGridNumProperty); }
            set { SetProperty(SowGridNumProperty, value); }
        }
        /// <summary>
        /// 播种明细
        /// </summary>
		public static readonly IRefIdProperty SowDetailIdProperty = P<SowSn>.RegisterRefId(e => e.SowDetailId);
        /// <summary>
        /// Stores only the numeric id of the sowing detail. SowDetailProperty is registered against
        /// this id property, so the id and the entity accessor describe the same link.
        /// </summary>
        public Double SowDetailId 
        {
            get { return GetRefId(SowDetailIdProperty); }
            set { SetRefId(SowDetailIdProperty,value); }
        }
        /// <summary>
        /// RegisterRef receives SowDetailIdProperty, which is what ties the entity-valued reference
        /// to the stored id above.
        /// </summary>
        public static readonly RefEntityProperty<SowDetail> SowDetailProperty = P<SowSn>.RegisterRef(e => e.SowDetail , SowDetailIdProperty );
        /// <summary>
        /// 播种明细
        /// </summary>
        public SowDetail SowDetail 
        {
            // The related SowDetail is obtained from the framework through the reference property,
            // not from a field on this class.
            get { return GetRefEntity(SowDetailProperty);}
            set { SetRefEntity(SowDetailProperty,value);}
        }
        /// <summary>
        /// 播种池
        /// </summary>
		public static readonly IRefIdProperty SowPoolIdProperty = P<SowSn>.RegisterRefId(e => e.SowPoolId);
        /// <summary>
        /// Id half of the sowing pool link, paired with SowPoolProperty in the same way as the
        /// sowing detail link.
        /// </summary>
        public Double SowPoolId 
        {
            get { return GetRefId(SowPoolIdProperty); }
            set { SetRefId(SowPoolIdProperty,value); }
        }
        public static readonly RefEntityProperty<SowPool> SowPoolProperty = P<SowSn>.RegisterRef(e => e.SowPool , SowPoolIdProperty );
        /// <summary>
        /// 播种池
        /// </summary>
        public SowPool SowPool 
        {
            get { return GetRefEntity(SowPoolProperty);}
            set { SetRefEntity(SowPoolProperty,value);}
        }
        /// <summary>
        /// 物料编码
        /// </summary>
		public static readonly IRefIdProperty ItemIdProperty = P<SowSn>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// Id half of the item link, paired with ItemProperty.
        /// </summary>
        public Double ItemId 
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty,value); }
        }
        /// <summary>
        /// The item type is fully qualified because it lives in the CYVIVO.Items namespace, which
        /// is not imported here.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<SowSn>.RegisterRef(e => e.Item , ItemIdProperty );
        /// <summary>
        /// 物料编码
        /// </summary>
        public CYVIVO.Items.Item Item 
        {
            get { return GetRefEntity(ItemProperty);}
            set { SetRefEntity(ItemProperty,value);}
        }

        /// <summary>
        /// 播种明细行号
        /// </summary>
		[Label("播种明细行号")]
        public static readonly Property<string> SowDetailLineNoProperty = P<SowSn>.RegisterView(e => e.SowDetailLineNo, p => p.SowDetail.LineNo);
        /// <summary>
        /// A view property whose value comes from the path SowDetail.LineNo, so it depends on the
        /// SowDetail reference. It has a getter only.
        /// </summary>
        public string SowDetailLineNo 
        {
            get { return GetProperty(SowDetailLineNoProperty); }
        }
        /// <summary>
        /// 播种池明细行号
        /// </summary>
		[Label("播种池明细行号")]
        public static readonly Property<string> SowPoolLineNoProperty = P<SowSn>.RegisterView(e => e.SowPoolLineNo, p => p.SowPool.LineNo);
        /// <summary>
        /// Read through SowPool.LineNo; its value follows whichever pool SowPoolId points to.
        /// </summary>
        public string SowPoolLineNo 
        {
            get { return GetProperty(SowPoolLineNoProperty); }
            set { SetProperty(SowPoolLineNoProperty, value); }
        }
        /// <summary>
        /// 物料编号
        /// </summary>
		[Label("物料编号")]
        public static readonly Property<string> ItemCodeProperty = P<SowSn>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// Read through Item.Code, so changing ItemId changes what this returns.
        /// </summary>
        public string ItemCode 
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
		[Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SowSn>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName 
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        /// <summary>
        /// 规格型号
        /// </summary>
		[Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<SowSn>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// Read through Item.SpecificationModel of the referenced item.
        /// </summary>
        public string ItemSpecificationModel 
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }
        /// <summary>
        /// 单位
        /// </summary>
		[Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<SowSn>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// Follows two references, Item then Unit, to reach the unit name. It depends on both being
        /// set.
        /// </summary>
        public string ItemUnitName 
        {
            get { return GetProperty(ItemUnitNameProperty); }
            set { SetProperty(ItemUnitNameProperty, value); }
        }

        #endregion

    }

}
namespace CYVIVO.WMS.Shipment
{
    using CYVIVO.MetaModel;
    /// <summary>
    /// Metadata configuration for SowSn, selected through the generic EntityConfig&lt;SowSn&gt;
    /// base.
    /// </summary>
    internal class SowSnConfig: EntityConfig<SowSn>
    {
        /// <summary>
        /// Runs during metadata setup; the two calls below form all of SowSn's storage
        /// configuration.
        /// </summary>
        protected override void ConfigMeta()
        {
            // Names the SOW_SN table first, then maps the properties registered above onto it in
            // the same chained call.
            Meta.MapTable("SOW_SN").MapAllProperties();
            // Phantom support is switched on for SowSn in the same metadata pass as the table
            // mapping.
            Meta.EnablePhantoms();
        }
    }
}

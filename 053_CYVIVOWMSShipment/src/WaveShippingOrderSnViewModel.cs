/*
 * Holds one row of a serial-number check list for wave shipping order details. A row carries the
 * shipping order number and line; the item's code, name, spec and unit; a parent barcode; the SN;
 * a quantity; and an assignment id. Every property is a plain registered value with a getter and
 * setter, with no references or views. Each row therefore carries its own copies, and nothing in
 * this class refreshes them from source records. It is marked RootEntity, so it has no parent
 * reference, unlike WaveShippingOrderDetail.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 波次-发运单明细-SN检验列表视图模型
    /// </summary>
    [RootEntity]
    [Serializable]
    public class WaveShippingOrderSnViewModel : ViewModel
    {
        #region ShippingOrderNo
        /// <summary>
        /// 发运单号属性定义
        /// </summary>
        [Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<WaveShippingOrderSnViewModel>.Register(e => e.ShippingOrderNo);

        /// <summary>
        /// 发运单号
        /// </summary>
        public string ShippingOrderNo
        {
            // A plain copy of the shipping order number; nothing here ties it to a ShippingOrder
            // record.
            get { return GetProperty(ShippingOrderNoProperty); }
            set { SetProperty(ShippingOrderNoProperty, value); }
        }
        #endregion

        #region LineNo
        /// <summary>
        /// 行号属性定义
        /// </summary>
        [Label("行号")]
        public static readonly Property<String> LineNoProperty = P<WaveShippingOrderSnViewModel>.Register(e => e.LineNo);
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            // Holds the detail line number as a string, the same value type as LineNo on
            // WaveShippingOrderDetail.
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }
        #endregion

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<WaveShippingOrderSnViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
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
        public static readonly Property<string> ItemNameProperty = P<WaveShippingOrderSnViewModel>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 物料规格
        /// </summary>
        [Label("物料规格")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<WaveShippingOrderSnViewModel>.Register(e => e.ItemSpecificationModel);
        /// <summary>
        /// 物料规格
        /// </summary>
        public string ItemSpecificationModel
        {
            // Named ItemSpecificationModel here, while WaveShippingOrderDetail calls the matching
            // value SpecificationModel. Any code copying between the two has to map the names by
            // hand.
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }

        /// <summary>
        /// 物料单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<WaveShippingOrderSnViewModel>.Register(e => e.ItemUnitName);
        /// <summary>
        /// 物料单位
        /// </summary>
        public string ItemUnitName
        {
            // Holds the unit name as a string, not a reference to a unit record.
            get { return GetProperty(ItemUnitNameProperty); }
            set { SetProperty(ItemUnitNameProperty, value); }
        }

        /// <summary>
        /// 上级条码
        /// </summary>
        [Label("上级条码")]
        public static readonly Property<string> PackageNoProperty = P<WaveShippingOrderSnViewModel>.Register(e => e.PackageNo);
        /// <summary>
        /// 上级条码
        /// </summary>
        public string PackageNo
        {
            // Stored beside Sn, with no link between the two kept by this class.
            get { return GetProperty(PackageNoProperty); }
            set { SetProperty(PackageNoProperty, value); }
        }

        /// <summary>
        /// SN
        /// </summary>
        [Label("SN")]
        public static readonly Property<string> SnProperty = P<WaveShippingOrderSnViewModel>.Register(e => e.Sn);
        /// <summary>
        /// SN
        /// </summary>
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// 库存数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<WaveShippingOrderSnViewModel>.Register(e => e.Qty);
        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal Qty
        {
            // Being a decimal, fractional amounts are kept. The class puts no bound on it, so zero
            // or negative values are accepted as set.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 分配Id
        /// </summary>
        [Label("分配ID")]
        public static readonly Property<string> AssignIdProperty = P<WaveShippingOrderSnViewModel>.Register(e => e.AssignId);
        /// <summary>
        /// 分配Id
        /// </summary>
        public string AssignId
        {
            // Kept as a string, unlike the double ids on WaveShippingOrderDetail, so comparing it
            // to those ids needs a conversion.
            get { return GetProperty(AssignIdProperty); }
            set { SetProperty(AssignIdProperty, value); }
        }
    }
}

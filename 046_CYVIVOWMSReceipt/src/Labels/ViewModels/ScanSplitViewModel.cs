/*
 * Holds the scan-split screen: tip text, the scanned input, and details of the scanned barcode
 * such as item code and name, location, splittable quantity, specification and unit. Each value
 * lives behind a static descriptor registered with P<ScanSplitViewModel>.Register and is accessed
 * through GetProperty/SetProperty. The class is marked as a root entity for criteria queries and
 * has no logic of its own, so any splitting rules are applied by the code that fills and reads
 * these fields.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Receipt.Labels.ViewModels
{
    /// <summary>
    /// 扫描拆分页面
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("扫描拆分")]
    public class ScanSplitViewModel : ViewModel
    {
        //定义 提示信息
        [Label("提示信息")]
        public static readonly Property<string> TipsProperty = P<ScanSplitViewModel>.Register(e => e.Tips);
        /// <summary>
        /// 提示信息
        /// </summary>
        public string Tips
        {
            // Tips has only a plain getter and setter; nothing in this class writes to it.
            get { return GetProperty(TipsProperty); }
            set { SetProperty(TipsProperty, value); }
        }

        /// <summary>
        /// 扫描信息
        /// </summary>
        [Label("扫描信息")]
        public static readonly Property<string> ScanInfoProperty = P<ScanSplitViewModel>.Register(e => e.ScanInfo);
        public string ScanInfo
        {
            get { return GetProperty(ScanInfoProperty); }
            set { SetProperty(ScanInfoProperty, value); }
        }

        /// <summary>
        /// ScanInfoExt carries the same label as ScanInfo, so the two cannot be told apart by
        /// label; bind them by property name.
        /// </summary>
        [Label("扫描信息")]
        public static readonly Property<string> ScanInfoExtProperty = P<ScanSplitViewModel>.Register(e => e.ScanInfoExt);
        public string ScanInfoExt
        {
            get { return GetProperty(ScanInfoExtProperty); }
            set { SetProperty(ScanInfoExtProperty, value); }
        }
        /// <summary>
        /// 条码
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> BarCodeProperty = P<ScanSplitViewModel>.Register(e => e.BarCode);
        public string BarCode
        {
            get { return GetProperty(BarCodeProperty); }
            set { SetProperty(BarCodeProperty, value); }
        }

        /// <summary>
        /// /物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ScanSplitViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ScanSplitViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly Property<string> LocationCodeProperty = P<ScanSplitViewModel>.Register(e => e.LocationCode);
        /// <summary>
        /// The location is held as its code text rather than as a reference.
        /// </summary>
        public string LocationCode
        {
            get { return GetProperty(LocationCodeProperty); }
            set { SetProperty(LocationCodeProperty, value); }
        }
        /// <summary>
        /// 数量
        /// </summary>
        [Label("可拆数量")]
        public static readonly Property<decimal> QtyProperty = P<ScanSplitViewModel>.Register(e => e.Qty);
        /// <summary>
        /// Qty is labelled as the splittable quantity; it is a decimal and this class sets no lower
        /// or upper bound on it.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// 规格型号信息
        /// </summary>
        [Label("规则型号")]
        public static readonly Property<string> ItemSpecProperty = P<ScanSplitViewModel>.Register(e => e.ItemSpec);
        public string ItemSpec
        {
            get { return GetProperty(ItemSpecProperty); }
            set { SetProperty(ItemSpecProperty, value); }
        }

        [Label("单位名称")]
        public static readonly Property<string> UnitNameProperty = P<ScanSplitViewModel>.Register(e => e.UnitName);
        /// <summary>
        /// UnitName is display text stored alongside ItemSpec; neither field links to a unit or
        /// item record here.
        /// </summary>
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }
    }
}

/*
 * View model for one shipping-order line waiting to be scanned during packing. It gives the order
 * number, the line number and the item's id, code, name, specification and extended property, and
 * sets the line's quantity beside how much has been scanned. Every value is a registered property
 * read and written through GetProperty and SetProperty. The line's lots are a lazily loaded child
 * list of SoDetailLotViewModel.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using System;

namespace CYVIVO.WMS.Shipment.Packings.ViewModels
{
    /// <summary>
    /// 发运待扫描清单视图模型
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("待扫描清单")]
    public class SoDetailViewModel : ViewModel
    {

        /// <summary>
        /// Id of the detail row, held as a non-nullable double like the other ids in these types.
        /// </summary>
        [Label("行ID")] public static readonly Property<double> DtlIdProperty = P<SoDetailViewModel>.Register<double>(e => e.DtlId);
        public double DtlId
        {
            get { return GetProperty(DtlIdProperty); }
            set { SetProperty(DtlIdProperty, value); }
        }

        [Label("发运单号")] public static readonly Property<string> SoNoProperty = P<SoDetailViewModel>.Register<string>(e => e.SoNo);
        public string SoNo
        {
            get { return GetProperty(SoNoProperty); }
            set { SetProperty(SoNoProperty, value); }
        }

        /// <summary>
        /// Line number held as text, matching ApiLabelData.LineNo rather than the int in
        /// ApiDetailData.
        /// </summary>
        [Label("行号")] public static readonly Property<string> LineNoProperty = P<SoDetailViewModel>.Register<string>(e => e.LineNo);
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        [Label("物料Id")] public static readonly Property<double> ItemIdProperty = P<SoDetailViewModel>.Register<double>(e => e.ItemId);
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        [Label("物料编码")] public static readonly Property<string> ItemCodeProperty = P<SoDetailViewModel>.Register<string>(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")] public static readonly Property<string> ItemNameProperty = P<SoDetailViewModel>.Register<string>(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [Label("规格型号")] public static readonly Property<string> SpecificationModelProperty = P<SoDetailViewModel>.Register<string>(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        [Label("物料扩展属性")] public static readonly Property<string> ItemExtPropProperty = P<SoDetailViewModel>.Register<string>(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// Carries the same label text as ItemExtProp, so the two share one heading.
        /// </summary>
        [Label("物料扩展属性")] public static readonly Property<string> ItemExtPropNameProperty = P<SoDetailViewModel>.Register<string>(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// Qty and ScanedQty are both non-nullable decimals, so Qty 10 with ScanedQty 4 leaves 6 by
        /// plain subtraction.
        /// </summary>
        [Label("数量")] public static readonly Property<decimal> QtyProperty = P<SoDetailViewModel>.Register<decimal>(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        [Label("已扫描数量")] public static readonly Property<decimal> ScanedQtyProperty = P<SoDetailViewModel>.Register<decimal>(e => e.ScanedQty);
        public decimal ScanedQty
        {
            get { return GetProperty(ScanedQtyProperty); }
            set { SetProperty(ScanedQtyProperty, value); }
        }

        /// <summary>
        /// No setter: GetLazyList loads the lots on first read instead of with the line, and the
        /// list can only be changed through the one it returns.
        /// </summary>
        [Label("批次")] public static readonly ListProperty<EntityList<SoDetailLotViewModel>> LotCodesProperty = P<SoDetailViewModel>.RegisterList(e => e.LotCodes);
        public EntityList<SoDetailLotViewModel> LotCodes { get => this.GetLazyList(LotCodesProperty); }
    }
}

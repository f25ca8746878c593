/*
 * Wraps one submitted packing request and the records produced while handling it. The constructor
 * keeps the submitted ApiDetailData, and new and old labels are derived from its label list on
 * each read. The caller fills in the bill, box detail and items to delete later.
 * ShippingOrderSnDataVM is a separate root entity pairing a shipment detail id with a product
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ShipPlan.DeliveryPlans;

namespace CYVIVO.WMS.Shipment.Packings.Datas
{
    /// <summary>
    /// 配装过程数据：提交的数据，以及配装中生成的装箱单、箱明细和要删除的物料行
    /// </summary>
    internal class RePackingDataVM
    {
        public RePackingDataVM(ApiDetailData data)
        {
            // Bill and Detail stay null until set, and DeleteItems starts as an empty list.
            this.Data = data;
        }

        /// <summary>
        /// 提交的配装数据
        /// </summary>
        public ApiDetailData Data { get; private set; }

        /// <summary>
        /// 本次扫描的新标签（展开外箱后的标签列表中的新标签）
        /// </summary>
        public List<ApiLabelData> NewItemList
        {
            // Each read filters the current label list again and returns a new list, so adding to
            // it leaves Data.LabelList unchanged; a null label list gives an empty result.
            get { return (Data.LabelList ?? new List<ApiLabelData>()).Where(p => p.IsNewLabel).ToList(); }
        }

        /// <summary>
        /// 箱中原有的标签
        /// </summary>
        public List<ApiLabelData> OldItemList
        {
            // Every label falls into exactly one of NewItemList and OldItemList.
            get { return (Data.LabelList ?? new List<ApiLabelData>()).Where(p => !p.IsNewLabel).ToList(); }
        }

        /// <summary>
        /// 装箱单
        /// </summary>
        public DeliveryRePackingList Bill { get; set; }

        /// <summary>
        /// 箱明细
        /// </summary>
        public DeliveryRePackingDetail Detail { get; set; }

        /// <summary>
        /// 从箱中移除的物料行
        /// </summary>
        public List<DeliveryReItemList> DeleteItems { get; set; } = new List<DeliveryReItemList>();
    }

    /// <summary>
    /// 发运序列号对应的发运明细及产品类型
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("发运序列号明细")]
    public class ShippingOrderSnDataVM : Entity<double>
    {
        [Label("发运明细Id")] public static readonly Property<double> ShippingOrderDetailIdProperty = P<ShippingOrderSnDataVM>.Register<double>(e => e.ShippingOrderDetailId);
        public double ShippingOrderDetailId
        {
            get { return GetProperty(ShippingOrderDetailIdProperty); }
            set { SetProperty(ShippingOrderDetailIdProperty, value); }
        }

        [Label("产品类型")] public static readonly Property<ProductType?> ProductTypeProperty = P<ShippingOrderSnDataVM>.Register<ProductType?>(e => e.ProductType);
        public ProductType? ProductType
        {
            get { return GetProperty(ProductTypeProperty); }
            set { SetProperty(ProductTypeProperty, value); }
        }
    }
}

using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.WMS.Shipment.Data
{
    /// <summary>
    /// 生成装箱计划的数据（一条发货通知计划一行）
    /// </summary>
    [Serializable]
    public class CreateInterPackingPlanData
    {
        /// <summary>
        /// 发货通知计划Id
        /// </summary>
        public double ShippingNoticePlanId { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 本次生成数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 同一批生成的标识
        /// </summary>
        public string CreateGuid { get; set; }

        /// <summary>
        /// 生成顺序
        /// </summary>
        public int? GenerateOrder { get; set; }
    }

    /// <summary>
    /// 创建国际箱单的数据：所选发货通知计划和物料装箱规格
    /// </summary>
    [Serializable]
    public class CreateShipmentPackingData
    {
        /// <summary>
        /// 发货通知计划Id
        /// </summary>
        public List<double> ShippingNoticePlanIds { get; set; } = new List<double>();

        /// <summary>
        /// 物料装箱规格
        /// </summary>
        public List<ItemPackingSpecData> Details { get; set; } = new List<ItemPackingSpecData>();
    }

    /// <summary>
    /// 物料装箱规格数据
    /// </summary>
    [Serializable]
    public class ItemPackingSpecData
    {
        /// <summary>
        /// 物料装箱规格Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 生成顺序
        /// </summary>
        public int? GenerateOrder { get; set; }

        /// <summary>
        /// 整箱数量
        /// </summary>
        public decimal FullQty { get; set; }

        /// <summary>
        /// 纸箱规格Id
        /// </summary>
        public double CartonPackSpecificationId { get; set; }
    }
}

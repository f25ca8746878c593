using System;

namespace CYVIVO.WMS.Shipment.Packings.Datas
{
    /// <summary>
    /// 装箱物料行的要求日期及其所属装箱单
    /// </summary>
    [Serializable]
    public class ReItemListData
    {
        /// <summary>
        /// 物料行Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 要求日期
        /// </summary>
        public DateTime? RequireDate { get; set; }

        /// <summary>
        /// 装箱单Id
        /// </summary>
        public double DeliveryRePackingListId { get; set; }
    }
}

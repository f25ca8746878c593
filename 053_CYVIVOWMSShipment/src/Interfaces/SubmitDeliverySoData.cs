namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 提交出库单应出数量据
    /// </summary>
    public class SubmitDeliverySoData
    {
        /// <summary>
        /// 出库单ID
        /// </summary>
        public double SoId { get; set; }

        /// <summary>
        /// 出库单行Id
        /// </summary>
        public double SoDtlId { get; set; }


        /// <summary>
        /// 处理方式;默认当前，>0,移库，<=0.不移库
        /// </summary>
        public int? HandlingWay { get; set; }

    }
}

namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary>
    /// 物料影供出入库初始化类。
    /// </summary>
    public class AuxiliaryMaterialInvData
    {
        /// <summary>
        /// ID
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 物料主键.
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 物料编码。
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料出货单号.
        /// </summary>
        public string DeliveryNoteNo { get; set; }

        /// <summary>
        /// 物料出货单行号.
        /// </summary>
        public string DeliveryNoteLineNo { get; set; }

        /// <summary>
        /// 剥皮后物料数量。
        /// </summary>
        public decimal JpQty { get; set; }
    }
}

namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
   /// <summary>
   /// Each record pairs an original label with one split label and that split's quantity.
   /// </summary>
   public class LabelSplitModel
    {
        /// <summary>
        /// 原始标签
        /// </summary>
        public string OriLabelNo { get; set; }

        /// <summary>
        /// 分标签
        /// </summary>
        public string NewLabelNo { get; set; }

        /// <summary>
        /// 分标签数量
        /// </summary>
        public decimal Qty { get; set; }
    }
}

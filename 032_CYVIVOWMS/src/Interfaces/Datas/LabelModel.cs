/*
 * Carries a scanned label's id, number, item details, quantity and item pictures back for
 * reprinting and photo taking.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// 扫描标签返回的标签基本信息（补打、拍照）
    /// </summary>
    [Serializable]
    public class LabelModel
    {
        public double LabelId { get; set; }
        public string LabelNo { get; set; }
        public double ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ItemManager { get; set; }
        public string ItemUnitName { get; set; }
        public decimal Qty { get; set; }
        /// <summary>
        /// Attachments has no initializer, so it stays null until it is assigned.
        /// </summary>
        public string ItemSpecificationModel { get; set; }
        /// <summary>
        /// 物料图片
        /// </summary>
        public List<AttachmentData> Attachments { get; set; }
    }
}

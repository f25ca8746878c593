using System;

namespace CYVIVO.EMS.Fittings.ApiModels
{
    /// <summary>
    /// 配件详细信息
    /// </summary>
    [Serializable]
    public class FittingInfo
    {
        /// <summary>
        /// 配件ID
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 配件编号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 供应商Id
        /// </summary>
        public double SupplierId { get; set; }
        /// <summary>
        /// 供应商编码
        /// </summary>
        public string Supplier { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int Qty { get; set; }

        /// <summary>
        /// 状态 0代表待接受 1代表已接受 2代表已发送 3代表已使用
        /// </summary>
        public int State { get; set; }
        /// <summary>
        /// 提示信息
        /// </summary>
        public string Message { get; set; }
    }
}

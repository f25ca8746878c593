using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Shipment.Models
{
    /// <summary>
    /// 批准订单流程 请求
    /// </summary>
    public class ApploveOrderInput
    {
        /// <summary>
        /// The payload sits under Data, so callers must read Data before touching ApplyOrderNo or
        /// Result.
        /// </summary>
        public ApploveOrderModel Data { get; set; }
    }


    /// <summary>
    ///批准订单流程 请求
    /// </summary>
    public class ApploveOrderModel
    {
        /// <summary>
        /// oa审批认可编号   
        /// </summary>
        public string ApplyOrderNo { get; set; }
        /// <summary>
        /// 审批处理信息
        /// </summary>
        public List<ApploveResult> Result { get; set; }

    }
    /// <summary>
    /// 批准订单处理信息
    /// </summary>
    public class ApploveResult
    {
        /// <summary>
        /// oa审批网线id   
        /// </summary>
        public string FlowLineId { get; set; }
        /// <summary>
        /// 审批认可是否通过     
        /// </summary>
        public OaShipmentControl Allowed { get; set; }
    }
}

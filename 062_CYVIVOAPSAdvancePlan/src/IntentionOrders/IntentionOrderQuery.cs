using System;

namespace CYVIVO.APS.AdvancePlan.IntentionOrders
{
    /// <summary>
    /// Search filter; the fields are nullable, presumably so an unset field can be told apart from
    /// a set one.
    /// </summary>
    [Serializable]
    public class IntentionOrderQuery
    {
        /// <summary>
        /// 申请号
        /// </summary>
        public String CTPCode { get; set; }

        /// <summary>
        /// 要求交期开始
        /// </summary>
        public DateTime? RequireDeliveryStart { get; set; }

        /// <summary>
        /// 客户产品编号
        /// </summary>
        public String ItemCode { get; set; }

        /// <summary>
        /// 要求交期结束
        /// </summary>
        public DateTime? RequireDeliveryEnd { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public String CustomerName { get; set; }

        /// <summary>
        /// 区域性
        /// </summary>
        public String Territoriality { get; set; }
    }
}

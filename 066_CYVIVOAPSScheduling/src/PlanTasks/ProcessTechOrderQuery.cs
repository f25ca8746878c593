namespace CYVIVO.APS.Scheduling.PlanTasks
{
    using System;
    using System.Collections.Generic;
    using Common.AdvancePlans;
    using Common.Schedulings;
    using CYVIVO.APS.Scheduling.PlanTasks;
    /// <summary>
    /// 工序锁定查询条件
    /// </summary>
    [Serializable]
    public class ProcessTechOrderQuery
    {
        /// <summary>
        /// 销售计划单编码
        /// </summary>
        public string SaleOrderCode { get; set; }
        /// <summary>
        /// 生产计划单编码
        /// </summary>
        public string ProductOrderCode { get; set; }
        /// <summary>
        /// 客户
        /// </summary>
        public string CustomerText { get; set; }
        /// <summary>
        /// 计划合同日期开始时间
        /// </summary>
        public DateTime? PDeliveryStart { get; set; }
        /// <summary>
        /// 计划合同日期结束
        /// </summary>
        public DateTime? PDeliveryEnd { get; set; }
        /// <summary>
        /// 实际合同日期开始时间
        /// </summary>
        public DateTime? RDeliveryStart { get; set; }
        /// <summary>
        /// 实际合同日期结束
        /// </summary>
        public DateTime? RDeliveryEnd { get; set; }
        /// <summary>
        /// 工序计划单号
        /// </summary>
        public string ProcessTechOrderCode { get; set; }
        /// <summary>
        /// 产品号
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ItemName { get; set; }        

        /// <summary>
        /// 资源组
        /// </summary>
        public string ResourceGroupName { get; set; }
         /// <summary>
        /// 生产订单类型
        /// </summary>
        public ProductOrderType? OrderType { get; set; }
        /// <summary>
        /// 工厂（多选）
        /// </summary>
        public List<double?> FactoryIdList { get; set; }
        /// <summary>
        /// 是否选择了没有工厂的
        /// </summary>
        public bool IsEmptyFactory { get; set; }
        /// <summary>
        /// 评审状态
        /// </summary>
        public ReviewStatus? ReviewStatus { get; set; }
    }
}

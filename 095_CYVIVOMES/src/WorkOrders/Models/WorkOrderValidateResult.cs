namespace CYVIVO.MES.WorkOrders.Models
{
   /// <summary>
   /// ErpWorkOrderId is meaningful only when Success is false.
   /// </summary>
   public class WorkOrderValidateResult
    {
        /// <summary>
        /// 是否符合调用条件
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 工单校验不通过,则返回一个ERP工单编号
        /// </summary>
        public string ErpWorkOrderId { get; set; }
    }
}

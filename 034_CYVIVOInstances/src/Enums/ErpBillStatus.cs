using CYVIVO.ObjectModel;

namespace CYVIVO.Instances.Enums
{
    /// <summary>
    /// 单据状态
    /// </summary>
    [Label("ERP单据状态")]
    public enum ErpBillStatus
    {
        
        /// <summary>
        /// 暂存
        /// </summary>
        [Label("暂存")]
        Save,
       
        /// <summary>
        /// 创建
        /// </summary>
        [Label("创建")]
        Created,
        /// <summary>
        /// 审核中
        /// </summary>
        [Label("审核中")]
        Auditing,
     
        /// <summary>
        /// 已审核
        /// </summary>
        [Label("已审核")]
        Audited,
        /// <summary>
        /// 重新审核
        /// </summary>
        [Label("重新审核")]
        ReAudited,
    }
    /// <summary>
    /// 获取ErpBillStatus
    /// </summary>
    public class ErpBillStatusHelper
    {
        /// <summary>
        /// 转换ERP状态
        /// </summary>
        /// <param name="erpStatus"></param>
        /// <returns></returns>
        public static ErpBillStatus ConventStatus(string erpStatus)
        {
            // Codes are matched exactly and case-sensitively, and null goes to the default arm.
            return erpStatus switch
            {
                "Z" => ErpBillStatus.Save,
                "A" => ErpBillStatus.Created,
                "B" => ErpBillStatus.Auditing,
                "C" => ErpBillStatus.Audited,
                "D" => ErpBillStatus.ReAudited,
                _ => ErpBillStatus.Audited,
            };
        }
    }
}

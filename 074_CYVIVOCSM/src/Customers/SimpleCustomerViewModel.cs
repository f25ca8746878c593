using System;

namespace CYVIVO.CSM.Customers
{
    /// <summary>
    /// 客户的简要信息（计划模拟按客户Id查编码与名称）
    /// </summary>
    [Serializable]
    public class SimpleCustomerViewModel
    {
        /// <summary>
        /// 客户Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 客户编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string Name { get; set; }
    }
}

using System;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 原因（接口返回的数据）
    /// </summary>
    [Serializable]
    public class ReasonData
    {
        public double Id { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
    }
}

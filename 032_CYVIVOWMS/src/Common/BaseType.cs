using System;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 下拉选项：值与显示名（手持端取类型列表用）
    /// </summary>
    [Serializable]
    public class BaseType
    {
        /// <summary>
        /// 值
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// 显示名
        /// </summary>
        public string Name { get; set; }
    }
}

using System;

namespace CYVIVO.Core.TemporaryObject
{
    /// <summary>
    /// 编码、名称两个字符串的临时对象（查询结果投影用）
    /// </summary>
    [Serializable]
    public class TwoStringObject
    {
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

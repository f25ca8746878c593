using System;

namespace CYVIVO.ZENNOTIA.BaseData.Common
{
    /// <summary>
    /// 基础数据Id与文本值（查询投影用）
    /// </summary>
    [Serializable]
    public class BaseDataStringInfo
    {
        /// <summary>
        /// Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 值（编码等）
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 第二个值（名称、型号等）
        /// </summary>
        public string Value2 { get; set; }
    }
}

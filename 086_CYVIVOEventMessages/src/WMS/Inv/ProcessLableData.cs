using System;

namespace CYVIVO.EventMessages.WMS.Inv
{
    /// <summary>
    /// 单据明细的标签/值
    /// </summary>
    [Serializable]
    public class ProcessLableData
    {
        /// <summary>
        /// 标签
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; set; }
    }
}

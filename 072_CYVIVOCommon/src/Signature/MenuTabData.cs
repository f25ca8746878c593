using System;

namespace CYVIVO.Common.Signature
{
    /// <summary>
    /// 标签项数据
    /// </summary>
    [Serializable]
    public class MenuTabData
    {
        /// <summary>
        /// url地址
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// 显示标题
        /// </summary>
        public string Title { get; set; }
    }
}

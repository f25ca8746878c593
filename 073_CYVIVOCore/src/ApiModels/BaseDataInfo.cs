using System;

namespace CYVIVO.Core.ApiModels
{
    /// <summary>
    /// 接口返回的基础数据（主键、编码、名称、描述），手持与网页端下拉列表用
    /// </summary>
    [Serializable]
    public class BaseDataInfo
    {
        /// <summary>
        /// 主键
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }
    }
}

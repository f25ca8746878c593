using System;

namespace CYVIVO.ReportServerCore.Documents.DTOs
{
    /// <summary>
    /// 实体分类数据传输
    /// </summary>
    [Serializable]
    public class DocumentCategoryDto
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
    }
}

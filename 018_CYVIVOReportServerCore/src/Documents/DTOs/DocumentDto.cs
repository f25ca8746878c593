using System;
using System.Collections.Generic;

namespace CYVIVO.Documents.DTOs
{
    /// <summary>
    /// 文档数据传输
    /// </summary>
    [Serializable]
    public class DocumentDto
    {
        public double Id { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 文档类型
        /// </summary>
        public DocumentType DocumentType { get; set; }

        /// <summary>
        /// 分类名称
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string UpdateByName { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? UpdateDate { get; set; }

        /// <summary>
        /// 布局版本
        /// </summary>
        public List<LayoutRevisionDto> LayoutRevisions { get; set; }
    }

    /// <summary>
    /// 文档布局版本数据传输
    /// </summary>
    [Serializable]
    public class LayoutRevisionDto
    {
        public double Id { get; set; }

        /// <summary>
        /// 文档Id
        /// </summary>
        public double DocumentId { get; set; }

        /// <summary>
        /// 布局内容
        /// </summary>
        public byte[] Content { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public double Version { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string UpdateByName { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? UpdateDate { get; set; }
    }
}

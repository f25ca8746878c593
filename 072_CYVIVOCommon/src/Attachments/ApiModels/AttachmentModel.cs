using System;

namespace CYVIVO.Common.Attachments.ApiModels
{
    /// <summary>
    /// Serializable transfer shape of an attachment. OwnerId is null when no owner is set, and
    /// FileSize is carried as text rather than a number.
    /// </summary>
    [Serializable]
    public class AttachmentModel
    {
        /// <summary>
        /// 主键
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 所属
        /// </summary>
        public double? OwnerId { get; set; }
        /// <summary>
        /// 附件实体内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 文件大小
        /// </summary>
        public string FileSize { get; set; }
        /// <summary>
        /// 文件扩展名
        /// </summary>
        public string FileExtension { get; set; }
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName{ get; set; }
        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath { get; set; }
    }
}

using System;

namespace CYVIVO.Common.Attachments.ApiModels
{
    /// <summary>
    /// 附件信息（接口返回）：文件名、路径、大小、所有者与上传人；图片附件带 Base64 内容
    /// </summary>
    [Serializable]
    public class AttachmentInfo
    {
        /// <summary>
        /// 主键
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 文件扩展名
        /// </summary>
        public string FlieExtension { get; set; }
        /// <summary>
        /// 文件路径
        /// </summary>
        public string FliePath { get; set; }
        /// <summary>
        /// 文件大小
        /// </summary>
        public string FileSize { get; set; }
        /// <summary>
        /// 所有者id
        /// </summary>
        public double? OwnerId { get; set; }
        /// <summary>
        /// 节点ID
        /// </summary>
        public string ActivityId { get; set; }
        /// <summary>
        /// 上传人
        /// </summary>
        public string CreateUser { get; set; }
        /// <summary>
        /// 文件内容（Base64）
        /// </summary>
        public string ContentBase64 { get; set; }
        /// <summary>
        /// 上传人（用户）ID
        /// </summary>
        public double? CreateUserId { get; set; }
    }
}

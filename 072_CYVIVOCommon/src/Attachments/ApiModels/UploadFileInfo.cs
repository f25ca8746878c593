namespace CYVIVO.Common.Attachments.ApiModels
{
    /// <summary>
    /// Pairs an attachment id with a file path held in FliePath.
    /// </summary>
    public class UploadFileInfo
    {
        /// <summary>
        /// id
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 文件路径
        /// </summary>
        public string FliePath { get; set; }
    }
}

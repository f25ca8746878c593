/*
 * File kinds a document can have, chosen from the extension when a file is uploaded.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.ESop.Documents
{
    /// <summary>
    /// 文档类型（按文件扩展名区分）
    /// </summary>
    public enum DocumentType
    {
        [Label("文档")]
        Document = 0,

        [Label("图片")]
        Img = 1,

        [Label("视频")]
        Video = 2,

        [Label("Word文档")]
        Word = 3,
    }
}

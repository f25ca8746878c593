/*
 * Where a document's file comes from: this system's attachments or the document platform.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.ESop.Documents
{
    /// <summary>
    /// 文档的来源系统：本系统的附件，或文档平台的文件（以文件键在文档平台中预览）
    /// </summary>
    public enum SourceSystem
    {
        [Label("本系统")]
        Local = 0,

        [Label("文档平台")]
        DocPlatform = 1,
    }
}

/*
 * Declares a contract that returns a document DTO by id.
 */
using CYVIVO.Documents.DTOs;

namespace CYVIVO.Documents
{
    /// <summary>
    /// 文档服务
    /// </summary>
    public interface IDocumentService
    {
        DocumentDto GetDocument(double docId);
    }
}

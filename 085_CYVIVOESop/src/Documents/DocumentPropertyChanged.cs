/*
 * Handles property changes on a document: when UploadFilePath is set to an existing local file, it
 * copies the file into attachment storage and fills in the document's file fields from it.
 */
using System;
using System.ComponentModel;
using System.IO;
using CYVIVO.Common.Attachments;
using CYVIVO.Common.Utils;
using CYVIVO.Domain;
using CYVIVO.ESop.ProdNoteFiles;

namespace CYVIVO.ESop.Documents
{
    /// <summary>
    /// 文档属性变更联动：选了要上传的本地文件时，把它存入附件存储（ESop 目录下的新文件夹），
    /// 并填文档的文件路径、文件名、扩展名、文档类型与 MD5
    /// </summary>
    public class DocumentPropertyChanged : DomainController
    {
        /// <summary>
        /// 文档属性变更事件处理（在变更文档的一端执行）
        /// </summary>
        [IgnoreProxy]
        public virtual void OnDocumentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var document = sender as Document;
            // Any other property change, or a missing sender or arguments, is ignored. If the
            // fields set below raise change events, this check also keeps them from starting
            // another upload.
            if (document == null || e == null || e.PropertyName != Document.UploadFilePathProperty.Name) return;
            var localFile = document.UploadFilePath;
            // A cleared or nonexistent path does nothing, and the earlier file fields stay as they
            // are.
            if (string.IsNullOrEmpty(localFile) || !File.Exists(localFile)) return;

            var fileName = Path.GetFileName(localFile);
            // A new GUID in N format (32 hex digits, no dashes) gives each upload its own folder,
            // so two uploads with the same file name get different paths.
            var relativePath = Resolve<DocumentCollectionController>().GetESopDir() + "/" + Guid.NewGuid().ToString("N");
            Resolve<AttachmentController>().FileStorage(fileName, File.ReadAllBytes(localFile), relativePath);

            var extension = Path.GetExtension(fileName);
            document.FileName = fileName;
            document.FileExtesion = extension;
            // The comparison ignores case, so .DOCX also maps to Word. Any other extension,
            // including none, is classified by ProdNoteFileController.
            document.DocumentType = extension.ToLower() == ".doc" || extension.ToLower() == ".docx"
                ? DocumentType.Word : Resolve<ProdNoteFileController>().GetDocumentType(extension);
            document.Md5 = FileHelper.ComputeHash(new FileInfo(localFile));
            document.FilePath = relativePath + "/" + fileName;
        }
    }
}

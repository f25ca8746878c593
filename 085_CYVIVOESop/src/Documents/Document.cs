/*
 * Defines the document entity, which ties one stored file to a required document collection and an
 * optional process, together with its table mapping and the collection-type enum. The file fields
 * (path, name, extension, type, MD5) are filled in by DocumentPropertyChanged when UploadFilePath
 * changes. UploadFilePath only carries a local path for that step, and DocumentConfig keeps it out
 * of the DOC_DOCUMENT table. DocumentCollection reaches these rows through its DocumentList.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using Process = CYVIVO.Core.Processs.Process;

namespace CYVIVO.ESop.Documents
{
    /// <summary>
    /// 文档：按工序挂在文档集合下的文件
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("文档")]
    [DisplayMember("FilePath")]
    public class Document : DataEntity
    {
        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<Document>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// The reference is registered as Normal, so a document may have no process; in that case
        /// this returns null.
        /// </summary>
        public double? ProcessId
        {
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<Document>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 文档集合
        /// </summary>
        [Label("文档集合")]
        public static readonly IRefIdProperty DocumentCollectionIdProperty = P<Document>.RegisterRefId(e => e.DocumentCollectionId, ReferenceType.Required);
        /// <summary>
        /// The reference is registered as Required, so the id is read as a plain double and every
        /// document points at a collection.
        /// </summary>
        public double DocumentCollectionId
        {
            get { return (double)GetRefId(DocumentCollectionIdProperty); }
            set { SetRefId(DocumentCollectionIdProperty, value); }
        }
        public static readonly RefEntityProperty<DocumentCollection> DocumentCollectionProperty = P<Document>.RegisterRef(e => e.DocumentCollection, DocumentCollectionIdProperty);
        public DocumentCollection DocumentCollection
        {
            get { return GetRefEntity(DocumentCollectionProperty); }
            set { SetRefEntity(DocumentCollectionProperty, value); }
        }

        /// <summary>
        /// 文件路径（相对附件下载目录）
        /// </summary>
        [Label("文件路径")]
        public static readonly Property<string> FilePathProperty = P<Document>.Register(e => e.FilePath);
        /// <summary>
        /// Holds the ESop directory, a new folder name and the file name joined by slashes. With
        /// the ESop.Dir setting left at its default, it looks like ESop/&lt;32 hex
        /// digits&gt;/a.pdf.
        /// </summary>
        public string FilePath { get => GetProperty(FilePathProperty); set => SetProperty(FilePathProperty, value); }

        /// <summary>
        /// 文件名
        /// </summary>
        [Label("文件名")]
        public static readonly Property<string> FileNameProperty = P<Document>.Register(e => e.FileName);
        public string FileName { get => GetProperty(FileNameProperty); set => SetProperty(FileNameProperty, value); }

        /// <summary>
        /// 文件扩展名
        /// </summary>
        [Label("文件扩展名")]
        public static readonly Property<string> FileExtesionProperty = P<Document>.Register(e => e.FileExtesion);
        public string FileExtesion { get => GetProperty(FileExtesionProperty); set => SetProperty(FileExtesionProperty, value); }

        /// <summary>
        /// 文档类型
        /// </summary>
        [Label("文档类型")]
        public static readonly Property<DocumentType> DocumentTypeProperty = P<Document>.Register(e => e.DocumentType);
        public DocumentType DocumentType { get => GetProperty(DocumentTypeProperty); set => SetProperty(DocumentTypeProperty, value); }

        /// <summary>
        /// 文件 MD5（查看时与本地缓存的文件比较）
        /// </summary>
        [Label("MD5")]
        public static readonly Property<string> Md5Property = P<Document>.Register(e => e.Md5);
        /// <summary>
        /// Filled by FileHelper.ComputeHash from the uploaded local file, in the same step that
        /// sets the path.
        /// </summary>
        public string Md5 { get => GetProperty(Md5Property); set => SetProperty(Md5Property, value); }

        /// <summary>
        /// 上传：选择的本地文件（不存库，见 DocumentPropertyChanged）
        /// </summary>
        [Label("上传")]
        public static readonly Property<string> UploadFilePathProperty = P<Document>.Register(e => e.UploadFilePath);
        /// <summary>
        /// Only a change to this value matters: the handler in DocumentPropertyChanged reacts to
        /// it, copies the file into attachment storage and fills the other file fields. The value
        /// itself is never written to the table.
        /// </summary>
        public string UploadFilePath { get => GetProperty(UploadFilePathProperty); set => SetProperty(UploadFilePathProperty, value); }
    }

    internal class DocumentConfig : EntityConfig<Document>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, so the next line must come after it
            // to take the upload path column out again.
            Meta.MapTable("DOC_DOCUMENT").MapAllProperties();
            Meta.Property(Document.UploadFilePathProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 文档集合类型
    /// </summary>
    public enum DocumentCollectionType
    {
        /// <summary>
        /// 作业指导书
        /// </summary>
        [Label("作业指导书")]
        Sop = 0,

        /// <summary>
        /// 工艺文件
        /// </summary>
        [Label("工艺文件")]
        Craft = 1,
    }
}

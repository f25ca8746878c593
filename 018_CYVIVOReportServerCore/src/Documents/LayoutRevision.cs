/*
 * Defines the child entity that stores one saved version of a document's layout: its bytes or file
 * location, a preview image, a comment and a numeric Version. Each value is a registered property
 * read and written through GetProperty and SetProperty. DocumentId is a parent reference, so
 * revisions live in their document's LayoutRevisions collection and are saved through it. New
 * instances default to database storage of the layout.
 */
using System;
using CYVIVO.Common.Resources;
using CYVIVO.Documents;
using CYVIVO.Documents.DTOs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ReportServerCore.Documents
{
    /// <summary>
    /// 报表文档布局修订记录
    /// </summary>
    [Serializable()]
    [ChildEntity]
    [Label("布局修订记录")]
    public class LayoutRevision : DataEntity
    {
        /// <summary>
        /// Every new revision starts in DataBase storage mode until a caller sets another value.
        /// </summary>
        public LayoutRevision()
        {
            this.LayoutStoreMode = LayoutStoreModes.DataBase;
        }

        /// <summary>
        /// 修订说明
        /// </summary>
        [MaxLength(1024)]
        [Label("修订说明")]
        public static readonly Property<string> CommentProperty = P<LayoutRevision>.Register(e => e.Comment);
        public string Comment
        {
            get { return GetProperty(CommentProperty); }
            set { SetProperty(CommentProperty, value); }
        }

        /// <summary>
        /// 版本号
        /// </summary>
        [Label("修订版本号")]
        public static readonly Property<double> VersionProperty = P<LayoutRevision>.Register(e => e.Version);
        /// <summary>
        /// Compared numerically to find the newest revision and to decide whether a synced layout
        /// is newer; revisions built by DocumentController store a yyyyMMddHHmmss timestamp here.
        /// </summary>
        public double Version
        {
            get { return GetProperty(VersionProperty); }
            set { SetProperty(VersionProperty, value); }
        }

        /// <summary>
        /// 文件名称
        /// </summary>
        [Label("文件名称")]
        public static readonly Property<string> FileNameProperty = P<LayoutRevision>.Register(e => e.FileName);
        public string FileName
        {
            get { return GetProperty(FileNameProperty); }
            set { SetProperty(FileNameProperty, value); }
        }

        /// <summary>
        /// 文件路径，附件文件路径
        /// </summary>
        [Label("文件路径")]
        public static readonly Property<string> FilePathProperty = P<LayoutRevision>.Register(e => e.FilePath);
        /// <summary>
        /// DownloadFile passes this value to the local resource controller, so it must point at a
        /// stored file for a download to succeed.
        /// </summary>
        public string FilePath
        {
            get { return GetProperty(FilePathProperty); }
            set { SetProperty(FilePathProperty, value); }
        }

        /// <summary>
        /// 文件扩展名
        /// </summary>
        [Label("文件扩展名")]
        public static readonly Property<string> FileExtesionProperty = P<LayoutRevision>.Register(e => e.FileExtesion);
        public string FileExtesion
        {
            get { return GetProperty(FileExtesionProperty); }
            set { SetProperty(FileExtesionProperty, value); }
        }

        /// <summary>
        /// 文件大小
        /// </summary>
        [Label("文件大小")]
        public static readonly Property<string> FileSizeProperty = P<LayoutRevision>.Register(e => e.FileSize);
        /// <summary>
        /// File size is kept as text, not as a number.
        /// </summary>
        public string FileSize
        {
            get { return GetProperty(FileSizeProperty); }
            set { SetProperty(FileSizeProperty, value); }
        }

        [Label("内容")]
        public static readonly Property<byte[]> ContentProperty = P<LayoutRevision>.Register(e => e.Content);
        /// <summary>
        /// Raw layout bytes; SaveDocumentContent overwrites them in place when saving without a
        /// comment.
        /// </summary>
        public byte[] Content
        {
            get { return GetProperty(ContentProperty); }
            set { SetProperty(ContentProperty, value); }
        }

        [Label("布局存储模式")]
        public static readonly Property<LayoutStoreModes> LayoutStoreModeProperty = P<LayoutRevision>.Register(e => e.LayoutStoreMode);
        public LayoutStoreModes LayoutStoreMode
        {
            get { return GetProperty(LayoutStoreModeProperty); }
            set { SetProperty(LayoutStoreModeProperty, value); }
        }

        /// <summary>
        /// 预览图
        /// </summary>
        [Label("预览图")]
        public static readonly Property<byte[]> PreviewBytesProperty = P<LayoutRevision>.Register(e => e.PreviewBytes);
        /// <summary>
        /// Copied to the parent document's PreviewBytes whenever content is saved through
        /// SaveDocumentContent.
        /// </summary>
        public byte[] PreviewBytes
        {
            get { return GetProperty(PreviewBytesProperty); }
            set { SetProperty(PreviewBytesProperty, value); }
        }

        /// <summary>
        /// 文档引用属性
        /// </summary>		
        [Label("文档")]
        public static readonly IRefIdProperty DocumentIdProperty = P<LayoutRevision>.RegisterRefId(e => e.DocumentId, ReferenceType.Parent);
        /// <summary>
        /// Registered with ReferenceType.Parent, which makes the document the owner of its
        /// revisions; the stored ref id is cast to double.
        /// </summary>
        public double DocumentId
        {
            get { return (double)GetRefId(DocumentIdProperty); }
            set { SetRefId(DocumentIdProperty, value); }
        }
        /// <summary>
        /// Entity-side view of the same reference, keyed on DocumentIdProperty, so Document and
        /// DocumentId describe one link.
        /// </summary>
        public static readonly RefEntityProperty<DocumentBase> DocumentProperty = P<LayoutRevision>.RegisterRef(e => e.Document, DocumentIdProperty);
        public DocumentBase Document
        {
            get { return GetRefEntity(DocumentProperty); }
            set { SetRefEntity(DocumentProperty, value); }
        }

    }
}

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
        public string FilePath { get => GetProperty(FilePathProperty); set => SetProperty(FilePathProperty, value); }
    }

    internal class DocumentConfig : EntityConfig<Document>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("DOC_DOCUMENT").MapAllProperties();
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

/*
 * Defines the notification-file entity, a serializable root data entity whose values are held in
 * registered managed properties. Each CLR property reads and writes through GetProperty and
 * SetProperty on its matching static field. The entity carries file metadata (code, name,
 * extension, size, storage path, document type), a type separating general from special files, and
 * an optional customer reference with a derived customer-name view. It also holds a lazily loaded
 * list of process links, and its EntityWithConfig attribute binds it to the NoConfig the
 * controller reads when generating codes.
 */
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.ESop.Documents;
using CYVIVO.ManagedProperty;
using CYVIVO.CSM.Customers;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.CSM.Customers;
using CYVIVO.Services;
using CYVIVO.Core.Processs.Enums;

namespace CYVIVO.ESop.ProdNoteFiles
{    
    [Serializable]
    [RootEntity]
    [Common.Configs.EntityWithConfig(typeof(Common.Configs.CommonConfigs.NoConfig))]
    [CriteriaQuery]
    [Label("通知文件")]
    [DisplayMember("Code")]
    public class ProdNoteFile : DataEntity
    {
		#region Class Members

		
#pragma warning disable 1591

        /// <summary>
        /// Each static field registers a managed property keyed by its lambda's member. Adding a
        /// value therefore needs both a registration here and a wrapper property below that
        /// delegates to it.
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ProdNoteFile>.Register< string>(e=>e.Code);
        [Label("文件名")]
        public static readonly Property<string> FileNameProperty = P<ProdNoteFile>.Register< string>(e=>e.FileName);
        /// <summary>
        /// MaxLength(80) sits on the extension, while the config's 80-character rule applies to
        /// Code instead.
        /// </summary>
        [Label("文件扩展名")]
        [MaxLength(80)]
        public static readonly Property<string> FileExtensionProperty = P<ProdNoteFile>.Register< string>(e=>e.FileExtension);
        /// <summary>
        /// The file size is held as a string, not a number, so any arithmetic or sorting on it
        /// needs a conversion first.
        /// </summary>
        [Label("文件大小")]
        public static readonly Property<string> FileSizeProperty = P<ProdNoteFile>.Register< string>(e=>e.FileSize);
        [Label("存储路径")]
        public static readonly Property<string> FilePathProperty = P<ProdNoteFile>.Register< string>(e=>e.FilePath);
        [Label("文档类型")]
        public static readonly Property<DocumentType> DocumentTypeProperty = P<ProdNoteFile>.Register< DocumentType>(e=>e.DocumentType);
        [Label("类型")]
        public static readonly Property<ProdNoteFileType> ProdNoteFileTypeProperty = P<ProdNoteFile>.Register< ProdNoteFileType>(e=>e.ProdNoteFileType);
        /// <summary>
        /// The upload path is registered like the other properties, but the config leaves it
        /// without a column.
        /// </summary>
        [Label("上传")]
        public static readonly Property<string> UploadFilePathProperty = P<ProdNoteFile>.Register< string>(e=>e.UploadFilePath);
        [Label("国家")]
        public static readonly Property<string> CountryProperty = P<ProdNoteFile>.Register< string>(e=>e.Country);
        /// <summary>
        /// The customer id is registered as a double reference id, and CustomerProperty is
        /// registered against it, pairing the id with the referenced entity.
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<ProdNoteFile>.RegisterRefId<double>(e=>e.CustomerId);
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ProdNoteFile>.RegisterRef<Customer>(e=>e.Customer, CustomerIdProperty);
        /// <summary>
        /// Holds the process links that the controller's Exists subqueries match by ProdNoteFileId.
        /// </summary>
        [Label("工序")]
        public static readonly ListProperty<EntityList<ProdNoteFileProcess>> ProdNoteFileProcessListProperty = P<ProdNoteFile>.RegisterList<EntityList<ProdNoteFileProcess>>(e=>e.ProdNoteFileProcessList);
        /// <summary>
        /// This view property is derived from the referenced customer's Name rather than stored,
        /// which is why its wrapper below has only a getter.
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameViewProperty = P<ProdNoteFile>.RegisterView<string>(e=>e.CustomerNameView,p=>p.Customer.Name);

#pragma warning restore 1591

		#endregion

		#region Constructors
		
		public ProdNoteFile()
        {
        }        
		
		#endregion

		#region Public Properties

		/// <summary>
        /// 编码
        /// </summary>
		[Label("编码")]
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 文件名
        /// </summary>
		[Label("文件名")]
        public string FileName
        {
            get { return GetProperty(FileNameProperty); }
            set { SetProperty(FileNameProperty, value); }
        }

        /// <summary>
        /// 文件扩展名
        /// </summary>
		[Label("文件扩展名")]
        public string FileExtension
        {
            get { return GetProperty(FileExtensionProperty); }
            set { SetProperty(FileExtensionProperty, value); }
        }

        /// <summary>
        /// 文件大小
        /// </summary>
		[Label("文件大小")]
        public string FileSize
        {
            get { return GetProperty(FileSizeProperty); }
            set { SetProperty(FileSizeProperty, value); }
        }

        /// <summary>
        /// 存储路径
        /// </summary>
		[Label("存储路径")]
        public string FilePath
        {
            get { return GetProperty(FilePathProperty); }
            set { SetProperty(FilePathProperty, value); }
        }

		/// <summary>
        /// 文档类型
        /// </summary>
		[Label("文档类型")]
        public DocumentType DocumentType
        {
            get { return GetProperty(DocumentTypeProperty); }
            set { SetProperty(DocumentTypeProperty, value); }
        }

		/// <summary>
        /// 类型
        /// </summary>
		[Label("类型")]
        public ProdNoteFileType ProdNoteFileType
        {
            get { return GetProperty(ProdNoteFileTypeProperty); }
            set { SetProperty(ProdNoteFileTypeProperty, value); }
        }

        /// <summary>
        /// 上传
        /// </summary>
		[Label("上传")]
        public string UploadFilePath
        {
            get { return GetProperty(UploadFilePathProperty); }
            set { SetProperty(UploadFilePathProperty, value); }
        }

        /// <summary>
        /// 国家
        /// </summary>
		[Label("国家")]
        public string Country
        {
            get { return GetProperty(CountryProperty); }
            set { SetProperty(CountryProperty, value); }
        }

        /// <summary>
        /// 客户编号
        /// </summary>
		[Label("客户")]
        public double? CustomerId
        {
            // Returns null when no customer is referenced. The controller's queries compare this
            // nullable value against the resolved customer ids.
            get { return GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

		/// <summary>
		/// The list comes from GetLazyList, so it is loaded on first access rather than together
		/// with the entity.
		/// </summary>
		[Label("工序")]
        public EntityList<ProdNoteFileProcess> ProdNoteFileProcessList { get { return GetLazyList(ProdNoteFileProcessListProperty); } }
		/// <summary>
        /// 客户名称
        /// </summary>
		[Label("客户名称")]
        public string CustomerNameView
        {
            // This getter is read-only because the value follows the referenced customer's name.
            get { return GetProperty(CustomerNameViewProperty); }
        }

		#endregion

    }
}

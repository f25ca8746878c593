/*
 * Models file attachments as entities and moves their bytes to file storage. An abstract base
 * holds the file name, path, extension, size and content, and a generic subclass ties each
 * attachment to an owner entity type through a nullable double id. Every attachment type maps to
 * table BD_ATTACHMENT without the content column, so the bytes are kept only by a storage
 * provider. On insert the repository builds FilePath and passes the bytes to
 * AttachmentController.FileStorage, which checks the extension and hands off to the storage
 * provider. Only after that is the row inserted. Updates are refused unless AllowUpdate is turned
 * on.
 */
using System;
using System.IO;
using CYVIVO.Common.Discriminator;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.Common.Attachments
{
    [Serializable]
    [ChildEntity]
    [DisplayMember(nameof(Attachment.FileName))]
    public abstract class Attachment : DataEntity
    {
        // 附件所有者ID
        public abstract double? OwnerId
        {
            // Abstract so that code holding only the base Attachment can read or set the owner id.
            // The generic subclass provides the actual reference property.
            get; set;
        }

        // 文件名
        [Label("文件名称")]
        [MaxLength(80)]
        public static readonly Property<string> FileNameProperty = P<Attachment>.Register(e => e.FileName);
        public string FileName
        {
            get => GetProperty(FileNameProperty);
            set => SetProperty(FileNameProperty, value);
        }

        // 文件路径
        [Label("文件路径")]
        [MaxLength(500)]
        public static readonly Property<string> FilePathProperty = P<Attachment>.Register(e => e.FilePath);
        public string FilePath
        {
            get => GetProperty(FilePathProperty);
            set => SetProperty(FilePathProperty, value);
        }

        // 文件扩展名
        [Label("文件扩展名")]
        public static readonly Property<string> FileExtesionProperty = P<Attachment>.Register(e => e.FileExtesion);
        public string FileExtesion
        {
            get => GetProperty(FileExtesionProperty);
            set => SetProperty(FileExtesionProperty, value);
        }

        // 文件大小
        [Label("文件大小")]
        public static readonly Property<string> FileSizeProperty = P<Attachment>.Register(e => e.FileSize);
        public string FileSize
        {
            get => GetProperty(FileSizeProperty);
            set => SetProperty(FileSizeProperty, value);
        }

        // 文件内容
        [Label("内容")]
        public static readonly Property<byte[]> ContentProperty = P<Attachment>.Register(e => e.Content);
        /// <summary>
        /// This property is left out of the table mapping in AttachmentEntityConfig, so it is not
        /// read from the table. The repository's Insert writes it to file storage.
        /// </summary>
        public byte[] Content
        {
            get => GetProperty(ContentProperty);
            set => SetProperty(ContentProperty, value);
        }

        public abstract Type OwnerType { get; }
    }

    [Serializable]
    [RootEntity]
    public abstract class Attachment<TOwner>:Attachment where TOwner : Entity
    { 
        /// <summary>
        /// The owner id is a Dependent reference with double ids. The getter and setter are
        /// nullable, so an attachment without an owner has a null OwnerId.
        /// </summary>
        [Label("附件所有者ID")]
        public static readonly IRefIdProperty OwnerIdProperty = P<Attachment<TOwner>>.RegisterRefId<double>(e => e.OwnerId, ReferenceType.Dependent);
        public override double? OwnerId
        {
            get => (double?)GetRefNullableId(OwnerIdProperty);
            set => SetRefNullableId(OwnerIdProperty, value);
        }

        public static readonly RefEntityProperty<TOwner> OwnerProperty = P<Attachment<TOwner>>.RegisterRef(e => e.Owner, OwnerIdProperty);
        public TOwner Owner
        {
            get => GetRefEntity(OwnerProperty);
            set => SetRefEntity(OwnerProperty, value);
        }

        /// <summary>
        /// Reports TOwner, so code holding only the base type can tell which entity type owns the
        /// attachment.
        /// </summary>
        public override Type OwnerType => typeof(TOwner);
    }

    public abstract class AttachmentEntityConfig<T> : EntityConfig<T>
        where T : Attachment
    {
        protected override void ConfigMeta()
        {
            // All attachment subclasses share this one table. The byte content is excluded, so
            // only the file metadata and the owner id become columns.
            this.Meta.MapTable("BD_ATTACHMENT")
                .MapAllPropertiesExcept(Attachment.ContentProperty);
            // Column widths are set here (2000 for the path and 240 for the name), separately from
            // the MaxLength attributes on the properties.
            this.Meta.Property(Attachment.FilePathProperty).ColumnMeta.HasLength(2000);
            this.Meta.Property(Attachment.FileNameProperty).ColumnMeta.HasLength(240);
            // No foreign key is generated for OwnerId. The shared column can hold ids of different
            // owner entity types, one per subclass.
            this.Meta.Property("OwnerId").ColumnMeta.IgnoreFK();
            this.Meta.EnablePhantoms();
        }
    }

    public class AttachmentRepository<T> : CommonEntityRepository<T>
         where T : Attachment
    {
        /// <summary>
        /// This defaults to false, so Update throws unless a subclass overrides AllowUpdate or sets
        /// it.
        /// </summary>
        bool _allowUpdate;
        protected virtual bool AllowUpdate
        {
            get => _allowUpdate;
            set => _allowUpdate = value;
        }
     
        protected override void Update(Entity entity)
        {
            if (this.AllowUpdate)
                base.Update(entity);
            else
                throw new NotSupportedException("附件上传后，不能修改。");
        }

        /// <summary>
        /// The file is stored only when Content is non-null. Without content, only the metadata row
        /// is inserted and FilePath is kept as given.
        /// </summary>
        protected override void Insert(Entity entity)
        {
            if (entity is Attachment)
            {
                var file = entity as Attachment;
                if (file.Content != null)
                {
                    string newFilePath = "";
                    // With no path given, the directory is the discriminator value from the entity
                    // meta plus a 32-character GUID, for example "Order/3f2a…", and FilePath
                    // becomes "Order/3f2a…/a.pdf". If the meta is null, the prefix is empty and
                    // the directory starts with "/".
                    if (!file.FilePath.IsNotEmpty())
                    {
                        var entityMeta = ((RepositoryBase)RepositoryFactory.Find(file.GetType())).EntityMeta;
                        newFilePath = entityMeta?.GetPropertyOrDefault<string>(DiscriminatorExtension.DiscriminatorProperty.Name, null) + "/" + Guid.NewGuid().ToString("N");
                    }else
                    {
                        // An existing path has "/" plus the file name removed to get its
                        // directory. For example, "docs/x/a.pdf" with name "a.pdf" gives "docs/x".
                        newFilePath = file.FilePath.Replace($"/{file.FileName}", "");
                    }
                    file.FilePath = newFilePath + "/" + file.FileName;
                    // Storage runs before base.Insert. If storage throws, for example because the
                    // extension is rejected, no row is inserted.
                    AppRuntime.Service.Resolve<AttachmentController>().FileStorage(file.FileName, file.Content,newFilePath);
                }
            }
            base.Insert(entity);
        }

    }

    public class AttachmentController:DomainController
    {
        /// <summary>
        /// 文件下载
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public virtual byte[] FileDownload(string filePath, string fileName)
        {
            // Arguments are checked in this order: path first, then name. Each check throws a
            // localized ValidationException before any provider is touched.
            if (filePath.IsNullOrWhiteSpace())
                throw new CYVIVO.Domain.Validation.ValidationException("文件路径不能为空！".L10N());
            if (fileName.IsNullOrWhiteSpace())
                throw new CYVIVO.Domain.Validation.ValidationException("文件名不能为空！".L10N());
            // The provider comes from the shared factory, so it depends on path.attachmentType or
            // on a provider set earlier.
            var fileDownloadProvder = FileProviderFactory.Current.GetFileDownloadProvder();
            return fileDownloadProvder.Download(filePath, fileName);
        }

        /// <summary>
        /// 附件下载路径
        /// </summary>
        /// <returns></returns>
        public virtual string GetDownloadPath()
        {
            return FileProviderFactory.Current.GetFileDownloadProvder().GetDownloadPath();
        }

        /// <summary>
        /// 文件存储
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        public virtual void FileStorage(string fileName, byte[] content, string filePath)
        {
            if (filePath.IsNullOrWhiteSpace())
                throw new CYVIVO.Domain.Validation.ValidationException("文件路径不能为空！".L10N());
            if (fileName.IsNullOrWhiteSpace())
                throw new CYVIVO.Domain.Validation.ValidationException("文件名不能为空！".L10N());
            // path.uploadType holds the allowed extensions. When it is missing or empty, any file
            // type is accepted.
            var typeRoot = AppRuntime.Config.Get<string>("path.uploadType", null);
            if (!string.IsNullOrEmpty(typeRoot))
            {
                var typeExt = Path.GetExtension(fileName);
                // A file name without an extension skips the check and is stored.
                if(!string.IsNullOrEmpty(typeExt))
                {
                    typeExt = typeExt.TrimStart('.').ToLower();
                    // Entries may be separated by commas, semicolons, bars or spaces, and may
                    // carry "*" or "." in front. For example, "*.pdf; .docx,jpg" yields pdf, docx
                    // and jpg. Then "Report.PDF" matches pdf because the comparison ignores case.
                    var allowedTypes = typeRoot.Split(new[] { ',', ';', '|', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if(!Array.Exists(allowedTypes, t => string.Equals(t.Trim().TrimStart('*', '.'), typeExt, StringComparison.OrdinalIgnoreCase)))
                    {
                        throw new CYVIVO.Domain.Validation.ValidationException("上传文件类型不在配置范畴！".L10N());
                    }
                }
            }
            FileProviderFactory.Current.GetFileStorageProvder().Storage(fileName, content, filePath);
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="fileName">名称</param>
        /// <param name="filePath">地址</param>
        public virtual void DeleteFile(string fileName, string filePath)
        {
            if (filePath.IsNullOrWhiteSpace())
                throw new CYVIVO.Domain.Validation.ValidationException("文件路径不能为空！".L10N());
            if (fileName.IsNullOrWhiteSpace())
                throw new CYVIVO.Domain.Validation.ValidationException("文件名不能为空！".L10N());

            // The delete provider comes from the factory, in the same way as storage and download.
            var deleteProvider = FileProviderFactory.Current.GetFileDeleteProvider();
            deleteProvider.DeleteFile(fileName, filePath);
        }
    }

}

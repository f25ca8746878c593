/*
 * Defines the stored print template entity, its table mapping, a rule that blocks deletion while
 * barcode rules refer to a template, and a handler that runs before a template is saved. On an
 * Update or Persistent save the handler reduces FileName to its last path segment, derives Type
 * and a new storage path, uploads Content through AttachmentController, records a readable size,
 * and reads the class named by EntityType to fill EntityName and PrintType. New templates start
 * Discontinued, and the controller's template lists and ChangePintTemplateState both work through
 * that State value. Content must be set before saving, because both the upload and the size step
 * read it.
 */
using CYVIVO.Domain;
namespace CYVIVO.Common.Prints
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using Attachments;
    using Common;
	using Domain;
    using CYVIVO.MetaModel;
    using ObjectModel;
    using CYVIVO.Prints;
    using Services;

    /// <summary>
    /// 打印模板实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [ObjectModel.Label("打印模板")]
    [DisplayMember("FileName")]
    public class PrintTemplate : DataEntity, IStateEntity, IPrintTemplate
    {
        /// <summary>
        /// 文件名
        /// </summary>
        [ObjectModel.Label("文件名")]
        [MaxLength(50)]
        public static readonly Property<string> FileNameProperty = P<PrintTemplate>.Register(e => e.FileName);

        /// <summary>
        /// 类型
        /// </summary>
        [ObjectModel.Label("类型")]
        public static readonly Property<string> TypeProperty = P<PrintTemplate>.Register(e => e.Type);

        /// <summary>
        /// 文件路径
        /// </summary>
        [ObjectModel.Label("文件路径")]
        [MaxLength(400)]
        public static readonly Property<string> FilePathProperty = P<PrintTemplate>.Register(e => e.FilePath);

        /// <summary>
        /// 实体类型
        /// </summary>
        [ObjectModel.Label("实体类型")]
        public static readonly Property<string> EntityTypeProperty = P<PrintTemplate>.Register(e => e.EntityType);

        /// <summary>
        /// 内容
        /// </summary>
        [ObjectModel.Label("内容")]
        public static readonly Property<byte[]> ContentProperty = P<PrintTemplate>.Register(e => e.Content);

        /// <summary>
        /// 大小
        /// </summary>
        [ObjectModel.Label("大小")]
        public static readonly Property<string> SizeProperty = P<PrintTemplate>.Register(e => e.Size);

        /// <summary>
        /// 状态
        /// </summary>
        [ObjectModel.Label("状态")]
        public static readonly Property<State> StateProperty = P<PrintTemplate>.Register(e => e.State);

        /// <summary>
        /// 打印类型
        /// </summary>
        [ObjectModel.Label("打印类型")]
        public static readonly Property<PrintType> PrintTypeProperty = P<PrintTemplate>.Register(e => e.PrintType);

        /// <summary>
        /// 实体名称
        /// </summary>
        [ObjectModel.Label("实体名称")]
        public static readonly Property<string> EntityNameProperty = P<PrintTemplate>.Register(e => e.EntityName);

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintTemplate"/> class.
        /// 构造方法
        /// </summary>
        public PrintTemplate() => this.State = State.Discontinued;

        /// <summary>
        /// Gets or sets 文件名
        /// </summary>
        public string FileName
        {
            // Each property reads and writes through its registered static Property field, so
            // values live in the entity's managed property store and not in backing fields;
            // FileNameProperty and the others are also what queries and the column mapping refer
            // to.
            get => this.GetProperty(FileNameProperty);
            set => this.SetProperty(FileNameProperty, value);
        }

        /// <summary>
        /// Gets or sets 类型
        /// </summary>
        public string Type
        {
            get => this.GetProperty(TypeProperty);
            set => this.SetProperty(TypeProperty, value);
        }

        /// <summary>
        /// Gets or sets 文件路径
        /// </summary>
        public string FilePath
        {
            get => this.GetProperty(FilePathProperty);
            set => this.SetProperty(FilePathProperty, value);
        }

        /// <summary>
        /// Gets or sets 实体类型
        /// </summary>
        public string EntityType
        {
            get => this.GetProperty(EntityTypeProperty);
            set => this.SetProperty(EntityTypeProperty, value);
        }

        /// <summary>
        /// Gets or sets 模板内容
        /// </summary>
        public byte[] Content
        {
            get => this.GetProperty(ContentProperty);
            set => this.SetProperty(ContentProperty, value);
        }

        /// <summary>
        /// Gets or sets 模板大小
        /// </summary>
        public string Size
        {
            get => this.GetProperty(SizeProperty);
            set => this.SetProperty(SizeProperty, value);
        }

        /// <summary>
        /// Gets or sets 状态
        /// </summary>
        public State State
        {
            // The constructor sets this to Discontinued. A new template stays out of QueryList and
            // the no-argument GetPrintTemplate until ChangePintTemplateState sets it to Active.
            get => this.GetProperty(StateProperty);
            set => this.SetProperty(StateProperty, value);
        }

        /// <summary>
        /// Gets or sets 类型
        /// </summary>
        public PrintType PrintType
        {
            // Normally filled by the pre-save handler from the interfaces of the EntityType class,
            // not by callers.
            get => this.GetProperty(PrintTypeProperty);
            set => this.SetProperty(PrintTypeProperty, value);
        }

        /// <summary>
        /// Gets or sets 实体名称
        /// </summary>
        public string EntityName
        {
            get => this.GetProperty(EntityNameProperty);
            set => this.SetProperty(EntityNameProperty, value);
        }
    }

    /// <summary>
    /// 打印模板实体
    /// </summary>
    internal class PrintTemplateConfig : EntityConfig<PrintTemplate>
    {
        /// <summary>
        /// 重写配置
        /// </summary>
        protected override void ConfigMeta()
        {
            // Maps every registered property to PRT_TEMPLATE, then gives the entity type, file
            // name and file path columns a length of 240.
            this.Meta.MapTable("PRT_TEMPLATE").MapAllProperties();
            this.Meta.Property(PrintTemplate.EntityTypeProperty).MapColumn().HasLength(240);
            this.Meta.Property(PrintTemplate.FileNameProperty).MapColumn().HasLength(240);
            this.Meta.Property(PrintTemplate.FilePathProperty).MapColumn().HasLength(240);
            this.Meta.EnableDiscriminator("C");
            this.Meta.EnablePhantoms();
            this.Meta.EnableVersion();
        }
    }

    /// <summary>
    /// 打印模板删除校验
    /// </summary>
    [System.ComponentModel.DisplayName("打印模板删除校验")]
    [System.ComponentModel.Description("打印模板关联条码规则不允许删除")]
    public class PrintTemplateInvolveNumberRule : CYVIVO.Domain.Validation.NoReferencedRule<PrintTemplate>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PrintTemplateInvolveNumberRule class.
        /// </summary>
        public PrintTemplateInvolveNumberRule() => this.Properties.Add(NumberRules.NumberRuleInTemplate.TemplateIdProperty);
        #endregion Constructors
    }

    /// <summary>
    /// 保存前校验
    /// </summary>
    public class PrintTemplateOnSubmitting : OnSubmitting<PrintTemplate>
    {
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="template">模板实体</param>
        /// <param name="e">保存参数</param>
        protected override void Invoke(PrintTemplate template, EntitySubmittingEventArgs e)
        {
            // Update and Persistent saves both take this branch, so each such save recomputes the
            // derived fields and uploads Content again under a new folder.
            if (e.Action == SubmitAction.Update || e.Action == SubmitAction.Persistent)
            {
                this.InsertAction(template);
            }
            else if (e.Action == SubmitAction.Persistent)
            {
                var oldTemplate = CYVIVO.Domain.RF.GetById<PrintTemplate>(template.Id);
                if (oldTemplate.State == template.State)
                {
                    this.UpdateAction(template, oldTemplate);
                }
            }
        }

        /// <summary>
        /// 更新校验
        /// </summary>
        /// <param name="template">模板</param>
        /// <param name="oldTemplate">原模板</param>
        private void UpdateAction(PrintTemplate template, PrintTemplate oldTemplate)
        {
            this.SetTemplatePropertyValue(template);
        }

        /// <summary>
        /// 设置属性
        /// </summary>
        /// <param name="template">模板</param>
        private void SetTemplatePropertyValue(PrintTemplate template)
        {
            // FileName must be reduced first, because Type, FilePath and the upload all read it.
            // For example "dir/label.btw" becomes "label.btw".
            template.FileName = Path.GetFileName(template.FileName);
            // Keeps the leading dot, so "label.btw" gives ".btw"; a name with no extension gives
            // an empty string.
            template.Type = Path.GetExtension(template.FileName);
            // The "N" format gives 32 hex digits with no dashes. Because a new GUID is made on
            // every save, each upload goes to its own folder and never overwrites an earlier copy.
            var filepath = "PrintTemplates/" + Guid.NewGuid().ToString("N");
            // The stored path is the folder plus the name, for example "PrintTemplates/<32 hex
            // digits>/label.btw". The controller later passes FilePath and FileName back to
            // FileDownload.
            template.FilePath = filepath + "/" + template.FileName;
            this.UploadFileStorage(filepath, template.FileName, template.Content);
            // Computed from the same bytes that were just uploaded.
            template.Size = this.FormatFileSize(template.Content);
            // Type.GetType returns null for a name it cannot resolve. In that case EntityName and
            // PrintType keep their current values.
            var type = Type.GetType(template.EntityType);
            if (type != null)
            {
                // Reads only DisplayName attributes declared on the class itself, because inherit
                // is false. When there are several, the first is used.
                var attributes = (System.ComponentModel.DisplayNameAttribute[])type.GetCustomAttributes(typeof(System.ComponentModel.DisplayNameAttribute), false);
                if (attributes.Count() > 0)
                {
                    template.EntityName = attributes[0].DisplayName; 
                }
                // Interfaces are matched by simple name, so an interface with this name in any
                // namespace counts.
                if (type.GetInterfaces().Any(p => p.Name == "IBillPrintable"))
                {
                    template.PrintType = PrintType.Bill;
                }

                // This check runs after the Bill check, so a class that implements both interfaces
                // ends up as Label.
                if (type.GetInterfaces().Any(p => p.Name == "ILabelPrintable"))
                {
                    template.PrintType = PrintType.Label;
                }
            }
        }

        /// <summary>
        /// 新增校验
        /// </summary>
        /// <param name="template">模板</param>
        private void InsertAction(PrintTemplate template)
        {
            this.SetTemplatePropertyValue(template);
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="fileName">文件名</param>
        /// <param name="content">文件内容</param>
        private void UploadFile(string path, string fileName, byte[] content)
        {
            var fullPath = Path.Combine(AppRuntime.Config.Get("path.attachment", "C:/MES/Attachment"), path);
            if (!Directory.Exists(fullPath))
            {
                Directory.CreateDirectory(fullPath);
            }

            File.WriteAllBytes(fullPath + "/" + fileName, content);
        }

        /// <summary>
        /// 上传文件保存到存储
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="fileName">文件名</param>
        /// <param name="content">文件内容</param>
        private void UploadFileStorage(string path, string fileName, byte[] content)
        {
            // The arguments are validated before the attachment controller is resolved.
            Check.NotNullOrWhiteSpace(path, nameof(path));
            Check.NotNullOrWhiteSpace(fileName, nameof(fileName));
            Check.NotNull(content, nameof(content));
            // FileStorage takes the file name, the content and then the folder, which is a
            // different order from this method's own parameters.
            AppRuntime.Service.Resolve<AttachmentController>().FileStorage(fileName, content, path);
        }

        /// <summary>
        /// 格式化大小
        /// </summary>
        /// <param name="bytes">文件内容</param>
        /// <returns>格式化后的大小</returns>
        private string FormatFileSize(byte[] bytes)
        {
            // Thresholds use powers of 1024 and are tested from largest to smallest, so the first
            // unit the length reaches is chosen.
            int FORMAT_VALUE = bytes.Length;
            if (FORMAT_VALUE >= 1024 * 1024 * 1024)
            {
                return $"{FORMAT_VALUE / (double)(1024 * 1024 * 1024):########0.00} GB";
            }
            else if (FORMAT_VALUE >= 1024 * 1024)
            {
                // For example, 3145728 bytes divided by 1048576 gives "3.00 MB".
                return $"{FORMAT_VALUE / (double)(1024 * 1024):####0.00} MB";
            }
            else if (FORMAT_VALUE >= 1024)
            {
                // For example, 1536 bytes divided by 1024 gives "1.50 KB"; exactly 1024 bytes
                // gives "1.00 KB".
                return $"{FORMAT_VALUE / (double)1024:####0.00} KB";
            }
            else
            {
                // Lengths below 1024 are shown as a whole count, for example "500 bytes"; an empty
                // array gives "0 bytes".
                return $"{FORMAT_VALUE} bytes";
            }
        }
    }
}

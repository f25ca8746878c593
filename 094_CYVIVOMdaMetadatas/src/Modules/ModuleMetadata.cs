/*
 * Defines the module metadata entity, which holds a module's key, name, template, custom UI,
 * entity type, display flags and list of operations. ModuleMetadataConfig maps it to
 * MDA_MODULE_META and validates the key. The key must be unused by other rows, and unless
 * IsOverride is set it must also not match a built-in module found through CommonModel.Modules.
 * ModuleMetadataController keeps a per-instance dictionary cache: LoadMetadataFromDatabase queries
 * by key and stores hits through AddViewMetadataToMemory. GetCacheViewdata and GetViewMetadata
 * then read that cache without touching the database.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Diagnostics;

namespace CYVIVO.Mda.Metadatas.Modules
{
    /// <summary>
    /// 功能模块元数据实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("模块元数据")]
    [DisplayMember("Key")]
    [DebuggerDisplay("Key={Key} | ID = {Id}")]
    public class ModuleMetadata : DataEntity
    {
        /// <summary>
        /// 模块唯一键
        /// </summary>
        [Label("模块唯一键")]
        public static readonly Property<string> KeyProperty = P<ModuleMetadata>.Register(e => e.Key);
        /// <summary>
        /// 模块唯一键
        /// </summary>
        public string Key
        {
            get { return GetProperty(KeyProperty); }
            set { SetProperty(KeyProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [MaxLength(120)]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<ModuleMetadata>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 模板
        /// </summary>
        [MaxLength(120)]
        [Label("模板")]
        public static readonly Property<string> TemplateProperty = P<ModuleMetadata>.Register(e => e.Template);
        /// <summary>
        /// 模板
        /// </summary>
        public string Template
        {
            get { return GetProperty(TemplateProperty); }
            set { SetProperty(TemplateProperty, value); }
        }

        /// <summary>
        /// 自定义界面
        /// </summary>
        [Label("自定义界面")]
        [MaxLength(120)]
        public static readonly Property<string> CustomUiProperty = P<ModuleMetadata>.Register(e => e.CustomUi);
        /// <summary>
        /// 自定义界面
        /// </summary>
        public string CustomUi
        {
            get { return GetProperty(CustomUiProperty); }
            set { SetProperty(CustomUiProperty, value); }
        }

        /// <summary>
        /// 实体类型
        /// </summary>
        [MaxLength(120)]
        [Label("实体类型")]
        public static readonly Property<string> EntityTypeProperty = P<ModuleMetadata>.Register(e => e.EntityType);
        /// <summary>
        /// 实体类型
        /// </summary>
        public string EntityType
        {
            get { return GetProperty(EntityTypeProperty); }
            set { SetProperty(EntityTypeProperty, value); }
        }

        /// <summary>
        /// 聚合块名称
        /// </summary>
        [Label("聚合块名称")]
        [MaxLength(120)]
        public static readonly Property<string> AggtBlocksNameProperty = P<ModuleMetadata>.Register(e => e.AggtBlocksName);
        /// <summary>
        /// 聚合块名称
        /// </summary>
        public string AggtBlocksName
        {
            get { return GetProperty(AggtBlocksNameProperty); }
            set { SetProperty(AggtBlocksNameProperty, value); }
        }

        /// <summary>
        /// 功能模块操作集合
        /// </summary>
        [Label("操作")]
        public static readonly ListProperty<EntityList<ModuleOperationMetadata>> CustomOperationListProperty = P<ModuleMetadata>.RegisterList(e => e.CustomOperationList);
        /// <summary>
        /// 功能模块操作集合
        /// </summary>
        public EntityList<ModuleOperationMetadata> CustomOperationList
        {
            // No setter; the operations list is loaded on first read through GetLazyList.
            get { return GetLazyList(CustomOperationListProperty); }
        }

        /// <summary>
        /// 是否自定义
        /// </summary>
        [Label("内置模块")]
        public static readonly Property<bool> IsCustomProperty = P<ModuleMetadata>.Register(e => e.IsOverride);
        /// <summary>
        /// 是否自定义
        /// </summary>
        public bool IsOverride
        {
            // Backed by IsCustomProperty; when true, the key validation handler below accepts a
            // key that a built-in module already uses.
            get { return GetProperty(IsCustomProperty); }
            set { SetProperty(IsCustomProperty, value); }
        }

        /// <summary>
        /// 视图组
        /// </summary>
        [Label("视图组")]
        public static readonly Property<string> ViewGroupProperty = P<ModuleMetadata>.Register(e => e.ViewGroup);
        /// <summary>
        /// 视图组
        /// </summary>
        public string ViewGroup
        {
            get { return GetProperty(ViewGroupProperty); }
            set { SetProperty(ViewGroupProperty, value); }
        }

        /// <summary>
        /// 是否全屏显示界面
        /// </summary>
        [Label("全屏")]
        public static readonly Property<bool> IsFullScreenProperty = P<ModuleMetadata>.Register(e => e.IsFullScreen);
        /// <summary>
        /// 是否全屏显示界面
        /// </summary>
        public bool IsFullScreen
        {
            get { return GetProperty(IsFullScreenProperty); }
            set { SetProperty(IsFullScreenProperty, value); }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        [Label("加载数据")]
        public static readonly Property<bool> TryAutoLoadDataProperty = P<ModuleMetadata>.Register(e => e.TryAutoLoadData);
        /// <summary>
        /// 加载数据
        /// </summary>
        public bool TryAutoLoadData
        {
            get { return GetProperty(TryAutoLoadDataProperty); }
            set { SetProperty(TryAutoLoadDataProperty, value); }
        }

        /// <summary>
        /// 是否只能管理员使用
        /// </summary>
        [Label("是否只能管理员使用")]
        public static readonly Property<bool> IsOnlyAdminProperty = P<ModuleMetadata>.Register(e => e.IsOnlyAdmin);
        /// <summary>
        /// 是否只能管理员使用
        /// </summary>
        public bool IsOnlyAdmin
        {
            get { return GetProperty(IsOnlyAdminProperty); }
            set { SetProperty(IsOnlyAdminProperty, value); }
        }

    }

    internal class ModuleMetadataConfig : EntityConfig<ModuleMetadata>
    {
        protected override void ConfigMeta()
        {
            // Every registered property is mapped; the next lines widen the listed string columns
            // to 240.
            Meta.MapTable("MDA_MODULE_META").MapAllProperties();
            Meta.Property(ModuleMetadata.EntityTypeProperty).ColumnMeta.HasLength(240);
            Meta.Property(ModuleMetadata.TemplateProperty).ColumnMeta.HasLength(240);
            Meta.Property(ModuleMetadata.CustomUiProperty).ColumnMeta.HasLength(240);
            Meta.Property(ModuleMetadata.NameProperty).ColumnMeta.HasLength(240);
            Meta.Property(ModuleMetadata.AggtBlocksNameProperty).ColumnMeta.HasLength(240);

            // Turns on a discriminator for this table with the value "M".
            Meta.EnableDiscriminator("M");

            Meta.DisableInvOrg();
            Meta.EnablePhantoms();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);

            // Duplicate check on Key alone: unlike ModuleConfig, where a key is unique per
            // platform, each module key may appear in only one row of this table.
            rules.Add(ModuleMetadata.KeyProperty, new NotDuplicateRule());
            rules.Add(ModuleMetadata.KeyProperty, new HandlerRule
            {
                Handler = (s, e) =>
                {
                    var newFunction = s as ModuleMetadata;
                    // Only rows with IsOverride false are compared with the built-in modules: if
                    // CommonModel.Modules.FindModule returns a module for the key, the rule
                    // breaks, while the same key with IsOverride true passes.
                    if (!newFunction.IsOverride && CommonModel.Modules.FindModule(newFunction.Key) != null)
                    {
                        // The handler reports the failure only by setting BrokenDescription, with
                        // the conflicting key inserted into the localized message.
                        e.BrokenDescription = "已存在Key是[{0}]的内置模块".L10nFormat(newFunction.Key);
                    }
                }
            });
        }
    }

    /// <summary>
    /// 功能模块元数据控制器
    /// </summary>
    [IgnoreProxy]
    public class ModuleMetadataController : DomainController
    {
        //读取元数据
        private System.Collections.Generic.Dictionary<string, ModuleMetadata> metadata = new System.Collections.Generic.Dictionary<string, ModuleMetadata>();

        /// <summary>
        /// Returns the cache dictionary itself, so callers see, and can change, the same entries
        /// this controller reads.
        /// </summary>
        public virtual System.Collections.Generic.Dictionary<string, ModuleMetadata> GetViewMetadata()
        {
            return metadata;
        }

        public virtual ModuleMetadata LoadMetadataFromDatabase(string moduleKey)
        {
            // FirstOrDefault yields null when no row has the key; null results are not cached, so
            // a later call for that key queries the database again.
            var result = Query<ModuleMetadata>().Where(p => p.Key == moduleKey).FirstOrDefault();
            if (result != null)
            {
                // A hit is cached under moduleKey; if that key is already cached, the earlier
                // entry is kept and this result is only returned.
                AddViewMetadataToMemory(moduleKey, result);
            }
            return result;
        }

        public virtual void AddViewMetadataToMemory(string name, ModuleMetadata meta)
        {
            // Both branches add only when the name is absent: with entries present, ContainsKey
            // guards the Add, and an empty dictionary cannot contain it yet. Adding "A" twice
            // keeps the first value and silently ignores the second; a null name makes the
            // Dictionary throw ArgumentNullException.
            if (metadata.Count > 0)
            {
                if (!metadata.ContainsKey(name))
                {
                    metadata.Add(name, meta);
                }
            }
            else
            {
                metadata.Add(name, meta);
            }
        }

        public virtual ModuleMetadata GetCacheViewdata(string name)
        {
            // Returns null for a name that is not cached; nothing is loaded here, so
            // LoadMetadataFromDatabase must have run for the entry to exist.
            if (metadata.ContainsKey(name))
            {
                return metadata[name];
            }
            return null;
        }
    }
}

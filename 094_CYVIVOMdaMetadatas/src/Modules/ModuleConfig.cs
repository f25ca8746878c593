/*
 * Defines the function-module configuration entity and how it maps to the database. ModuleConfig
 * inherits a key, an entity type and a label. It adds a custom UI address, a built-in flag, a
 * platform, a nullable admin-only flag and a lazily loaded list of ModuleViewConfig children.
 * ModuleConfigConfig maps all of these to the MDA_MODULE_CONFIG table and sets the width of the
 * text columns. It also declares validations that require key, label and platform and allow each
 * key only once per platform.
 */
using CYVIVO.Common;
using CYVIVO.Common.Platform;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Mda.Metadatas.Modules
{
    /// <summary>
    /// 功能模块实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("功能模块")]
    public class ModuleConfig : MetaConfigBase
    {
        /// <summary>
        /// 自定义界面地址
        /// </summary>
        [Label("自定义界面Url")]
        public static readonly Property<string> CustomUrlProperty = P<ModuleConfig>.Register(e => e.CustomUrl);
        /// <summary>
        /// 自定义界面地址
        /// </summary>
        public string CustomUrl
        {
            get { return GetProperty(CustomUrlProperty); }
            set { SetProperty(CustomUrlProperty, value); }
        }

        /// <summary>
        /// 是否内置模块, 仅供系统内部使用, 界面不做限制也不提示
        /// </summary>
        [Label("是否内置")]
        public static readonly Property<bool> IsInsideProperty = P<ModuleConfig>.Register(e => e.IsInside);
        /// <summary>
        /// 是否内置模块, 仅供系统内部使用, 界面不做限制也不提示
        /// </summary>
        public bool IsInside
        {
            get { return GetProperty(IsInsideProperty); }
            set { SetProperty(IsInsideProperty, value); }
        }

        /// <summary>
        /// 展示配置
        /// </summary>
        public static readonly ListProperty<EntityList<ModuleViewConfig>> ModuleViewConfigListProperty = P<ModuleConfig>.RegisterList(e => e.ModuleViewConfigList);
        /// <summary>
        /// 展示配置
        /// </summary>
        public EntityList<ModuleViewConfig> ModuleViewConfigList
        {
            // Read-only, with no setter: the list is fetched on first access through GetLazyList
            // unless it was already eager-loaded, as ModuleConfigController.GetAllModuleConfig
            // does.
            get { return GetLazyList(ModuleViewConfigListProperty); }
        }

        /// <summary>
        /// 平台
        /// </summary>
        [Label("平台")]
        public static readonly Property<Platform> PlatformProperty = P<ModuleConfig>.Register(e => e.Platform);
        /// <summary>
        /// 平台
        /// </summary>
        public Platform Platform
        {
            get { return GetProperty(PlatformProperty); }
            set { SetProperty(PlatformProperty, value); }
        }

        /// <summary>
        /// 是否管理员专有
        /// </summary>
        [Label("是否管理员专有")]
        public static readonly Property<bool?> IsOnlyAdminProperty = P<ModuleConfig>.Register(e => e.IsOnlyAdmin);
        /// <summary>
        /// 是否管理员专有
        /// </summary>
        public bool? IsOnlyAdmin
        {
            // Nullable, unlike ModuleMetadata.IsOnlyAdmin, so a module can leave this flag unset
            // (null) as distinct from false.
            get { return GetProperty(IsOnlyAdminProperty); }
            set { SetProperty(IsOnlyAdminProperty, value); }
        }

    }

    internal class ModuleConfigConfig : EntityConfig<ModuleConfig>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, including the inherited Key,
            // EntityType and Label; the following lines then override the column length of
            // selected ones.
            Meta.MapTable("MDA_MODULE_CONFIG").MapAllProperties();
            Meta.Property(ModuleConfig.CustomUrlProperty).ColumnMeta.HasLength(240);
            Meta.Property(ModuleConfig.KeyProperty).ColumnMeta.HasLength(240);
            Meta.Property(ModuleConfig.EntityTypeProperty).ColumnMeta.HasLength(240);
            // Label gets a 2000-character column, much wider than the 240 used for the key, URL
            // and entity type fields.
            Meta.Property(ModuleConfig.LabelProperty).ColumnMeta.HasLength(2000);
            // Uniqueness is on the pair, so one Key may exist once per Platform: a key can have
            // one row on each of two platforms, but not two rows on the same platform.
            Meta.IndexUniqueGroupOnProperties(ModuleConfig.KeyProperty, ModuleConfig.PlatformProperty);

            Meta.DisableInvOrg();
            Meta.DisablePhantoms();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Keeps the rules the base configuration declares before adding the ones below.
            base.AddValidations(rules);

            rules.Add(ModuleConfig.KeyProperty, new RequiredRule());
            rules.Add(ModuleConfig.LabelProperty, new RequiredRule());
            rules.Add(ModuleConfig.PlatformProperty, new RequiredRule());
            // Checks the same Key+Platform pair as the unique index during validation, so a second
            // row with an existing key and platform is reported with a localized message naming
            // the key instead of failing only at the index.
            rules.Add(new NotDuplicateRule { Properties = { ModuleConfig.KeyProperty, ModuleConfig.PlatformProperty }, MessageBuilder = e => "不能重复添加{0}".L10nFormat(e.GetProperty(ModuleConfig.KeyProperty)) });
        }
    }

}

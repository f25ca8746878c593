/*
 * Defines the view configuration that sits under a ModuleConfig. It inherits the common config
 * fields, holds a lazily loaded list of CmdConfig entries, and points to its parent module through
 * a double id and a reference property. The mapping class stores it in MDA_MODULE_VIEW_CONFIG,
 * widens the key, entity type and label columns, and disables the same two features as
 * ModuleConfig's mapping.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Mda.Metadatas.Modules
{
    /// <summary>
    /// 模块视图配置
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("模块视图域配置")]
    public class ModuleViewConfig : MetaConfigBase
    {
        /// <summary>
        /// 依赖指令
        /// </summary>
        public static readonly ListProperty<EntityList<CmdConfig>> CmdConfigListProperty = P<ModuleViewConfig>.RegisterList(e => e.CmdConfigList);
        /// <summary>
        /// 依赖指令
        /// </summary>
        public EntityList<CmdConfig> CmdConfigList
        {
            // No setter; the command list loads on first access unless it was eager-loaded through
            // ModuleViewConfig.CmdConfigListProperty.
            get { return GetLazyList(CmdConfigListProperty); }
        }

        #region 外键：功能模块

        /// <summary>
        /// Registered as a Parent reference, so each view row belongs to one ModuleConfig, which
        /// lists its views in ModuleViewConfigList.
        /// </summary>
        public static readonly IRefIdProperty ModuleConfigIdProperty = P<ModuleViewConfig>.RegisterRefId<double>(e => e.ModuleConfigId, ReferenceType.Parent);
        /// <summary>
        /// 功能模块Id
        /// </summary>
        public double ModuleConfigId
        {
            get { return (double)GetRefId(ModuleConfigIdProperty); }
            set { SetRefId(ModuleConfigIdProperty, value); }
        }

        /// <summary>
        /// Built on ModuleConfigIdProperty, so setting the module or its id changes the same link.
        /// </summary>
        public static readonly RefEntityProperty<ModuleConfig> ModuleConfigProperty = P<ModuleViewConfig>.RegisterRef(e => e.ModuleConfig, ModuleConfigIdProperty);
        /// <summary>
        /// 功能模块
        /// </summary>
        public ModuleConfig ModuleConfig
        {
            get { return GetRefEntity(ModuleConfigProperty); }
            set { SetRefEntity(ModuleConfigProperty, value); }
        }

        #endregion

    }

    internal class ModuleViewConfigConfig : EntityConfig<ModuleViewConfig>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MDA_MODULE_VIEW_CONFIG").MapAllProperties();
            // KeyProperty, EntityTypeProperty and LabelProperty are not declared on ModuleConfig
            // but inherited static fields of the base it shares with ModuleViewConfig, so reaching
            // them through ModuleConfig still sets this table's column lengths for those
            // properties.
            Meta.Property(ModuleConfig.KeyProperty).ColumnMeta.HasLength(240);
            Meta.Property(ModuleConfig.EntityTypeProperty).ColumnMeta.HasLength(240);
            Meta.Property(ModuleConfig.LabelProperty).ColumnMeta.HasLength(2000);

            Meta.DisableInvOrg();
            Meta.DisablePhantoms();
        }
    }
}

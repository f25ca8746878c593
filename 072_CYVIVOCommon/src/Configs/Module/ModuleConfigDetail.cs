/*
 * Child detail row of a module configuration item. It stores the owning ModuleConfig's string Id
 * as an association reference and exposes the referenced ModuleConfig. ConfigViewModel hands that
 * same ModuleConfig to the shared detail base class.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.Configs.Module
{
    /// <summary>
    /// 模块配置项明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("模块配置项明细")]
    public class ModuleConfigDetail : ConfigDetailViewModel
    {
		/// <summary>
		/// 配置项值模型
		/// </summary>
		public override ConfigViewModel ConfigViewModel => ModuleConfig;

        /// <summary>
        /// 模块配置项 的外键对象 属性字段
        /// </summary>
        public static readonly IRefIdProperty ModuleConfigIdProperty
            = P<ModuleConfigDetail>.RegisterRefId<string>(e => e.ModuleConfigId, ReferenceType.Association);
        /// <summary>
        /// 模块配置项 的外键对象编号
        /// </summary>
        public string ModuleConfigId
        {
            get { return GetRefId<string>(ModuleConfigIdProperty); }
            set { SetRefId(ModuleConfigIdProperty, value); }
        }

        /// <summary>
        /// 模块配置项 的外键对象 属性字段
        /// </summary>
        [Label("模块配置项")]
        public static readonly RefEntityProperty<ModuleConfig> ModuleConfigProperty
            = P<ModuleConfigDetail>.RegisterRef(e => e.ModuleConfig, ModuleConfigIdProperty);
        /// <summary>
        /// 模块配置项 的外键对象
        /// </summary>
        public ModuleConfig ModuleConfig
        {
            // ModuleConfigProperty is registered against ModuleConfigIdProperty, so the entity
            // read here is the one identified by ModuleConfigId.
            get { return GetRefEntity(ModuleConfigProperty); }
            set { SetRefEntity(ModuleConfigProperty, value); }
        }
    }
}

/*
 * Defines an operation entry owned by a module metadata row. It has a key, a name and a parent
 * reference to ModuleMetadata, stored as a double id with a navigation property built on that id.
 * ModuleMetadata exposes these rows through its CustomOperationList. The configuration maps the
 * entity to MDA_MODULE_OP_META and requires a key and a name, with the key checked for uniqueness
 * together with the parent id.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Domain;

namespace CYVIVO.Mda.Metadatas.Modules
{
    /// <summary>
    /// 功能模块元数据操作实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Key")]
    [Label("模块操作元数据")]
    public class ModuleOperationMetadata : CYVIVO.Domain.DataEntity
    {
        /// <summary>
        /// 操作唯一键
        /// </summary>
        [Label("操作唯一键")]
        public static readonly CYVIVO.Domain.Property<string> KeyProperty = CYVIVO.Domain.P<ModuleOperationMetadata>.Register(e => e.Key);
        /// <summary>
        /// 操作唯一键
        /// </summary>
        public string Key
        {
            get { return GetProperty(KeyProperty); }
            set { SetProperty(KeyProperty, value); }
        }

        /// <summary>
        /// 操作名称
        /// </summary>
        [Label("操作名称")]
        public static readonly CYVIVO.Domain.Property<string> NameProperty = CYVIVO.Domain.P<ModuleOperationMetadata>.Register(e => e.Name);
        /// <summary>
        /// 操作名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        #region 外键：模块元数据

        /// <summary>
        /// 模块ID
        /// </summary>
        [Label("模块ID")]
        public static readonly CYVIVO.Domain.IRefIdProperty RefPropertyNameIdProperty = CYVIVO.Domain.P<ModuleOperationMetadata>.RegisterRefId<double>(e => e.ModuleId, CYVIVO.Domain.ReferenceType.Parent);
        /// <summary>
        /// 模块ID
        /// </summary>
        public double ModuleId
        {
            // The reference id is registered with type double and a Parent reference type; the
            // getter casts the result of GetRefId back to double.
            get { return (double)GetRefId(RefPropertyNameIdProperty); }
            set { SetRefId(RefPropertyNameIdProperty, value); }
        }

        /// <summary>
        /// 模块元数据
        /// </summary>
        [Label("模块元数据")]
        public static readonly CYVIVO.Domain.RefEntityProperty<ModuleMetadata> RefPropertyNameProperty = CYVIVO.Domain.P<ModuleOperationMetadata>.RegisterRef<ModuleMetadata>(e => e.ModuleMetadata, RefPropertyNameIdProperty);
        /// <summary>
        /// 模块元数据
        /// </summary>
        public ModuleMetadata ModuleMetadata
        {
            // Resolved through RefPropertyNameIdProperty, so this navigation property and ModuleId
            // describe the same parent link.
            get { return GetRefEntity(RefPropertyNameProperty); }
            set { SetRefEntity(RefPropertyNameProperty, value); }
        }

        #endregion

    }

    internal class ModuleOperationMetadataConfig : EntityConfig<ModuleOperationMetadata>
    {
        protected override void ConfigMeta()
        {
            // All properties map to MDA_MODULE_OP_META with default column sizes, since no lengths
            // are overridden here.
            Meta.MapTable("MDA_MODULE_OP_META").MapAllProperties();

            Meta.DisableInvOrg();
            Meta.EnablePhantoms();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            // Key and Name must both be present; the duplicate check that follows then compares
            // Key together with the parent id.
            rules.Add(ModuleOperationMetadata.KeyProperty, new RequiredRule());
            rules.Add(ModuleOperationMetadata.NameProperty, new RequiredRule());
            // Keys are unique within their module, so two modules can both define an operation
            // with the same key such as "Save".
            rules.Add(ModuleOperationMetadata.KeyProperty, new NotDuplicateRule { Properties = { ModuleOperationMetadata.KeyProperty, ModuleOperationMetadata.RefPropertyNameIdProperty } });
        }
    }
}

/*
 * Configures EntityMetadata for persistence and validation. It maps all properties to
 * MDA_ENTITY_META and resizes four string columns. It also disables org isolation and declares a
 * rule that rejects a second record with the same Name and Type pair.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Data;
using CYVIVO;
using CYVIVO.Security;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Mda.Metadatas.Domain
{
    /// <summary>
    /// 实体元数据
    /// </summary>
    internal class EntityMetadataConfig : EntityConfig<EntityMetadata>
    {
        /// <summary>
        /// 验证规则
        /// </summary>
        /// <param name="rules">验证规则</param>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            // The base validations are added first, then the uniqueness rule. The Add |
            // UpdateSaved scope means the rule is checked when a record is inserted and when a
            // saved record is updated. The message fills both placeholders from the offending
            // entity: Name "Order" with Type "Shop.Order" renders the "{0}/{1}" part as
            // "Order/Shop.Order".
            rules.Add(new NotDuplicateRule { Properties = { EntityMetadata.NameProperty, EntityMetadata.TypeProperty }, MessageBuilder = (e) => "不能重复添加{0}/{1}".L10nFormat(e.GetProperty<string>(EntityMetadata.NameProperty), e.GetProperty<string>(EntityMetadata.TypeProperty)) }, new RuleMeta { Scope = EntityStatusScopes.Add | EntityStatusScopes.UpdateSaved });
        }

        /// <summary>
        /// 建模
        /// </summary>
        protected override void ConfigMeta()
        {
            // After every property is mapped, the calls below override four column lengths. Some
            // differ from the MaxLength attributes, for example Name gets 200 against the
            // attribute's 50.
            this.Meta.MapTable("MDA_ENTITY_META").MapAllProperties();

            this.Meta.Property(EntityMetadata.ViewSqlProperty).ColumnMeta.HasLength(4000);
            this.Meta.Property(EntityMetadata.TypeProperty).ColumnMeta.HasLength(500);
            this.Meta.Property(EntityMetadata.AssemblyProperty).ColumnMeta.HasLength(500);
            this.Meta.Property(EntityMetadata.NameProperty).ColumnMeta.HasLength(200);

            // 禁用组织隔离
            InvOrgEntityMetaExtension.DisableInvOrg(Meta);
        }
    }
}

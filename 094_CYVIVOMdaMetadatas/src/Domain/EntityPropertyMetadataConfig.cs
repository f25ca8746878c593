/*
 * Maps EntityPropertyMetadata to MDA_ENTITY_PROP_META, resizes the Name, DeclareType and Type
 * columns, and disables org isolation. No validation rules are declared for this entity.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Data;
using CYVIVO;
using CYVIVO.Security;

namespace CYVIVO.Mda.Metadatas.Domain
{
    /// <summary>
    /// 实体属性元数据
    /// </summary>
    internal class EntityPropertyMetadataConfig : EntityConfig<EntityPropertyMetadata>
    {
        /// <summary>
        /// 建模
        /// </summary>
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("MDA_ENTITY_PROP_META").MapAllProperties();
            this.Meta.Property(EntityPropertyMetadata.NameProperty).ColumnMeta.HasLength(240);
            this.Meta.Property(EntityPropertyMetadata.DeclareTypeProperty).ColumnMeta.HasLength(400);
            // Type gets 240 characters here, even though its MaxLength attribute allows 2000.
            this.Meta.Property(EntityPropertyMetadata.TypeProperty).ColumnMeta.HasLength(240);

            // 禁用组织隔离
            InvOrgEntityMetaExtension.DisableInvOrg(Meta);
        }
    }
}

/*
 * Current view metadata. It adds four child lists to the shared view settings: commands,
 * child-property views, detail property groups and property views. Each list is read lazily
 * through GetLazyList and exposed get-only, so callers edit the returned list rather than replace
 * it. EntityViewMetadataConfig maps the class to MDA_ENTITY, widens the EntityType column to 2000
 * and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using System;

namespace CYVIVO.Mda.Metadatas.Views
{
    /// <summary>
    /// 视图元数据
    /// </summary>
    [Serializable, RootEntity]
    public class EntityViewMetadata : EntityViewMetaBase
    {
        #region 构造函数

        public EntityViewMetadata() { }
        #endregion

        #region 属性
        /// <summary>
        /// Element types here are the non-versioned counterparts of the lists on
        /// EntityViewMetadataVer, so the two are separate object graphs.
        /// </summary>
        public static readonly CYVIVO.Domain.ListProperty<EntityList<CommandMetadata>> CommandsProperty = P<EntityViewMetadata>.RegisterList(e => e.Commands);

        public EntityList<CommandMetadata> Commands
        {
            get { return GetLazyList(CommandsProperty); }
        }
        public static readonly CYVIVO.Domain.ListProperty<EntityList<EntityChildrenPropertyViewMetadata>> ChildPropertysProperty = P<EntityViewMetadata>.RegisterList(e => e.ChildPropertys);

        public EntityList<EntityChildrenPropertyViewMetadata> ChildPropertys
        {
            get { return GetLazyList(ChildPropertysProperty); }
        }

        public static readonly CYVIVO.Domain.ListProperty<EntityList<DetailPropertyGroup>> GroupsProperty = P<EntityViewMetadata>.RegisterList(e => e.Groups);

        public EntityList<DetailPropertyGroup> Groups
        {
            get { return GetLazyList(GroupsProperty); }
        }

        public static readonly CYVIVO.Domain.ListProperty<EntityList<EntityPropertyViewMetadata>> PropertysProperty = P<EntityViewMetadata>.RegisterList(e => e.Propertys);

        public EntityList<EntityPropertyViewMetadata> Propertys
        {
            get { return GetLazyList(PropertysProperty); }
        }
        #endregion

    }

    /// <summary>
    /// 元数据配置
    /// </summary>
    class EntityViewMetadataConfig : CYVIVO.MetaModel.EntityConfig<EntityViewMetadata>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("MDA_ENTITY").MapAllProperties();
            // The column size for the type name comes from this mapping, not from an attribute on
            // the base property.
            Meta.Property(EntityViewMetaBase.EntityTypeProperty).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
        }
    }
}

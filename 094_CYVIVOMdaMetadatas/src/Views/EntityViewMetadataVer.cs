/*
 * Versioned snapshot of view metadata, stored in MDA_ENTITY_VER beside the current records in
 * MDA_ENTITY. It shares the base view settings, mirrors the four child lists with Ver element
 * types, and adds a draft flag, a version number and a remark. ViewMetadatasController reads these
 * rows in three ways: by Id to restore an older configuration, by EntityType and ViewGroup to find
 * the newest version, and as a list of all other versions.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Mda.Metadatas.Views
{
    /// <summary>
    /// 视图元数据
    /// </summary>
    [Serializable, RootEntity]
    public class EntityViewMetadataVer : EntityViewMetaBase
    {
        #region 构造函数
        public EntityViewMetadataVer() { }
        #endregion

        /// <summary>
        /// 是否草稿
        /// </summary>
        [Label("是否草稿")]
        public static readonly CYVIVO.Domain.Property<bool> IsDraftProperty = P<EntityViewMetadataVer>.Register(e => e.IsDraft);

        /// <summary>
        /// A plain bool, so a snapshot is either a draft or not, with no unset state.
        /// </summary>
        public bool IsDraft
        {
            get { return GetProperty(IsDraftProperty); }
            set { SetProperty(IsDraftProperty, value); }
        }


        /// <summary>
        /// 版本号
        /// </summary>
        [Label("版本号")]
        public static readonly CYVIVO.Domain.Property<string> VersionNoProperty = P<EntityViewMetadataVer>.Register(e => e.VersionNo);

        /// <summary>
        /// Kept as a string. The controller orders by it descending, so ordering is textual and,
        /// for example, "9" sorts ahead of "10".
        /// </summary>
        public string VersionNo
        {
            get { return GetProperty(VersionNoProperty); }
            set { SetProperty(VersionNoProperty, value); }
        }


        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly CYVIVO.Domain.Property<string> RemarkProperty = P<EntityViewMetadataVer>.Register(e => e.Remark);

        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// These lists use the Ver types, so a snapshot holds its own child entities, distinct in
        /// type from those on the current EntityViewMetadata.
        /// </summary>
        public static readonly CYVIVO.Domain.ListProperty<EntityList<EntityChildrenPropertyViewMetadataVer>> ChildPropertysProperty = P<EntityViewMetadataVer>.RegisterList(e => e.ChildPropertys);

        public EntityList<EntityChildrenPropertyViewMetadataVer> ChildPropertys
        {
            get { return GetLazyList(ChildPropertysProperty); }
        }
        public static readonly CYVIVO.Domain.ListProperty<EntityList<CommandMetadataVer>> CommandsProperty = P<EntityViewMetadataVer>.RegisterList(e => e.Commands);

        public EntityList<CommandMetadataVer> Commands
        {
            get { return GetLazyList(CommandsProperty); }
        }

        public static readonly CYVIVO.Domain.ListProperty<EntityList<DetailPropertyGroupVer>> GroupsProperty = P<EntityViewMetadataVer>.RegisterList(e => e.Groups);

        public EntityList<DetailPropertyGroupVer> Groups
        {
            get { return GetLazyList(GroupsProperty); }
        }

        public static readonly CYVIVO.Domain.ListProperty<EntityList<EntityPropertyViewMetadataVer>> PropertysProperty = P<EntityViewMetadataVer>.RegisterList(e => e.Propertys);

        public EntityList<EntityPropertyViewMetadataVer> Propertys
        {
            get { return GetLazyList(PropertysProperty); }
        }
    }

    /// <summary>
    /// 元数据配置
    /// </summary>
    class EntityViewMetadataVerConfig : CYVIVO.MetaModel.EntityConfig<EntityViewMetadataVer>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("MDA_ENTITY_VER").MapAllProperties();
            // Same 2000 length as the current table, so a type name that fits one table fits the
            // other.
            Meta.Property(EntityViewMetaBase.EntityTypeProperty).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
        }
    }
}

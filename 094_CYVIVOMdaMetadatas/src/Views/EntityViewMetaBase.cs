/*
 * Abstract root entity with the view-level settings shared by current view metadata and its
 * versioned copies. These cover which entity type and view group the view belongs to, its name and
 * title, detail layout options, edit permission, an auth module and a free-form extension string.
 * EntityViewMetadata and EntityViewMetadataVer both derive from it and add their own child lists.
 * ViewMetadatasController looks views up by the EntityType and ViewGroup pair. Each value is
 * stored through its registered static property rather than a backing field.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Mda.Metadatas.Views
{
    /// <summary>
    /// 视图元数据
    /// </summary>
    [Serializable, RootEntity]
    [Label("实体视图元数据")]
    [DisplayMember("Name")]
    public abstract class EntityViewMetaBase : CYVIVO.Domain.DataEntity
    {

        /// <summary>
        /// 视图名
        /// </summary>
        [Label("名称")]
        public static readonly CYVIVO.Domain.Property<string> NameProperty = P<EntityViewMetaBase>.Register(e => e.Name);

        /// <summary>
        /// DisplayMember on the class names this property as a string, so renaming it means
        /// updating that attribute too.
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }


        /// <summary>
        /// 显示的标题
        /// </summary>
        [Label("显示的标题")]
        public static readonly CYVIVO.Domain.Property<string> LabelProperty = P<EntityViewMetaBase>.Register(e => e.Label);

        public string Label
        {
            get { return GetProperty(LabelProperty); }
            set { SetProperty(LabelProperty, value); }
        }


        /// <summary>
        /// 实体类型
        /// </summary>
        [Label("实体类型")]
        public static readonly CYVIVO.Domain.Property<string> EntityTypeProperty = P<EntityViewMetaBase>.Register(e => e.EntityType);

        /// <summary>
        /// Holds a type name as text. Together with ViewGroup it forms the lookup key in
        /// ViewMetadatasController, and both table mappings widen its column to 2000.
        /// </summary>
        public string EntityType
        {
            get { return GetProperty(EntityTypeProperty); }
            set { SetProperty(EntityTypeProperty, value); }
        }

        /// <summary>
        /// 视图类型
        /// 一般可以定义为Detail Grid Summary     只是统一定义一下  主要还是让大家根据项目类型区定义
        /// </summary>
        [Label("视图类型")]
        public static readonly CYVIVO.Domain.Property<string> ViewGroupProperty = P<EntityViewMetaBase>.Register(e => e.ViewGroup);

        /// <summary>
        /// Free text with no enforced set of values; the controller's queries match it by exact
        /// equality.
        /// </summary>
        public string ViewGroup
        {
            get { return GetProperty(ViewGroupProperty); }
            set { SetProperty(ViewGroupProperty, value); }
        }

        /// <summary>
        /// 列数
        /// </summary>
        [Label("列数")]
        public static readonly CYVIVO.Domain.Property<int> DetailColumnsCountProperty = P<EntityViewMetaBase>.Register(e => e.DetailColumnsCount);

        /// <summary>
        /// A non-nullable int, unlike the width settings below, so it has no separate unset state.
        /// </summary>
        public int DetailColumnsCount
        {
            get { return GetProperty(DetailColumnsCountProperty); }
            set { SetProperty(DetailColumnsCountProperty, value); }
        }

        /// <summary>
        /// 是否不允许编辑
        /// </summary>
        [Label("是否不允许编辑")]
        public static readonly CYVIVO.Domain.Property<bool> NotAllowEditProperty = P<EntityViewMetaBase>.Register(e => e.NotAllowEdit);

        public bool NotAllowEdit
        {
            get { return GetProperty(NotAllowEditProperty); }
            set { SetProperty(NotAllowEditProperty, value); }
        }


        /// <summary>
        /// 授权模块
        /// </summary>
        [Label("授权模块")]
        public static readonly CYVIVO.Domain.Property<string> AuthModuleTypeProperty = P<EntityViewMetaBase>.Register(e => e.AuthModuleType);

        /// <summary>
        /// Stored as a plain string, like EntityType, not as a Type.
        /// </summary>
        public string AuthModuleType
        {
            get { return GetProperty(AuthModuleTypeProperty); }
            set { SetProperty(AuthModuleTypeProperty, value); }
        }


        /// <summary>
        /// 明细列最大宽度
        /// </summary>
        [Label("明细列最大宽度")]
        public static readonly CYVIVO.Domain.Property<double?> DetailColumnMaxWidthProperty = P<EntityViewMetaBase>.Register(e => e.DetailColumnMaxWidth);

        /// <summary>
        /// Nullable, so a view can leave this bound unset.
        /// </summary>
        public double? DetailColumnMaxWidth
        {
            get { return GetProperty(DetailColumnMaxWidthProperty); }
            set { SetProperty(DetailColumnMaxWidthProperty, value); }
        }

        /// <summary>
        /// 明细列最小宽度
        /// </summary>
        [Label("明细列最小宽度")]
        public static readonly CYVIVO.Domain.Property<double?> DetailColumnMinWidthProperty = P<EntityViewMetaBase>.Register(e => e.DetailColumnMinWidth);

        public double? DetailColumnMinWidth
        {
            get { return GetProperty(DetailColumnMinWidthProperty); }
            set { SetProperty(DetailColumnMinWidthProperty, value); }
        }


        /// <summary>
        /// 编辑模式
        /// </summary>
        [Label("编辑模式")]
        public static readonly CYVIVO.Domain.Property<EditMode> EditModeProperty = P<EntityViewMetaBase>.Register(e => e.EditMode);

        /// <summary>
        /// Typed by the EditMode enum from CYVIVO.MetaModel.View, the only non-primitive value
        /// among these settings.
        /// </summary>
        public EditMode EditMode
        {
            get { return GetProperty(EditModeProperty); }
            set { SetProperty(EditModeProperty, value); }
        }

        /// <summary>
        /// 子视图是否水平布局
        /// </summary>
        [Label("子视图是否水平布局")]
        public static readonly CYVIVO.Domain.Property<bool> IsLayoutChildrenHorizonalProperty = P<EntityViewMetaBase>.Register(e => e.IsLayoutChildrenHorizonal);

        public bool IsLayoutChildrenHorizonal
        {
            get { return GetProperty(IsLayoutChildrenHorizonalProperty); }
            set { SetProperty(IsLayoutChildrenHorizonalProperty, value); }
        }

        /// <summary>
        /// 扩展属性
        /// </summary>
        [MaxLength(9999)]
        [Label("扩展属性")]
        public static readonly CYVIVO.Domain.Property<string> ExtensionProperty = P<EntityViewMetaBase>.Register(e => e.Extension);

        /// <summary>
        /// The only field in this class given a MaxLength attribute.
        /// </summary>
        public string Extension
        {
            get { return GetProperty(ExtensionProperty); }
            set { SetProperty(ExtensionProperty, value); }
        }
    }
}

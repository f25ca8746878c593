/*
 * Declares the shared, persisted properties of a command definition: caption, tool tip, image,
 * gestures, display mode, grouping, location, visibility, admin restriction, scope, runtime type,
 * ordering and an extension string. Each value is a static Property registered through
 * P<CommandMetaBase>.Register with a lambda naming the CLR property. The CLR property reads and
 * writes only through GetProperty and SetProperty, so values live in the entity's managed property
 * store rather than in fields. CommandMetadata and CommandMetadataVer derive from it and add their
 * own parent references, and their configs map these properties to columns.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel.View;
using System.Linq.Expressions;

namespace CYVIVO.Mda.Metadatas.Views
{
    /// <summary>
    /// Abstract, so only the derived command types are created; DisplayMember names Label as the
    /// text shown for an instance.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("命令元数据")]
    [DisplayMember("Label")]
    public abstract class CommandMetaBase : DataEntity
    {
        /// <summary>
        /// Label is the display member, so it is the text a list or lookup shows for a command.
        /// </summary>
        [Label("显示名称")]
        public static readonly Property<String> LabelProperty = P<CommandMetaBase>.Register(e => e.Label);
        public String Label
        {
            get { return GetProperty(LabelProperty); }
            set { SetProperty(LabelProperty, value); }
        }

        /// <summary>
        /// Both command configs give this column a length of 2000.
        /// </summary>
        [Label("命令唯一标识")]
        public static readonly Property<String> NameProperty = P<CommandMetaBase>.Register(e => e.Name);
        public String Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("提示")]
        public static readonly Property<String> ToolTipProperty = P<CommandMetaBase>.Register(e => e.ToolTip);
        public String ToolTip
        {
            get { return GetProperty(ToolTipProperty); }
            set { SetProperty(ToolTipProperty, value); }
        }

        [Label("图片名称")]
        public static readonly Property<String> ImageNameProperty = P<CommandMetaBase>.Register(e => e.ImageName);
        public String ImageName
        {
            get { return GetProperty(ImageNameProperty); }
            set { SetProperty(ImageNameProperty, value); }
        }

        /// <summary>
        /// Shortcut keys are kept as one string, with no parsing or checks in this class.
        /// </summary>
        [Label("快捷键")]
        public static readonly Property<String> GesturesProperty = P<CommandMetaBase>.Register(e => e.Gestures);
        public String Gestures
        {
            get { return GetProperty(GesturesProperty); }
            set { SetProperty(GesturesProperty, value); }
        }

        [Label("显示方式")]
        public static readonly Property<CommandDisplayMode> DisplayModeProperty = P<CommandMetaBase>.Register(e => e.DisplayMode);
        public CommandDisplayMode DisplayMode
        {
            get { return GetProperty(DisplayModeProperty); }
            set { SetProperty(DisplayModeProperty, value); }
        }

        /// <summary>
        /// Kept as a string rather than a type; nothing here checks that it names one.
        /// </summary>
        [Label("分组算法")]
        public static readonly Property<String> GroupAlgorithmTypeProperty = P<CommandMetaBase>.Register(e => e.GroupAlgorithmType);
        public String GroupAlgorithmType
        {
            get { return GetProperty(GroupAlgorithmTypeProperty); }
            set { SetProperty(GroupAlgorithmTypeProperty, value); }
        }

        [Label("分级")]
        public static readonly Property<String> HierarchyProperty = P<CommandMetaBase>.Register(e => e.Hierarchy);
        public String Hierarchy
        {
            get { return GetProperty(HierarchyProperty); }
            set { SetProperty(HierarchyProperty, value); }
        }

        /// <summary>
        /// An integer rather than an enum; CommandMetadataVer.CommandsGroupType lists the
        /// CommandGroupType values, cast to int, that it can take.
        /// </summary>
        [Label("命令的按钮分类类型")]
        public static readonly Property<Int32> GroupTypeProperty = P<CommandMetaBase>.Register(e => e.GroupType);
        public Int32 GroupType
        {
            get { return GetProperty(GroupTypeProperty); }
            set { SetProperty(GroupTypeProperty, value); }
        }

        [Label("命令生成的控件的位置")]
        public static readonly Property<CommandLocation> LocationProperty = P<CommandMetaBase>.Register(e => e.Location);
        public CommandLocation Location
        {
            get { return GetProperty(LocationProperty); }
            set { SetProperty(LocationProperty, value); }
        }

        [Label("是否只能管理员使用")]
        public static readonly Property<Boolean> IsOnlyAdminProperty = P<CommandMetaBase>.Register(e => e.IsOnlyAdmin);
        public Boolean IsOnlyAdmin
        {
            get { return GetProperty(IsOnlyAdminProperty); }
            set { SetProperty(IsOnlyAdminProperty, value); }
        }

        [Label("是否显示")]
        public static readonly Property<Boolean> IsVisibleProperty = P<CommandMetaBase>.Register(e => e.IsVisible);
        public Boolean IsVisible
        {
            get { return GetProperty(IsVisibleProperty); }
            set { SetProperty(IsVisibleProperty, value); }
        }

        [Label("范围")]
        public static readonly Property<String> ScopeProperty = P<CommandMetaBase>.Register(e => e.Scope);
        public String Scope
        {
            get { return GetProperty(ScopeProperty); }
            set { SetProperty(ScopeProperty, value); }
        }

        [Label("是否自定义操作")]
        public static readonly Property<Boolean> IsCustomOperationProperty = P<CommandMetaBase>.Register(e => e.IsCustomOperation);
        public Boolean IsCustomOperation
        {
            get { return GetProperty(IsCustomOperationProperty); }
            set { SetProperty(IsCustomOperationProperty, value); }
        }

        /// <summary>
        /// Name of the command's runtime type as text; both configs widen this column to 2000, as
        /// they do for Name.
        /// </summary>
        [Label("命令运行时类型")]
        public static readonly Property<String> RuntimeTypeProperty = P<CommandMetaBase>.Register(e => e.RuntimeType);
        public String RuntimeType
        {
            get { return GetProperty(RuntimeTypeProperty); }
            set { SetProperty(RuntimeTypeProperty, value); }
        }

        /// <summary>
        /// Decimal, so a command can be placed between existing ones, for example 1.5 between 1 and
        /// 2.
        /// </summary>
        [Label("排序")]
        public static readonly Property<Decimal> OrderNoProperty = P<CommandMetaBase>.Register(e => e.OrderNo);
        public Decimal OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        /// Free-form extension text, stored as one string column like the others through
        /// MapAllProperties.
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<String> ExtensionProperty = P<CommandMetaBase>.Register(e => e.Extension);
        public String Extension
        {
            get { return GetProperty(ExtensionProperty); }
            set { SetProperty(ExtensionProperty, value); }
        }
    }
}

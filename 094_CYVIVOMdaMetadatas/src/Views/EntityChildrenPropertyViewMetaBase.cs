/*
 * Abstract entity base holding the shared display settings of a child-property view entry: name,
 * label, visibility, order, read-only flag, view group, attach type and an extension string. Each
 * setting is registered once as a static managed property keyed on this base type, and each
 * instance property only forwards to GetProperty or SetProperty. As a result,
 * EntityChildrenPropertyViewMetadata and its versioned sibling inherit one set of property
 * definitions. The base is marked as a root entity, while both subclasses are marked as child
 * entities.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.ObjectModel;

namespace CYVIVO.Mda.Metadatas.Views
{
	/// <summary>
	/// 实体子属性视图元数据基类
	/// </summary>
	[Serializable]
	[RootEntity]
    [CYVIVO.ObjectModel.Label("实体子属性视图元数据")]
    [CYVIVO.ObjectModel.DisplayMember("Name")]
	public abstract class EntityChildrenPropertyViewMetaBase : DataEntity
	{
		/// <summary>
		/// 属性名
		/// </summary>
		[Label("子属性名")]
		public static readonly Property<string> NameProperty = P<EntityChildrenPropertyViewMetaBase>.Register(e => e.Name);
		/// <summary>
		/// 显示的标题
		/// </summary>
		[Label("显示的标题")]
		public static readonly Property<string> LabelProperty = P<EntityChildrenPropertyViewMetaBase>.Register(e => e.Label);
		/// <summary>
		/// 是否可见
		/// </summary>
		[Label("是否可见")]
		public static readonly Property<bool> IsVisibleProperty = P<EntityChildrenPropertyViewMetaBase>.Register(e => e.IsVisible);
		/// <summary>
		/// 排序
		/// </summary>
		[Label("排序")]
		public static readonly Property<double> OrderNoProperty = P<EntityChildrenPropertyViewMetaBase>.Register(e => e.OrderNo);
		/// <summary>
		/// 是否只读
		/// </summary>
		[Label("是否只读")]
		public static readonly Property<bool> IsReadonlyProperty = P<EntityChildrenPropertyViewMetaBase>.Register(e => e.IsReadonly);
		/// <summary>
		/// 视图类型
		/// </summary>
		[Label("视图类型")]
		public static readonly Property<string> ViewGroupProperty = P<EntityChildrenPropertyViewMetaBase>.Register(e => e.ViewGroup);
		/// <summary>
		/// 附加类型
		/// </summary>
		[Label("附加视图类型")]
		public static readonly Property<AttachViewType?> AttachTypeProperty = P<EntityChildrenPropertyViewMetaBase>.Register(e => e.AttachType);
		/// <summary>
        /// 扩展属性
        /// </summary>
		[Label("扩展属性")]
		public static readonly Property<string> ExtensionProperty = P<EntityChildrenPropertyViewMetaBase>.Register(e => e.Extension);
		/// <summary>
		/// 创建属性视图元数据基类
		/// </summary>
		protected EntityChildrenPropertyViewMetaBase()
		{
		}
		/// <summary>
		/// 属性名
		/// </summary>
		public string Name
		{
			// There is no backing field, so the name is read and written only through
			// NameProperty. Code that uses NameProperty directly with the entity's property
			// accessors sees the same value as this property.
			get { return GetProperty(NameProperty); }
			set { SetProperty(NameProperty, value); }
		}

		/// <summary>
		/// 显示的标题
		/// </summary>
		public string Label
		{
			get { return GetProperty(LabelProperty); }
			set { SetProperty(LabelProperty, value); }
		}

		/// <summary>
		/// 是否可见
		/// </summary>
		public bool IsVisible
		{
			get { return GetProperty(IsVisibleProperty); }
			set { SetProperty(IsVisibleProperty, value); }
		}
		/// <summary>
		/// 排序
		/// </summary>
		public double OrderNo
		{
			// OrderNo is a double, not an int, so an entry can take a value between two
			// neighbours, such as 1.5 between 1 and 2, without renumbering the others.
			get { return GetProperty(OrderNoProperty); }
			set { SetProperty(OrderNoProperty, value); }
		}

		/// <summary>
		/// 是否只读
		/// </summary>
		public bool IsReadonly
		{
			get { return GetProperty(IsReadonlyProperty); }
			set { SetProperty(IsReadonlyProperty, value); }
		}

		/// <summary>
		/// 视图类型
		/// </summary>
		public string ViewGroup
		{
			get { return GetProperty(ViewGroupProperty); }
			set { SetProperty(ViewGroupProperty, value); }
		}


		/// <summary>
		/// 附加类型
		/// </summary>
		public AttachViewType? AttachType
		{
			// The nullable type keeps "no attach type chosen" as null, separate from any
			// AttachViewType member.
			get { return GetProperty(AttachTypeProperty); }
			set { SetProperty(AttachTypeProperty, value); }
		}

		/// <summary>
		/// 扩展属性
		/// </summary>
		public string Extension
		{
			// Extension is a free string, and neither child-property table mapping gives it a
			// length setting; this class does not check its format.
			get { return GetProperty(ExtensionProperty); }
			set { SetProperty(ExtensionProperty, value); }
		}
	}
}

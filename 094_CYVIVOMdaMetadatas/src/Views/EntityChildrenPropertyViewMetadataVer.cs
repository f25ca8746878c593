/*
 * Versioned counterpart of the child-property view entry, with the same inherited settings but a
 * required parent link that points at EntityViewMetadataVer. The class also carries the
 * IAllowAnonymous marker interface, which the non-versioned class does not.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Security;

namespace CYVIVO.Mda.Metadatas.Views
{
	/// <summary>
	/// 实体子属性视图元数据版本
	/// </summary>
	[Serializable]
	[ChildEntity]
	public class EntityChildrenPropertyViewMetadataVer : EntityChildrenPropertyViewMetaBase, IAllowAnonymous
	{
		#region 类型特征

		#region 引用实体属性配置

		/// <summary>
		/// 引用实体属性视图元数据版本Id
		/// </summary>
		public static readonly IRefIdProperty EntityViewMetadataVerIdProperty = P<EntityChildrenPropertyViewMetadataVer>.RegisterRefId(e => e.EntityViewMetadataVerId, ReferenceType.Required);

		/// <summary>
		/// 引用实体属性视图元数据版本
		/// </summary>
		public static readonly RefEntityProperty<EntityViewMetadataVer> EntityViewMetadataVerProperty = P<EntityChildrenPropertyViewMetadataVer>.RegisterRef(e => e.EntityViewMetadataVer, EntityViewMetadataVerIdProperty);
		/// <summary>
		/// 实体属性视图元数据版本Id
		/// </summary>
		public double EntityViewMetadataVerId
		{
			// The id and entity accessors share one reference, since EntityViewMetadataVerProperty
			// is registered over EntityViewMetadataVerIdProperty, so assigning either one changes
			// what the other returns.
			get { return (double)GetRefId(EntityViewMetadataVerIdProperty); }
			set { SetRefId(EntityViewMetadataVerIdProperty, value); }
		}

		/// <summary>
		/// 实体属性视图元数据版本
		/// </summary>
		public EntityViewMetadataVer EntityViewMetadataVer
		{
			get { return GetRefEntity<EntityViewMetadataVer>(EntityViewMetadataVerProperty); }
			set { SetRefEntity(EntityViewMetadataVerProperty, value); }
		}
		#endregion


		#endregion

	}
}

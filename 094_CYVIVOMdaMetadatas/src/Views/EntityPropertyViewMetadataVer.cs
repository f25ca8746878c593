/*
 * Versioned property view entry that mirrors EntityPropertyViewMetadata, except that its optional
 * group link targets DetailPropertyGroupVer and its required owner link targets
 * EntityViewMetadataVer. The group and owner links each pair a double id with an entity accessor
 * registered over that id, so setting either side of a pair changes what the other returns.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Mda.Metadatas.Views
{
	/// <summary>
	/// 实体属性视图元数据
	/// </summary>
	[Serializable]
	[ChildEntity]
	public class EntityPropertyViewMetadataVer : EntityPropertyViewMetaBase
	{
		#region 类型特征

		#region 引用实体属性配置

		/// <summary>
		/// 引用实体属性所属组Id
		/// </summary>
		public static readonly IRefIdProperty GroupIdProperty = P<EntityPropertyViewMetadataVer>.RegisterRefId(e => e.GroupId, ReferenceType.Optional);

		/// <summary>
		/// 引用实体属性所属组
		/// </summary>
		public static readonly RefEntityProperty<DetailPropertyGroupVer> GroupProperty = P<EntityPropertyViewMetadataVer>.RegisterRef(e => e.Group, GroupIdProperty);


		/// <summary>
		/// 引用实体属性视图元数据版本Id
		/// </summary>
		public static readonly IRefIdProperty EntityViewMetadataVerIdProperty = P<EntityPropertyViewMetadataVer>.RegisterRefId(e => e.EntityViewMetadataVerId, ReferenceType.Required);

		/// <summary>
		/// 引用实体属性视图元数据版本
		/// </summary>
		public static readonly RefEntityProperty<EntityViewMetadataVer> EntityViewMetadataVerProperty = P<EntityPropertyViewMetadataVer>.RegisterRef(e => e.EntityViewMetadataVer, EntityViewMetadataVerIdProperty);
		
		/// <summary>
		/// 实体属性所属组Id
		/// </summary>
		public double? GroupId
		{
			// The optional group link goes through nullable id accessors, so a property outside
			// any group keeps GroupId as null.
			get { return GetRefNullableId(GroupIdProperty); }
			set { SetRefNullableId(GroupIdProperty, value); }
		}

		/// <summary>
		/// 实体属性所属组
		/// </summary>
		public DetailPropertyGroupVer Group
		{
			// The entity type here is DetailPropertyGroupVer, so a version entry can only be
			// grouped under a versioned group, not under a DetailPropertyGroup.
			get { return GetRefEntity(GroupProperty); }
			set { SetRefEntity(GroupProperty, value); }
		}

		
		/// <summary>
		/// 实体属性视图元数据版本Id
		/// </summary>
		public double EntityViewMetadataVerId
		{
			// The required owner link is exposed as a non-nullable double through an explicit cast
			// of the stored id.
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

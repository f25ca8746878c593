/*
 * Concrete property view entry with two references: an optional link to the DetailPropertyGroup it
 * belongs to and a required link to its owning EntityViewMetadata. Each link pairs a double id
 * accessor with an entity accessor registered over that id, so both sides of a pair read and write
 * one reference.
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
	public class EntityPropertyViewMetadata : EntityPropertyViewMetaBase
	{
		#region 类型特征

		#region 引用实体属性配置

		/// <summary>
		/// 引用实体属性所属组Id
		/// </summary>
		public static readonly IRefIdProperty GroupIdProperty = P<EntityPropertyViewMetadata>.RegisterRefId(e => e.GroupId, ReferenceType.Optional);

		/// <summary>
		/// 引用实体属性所属组
		/// </summary>
		public static readonly RefEntityProperty<DetailPropertyGroup> GroupProperty = P<EntityPropertyViewMetadata>.RegisterRef(e => e.Group, GroupIdProperty);


		/// <summary>
		/// 引用实体属性视图元数据Id
		/// </summary>
		public static readonly IRefIdProperty EntityViewMetadataIdProperty = P<EntityPropertyViewMetadata>.RegisterRefId(e => e.EntityViewMetadataId, ReferenceType.Required);

		/// <summary>
		/// 引用实体属性视图元数据
		/// </summary>
		public static readonly RefEntityProperty<EntityViewMetadata> EntityViewMetadataProperty = P<EntityPropertyViewMetadata>.RegisterRef(e => e.EntityViewMetadata, EntityViewMetadataIdProperty);
		
		/// <summary>
		/// 实体属性所属组Id
		/// </summary>
		public double? GroupId
		{
			// The group link is Optional and uses the nullable id accessors, so an ungrouped
			// property keeps GroupId as null instead of an id value.
			get { return GetRefNullableId(GroupIdProperty); }
			set { SetRefNullableId(GroupIdProperty, value); }
		}

		/// <summary>
		/// 实体属性所属组
		/// </summary>
		public DetailPropertyGroup Group
		{
			get { return GetRefEntity(GroupProperty); }
			set { SetRefEntity(GroupProperty, value); }
		}

		
		/// <summary>
		/// 实体属性视图元数据Id
		/// </summary>
		public double EntityViewMetadataId
		{
			// The owner link is Required and exposed as a non-nullable double, so unlike GroupId
			// it has no null state through this property.
			get { return (double)GetRefId(EntityViewMetadataIdProperty); }
			set { SetRefId(EntityViewMetadataIdProperty, value); }
		}

		/// <summary>
		/// 实体属性视图元数据
		/// </summary>
		public EntityViewMetadata EntityViewMetadata
		{
			get { return GetRefEntity<EntityViewMetadata>(EntityViewMetadataProperty); }
			set { SetRefEntity(EntityViewMetadataProperty, value); }
		}
		#endregion


		#endregion
	}
}

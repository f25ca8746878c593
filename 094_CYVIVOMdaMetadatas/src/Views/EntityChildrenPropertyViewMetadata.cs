/*
 * Concrete child-property view entry that adds a required reference to its owning
 * EntityViewMetadata, exposed both as a double id and as an entity accessor over the same link.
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
	/// 实体子属性视图元数据
	/// </summary>
	[Serializable]
	[ChildEntity]
	public class EntityChildrenPropertyViewMetadata : EntityChildrenPropertyViewMetaBase
	{
		#region 类型特征

		#region 引用实体属性配置

		/// <summary>
		/// 引用实体属性视图元数据Id
		/// </summary>
		public static readonly IRefIdProperty EntityViewMetadataIdProperty = P<EntityChildrenPropertyViewMetadata>.RegisterRefId(e => e.EntityViewMetadataId, ReferenceType.Required);

		/// <summary>
		/// 引用实体属性视图元数据
		/// </summary>
		public static readonly RefEntityProperty<EntityViewMetadata> EntityViewMetadataProperty = P<EntityChildrenPropertyViewMetadata>.RegisterRef(e => e.EntityViewMetadata, EntityViewMetadataIdProperty);
		/// <summary>
		/// 实体属性视图元数据Id
		/// </summary>
		public double EntityViewMetadataId
		{
			// Setting this id and setting EntityViewMetadata write the same reference, because
			// EntityViewMetadataProperty is registered over EntityViewMetadataIdProperty.
			get { return (double)GetRefId(EntityViewMetadataIdProperty); }
			set { SetRefId(EntityViewMetadataIdProperty, value); }
		}

		/// <summary>
		/// 实体属性视图元数据
		/// </summary>
		public EntityViewMetadata EntityViewMetadata
		{
			// Returns the entity for the current id through the paired reference property.
			get { return GetRefEntity<EntityViewMetadata>(EntityViewMetadataProperty); }
			set { SetRefEntity(EntityViewMetadataProperty, value); }
		}
		#endregion


		#endregion

	}
}

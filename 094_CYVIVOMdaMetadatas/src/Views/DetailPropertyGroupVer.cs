using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Mda.Metadatas.Views
{
	/// <summary>
	/// 明细属性分组模板
	/// </summary>
	[Serializable]
	[ChildEntity]
	public class DetailPropertyGroupVer : DetailPropertyGroupBase
	{
		#region 类型特征

		#region 引用实体属性配置

		/// <summary>
		/// 引用实体属性视图元数据版本Id
		/// </summary>
		public static readonly IRefIdProperty EntityViewMetadataVerIdProperty = P<DetailPropertyGroupVer>.RegisterRefId(e => e.EntityViewMetadataVerId, ReferenceType.Parent);

		/// <summary>
		/// 引用实体属性视图元数据版本
		/// </summary>
		public static readonly RefEntityProperty<EntityViewMetadataVer> EntityViewMetadataVerProperty = P<DetailPropertyGroupVer>.RegisterRef(e => e.EntityViewMetadataVer, EntityViewMetadataVerIdProperty);
		/// <summary>
		/// 实体属性视图元数据版本Id
		/// </summary>
		public double EntityViewMetadataVerId
		{
			// The id is registered as the parent link, so the cast to double assumes a stored value is
			// present; an entity read before the reference is set will fail here rather than
			// return a default.
			get { return (double)GetRefId(EntityViewMetadataVerIdProperty); }
			set { SetRefId(EntityViewMetadataVerIdProperty, value); }
		}

		/// <summary>
		/// 实体属性视图元数据版本
		/// </summary>
		public EntityViewMetadataVer EntityViewMetadataVer
		{
			// Resolving the owning version goes through the registered reference property, so the
			// id above and this entity stay in step whenever either is assigned.
			get { return GetRefEntity<EntityViewMetadataVer>(EntityViewMetadataVerProperty); }
			set { SetRefEntity(EntityViewMetadataVerProperty, value); }
		}
		#endregion


		#endregion

	}
}

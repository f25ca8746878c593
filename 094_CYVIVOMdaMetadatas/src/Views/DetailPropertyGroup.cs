/*
 * A detail property group owned by an EntityViewMetadata; it adds only the parent reference to the
 * fields of DetailPropertyGroupBase.
 */
using System;
using CYVIVO.Domain;
using System.Linq.Expressions;


namespace CYVIVO.Mda.Metadatas.Views
{
    [Serializable]
    [ChildEntity]
    public class DetailPropertyGroup : DetailPropertyGroupBase
    {
        /// <summary>
        /// A parent reference stored as a non-nullable Double; its entity side is
        /// EntityViewMetadataProperty, registered over this id.
        /// </summary>
        public static readonly IRefIdProperty EntityViewMetadataIdProperty = P<DetailPropertyGroup>.RegisterRefId(e => e.EntityViewMetadataId, ReferenceType.Parent);
    	public Double EntityViewMetadataId
    	{
    		get { return (Double)GetRefId(EntityViewMetadataIdProperty); }
    		set { SetRefId(EntityViewMetadataIdProperty, value); }
    	}


    	public static readonly RefEntityProperty<EntityViewMetadata> EntityViewMetadataProperty = P<DetailPropertyGroup>.RegisterRef(e => e.EntityViewMetadata, EntityViewMetadataIdProperty);
    	public EntityViewMetadata EntityViewMetadata 
                    	{
    		get { return GetRefEntity(EntityViewMetadataProperty); }
    		set { SetRefEntity(EntityViewMetadataProperty, value); }
    	}
    }
}

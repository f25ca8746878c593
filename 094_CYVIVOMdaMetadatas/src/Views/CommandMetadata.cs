/*
 * A command definition owned by an EntityViewMetadata, with an optional link to a ScriptMetadaata;
 * each link pairs a ref-id property with a ref-entity property registered over it.
 */
using System;
using CYVIVO.Domain;
using System.Linq.Expressions;

namespace CYVIVO.Mda.Metadatas.Views
{
    [Serializable]
    [ChildEntity]
    public class CommandMetadata : CommandMetaBase
    {
        
        /// <summary>
        /// A normal reference held as a nullable Double, so a command may have no script; the
        /// getter casts a missing id to null.
        /// </summary>
        [ObjectModel.Label("脚本")]
        public static readonly IRefIdProperty ScriptIdProperty = P<CommandMetadata>.RegisterRefId(e => e.ScriptId, ReferenceType.Normal);
        public Double? ScriptId
        {
            get { return (Double?)GetRefNullableId(ScriptIdProperty); }
            set { SetRefNullableId(ScriptIdProperty, value); }
        }
                

        /// <summary>
        /// Entity side of the script reference, registered against ScriptIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<ScriptMetadaata> ScriptProperty = P<CommandMetadata>.RegisterRef(e => e.Script, ScriptIdProperty);
        
        public ScriptMetadaata Script 
        {
            get { return GetRefEntity(ScriptProperty); }
            set { SetRefEntity(ScriptProperty, value); }
        }

        /// <summary>
        /// A parent reference stored as a non-nullable Double; it ties the child command to the
        /// EntityViewMetadata that owns it.
        /// </summary>
        public static readonly IRefIdProperty EntityViewMetadataIdProperty = P<CommandMetadata>.RegisterRefId(e => e.EntityViewMetadataId, ReferenceType.Parent);
        public Double EntityViewMetadataId
        {
            get { return (Double)GetRefId(EntityViewMetadataIdProperty); }
            set { SetRefId(EntityViewMetadataIdProperty, value); }
        }


        public static readonly RefEntityProperty<EntityViewMetadata> EntityViewMetadataProperty = P<CommandMetadata>.RegisterRef(e => e.EntityViewMetadata, EntityViewMetadataIdProperty);
        public EntityViewMetadata EntityViewMetadata 
                {
            get { return GetRefEntity(EntityViewMetadataProperty); }
            set { SetRefEntity(EntityViewMetadataProperty, value); }
        }
    }
}

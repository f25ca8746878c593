/*
 * A command definition owned by an EntityViewMetadataVer, plus two static lists of candidate
 * values for command names and group types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Mda.Metadatas.Views
{
    [Serializable]
    [ChildEntity]
    public class CommandMetadataVer : CommandMetaBase
    {
        /// <summary>
        /// Builds a new list on every read from the names in WPFCommandNames.AllDefaultCommands, so
        /// a caller can change the result without affecting later reads.
        /// </summary>
        public static IEnumerable<String> Commands
        {
            get 
            {
                var cmds=new List<String>();
                cmds.AddRange(WPFCommandNames.AllDefaultCommands.Select(p=>p.Name));
                return cmds;
            }
        }
        /// <summary>
        /// An iterator: each enumeration yields the same five CommandGroupType values as ints, File
        /// first and System last, to match the Int32 GroupType property.
        /// </summary>
        public static IEnumerable<Int32> CommandsGroupType
        {
            get
            {
                yield return (int)CommandGroupType.File;
                yield return (int)CommandGroupType.Edit;
                yield return (int)CommandGroupType.Operator;
                yield return (int)CommandGroupType.Scm;
                yield return (int)CommandGroupType.System;
            }
        }

        /// <summary>
        /// A parent reference to the owning EntityViewMetadataVer, stored as a non-nullable Double.
        /// </summary>
        public static readonly IRefIdProperty EntityViewMetadataVerIdProperty = P<CommandMetadataVer>.RegisterRefId(e => e.EntityViewMetadataVerId, ReferenceType.Parent);
        public Double EntityViewMetadataVerId
        {
            get { return (Double)GetRefId(EntityViewMetadataVerIdProperty); }
            set { SetRefId(EntityViewMetadataVerIdProperty, value); }
        }


        public static readonly RefEntityProperty<EntityViewMetadataVer> EntityViewMetadataVerProperty = P<CommandMetadataVer>.RegisterRef(e => e.EntityViewMetadataVer, EntityViewMetadataVerIdProperty);
        public EntityViewMetadataVer EntityViewMetadataVer 
                {
            get { return GetRefEntity(EntityViewMetadataVerProperty); }
            set { SetRefEntity(EntityViewMetadataVerProperty, value); }
        }
    }
}

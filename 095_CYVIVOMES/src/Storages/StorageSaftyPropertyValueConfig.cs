/*
 * Maps StorageSaftyPropertyValue to table STO_SAF_PRO_VAL with all of its properties, and enables
 * phantoms for that entity's metadata.
 */
using CYVIVO.Defects;
using CYVIVO.EventMessages;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

using System.Linq.Expressions;

using System.Xml.Serialization;

namespace CYVIVO.MES.Storages
{
	 internal class StorageSaftyPropertyValueConfig : EntityConfig<StorageSaftyPropertyValue>
	{
		  protected override void ConfigMeta()
		  {
				Meta.MapTable("STO_SAF_PRO_VAL").MapAllProperties();
				Meta.EnablePhantoms();
		  }
	}}

/*
 * Maps the work-order extension entity to the WO table with all its properties and enables
 * phantoms on its metadata.
 */
using System.Linq.Expressions;
using CYVIVO.Commom.Entities;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.Commom.Entities {
	internal class WorkOrderConfig : EntityConfig<WorkOrderExt> {

		protected override void ConfigMeta() {
			Meta.MapTable("WO")
				.MapAllProperties();
			EntityMetaPhantomExtension.EnablePhantoms(Meta);
		}
	}
}

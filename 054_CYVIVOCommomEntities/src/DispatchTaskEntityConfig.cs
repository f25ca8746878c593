/*
 * Maps the dispatch-task extension entity to the TM_DISP_TASK table with all its properties, then
 * enables phantoms on that metadata.
 */
using System.Linq.Expressions;
using CYVIVO.Commom.Entities;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.Commom.Entities {
	internal class DispatchTaskEntityConfig : EntityConfig<DispatchTaskExt> {

		protected override void ConfigMeta() {
			Meta.MapTable("TM_DISP_TASK")
				.MapAllProperties();
			EntityMetaPhantomExtension.EnablePhantoms(Meta);
		}
	}
}

using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Common
{
    #region 项目维护
    partial class ProjectMaintain
	{
	}

	partial class ProjectMaintainConfig:EntityConfig<ProjectMaintain>
	{
		protected override void ConfigMeta()
		{
			// Maps every property to PROJECT_MAINTAIN; EnablePhantoms lets deleted rows be kept as
			// phantoms rather than removed.
			Meta.MapTable("PROJECT_MAINTAIN").MapAllProperties().EnablePhantoms();
		}
	}
	#endregion
}

using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Common
{
    #region 任务号维护
    partial class TaskNoMaintain
	{
	}

	partial class TaskNoMaintainConfig:EntityConfig<TaskNoMaintain>
	{
		protected override void ConfigMeta()
		{
			// Maps all properties to TASK_NO_MAINTAIN with phantom rows enabled.
			Meta.MapTable("TASK_NO_MAINTAIN").MapAllProperties().EnablePhantoms();
		}
	}
	#endregion
}

/*
 * Scope of a scheduling permission: a workshop (0) or a production line (1).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.SchedulingPermissions
{
	// 工作类型
	public enum WorkType
	{
		[Label("车间")]
		WorkShop,

		[Label("线体")]
		Line,
	}
}

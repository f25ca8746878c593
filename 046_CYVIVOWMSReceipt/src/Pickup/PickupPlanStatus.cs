/*
 * Enable is 0, Invalid 1 and Completed 2, following declaration order. Label gives each its
 * display text.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt.Pickup
{
    /// <summary>
    /// 补货领取申请单 状态
    /// </summary>
	public enum PickupPlanStatus
	{
        [Label("生效")]
        Enable,
        [Label("失效")]
        Invalid,
		[Label("已完成")]
		Completed
    }
}

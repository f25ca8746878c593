/*
 * Critical event flow kinds; only Plan and WorkOrder carry labels.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.CriticalEvents.Enums
{
	public enum CriticalEventFlowType
	{
		[Label("计划流程")]
		Plan = 0,
		[Label("工单流程")]
		WorkOrder = 10,
		Capacity = 11,
	}
}

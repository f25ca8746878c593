/*
 * Rule drawing kinds Line, Curve and Self, implicitly valued 0 to 2.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.CriticalEvents.Enums
{
	public enum ProcessRuleType
	{
		[Label("直线")]
		Line,
		[Label("曲线")]
		Curve,
		[Label("自身")]
		Self,
	}
}

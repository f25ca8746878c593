/*
 * Three unlabeled move kinds, numbered 0, 1 and 2 by declaration order.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.CriticalEvents.Enums
{
	public enum ProcessMoveType
	{
		Begin,
		Line,
		End,
	}
}

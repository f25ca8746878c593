/*
 * Source of an event record: manual entry (0) or import (10).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.CriticalEvents.Enums
{
	public enum EventSourceType
	{
		[Label("手工录入")]
		Manual = 0,
		[Label("导入")]
		Import = 10
	}
}

/*
 * Critical node kinds; AfterProduct and OnProduct share the values 20 and 10 with AfterProducting
 * and Producting, so they compare equal.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.CriticalEvents
{
	public enum CriticalNodeType
	{
		[Label("生产前")]
		BeforeProducting = 0,
		[Label("生产中")]
		Producting = 10,
		[Label("生产后")]
		AfterProducting = 20,
		Crux = 21,
		EventLinker = 22,
		Multiple = 23,
		Simple = 24,
		AfterProduct = AfterProducting,
		OnProduct = Producting,
	}
}

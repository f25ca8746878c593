/*
 * A canvas note with a width and height, tied to one activity.
 */
namespace CYVIVO.APS.CriticalEvents.Interfaces
{
	public interface IProcessNote : IProcessChildElement
	{
		double Width { get; set; }
		double Height { get; set; }
		IProcess Activity { get; set; }
	}
}

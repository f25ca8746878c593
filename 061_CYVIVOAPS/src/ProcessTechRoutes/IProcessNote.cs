/*
 * A route canvas note with a size, attached to one activity.
 */
namespace CYVIVO.APS.ProcessTechRoutes
{
    public interface IProcessNote : IProcessChildElement
    {
        double Width { get; set; }
        double Height { get; set; }
        IProcess Activity { get; set; }
    }
}

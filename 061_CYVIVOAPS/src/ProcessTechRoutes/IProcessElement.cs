/*
 * Element contract for process tech route canvases, matching the critical event one: an id,
 * selection state and events, validation hooks, and string serialization.
 */
using System;

namespace CYVIVO.APS.ProcessTechRoutes
{
    public interface IProcessElement
    {
        string Id { get; set; }
        event Action<IProcessElement> SelectedEvent;
        event Action<IProcessElement> UnselectedEvent;
        bool IsSelected { get; set; }
        IProcessElement Self { get; set; }
        void ValidateSave();
        void ValidateEnable();
        string Serialize();
        void Deserialize(string xml);
    }
}

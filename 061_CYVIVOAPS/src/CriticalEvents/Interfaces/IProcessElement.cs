/*
 * Base contract for every canvas element: a string id, selection state and events, validation
 * hooks, and Serialize and Deserialize to and from a string.
 */
using System;

namespace CYVIVO.APS.CriticalEvents.Interfaces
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

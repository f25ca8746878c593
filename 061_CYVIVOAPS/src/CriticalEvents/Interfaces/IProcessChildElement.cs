namespace CYVIVO.APS.CriticalEvents.Interfaces
{
	/// <summary>
	/// An element placed inside a flow container (a step, a rule line or a note).
	/// </summary>
	public interface IProcessChildElement : IProcessElement
	{
		/// <summary>
		/// The element's visual, set by the editor.
		/// </summary>
		object Control { get; set; }

		string Text { get; set; }

		int ZIndex { get; set; }

		/// <summary>
		/// 删除
		/// </summary>
		void Delete();

		/// <summary>
		/// 缩放
		/// </summary>
		void Zoom(double deep);
	}
}

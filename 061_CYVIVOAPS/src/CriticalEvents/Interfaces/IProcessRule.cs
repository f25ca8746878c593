namespace CYVIVO.APS.CriticalEvents.Interfaces
{
	/// <summary>
	/// A rule line on the canvas linking a begin step to an end step.
	/// </summary>
	public interface IProcessRule : IProcessChildElement
	{
		/// <summary>
		/// 起始节点
		/// </summary>
		IProcess BeginActivity { get; set; }

		/// <summary>
		/// 结束节点
		/// </summary>
		IProcess EndActivity { get; set; }

		/// <summary>
		/// 箭头位置（横坐标、纵坐标）
		/// </summary>
		double EndLeft { get; set; }

		double EndTop { get; set; }
	}
}

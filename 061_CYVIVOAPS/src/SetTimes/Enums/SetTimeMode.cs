using CYVIVO.ObjectModel;

namespace CYVIVO.APS.SetTimes.Enums
{
	/// <summary>
	/// 模式
	/// </summary>
	public enum SetTimeMode
	{
		/// <summary>
		/// 最大
		/// </summary>
		[Label("最大")]
		Max,
		/// <summary>
		/// 最小
		/// </summary>
		[Label("最小")]
		Min,
		/// <summary>
		/// 累加
		/// </summary>
		[Label("累加")]
		Sum,
		MAX = Max,
		MIN = Min,
		SUM = Sum,
	}
}

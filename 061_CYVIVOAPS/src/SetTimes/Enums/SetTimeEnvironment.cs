using CYVIVO.ObjectModel;

namespace CYVIVO.APS.SetTimes.Enums
{
	/// <summary>
	/// 设置环境
	/// </summary>
	public enum SetTimeEnvironment
	{
		/// <summary>
		/// 前设置
		/// </summary>
		[Label("前设置")]
		FrontSet,
		/// <summary>
		/// 后设置
		/// </summary>
		[Label("后设置")]
		BehindSet,
		After = BehindSet,
		Front = FrontSet,
	}

}

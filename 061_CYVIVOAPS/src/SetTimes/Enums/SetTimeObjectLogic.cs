using CYVIVO.ObjectModel;

namespace CYVIVO.APS.SetTimes.Enums
{
	/// <summary>
	/// 条件对象逻辑
	/// </summary>
	public enum SetTimeObjectLogic
	{
		/// <summary>
		///空
		/// </summary>
		[Label("NULL")]
		Null=0,

		/// <summary>
		/// 不等于
		/// </summary>
		[Label("!")]
		NotEqual = 1,

		/// <summary>
		/// 等于
		/// </summary>
		[Label("=")]
		Equal = 2,

		/// <summary>
		/// 所有
		/// </summary>
		[Label("*")]
		All=3
	}
}

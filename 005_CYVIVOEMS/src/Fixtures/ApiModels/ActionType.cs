using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Fixtures.ApiModels
{
	/// <summary>
	/// 工装领用、归还类型枚举
	/// </summary>
	public enum ActionType
	{
		/// <summary>
		/// 领用
		/// </summary>
		[Label("领用")]
		Receive = 0,

		/// <summary>
		///归还
		/// </summary>
		[Label("归还")]
		Restore = 1,

	}
		
}

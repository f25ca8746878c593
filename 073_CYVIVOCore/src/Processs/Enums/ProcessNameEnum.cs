using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Processs.Enums
{
	/// <summary>
    ///工序名字标识
	/// </summary>
	public enum ProcessNameEnum
	{
		/// <summary>
		/// 切货
		/// </summary>
		[Label("切货")]
        切货,
		/// <summary>
		/// 开槽
		/// </summary>
		[Label("开槽")]
        开槽,
		/// <summary>
		/// 热压
		/// </summary>
		[Label("热压")]
        热压,
		/// <summary>
		/// 拼板
		/// </summary>
		[Label("拼板")]
        拼板,
		/// <summary>
		/// 折弯
		/// </summary>
		[Label("折弯")]
        折弯,
		/// <summary>
		/// 马达拆、装
		/// </summary>
		[Label("马达拆、装")]
        马达拆_装,
	}
}

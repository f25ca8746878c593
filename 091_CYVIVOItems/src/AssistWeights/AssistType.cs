using CYVIVO.ObjectModel;

namespace CYVIVO.Items.AssistWeights
{
	/// <summary>
	/// 辅材大类
	/// </summary>
	public enum AssistType
	{
		/// <summary>
		/// 托盘
		/// </summary>
		[Label("托盘")]
		Tray,
		/// <summary>
		/// 缠绕膜
		/// </summary>
		[Label("缠绕膜")]
		StretchFilm,
		/// <summary>
		/// 隔板
		/// </summary>
		[Label("隔板")]
		Partition,
		/// <summary>
		/// 锭筒
		/// </summary>
		[Label("锭筒")]
		IngotCylinder,
		/// <summary>
		/// 工装（称重时扣除的容器）
		/// </summary>
		[Label("工装")]
		Fixture
	}
}

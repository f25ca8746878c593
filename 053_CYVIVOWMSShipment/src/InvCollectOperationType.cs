using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 波次拣货时释放原分配的方式（WavePlanController.AddWaveAllotInvCollectData 的 type）
	/// </summary>
	public enum InvCollectOperationType
	{
		/// <summary>
		/// 改分配：拣的库存与分配的不同，释放原分配的全部数量
		/// </summary>
		[Label("改分配")]
		ChangeAlloted = 0,
		/// <summary>
		/// 任务拣货：同一库存少拣，只释放未拣的数量
		/// </summary>
		[Label("任务拣货")]
		TaskPicking = 1,
	}
}

/*
 * Flags whether a customs declaration has been generated; zero means not generated.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.InterPackingPlans
{
	/// <summary>
	/// 是否已生成报关单
	/// </summary>
	public enum IsGeneratedDeclara
	{
		[Label("未生成")]
		NotGenerated = 0,

		[Label("已生成")]
		Generated
	}
}

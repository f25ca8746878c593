using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.MRP.DemandAnalysis.Base;
using CYVIVO.APS.MRP.DemandAssignPrograms;
using System.Collections.Generic;

namespace CYVIVO.APS.MRP.DemandAnalysis
{
	/// <summary>
	/// 物料的Lowcode计算器
	/// </summary>
	public interface IDataAssigning
	{
		/// <summary>
		/// 元数据分派接口方法
		/// </summary>
		/// <param name="demandData">分派需求数据</param>
		/// <param name="analysiser">需求分析器</param>
		/// <returns>分派结果数据集合</returns>
		List<BaseDataRelation> GetAssignedData(DemandData demandData, DemandAnalysiser analysiser);
	}
}

using CYVIVO.APS.Common.MrpDatas;
using System.Collections.Generic;

namespace CYVIVO.APS.MRP.DemandAnalysis.Base
{
	/// <summary>
	/// 元数据分派用供应数据过滤基类接口
	/// </summary>
	public interface ISupplyDataFiltering : IDataFiltering
	{
		/// <summary>
		/// 仓库数据过滤
		/// </summary>
		/// <param name="sourceList">源数据列表</param>
		/// <param name="wareHouseIdList">仓库ID列表</param>
		/// <returns>结果数据</returns>
		List<BaseData> GetWareHouseFilteredData(List<BaseData> sourceList, List<double> wareHouseIdList);

		/// <summary>
		/// 车间数据过滤
		/// </summary>
		/// <param name="sourceList">源数据列表</param>
		/// <param name="workShopIdList">车间列表</param>
		/// <returns>结果数据</returns>
		List<BaseData> GetWorkShopFilteredData(List<BaseData> sourceList, List<double> workShopIdList);
	}
}

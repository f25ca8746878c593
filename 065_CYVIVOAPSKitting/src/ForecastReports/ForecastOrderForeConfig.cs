/*
 * Maps ForecastOrderFore onto table APS_FORECAST_FORE with every registered property as a column,
 * and calls DisablePhantoms on its metadata.
 */
using System.Linq.Expressions;

using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.ForecastReports
{
	/// <summary>
	/// 预测订单冲销明细
	/// </summary> 
	internal class ForecastOrderForeConfig : EntityConfig<ForecastOrderFore>
	{
		protected override void ConfigMeta()
		{	
			Meta.MapTable("APS_FORECAST_FORE")
				.MapAllProperties();
			Meta.DisablePhantoms();
		}		
	}
}

/*
 * Origin of a demand: a production order (0) or real-time stock (10), according to the labels.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.MRP.DemandManagements
{
	public enum DemandSourceType
	{
        /// <summary>
        /// 需求来源类型为生产订单
        /// </summary>
        [Label("生产订单")]
        Order = 0,
        /// <summary>
        /// 需求来源类型为实时库存
        /// </summary>
        [Label("实时库存")]
        SouceStock = 10,

    }
  
}

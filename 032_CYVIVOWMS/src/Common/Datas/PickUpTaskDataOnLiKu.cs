/*
 * Groups pick-task data for one order. The outer object holds order-level flags plus lists of
 * package on-hand data and task rows. Each PickUpTaskData extends AllTaskData with source and
 * target warehouse fields.
 */
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;

namespace CYVIVO.WMS.Common.Datas
{
    /// <summary>
    /// 李库拣配任务数据
    /// </summary>
    public class PickUpTaskDataOnLiKu 
	{
        public string CusInfo { get; set; }
        public bool IsPickByPackage { get; set; }
        public string OrderNo { get; set; }

        /// <summary>
        /// Both lists start empty rather than null, so items can be added directly.
        /// </summary>
        public List<CYVIVO.WMS.PackOnhandData> PackOnhandDatas { get; set; } = new List<CYVIVO.WMS.PackOnhandData>();
        public List<PickUpTaskData> TaskDatas { get; set; } = new List<PickUpTaskData>();

        public bool IsTwiceAllot { get; set; }
	}

    /// <summary>
    /// 拣配任务数据
    /// </summary>
    public class PickUpTaskData : AllTaskData
    {
        public double FromWareHouseId { get; set; }//调拨单库存仓
        public double TargetWareHouseId { get; set; }//订单仓
        public string SuggestToLocCode { get; set; }//建议出库库位
        public string TargetWareHouseCode { get; set; }//订单仓编码
        public string TargetWareHouseName { get; set; }//订单仓名称
    }
}

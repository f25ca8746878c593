using System;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// 标签序列号所在库存：仓库、库位、LPN、货主/项目/任务与库存状态
    /// </summary>
    [Serializable]
    public class SnByOnhandData
    {
        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 库位Id
        /// </summary>
        public double LocId { get; set; }

        /// <summary>
        /// 库位编码
        /// </summary>
        public string LocCode { get; set; }

        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 库存状态
        /// </summary>
        public OnhandState OnhandState { get; set; }

        /// <summary>
        /// 库存状态显示名
        /// </summary>
        public string OnhandStateLabel { get; set; }

        /// <summary>
        /// 货主编码
        /// </summary>
        public string StorerCode { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo { get; set; }
    }
}

using CYVIVO.Services;

namespace CYVIVO.Core.PublicLabels
{
    /// <summary>
    /// 按物料查批次/容器库存的服务（由库存模块实现并登记）
    /// </summary>
    [Service(FallbackType = typeof(CYVIVO.Inventory.Onhands.LotLpnOnhandQueryController))]
    public interface IGetLotLpnOnhand
    {
        /// <summary>
        /// 取仓库中某物料的库存汇总（分页取明细后汇总）
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="itemCode">物料编码</param>
        /// <param name="pageIndex">页号</param>
        /// <param name="pageSize">每页数</param>
        LotLpnOnhandData GetOnhandDataByItemCode(double warehouseId, string itemCode, int pageIndex, int pageSize);
    }

    /// <summary>
    /// 物料库存汇总
    /// </summary>
    public class LotLpnOnhandData
    {
        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 可用数量
        /// </summary>
        public decimal AvailableQty { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }
    }
}

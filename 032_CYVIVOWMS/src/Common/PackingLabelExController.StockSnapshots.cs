/*
 * Passes the given date unchanged to MonthlyBalanceController.GenerateHisLotLpnOnhands, which does
 * the snapshot work.
 */
using System;
using CYVIVO.Inventory.MonthlyBalances;

namespace CYVIVO.WMS.Common
{
    public partial class PackingLabelExController
    {
        /// <summary>
        /// 生成库存快照：把当前批次LPN库存按给定时点记为库存快照（库存快照执行Job调用）
        /// </summary>
        public virtual void GenerateStockSnapshotOnhands(DateTime generationDate)
        {
            AppRuntime.Service.Resolve<MonthlyBalanceController>().GenerateHisLotLpnOnhands(generationDate);
        }
    }
}

/*
 * Offers an API for moving inventory by LPN into the automated warehouse: a scan call returns the
 * stock and move data for an LPN, and a submit call sends the chosen move. Both methods pass their
 * arguments straight to the resolved InventoryMoveAutoController and return its result.
 */
using CYVIVO.Api;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Services;
using CYVIVO.WCS.Commom.Datas;
using CYVIVO.WCS.Devices;
using CYVIVO.WCS.Move;
using CYVIVO.WMS;
using System.Collections.Generic;

namespace CYVIVO.WCS.Interfaces
{
    public class InvMoveAutoController : DomainController
    {
        [ApiService("按LPN移动：扫描LPN")]
        [return: ApiReturn("返回库存数据：List<PackOnhandData>")]
        public virtual datas.LpnMoveLiKuData MoveScanLpnLiKu([ApiParameter("仓库")]double warehouseId, [ApiParameter("LPN")]string lpn)
        {
            return AppRuntime.Service.Resolve<InventoryMoveAutoController>().MoveScanLpnLiKu(warehouseId, lpn);
        }

        [ApiService("按LPN移动立库：提交")]
        public virtual string SubmitLpnMovesLiKu([ApiParameter("LPN数据")]datas.LiKuSubmittData liKuSubmittData)
        {
            return AppRuntime.Service.Resolve<InventoryMoveAutoController>().SubmitLpnMovesLiKu(liKuSubmittData);
        }
    }
}

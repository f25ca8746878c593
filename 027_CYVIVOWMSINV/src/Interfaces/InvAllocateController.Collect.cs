/*
 * Packs one transfer detail and its order into an InvCollectData: the stock move, the bill and
 * employee context, and the item, lot and extension properties, with the state check switched off.
 */
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.WMS.INV.Allocate;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvAllocateController
    {
        /// <summary>
        /// 生成调拨明细的分配事务：来源与目标的LPN、库位、库存状态相同，只改变来源库存的分配量。
        /// qty 带符号，负数为释放分配。
        /// </summary>
        private InvCollectData AddAllotInvCollectData(InventoryAllocate invAllocate, InventoryAllocateDetail invdtl, decimal qty, TransactionType type, string empCode)
        {
            var invCollectData = new InvCollectData();
            // Both ends use the detail's LPN, source location and on-hand state, so the record
            // moves nothing between places; with qty -5 it carries only a release of five units.
            var trans = new StockTrans
            {
                FromLpn = invdtl.Lpn,
                FromLocationId = invdtl.SourceStorageLocationId,
                FromOnhandState = invdtl.OnhandState,
                ToLpn = invdtl.Lpn,
                ToLocationId = invdtl.SourceStorageLocationId,
                ToOnhandState = invdtl.OnhandState,
                Qty = qty
            };
            // Bill fields come from the order, detail fields from the line, and TransactionType
            // and EmployeeNo from the caller.
            var baseTransactionData = new BaseTransactionData
            {
                StorerCode = invdtl.StorerCode,
                BillNo = invAllocate.No,
                BillId = invAllocate.Id,
                BillDetailNo = invdtl.LineNo,
                BillDetailId = invdtl.Id,
                ProjectNo = invdtl.ProjectNo,
                TaskNo = invdtl.TaskNo,
                OrderType = invAllocate.OrderType,
                TransactionId = invAllocate.TransactionId,
                TransactionType = type,
                EmployeeNo = empCode,
                TaskLevel = invAllocate.TaskLevel
            };
            invCollectData.baseTransactionData = baseTransactionData;
            invCollectData.item = invdtl.Item;
            invCollectData.lot = invdtl.Lot;
            invCollectData.stockTrans = trans;
            // 分配事务不校验库存状态
            invCollectData.isValidateState = false;
            // The extension property id and name are copied with the item and lot.
            invCollectData.ItemExtProp = invdtl.ItemExtProp;
            invCollectData.ItemExtPropName = invdtl.ItemExtPropName;
            return invCollectData;
        }
    }
}

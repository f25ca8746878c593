/*
 * Serves the material return screens. It reads the return reason and feed reason catalogs, lists
 * the storage locations a return may go to, reads a scanned label, and passes submitted labels to
 * StockOrderController. The location list goes from the department or the work order's resource,
 * to its material-return lineside warehouses, to their locations or whole warehouses, and then to
 * the enabled locations in those places. It throws when no location is found, so callers never get
 * an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Catalogs;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Transactions;
using CYVIVO.LES.Interfaces;
using CYVIVO.LES.Interfaces.Datas;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Warehouses;

namespace CYVIVO.LES.RetreatItemManage
{
    /// <summary>
    /// 退料管理
    /// </summary>
    public class RetreatItemManageController : DomainController
    {
        /// <summary>
        /// 退料原因的快码组编码
        /// </summary>
        public const string ReturnReasonCatalogType = "RETURN_REASON";

        /// <summary>
        /// 补料原因的快码组编码
        /// </summary>
        public const string FeedReasonCatalogType = "FEED_REASON";

        /// <summary>
        /// 快码中维护的退料原因
        /// </summary>
        public virtual EntityList<Catalog> GetReturnReasons()
        {
            // Both reason lists come from CatalogController, keyed by the catalog type constants
            // above.
            return Resolve<CatalogController>().GetCatalogList(ReturnReasonCatalogType);
        }

        /// <summary>
        /// 快码中维护的补料原因（作业不良退料时选）
        /// </summary>
        public virtual EntityList<Catalog> GetFeedReason()
        {
            return Resolve<CatalogController>().GetCatalogList(FeedReasonCatalogType);
        }

        /// <summary>
        /// 退料可选的库位：责任部门（未指定时为工单的产线）生产退料线边仓的库位（线边仓未指定库位时为其仓库的库位），
        /// 单据小类限制了上架的ERP子仓时只取这些子仓的库位；不含停用、冻结、虚拟与暂存的库位
        /// </summary>
        public virtual List<ReturnLocData> GetReturnLocList(double workOrderId, double? transactionId, double? repDepartId = null)
        {
            // An explicit department wins over the work order's resource. If neither is given nor
            // found, 0 is used as the resource Id.
            var resourceId = repDepartId ?? RF.GetById<WorkOrder>(workOrderId)?.ResourceId ?? 0;
            // Loads every material-return lineside row of that resource into memory.
            var lines = Query<LinesideWarehouse>().Where(p => p.WipResouceId == resourceId && p.BusinessType == BusinessType.MaterialReturn).ToList();
            // A row with a storage location adds just that location.
            var locIds = lines.Where(p => p.StorageLocationId != null).Select(p => p.StorageLocationId.Value).ToList();
            // A row without a storage location adds its whole warehouse instead.
            var warehouseIds = lines.Where(p => p.StorageLocationId == null).Select(p => p.WarehouseId).ToList();
            // A missing transaction Id becomes 0 for the sub-warehouse lookup.
            var tranId = transactionId.GetValueOrDefault();
            // ERP sub-warehouse Ids are lifted to nullable values so they can be compared with the
            // location's nullable ErpWarehouseId.
            var erpWarehouseIds = Query<TransactionInStorageOnly>().Where(p => p.TransactionId == tranId).ToList().Select(p => (double?)p.ErpWarehouseId).ToList();
            // A location qualifies through either list; then temporary, virtual, disabled and
            // frozen locations are dropped.
            var query = Query<StorageLocation>().Where(p => (locIds.Contains(p.Id) || warehouseIds.Contains(p.WarehouseId))
                && p.State == State.Enable && !p.IsFrozen && !p.IsTemporary && p.LibraryType != LibraryType.Virtual);
            if (erpWarehouseIds.Count > 0) query.Where(p => erpWarehouseIds.Contains(p.ErpWarehouseId));
            // Sorted by code, then projected to ReturnLocData with the location's ERP
            // sub-warehouse as the target.
            var list = query.OrderBy(p => p.Code).ToList().Select(p => new ReturnLocData { Id = p.Id, Code = p.Code, Name = p.Name, ToErpWarehouseId = p.ErpWarehouseId }).ToList();
            // An empty result is an error, not an empty list.
            if (list.Count == 0) throw new ValidationException("未维护工单的生产退料库位".L10N());
            return list;
        }

        /// <summary>
        /// 提交退料标签：更新备料单的退料数量并生成退料入库单，返回入库单Id
        /// </summary>
        public virtual List<double> SubmitWithdrawalableItemLabelInfos(List<ReturnSnData> infos, ReturnData returnData)
        {
            // The stock order controller does all the updating; the returned list is passed
            // through unchanged.
            return Resolve<StockOrderController>().ReturnSnUpdate(infos, returnData);
        }

        /// <summary>
        /// 退料扫描的物料标签：标签号、剩余数量、所在仓库库位、是否不良与工单
        /// </summary>
        public virtual ReturnSnData GetScanItemLabelInfo(string labelNo)
        {
            // An unknown label number throws a ValidationException that contains the number.
            var label = Resolve<ItemLabelController>().GetItemLabel(labelNo)
                ?? throw new ValidationException("物料标签[{0}]不存在".L10nFormat(labelNo));
            // IsFail is the inverse of IsQualified. WoNo is null when the label has no loaded work
            // order.
            return new ReturnSnData
            {
                Sn = label.Label,
                Qty = label.RemainQty,
                SourceWarehouseId = label.WarehouseId,
                SourceStorageLocationId = label.StorageLocationId,
                IsFail = !label.IsQualified,
                WoId = label.WorkOrderId,
                WoNo = label.WorkOrder?.No
            };
        }
    }
}

/*
 * Several GetLotLpnOnhands overloads that turn different parameter shapes into lot-LPN on-hand
 * queries, plus an AssignOnhand overload taking a plain bool. The first two overloads forward
 * their arguments and drop some of them. The dimension overload adds optional equality filters and
 * an optional ERP sub-warehouse join. The list overload always restricts to stock with an
 * available quantity. The queries built here order by Id and load view properties.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Warehouses;

namespace CYVIVO.Inventory.Onhands
{
    public partial class InvOnhandController
    {
        /// <summary>
        /// 按分配参数查询仓库内有可用量的库存（已带出视图属性）
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhands(double warehouseId, List<CYVIVO.WMS.AssignParam> assignParams, EagerLoadOptions eagerLoadOptions)
        {
            // The eagerLoadOptions argument is not forwarded. The callee loads view properties
            // itself.
            return GetLotLpnOnhands(warehouseId, assignParams);
        }

        /// <summary>
        /// 按库存维度（仓库、库区、库位、物料、批次、货主、LPN、项目、任务、状态、扩展属性，为空不限）查询批次LPN库存；
        /// isToConsign/ext5/ext6 为调用约定（仅按参数名调用），库存未记录寄售及扩展字段5/6，不参与过滤
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhands(bool isToConsign, string ext5, string ext6, double? warehouseId, double? areaId, double? loacationId,
            double? itemId, double? lotId, string shipperCode, string lpn, string projectNo, string taskNo, OnhandState? state, string itemExtProp)
        {
            // Only the dimension arguments are forwarded, by name. isToConsign, ext5 and ext6 are
            // not passed on.
            return GetLotLpnOnhands(warehouseId, storageAreaId: areaId, storageLocationId: loacationId, itemId: itemId, lotId: lotId,
                storerCode: shipperCode, lpn: lpn, projectNo: projectNo, taskNo: taskNo, onhandState: state, itemExtProp: itemExtProp);
        }

        /// <summary>
        /// 按库存维度（仓库、库区、库位、物料、批次、货主、LPN、项目、任务号、状态、扩展属性，为空不限）查询批次LPN库存；
        /// erpWarehouses（ERP子库编码，分号或逗号分隔）不为空时只取库位属于这些子库的库存
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhands(double? warehouseId, string erpWarehouses, double? storageAreaId = null, double? storageLocationId = null,
            double? itemId = null, double? lotId = null, string storerCode = null, string lpn = null, string projectNo = null, string taskId = null,
            OnhandState? onhandState = null, string extProp = null)
        {
            var query = Query<LotLpnOnhand>();
            // Each condition applies only when given, and null or empty means no limit. No
            // available-quantity condition applies here, so fully allotted or frozen rows are
            // returned too.
            if (warehouseId.HasValue) query.Where(p => p.WarehouseId == warehouseId.Value);
            if (storageAreaId.HasValue) query.Where(p => p.StorageAreaId == storageAreaId.Value);
            if (storageLocationId.HasValue) query.Where(p => p.StorageLocationId == storageLocationId.Value);
            if (itemId.HasValue) query.Where(p => p.ItemId == itemId.Value);
            if (lotId.HasValue) query.Where(p => p.LotId == lotId.Value);
            if (!string.IsNullOrEmpty(storerCode)) query.Where(p => p.StorerCode == storerCode);
            if (!string.IsNullOrEmpty(lpn)) query.Where(p => p.Lpn == lpn);
            if (!string.IsNullOrEmpty(projectNo)) query.Where(p => p.ProjectNo == projectNo);
            if (!string.IsNullOrEmpty(taskId)) query.Where(p => p.TaskNo == taskId);
            if (onhandState.HasValue) query.Where(p => p.State == onhandState.Value);
            if (!string.IsNullOrEmpty(extProp)) query.Where(p => p.ItemExtProp == extProp);
            if (!string.IsNullOrWhiteSpace(erpWarehouses))
            {
                // For example, "SUB1; SUB2,SUB1" splits into "SUB1", " SUB2" and "SUB1", then
                // trims and removes duplicates to give ["SUB1", "SUB2"].
                var codes = erpWarehouses.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Distinct().ToList();
                // The codes are resolved to ids in a separate query. The ids are cast to double?
                // so the list can be compared with the location's ErpWarehouseId.
                var erpIds = Query<ErpWarehouse>().Where(p => codes.Contains(p.Code)).ToList().Select(p => (double?)p.Id).ToList();
                // The join keeps only stock whose location belongs to one of those ERP
                // sub-warehouses.
                query.Join<StorageLocation>((a, b) => a.StorageLocationId == b.Id && erpIds.Contains(b.ErpWarehouseId));
            }
            return query.OrderBy(p => p.Id).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按条件列表查询仓库内有可用量的批次LPN库存：物料、货主、库区、库位、LPN、批次Id、项目号、任务号、扩展属性、批次号，列表为空（或 null）时不限
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhands(double warehouseId, List<double> itemIds, List<string> storerCodes, List<double> storageAreaIds,
            List<double> storageLocationIds, List<string> lpns, List<double> lotIds, List<string> projectNos, List<string> taskNos, List<string> itemExtProps, List<string> lotCodes)
        {
            // Warehouse and a positive available quantity always apply. Each list narrows the
            // query only when it has entries.
            var query = Query<LotLpnOnhand>().Where(p => p.WarehouseId == warehouseId && p.AvailableQty > 0);
            if (itemIds != null && itemIds.Count > 0) query.Where(p => itemIds.Contains(p.ItemId));
            if (storerCodes != null && storerCodes.Count > 0) query.Where(p => storerCodes.Contains(p.StorerCode));
            if (storageAreaIds != null && storageAreaIds.Count > 0) query.Where(p => storageAreaIds.Contains(p.StorageAreaId));
            if (storageLocationIds != null && storageLocationIds.Count > 0) query.Where(p => storageLocationIds.Contains(p.StorageLocationId));
            if (lpns != null && lpns.Count > 0) query.Where(p => lpns.Contains(p.Lpn));
            if (lotIds != null && lotIds.Count > 0) query.Where(p => lotIds.Contains(p.LotId));
            if (projectNos != null && projectNos.Count > 0) query.Where(p => projectNos.Contains(p.ProjectNo));
            if (taskNos != null && taskNos.Count > 0) query.Where(p => taskNos.Contains(p.TaskNo));
            if (itemExtProps != null && itemExtProps.Count > 0) query.Where(p => itemExtProps.Contains(p.ItemExtProp));
            if (lotCodes != null && lotCodes.Count > 0) query.Where(p => lotCodes.Contains(p.LotCode));
            return query.OrderBy(p => p.Id).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按库存顺序分配数量；isLockAssign 为 true 时为强制分配：库存不足的剩余量分配到最后一行库存上
        /// </summary>
        public virtual List<T> AssignOnhand<T>(List<T> assignList, T assign, List<LotLpnOnhand> onhands, decimal qty,
            Dictionary<double, decimal> assignOnhandDic, bool isLockAssign, bool isPack = false) where T : CYVIVO.WMS.BaseAssign, new()
        {
            // The cast to bool? chooses the overload with isAllowMore. Passing a plain bool would
            // bind back to this same method. With isLockAssign true, leftover demand is forced
            // onto the last assigned row.
            return AssignOnhand(assignList, assign, onhands, qty, assignOnhandDic, (bool?)isLockAssign, isPack);
        }
    }
}

/*
 * Looks up lineside warehouse rows by combinations of resource (line or machine), process,
 * business type, inspection result and processing mode, and lists the base data an import needs:
 * processes, the resources linked to a process, enabled warehouses and enabled storage locations.
 * Most public lookups build one query and return its first match with view properties eager
 * loaded, or null when nothing matches. The overloads keyed on inspection result and processing
 * mode all end in the private key-matching method. The import overload first turns display names
 * into enum values through the caller's dictionaries. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.LES.LinesideWarehouses.Datas;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.Warehouses;

namespace CYVIVO.LES.LinesideWarehouses
{
    /// <summary>
    /// 产线线边仓控制器
    /// </summary>
    public class LinesideWarehouseController : DomainController
    {
        #region 线边仓查询

        /// <summary>
        /// 资源（产线）的线边仓
        /// </summary>
        public virtual LinesideWarehouse GetLinesideWarehouse(double resourceId)
        {
            // Only the resource is matched, so any business type, process or result qualifies. No
            // ordering is applied, so when several rows match, this code does not fix which one is
            // returned.
            return Query<LinesideWarehouse>().Where(p => p.WipResouceId == resourceId)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 机台、业务类型对应的线边仓
        /// </summary>
        public virtual LinesideWarehouse GetLinesideWarehouse(double machineId, BusinessType businessType)
        {
            // Here the resource Id is matched against the machine Id, so a machine is treated as
            // the resource of the row.
            return Query<LinesideWarehouse>().Where(p => p.WipResouceId == machineId && p.BusinessType == businessType)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 机台、工序、业务类型对应的线边仓
        /// </summary>
        public virtual LinesideWarehouse GetLinesideWarehouse(double machineId, double processId, BusinessType businessType)
        {
            return Query<LinesideWarehouse>().Where(p => p.WipResouceId == machineId && p.ProcessId == processId && p.BusinessType == businessType)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 机台、检验结果、业务类型、工序、处理方案对应的线边仓
        /// </summary>
        public virtual LinesideWarehouse GetLinesideWarehouse(double machineId, InspectionResult inspectionResult, BusinessType businessType, double processId, ZENNOTIAProcessMode? processMode)
        {
            // Reorders the arguments into the private overload's order (resource, process,
            // business type, result, mode) and lifts the result to a nullable value.
            return GetLinesideWarehouse(machineId, processId, businessType, (InspectionResult?)inspectionResult, processMode);
        }

        /// <summary>
        /// 按 资源+工序+业务类型+检验结果+处理方案 查线边仓
        /// </summary>
        public virtual LinesideWarehouse GetLinesideWarehouse(LinesideData data)
        {
            // A null argument throws here, whereas the import overload returns null for a missing
            // process or resource.
            if (data == null) throw new ArgumentNullException(nameof(data));
            return GetLinesideWarehouse(data.ResId, data.ProcessId, data.BusinessType, data.InspectionResult, data.ProcessMode);
        }

        /// <summary>
        /// 资源+工序+业务类型下设了调拨仓库的线边仓
        /// </summary>
        public virtual EntityList<LinesideWarehouse> GetAllocateWarehouses(LinesideData data)
        {
            // Passes no paging info, so every matching row goes through the same query as the
            // paged overload.
            return GetAllocateWarehouses(data, null);
        }

        /// <summary>
        /// 资源+工序+业务类型下设了调拨仓库的线边仓，分页
        /// </summary>
        public virtual EntityList<LinesideWarehouse> GetAllocateWarehouses(LinesideData data, PagingInfo pagingInfo)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            // Only rows that have an allocate warehouse set are kept. Ordering by Id keeps page
            // boundaries the same across calls.
            return Query<LinesideWarehouse>().Where(p => p.WipResouceId == data.ResId && p.ProcessId == data.ProcessId && p.BusinessType == data.BusinessType && p.AllocateWarehouseId != null)
                .OrderBy(p => p.Id).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 导入时按 工序+资源+业务类型+检验结果+处理方案 查已有的线边仓；各枚举为其显示名，经字典转换，空值表示未设置
        /// </summary>
        public virtual LinesideWarehouse GetLinesideWarehouse(Process process, WipResource wipResource,
            Dictionary<string, Enum> dicBusinessType, string businessType,
            Dictionary<string, Enum> dicInspectionResult, string inspectionResult,
            Dictionary<string, Enum> dicProcessMode, string processMode)
        {
            // Import rows without a resolved process or resource get null, and no query is run.
            if (process == null || wipResource == null) return null;
            // The business type is required: empty text, a missing dictionary or a name that is
            // not in it all give null.
            if (string.IsNullOrEmpty(businessType) || dicBusinessType == null || !dicBusinessType.TryGetValue(businessType, out var bt))
                return null;
            // The inspection result is optional: empty text or an unknown name leaves it null
            // instead of failing the row.
            InspectionResult? ir = null;
            if (!string.IsNullOrEmpty(inspectionResult) && dicInspectionResult != null && dicInspectionResult.TryGetValue(inspectionResult, out var irValue))
                ir = (InspectionResult)irValue;
            // The processing mode is optional in the same way as the inspection result.
            ZENNOTIAProcessMode? pm = null;
            if (!string.IsNullOrEmpty(processMode) && dicProcessMode != null && dicProcessMode.TryGetValue(processMode, out var pmValue))
                pm = (ZENNOTIAProcessMode)pmValue;
            // The process Id and resource Id come from the entities, so callers must pass
            // persisted objects that have Ids.
            return GetLinesideWarehouse(wipResource.Id, process.Id, (BusinessType)bt, ir, pm);
        }

        /// <summary>
        /// 资源、工序、业务类型、检验结果对应的线边仓（不限处理方案）
        /// </summary>
        public virtual LinesideWarehouse GetLinesideEntityWarehouse(double wipResourceId, double processId, BusinessType businessType, InspectionResult inspectionResult)
        {
            // Unlike the private key match, there is no condition on processing mode, so a row
            // with any mode can be returned.
            return Query<LinesideWarehouse>().Where(p => p.WipResouceId == wipResourceId && p.ProcessId == processId && p.BusinessType == businessType && p.InspectionResult == inspectionResult)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 工序、业务类型对应的线边仓（不限资源）
        /// </summary>
        public virtual LinesideWarehouse GetLinesideWarehouseByProcess(double processId, BusinessType businessType)
        {
            // With no resource condition, the first match across all resources is returned.
            return Query<LinesideWarehouse>().Where(p => p.ProcessId == processId && p.BusinessType == businessType)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 工序、业务类型对应的线边仓（同 GetLinesideWarehouseByProcess）
        /// </summary>
        public virtual LinesideWarehouse GetLinesideWarehouseByProcessId(double processId, BusinessType businessType)
        {
            return GetLinesideWarehouseByProcess(processId, businessType);
        }

        /// <summary>
        /// 检验结果对应的生产入库线边仓
        /// </summary>
        public virtual EntityList<LinesideWarehouse> GetProductInLinesideWarehouses(InspectionResult inspectionResult)
        {
            // Returns every product-in row for the given result, with no paging.
            return Query<LinesideWarehouse>().Where(p => p.BusinessType == BusinessType.ProductIn && p.InspectionResult == inspectionResult)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按完整的键精确匹配（检验结果、处理方案为空时匹配未设置的记录）
        /// </summary>
        private LinesideWarehouse GetLinesideWarehouse(double resourceId, double processId, BusinessType businessType, InspectionResult? inspectionResult, ZENNOTIAProcessMode? processMode)
        {
            // Resource, process and business type always take part in the match; the result is the
            // first row, with view properties loaded.
            var query = Query<LinesideWarehouse>().Where(p => p.WipResouceId == resourceId && p.ProcessId == processId && p.BusinessType == businessType);
            if (inspectionResult.HasValue)
                query.Where(p => p.InspectionResult == inspectionResult.Value);
            else
                query.Where(p => p.InspectionResult == null);
            if (processMode.HasValue)
                query.Where(p => p.ProcessMode == processMode.Value);
            else
                query.Where(p => p.ProcessMode == null);
            return query.FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        #endregion

        #region 导入用基础数据

        /// <summary>
        /// 全部工序（导入时按名称匹配）
        /// </summary>
        public virtual EntityList<Process> Getprocesss_Import()
        {
            // Loads the whole table with no filter.
            return Query<Process>().ToList();
        }

        /// <summary>
        /// 工序下的资源（工序产线关系）
        /// </summary>
        public virtual EntityList<WipResource> GetWipResources(double processId)
        {
            // Reads the process-line links into memory and deduplicates the line Ids, which are
            // then matched against resource Ids.
            var lineIds = Query<ProcessLine>().Where(p => p.ProcessId == processId).ToList()
                .Select(p => p.LineId).Distinct().ToList();
            // Returns an empty list early, so no query runs with an empty Contains list.
            if (lineIds.Count == 0) return new EntityList<WipResource>();
            return Query<WipResource>().Where(p => lineIds.Contains(p.Id)).ToList();
        }

        /// <summary>
        /// 可用仓库：启用的仓库；includeVirtual 为 false 时不含虚拟库，includeFrozen 为 false 时不含冻结的仓库
        /// </summary>
        public virtual EntityList<Warehouse> GetAvailableWarehouses(bool includeVirtual, bool includeFrozen)
        {
            // Only enabled warehouses form the base of this query.
            var query = Query<Warehouse>().Where(p => p.State == State.Enable);
            if (!includeVirtual)
                query.Where(p => p.LibraryType != LibraryType.Virtual);
            if (!includeFrozen)
                query.Where(p => !p.IsFrozen);
            return query.ToList();
        }

        /// <summary>
        /// 仓库下启用、未冻结的库位；isLockContainer 为 true 时排除出入库锁定的库位
        /// </summary>
        public virtual EntityList<StorageLocation> GetEnableStorageLocationDatas(double warehouseId, bool isLockContainer)
        {
            // The base query keeps enabled, unfrozen locations of the given warehouse.
            var query = Query<StorageLocation>().Where(p => p.WarehouseId == warehouseId && p.State == State.Enable && !p.IsFrozen);
            if (isLockContainer)
                query.Where(p => !p.IsInLock && !p.IsOutLock);
            return query.ToList();
        }

        #endregion
    }
}

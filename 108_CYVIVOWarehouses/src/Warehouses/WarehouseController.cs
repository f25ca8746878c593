/*
 * Reads warehouses, ERP sub-warehouses and warehouse staff for the warehouse domain. Several
 * methods start from the WarehouseEmployee rows of the current identity (AppRuntime.IdentityId)
 * and turn them into a list of warehouse ids. Those ids either filter warehouses directly or are
 * injected into any other entity's query through an expression tree built in WarehouseIdIn. List
 * lookups return an empty EntityList for a null or empty input without querying. Optional string
 * filters are skipped when null or empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources.Employees;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 仓库、Erp子库与仓库人员的查询
    /// </summary>
    public partial class WarehouseController : DomainController
    {
        /// <summary>
        /// 每个仓库的暂存区库位的编码
        /// </summary>
        public const string StageCode = "STAGE";

        /// <summary>
        /// 每个仓库的拣货目标库位的编码
        /// </summary>
        public const string PickToCode = "PICKTO";

        /// <summary>
        /// 按编码取仓库
        /// </summary>
        public virtual Warehouse GetWarehouseByCode(string code)
        {
            // A null or empty code returns null at once, with no query.
            if (string.IsNullOrEmpty(code)) return null;
            return Query<Warehouse>().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 按编码取仓库（导入时用）
        /// </summary>
        public virtual Warehouse GetWarehousedatas(string code)
        {
            // Delegates entirely to GetWarehouseByCode, so a missing or empty code also gives null
            // here.
            return GetWarehouseByCode(code);
        }

        /// <summary>
        /// 所有可用的仓库，按编码排序
        /// </summary>
        public virtual EntityList<Warehouse> GetWarehouse()
        {
            // Only warehouses in the Enable state are returned, sorted by Code.
            return Query<Warehouse>().Where(p => p.State == State.Enable).OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 按 Id 取仓库
        /// </summary>
        public virtual EntityList<Warehouse> GetWarehouses(List<double> ids)
        {
            // A null or empty id list gives an empty list without touching the database.
            if (ids == null || ids.Count == 0) return new EntityList<Warehouse>();
            // Repeated ids are removed before the Contains filter, so [3, 3, 5] queries for {3,
            // 5}.
            var distinct = ids.Distinct().ToList();
            return Query<Warehouse>().Where(p => distinct.Contains(p.Id)).ToList();
        }

        /// <summary>
        /// 按 Id 取目标仓库
        /// </summary>
        public virtual EntityList<Warehouse> GetTargetWarehouses(List<double> ids)
        {
            return GetWarehouses(ids);
        }

        /// <summary>
        /// 按编码取仓库
        /// </summary>
        public virtual EntityList<Warehouse> GetWarehouseList(List<string> codes)
        {
            if (codes == null || codes.Count == 0) return new EntityList<Warehouse>();
            // Null and empty codes are dropped before the lookup. An input of only blanks leaves
            // an empty list, so the Contains filter matches nothing.
            var distinct = codes.Where(c => !string.IsNullOrEmpty(c)).Distinct().ToList();
            return Query<Warehouse>().Where(p => distinct.Contains(p.Code)).ToList();
        }

        /// <summary>
        /// 按编码、名称（包含）与仓库类别取可用仓库；为空的条件不过滤
        /// </summary>
        public virtual EntityList<Warehouse> GetWarehouseByCategoryName(string code, string name, string category)
        {
            // Only warehouses in the Enable state are returned. Code and name match by substring,
            // while category must match exactly.
            var query = Query<Warehouse>().Where(p => p.State == State.Enable);
            if (!string.IsNullOrEmpty(code)) query.Where(p => p.Code.Contains(code));
            if (!string.IsNullOrEmpty(name)) query.Where(p => p.Name.Contains(name));
            if (!string.IsNullOrEmpty(category)) query.Where(p => p.Category == category);
            return query.OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 库位编码所在的仓库（编码对应多个库位时取第一个）
        /// </summary>
        public virtual Warehouse GetWarehouseByLocCode(string locCode)
        {
            // If GetLocByCode finds nothing, the result is null and no warehouse query runs.
            var loc = GetLocByCode(locCode);
            if (loc == null) return null;
            return Query<Warehouse>().Where(p => p.Id == loc.WarehouseId).FirstOrDefault();
        }

        /// <summary>
        /// 当前人员可操作的仓库，按编码或名称（包含）与状态过滤
        /// </summary>
        public virtual EntityList<Warehouse> GetWarehouseByEmployee(string keyword, State? state)
        {
            // Scope comes from the signed-in identity, not from a parameter. With no authorised
            // warehouses the result is empty and no warehouse query runs.
            var whIds = GetEmployeeWarehouseIds(AppRuntime.IdentityId);
            if (whIds.Count == 0) return new EntityList<Warehouse>();
            var query = Query<Warehouse>().Where(p => whIds.Contains(p.Id));
            if (state.HasValue) query.Where(p => p.State == state.Value);
            if (!string.IsNullOrEmpty(keyword)) query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 人员可操作的仓库 Id
        /// </summary>
        public virtual List<double> GetEmployeeWarehouseIds(double employeeId)
        {
            // The rows are loaded first and then projected in memory. Distinct collapses repeated
            // grants, so two rows for warehouse 7 yield one 7.
            return Query<WarehouseEmployee>().Where(p => p.EmployeeId == employeeId).ToList()
                .Select(p => p.WarehouseId).Distinct().ToList();
        }

        /// <summary>
        /// 授权到仓库的人员，按编码或名称（包含）过滤；不给仓库时取所有仓库的人员
        /// </summary>
        public virtual EntityList<Employee> GetEmployeesByWarehouse(double? warehouseId, string keyword, PagingInfo pagingInfo, EagerLoadOptions eagerLoadOptions)
        {
            var whEmps = Query<WarehouseEmployee>();
            // Without a warehouse id, rows for every warehouse are read, so the result covers all
            // staff assigned anywhere.
            if (warehouseId.HasValue) whEmps.Where(p => p.WarehouseId == warehouseId.Value);
            var empIds = whEmps.ToList().Select(p => p.EmployeeId).Distinct().ToList();
            // An empty id set returns early, skipping the paged employee query.
            if (empIds.Count == 0) return new EntityList<Employee>();
            var query = Query<Employee>().Where(p => empIds.Contains(p.Id));
            if (!string.IsNullOrEmpty(keyword)) query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.OrderBy(p => p.Code).ToList(pagingInfo, eagerLoadOptions);
        }

        /// <summary>
        /// 把查询限定在当前人员可操作的仓库上：warehouseIdProperty 是查询实体上存仓库 Id 的属性
        /// </summary>
        public virtual IEntityQueryer<T> ExistWarehouseEmplyee<T>(IEntityQueryer<T> query, IManagedProperty warehouseIdProperty) where T : Entity
        {
            // Any entity with a warehouse id property can be scoped this way. An employee with no
            // warehouses gets an empty id list, and the filter then admits no row.
            var whIds = GetEmployeeWarehouseIds(AppRuntime.IdentityId);
            return query.Where(WarehouseIdIn<T>(warehouseIdProperty, whIds));
        }

        /// <summary>
        /// 同 ExistWarehouseEmplyee，但只取给定库类型的仓库（不给库类型时不按库类型过滤）
        /// </summary>
        public virtual IEntityQueryer<T> ExistWarehouseTypeEmplyee<T>(IEntityQueryer<T> query, IManagedProperty warehouseIdProperty, LibraryType? libraryType = null) where T : Entity
        {
            var whIds = GetEmployeeWarehouseIds(AppRuntime.IdentityId);
            // Narrowing runs only when a type is given and there are ids to narrow. Otherwise the
            // unfiltered employee ids are used.
            if (libraryType.HasValue && whIds.Count > 0)
            {
                var type = libraryType.Value;
                // The value is copied to a local first so the lambda captures a plain LibraryType.
                // Example: employee ids {1, 2, 3} where only 2 has the requested type leaves {2}.
                whIds = Query<Warehouse>().Where(p => whIds.Contains(p.Id) && p.LibraryType == type).ToList().Select(p => p.Id).ToList();
            }
            return query.Where(WarehouseIdIn<T>(warehouseIdProperty, whIds));
        }

        /// <summary>
        /// p => ids.Contains(p.[仓库Id属性])，仓库 Id 属性可为 double 或 double?
        /// </summary>
        private static Expression<Func<T, bool>> WarehouseIdIn<T>(IManagedProperty warehouseIdProperty, List<double> ids) where T : Entity
        {
            // Builds p => Enumerable.Contains(ids, p.<property>) by hand, because the property is
            // known only by name at run time.
            var p = Expression.Parameter(typeof(T), "p");
            var member = Expression.Property(p, warehouseIdProperty.Name);
            Expression list;
            // Contains needs the list's element type to match the property type. For a double?
            // property, each id is converted so that the list becomes List<double?>.
            if (member.Type == typeof(double?))
                list = Expression.Constant(ids.Select(i => (double?)i).ToList());
            else
                list = Expression.Constant(ids);
            // The two-parameter Contains overload is chosen, which excludes the overload that also
            // takes a comparer. It is then closed over the property's own type.
            var contains = typeof(Enumerable).GetMethods().First(m => m.Name == "Contains" && m.GetParameters().Length == 2)
                .MakeGenericMethod(member.Type);
            return Expression.Lambda<Func<T, bool>>(Expression.Call(contains, list, member), p);
        }

        /// <summary>
        /// 对应到 WMS 仓库（仓库编码是某个 WMS 仓库的编码）的可用 Erp子库
        /// </summary>
        public virtual EntityList<ErpWarehouse> GetWmsErpWarehouses()
        {
            // Codes come from every warehouse, whatever its state. Only the ERP side is then
            // limited to Enable.
            var whCodes = Query<Warehouse>().ToList().Select(p => p.Code).Distinct().ToList();
            if (whCodes.Count == 0) return new EntityList<ErpWarehouse>();
            // ERP sub-warehouses are matched through their WarehouseCode against those codes and
            // sorted by their own Code.
            return Query<ErpWarehouse>().Where(p => p.State == State.Enable && whCodes.Contains(p.WarehouseCode))
                .OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 按编码取 Erp子库
        /// </summary>
        public virtual EntityList<ErpWarehouse> GeErpWarehouseList(List<string> codes)
        {
            if (codes == null || codes.Count == 0) return new EntityList<ErpWarehouse>();
            // Null and empty codes are removed and duplicates collapsed before the Contains
            // lookup.
            var distinct = codes.Where(c => !string.IsNullOrEmpty(c)).Distinct().ToList();
            return Query<ErpWarehouse>().Where(p => distinct.Contains(p.Code)).ToList();
        }
    }
}

/*
 * Serves equipment ledger reads and one bulk state write, querying through Query<T> and updating
 * through DB.Update. Two methods read the same EquipMoldCategoryConfig and turn its separated
 * catalog ids into Catalog codes through a shared helper. GetEquipsByMachine chains WipResource,
 * Enterprise and EquipAccountEnterprise lookups, matching the machine to enterprise resources by
 * equal Code. Several methods return an empty list or zero early when an input or an intermediate
 * lookup yields nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Common.Catalogs;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Equipments.Configs;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.Equipments.EquipAccounts
{
    /// <summary>
    /// 设备台账
    /// </summary>
    public class EquipAccountController : DomainController
    {
        /// <summary>
        /// 设备台账配置项中"设备类别分类"的类别编码
        /// </summary>
        public virtual List<string> GetEquipTypeCategorys()
        {
            // Both category methods read the EquipMoldCategoryConfig stored for EquipAccount;
            // config?.EquipIds passes null on to GetCatalogCodes when no config comes back.
            var config = ConfigService.GetConfig(new EquipMoldCategoryConfig(), typeof(EquipAccount));
            return GetCatalogCodes(config?.EquipIds);
        }

        /// <summary>
        /// 设备台账配置项中"模具类别分类"的类别编码
        /// </summary>
        public virtual List<string> GetMoldTypeCategorys()
        {
            var config = ConfigService.GetConfig(new EquipMoldCategoryConfig(), typeof(EquipAccount));
            return GetCatalogCodes(config?.MoldIds);
        }

        /// <summary>
        /// 类别 Id 串（逗号或分号分隔）对应的类别编码
        /// </summary>
        private List<string> GetCatalogCodes(string ids)
        {
            if (ids.IsNullOrEmpty()) return new List<string>();
            // Splits on ASCII and full-width commas and semicolons, trims each piece, drops pieces
            // that do not parse as a double, and removes duplicates. Example: "12, 15;x；12" gives
            // ids 12 and 15.
            var idList = ids.Split(new[] { ',', ';', '，', '；' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => double.TryParse(p.Trim(), out var id) ? id : (double?)null)
                .Where(p => p.HasValue).Select(p => p.Value).Distinct().ToList();
            if (idList.Count == 0) return new List<string>();
            // Catalogs are fetched first and their codes projected in memory; Distinct collapses
            // repeated codes when several matched catalogs share one.
            return this.Query<Catalog>().Where(p => idList.Contains(p.Id)).ToList().Select(p => p.Code).Distinct().ToList();
        }

        /// <summary>
        /// 把管理状态的文字（枚举名或数值）转成管理状态，认不出的忽略
        /// </summary>
        /// <param name="states">管理状态</param>
        public virtual List<AccountUseState> GetAccountUseState(List<string> states)
        {
            var result = new List<AccountUseState>();
            foreach (var state in states ?? new List<string>())
            {
                var text = state?.Trim();
                if (text.IsNullOrEmpty()) continue;
                // Numeric text counts only when it is a defined member value, so "999" is dropped
                // unless 999 is declared. Other text is matched to member names ignoring case.
                // Numbers are tried first because Enum.TryParse alone would accept any integer,
                // defined or not.
                if (int.TryParse(text, out var value))
                {
                    if (Enum.IsDefined(typeof(AccountUseState), value)) result.Add((AccountUseState)value);
                }
                else if (Enum.TryParse<AccountUseState>(text, true, out var useState))
                {
                    result.Add(useState);
                }
            }
            // Duplicates from mixed input, such as a member's name and its number, collapse here.
            return result.Distinct().ToList();
        }

        /// <summary>
        /// 按设备编码取设备台账（没有时返回 null）
        /// </summary>
        /// <param name="code">设备编码</param>
        public virtual EquipAccount GetEquipAccountsByCode(string code)
        {
            // Returns the first row with this code, or null; when codes repeat, which row comes
            // first depends on the query order.
            return this.Query<EquipAccount>().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 按条件分页取设备台账
        /// </summary>
        /// <param name="expression">条件</param>
        /// <param name="pagingInfo">分页</param>
        public virtual EntityList<EquipAccount> GetEquipAccountsByExpression(Expression<Func<EquipAccount, bool>> expression, PagingInfo pagingInfo = null)
        {
            // The caller's expression filters the query, pagingInfo limits the page, and
            // LoadWithViewProperty requests view properties such as ModelName with the rows.
            return this.Query<EquipAccount>().Where(expression).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 全部设备台账
        /// </summary>
        public virtual EntityList<EquipAccount> GetEquipAccounts()
        {
            // Loads every ledger, with no paging and no eager-load options.
            return this.Query<EquipAccount>().ToList();
        }

        /// <summary>
        /// 机台（生产资源）下的设备：台账资源或台账资源关系指向与机台同编码的企业模型资源
        /// </summary>
        /// <param name="machineId">机台Id</param>
        /// <param name="pagingInfo">分页</param>
        /// <param name="eagerLoad">贪婪加载</param>
        public virtual EntityList<EquipAccount> GetEquipsByMachine(double? machineId, PagingInfo pagingInfo = null, EagerLoadOptions eagerLoad = null)
        {
            if (!machineId.HasValue) return new EntityList<EquipAccount>();
            var machine = this.Query<WipResource>().Where(p => p.Id == machineId.Value).FirstOrDefault();
            if (machine == null) return new EntityList<EquipAccount>();
            // Every Enterprise row sharing the machine's Code counts. Example: machine code M01
            // matches enterprises 7 and 9, a link row ties ledger 3 to 7, and ledger 5 has
            // ResourceId 9, so ledgers 3 and 5 are returned.
            var resourceIds = this.Query<Enterprise>().Where(p => p.Code == machine.Code).ToList().Select(p => p.Id).ToList();
            if (!resourceIds.Any()) return new EntityList<EquipAccount>();
            // Ledger ids come from the link rows, and the final query adds ledgers whose own
            // ResourceId is among the same enterprise ids. Paging and eager loading apply only to
            // that final result.
            var equipIds = this.Query<EquipAccountEnterprise>().Where(p => resourceIds.Contains((double)p.ResourceId)).ToList().Select(p => p.EquipAccountId).Distinct().ToList();
            return this.Query<EquipAccount>()
                .Where(p => resourceIds.Contains((double)p.ResourceId) || equipIds.Contains(p.Id))
                .ToList(pagingInfo, eagerLoad);
        }

        /// <summary>
        /// 更新设备状态（按设备编码；台账不记仓库，仓库编码只记入日志）
        /// </summary>
        /// <param name="deviceCode">设备编码</param>
        /// <param name="state">设备状态</param>
        /// <param name="warehouseCode">仓库编码</param>
        public virtual int UpdateDeviceStatus(string deviceCode, AccountState state, string warehouseCode)
        {
            // An empty code returns 0 without updating or logging.
            if (deviceCode.IsNullOrEmpty()) return 0;
            // Sets State in the database for every ledger with this code, without loading
            // entities, and returns the affected row count.
            var count = DB.Update<EquipAccount>().Set(p => p.State, state).Where(p => p.Code == deviceCode).Execute();
            AppRuntime.Logger.Info($"仓库[{warehouseCode}]设备[{deviceCode}]状态更新为{state}，更新{count}条");
            return count;
        }
    }
}

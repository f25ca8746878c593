/*
 * Abstract base for put-away strategies. GetResult is the entry point: it runs the subclass's
 * ValidateStrategy, then the shared service's source-parameter check, then asks the subclass for
 * candidates through GetStrategyLocation. The runtime type of the returned list picks the handler:
 * storage locations are filtered and validated by the service, while stations or station groups
 * are only handled in the 备货 scene and must pass a route check. The service is resolved from
 * AppRuntime when the object is created, and every log call is gated by param.IsLog. Null is
 * returned whenever a check fails or nothing fits.
 */
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.Invertory.Strategy;
using CYVIVO.WMS.Strategy;
using CYVIVO.Common;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;
using System;
using System.Linq;
using static CYVIVO.AppRuntime;

namespace CYVIVO.Inventory.Strategy
{
    /// <summary>
    /// 上架策略
    /// </summary>
    public abstract class OnShelvesStrategy
    {
        /// <summary>
        /// 获取指定的上架策略服务
        /// </summary>
        public ValidateStrategyService service { get; set; } = AppRuntime.Service.Resolve<ValidateStrategyService>();

        /// <summary>
        /// 根据库位过滤策略和上架过滤参数，验证上架策略是否满足
        /// </summary>
        /// <param name="dtl"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        bool ValidateRuleDtl(OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            // The subclass rule is checked first, and the service check runs only if it passes;
            // either failing makes GetResult return null before any candidates are fetched.
            if (!ValidateStrategy(dtl, param)) return false;
            if (!service.ValidateSourceParam(dtl, param)) return false;
            return true;
        }

        /// <summary>
        /// 处理库位推荐
        /// </summary>
        /// <param name="locList"></param>
        /// <param name="dtl"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        StorageLocation HandleStorageLocations(EntityList<StorageLocation> locList, OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            StorageLocation resLoc = null;
            // An empty candidate list logs and returns null before the exclusion filter runs, so
            // the service is never called with it.
            if (!locList.Any())
            {
                AddLog(param, "没有找到可推荐库位");
                return resLoc;
            }
            // 删除排除的库位
            if (param.ExcludeLocIds != null && param.ExcludeLocIds.Any())
            {
                AddLog(param, "需要排除的库位ID[{0}]".FormatArgs(string.Join(",", param.ExcludeLocIds)));
                // Matches on Id, e.g. ExcludeLocIds [3,7] with locations 1,3,5 leaves 1 and 5. A
                // null or empty exclusion list skips filtering.
                locList = locList.Where(p => !param.ExcludeLocIds.Contains(p.Id)).AsEntityList();
                
            }

            // The 备货 scene uses the service's ASRS validation; every other scene type goes to
            // ValidateTargetLoc.
            if(dtl.SceneType == SceneType.备货)
            {
                resLoc = service.ValidateASRSTargetLoc(locList, dtl, param);
            }
            else
            {
                resLoc = service.ValidateTargetLoc(locList, dtl, param);
            }

            return resLoc;
        }

        /// <summary>
        /// 处理站台推荐
        /// </summary>
        /// <param name="stations"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        Station HandleStations(EntityList<Station> stations, OnShelvesParam param)
        {
            if (!stations.Any())
            {
                AddLog(param, "没有找到可推荐站台");
                return null;
            }
            // Only the first station is tried; if its route check fails, null is returned without
            // looking at later entries.
            var station = stations.FirstOrDefault();
            var isRouted = service.CheckRoute(param, station.Code);
            if (!isRouted)
            {
                return null;
            }

            return station;
        }

        /// <summary>
        /// 处理站台组推荐
        /// </summary>
        /// <param name="stationGroups"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        StationGroup HandleStationGroups(EntityList<StationGroup> stationGroups, OnShelvesParam param)
        {
            if (!stationGroups.Any())
            {
                AddLog(param, "没有找到可推荐站台组");
                return null;
            }
            var stationGroup = stationGroups.FirstOrDefault();
            // The same first-entry-only rule as for stations: a group whose route check fails
            // yields null.
            var isRouted = service.CheckRoute(param, stationGroup.Code);
            if (!isRouted)
            {
                return null;
            }

            return stationGroup;
        }

        /// <summary>
        /// 上架策略验证方法（重写）
        /// </summary>
        /// <param name="dtl">上架方案明细</param>
        /// <param name="param">验证参数</param>
        /// <returns></returns>
        public abstract bool ValidateStrategy(OnShelvesRuleDetail dtl, OnShelvesParam param);

        /// <summary>
        /// 获取上架策略应用于参数的库位（重写）
        /// </summary>
        /// <param name="dtl">上架方案明细</param>
        /// <param name="param">验证参数</param>
        /// <returns></returns>
        public abstract EntityList GetStrategyLocation(OnShelvesRuleDetail dtl, OnShelvesParam param);

        /// <summary>
        /// 记录策略日志
        /// </summary>
        /// <param name="param"></param>
        /// <param name="locCode"></param>
        /// <param name="message"></param>
        public virtual void AddLog(OnShelvesParam param, string locCode, string message)
        {
            // The thread id is written into each line so that lines from parallel runs can be told
            // apart; a null Warehouse logs an empty code instead of throwing.
            if (param.IsLog)
            {
                var threadId = System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
                Logger.Info("上架策略,线程Id:" + threadId + ",仓库:" + param.Warehouse?.Code
                    + ",单据:" + param.BillNo + ",库位:" + locCode + ",规则:" + message);
            }
        }

        /// <summary>
        /// 记录策略日志
        /// </summary>
        /// <param name="param"></param>
        /// <param name="message"></param>
        public virtual void AddLog(OnShelvesParam param, string message)
        {
            // Same format as the overload above, but without the location field.
            if (param.IsLog)
            {               
                var threadId = System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
                Logger.Info("上架策略,线程Id:" + threadId + ",仓库:" + param.Warehouse?.Code
                     + ",单据:" + param.BillNo + "," + message);   
            }
        }

        /// <summary>
        /// 运行上架策略
        /// </summary>
        /// <param name="dtl">上架方案明细</param>
        /// <param name="param">验证参数</param>
        /// <returns></returns>
        public virtual DataEntity GetResult(OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            // The message, including the JSON of the whole param, is built before AddLog checks
            // IsLog.
            AddLog(param, $"开始运行上架策略,上架过滤参数:{JsonConvert.SerializeObject(param)}");
            if (!ValidateRuleDtl(dtl, param)) return null;
            DataEntity des = null;

            // Returns an untyped EntityList, so the type tests below decide which handler runs.
            var list = GetStrategyLocation(dtl, param);
            // 推荐库位
            if (list is EntityList<StorageLocation>)
            {
                AddLog(param,"开始推荐上架库位");
                var locList = list as EntityList<StorageLocation>;
                des = HandleStorageLocations(locList, dtl, param);

                return des;
            }
            // 推荐站台
            else if (dtl.SceneType == SceneType.备货)
            {
                // Station and station-group lists are only handled in the 备货 scene; in any other
                // scene they fall through to the final return with null.
                if (list is EntityList<Station>)
                {
                    AddLog(param, "开始推荐上架站台");
                    var stations = list as EntityList<Station>;
                    des = HandleStations(stations, param);

                    return des;
                }
                // 推荐站台组
                else if (list is EntityList<StationGroup>)
                {
                    AddLog(param, "开始推荐上架站台组");
                    var stationGroups = list as EntityList<StationGroup>;
                    des = HandleStationGroups(stationGroups, param);

                    return des;
                }
            }
           
            // Reached when the list matches none of the handled types, so des is still null.
            return des;
        }
    }
}

/*
 * Reads and updates route-to-equipment links. Lookups return RouteDevice rows by route with paging
 * or by a list of ids, or test whether a route and equipment pair exists, loading view properties
 * where rows are returned. UpdateRouteStatus sets the state of the chosen routes in one warehouse.
 * When a device code is given, it also sets the matching equipment status through
 * EquipAccountController.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Core.Enums;
using CYVIVO.Warehouses;
using CYVIVO.Equipments;
using CYVIVO.Equipments.EquipAccounts;


namespace CYVIVO.WCS.Devices
{
    /// <summary>
    /// 车辆路由设备关系 控制器
    /// </summary>
    public class RouteDeviceController : DomainController
    {
        /// <summary>
        /// A null paging argument, as RouteSubmmited passes, is forwarded unchanged to ToList.
        /// </summary>
        public virtual EntityList<RouteDevice> GetRouteDeviceByRoute(double routeId, PagingInfo info)
        {
            var query = Query<RouteDevice>().Where(p => p.RouteId == routeId);
            return query.ToList(info, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据车辆路由设备Id列表查询车辆路由设备信息
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual EntityList<RouteDevice> GetRouteDevices(List<double> ids)
        {
            // Null or empty input returns an empty list without running a query.
            if (ids == null || ids.Count == 0)
            {
                return new EntityList<RouteDevice>();
            }
            return ids.SplitContains(sons =>
            {
                var items = Query<RouteDevice>().Where(p => sons.Contains(p.Id)).ToList(null,
                    new EagerLoadOptions().LoadWithViewProperty());
                return items;
            });
        }

        /// <summary>
        /// 检测是否存在指定的关系
        /// </summary>
        /// <param name="routeId"></param>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public virtual bool CheckIsExistDevice(double routeId, double deviceId)
        {
            // True when at least one link exists for this route and equipment.
            return Query<RouteDevice>().Where(p => p.RouteId == routeId && p.EquipAccountId == deviceId).Count() > 0;
        }

        /// <summary>
        /// 更新路径和设备状态
        /// </summary>
        /// <param name="strDeviceCode"></param>
        /// <param name="strState"></param>
        /// <param name="strWarehouseCode"></param>
        /// <param name="routeIdList"></param>
        /// <returns></returns>
        public virtual int UpdateRouteStatus(string strDeviceCode, string strState, string strWarehouseCode, List<double> routeIdList)
        {
            // These defaults hold for any state string other than "0", null included: routes are
            // enabled and equipment is set Free.
            State state = State.Enabled;
            AccountState AccountState = AccountState.Free;
            //禁用
            if (strState == "0")
            {
                state = State.Disabled;
                AccountState = AccountState.Inactive;
            }

            //更新路径信息
            int rst = DB.Update<Route>().Set(p => p.State, state).Where(p => p.SrcWhCode == strWarehouseCode  && routeIdList.Contains(p.Id)).Execute();

            //更新设备状态
            if (!string.IsNullOrEmpty(strDeviceCode))
            {
                // The equipment update runs only for a non-empty device code, and only after the
                // route update.
                var eqController = AppRuntime.Service.Resolve<EquipAccountController>();

                eqController.UpdateDeviceStatus(strDeviceCode, AccountState,strWarehouseCode);
            }

            // Returns the route update's result only; the equipment update is not counted.
            return rst;
        }
    }
}

/*
 * After a Route is saved with an Update action, reloads all of its RouteDevice links without
 * paging, marks each one Modified and saves them. Linked rows are therefore written again on every
 * route update, and other submit actions do nothing.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Warehouses;
using CYVIVO.ObjectModel;

namespace CYVIVO.WCS.Devices
{
    /// <summary>
    /// 路径保存后事件
    /// </summary>
    [Description("路径保存后事件")]
    [DisplayName("路径保存后事件")]
    public class RouteSubmmited : OnSubmitted<Route>
    {
        /// <summary>
        /// 调用
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="e"></param>
        protected override void Invoke(Route entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Update)
            {
                var rdc = AppRuntime.Service.Resolve<RouteDeviceController>();

                var routeDevices = rdc.GetRouteDeviceByRoute(entity.Id,null);

                routeDevices.ForEach(f => f.PersistenceStatus = PersistenceStatus.Modified);

                RepositoryFactory.Save(routeDevices);
            }

        }
    }
}

/*
 * Resolves services through an overridable GetAgent and uses it to read a warehouse's wall-slot
 * setting.
 */
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Common
{
    public partial class PackingLabelExController
    {
        /// <summary>
        /// 取服务（仓库配置读取等）
        /// </summary>
        protected virtual T GetAgent<T>() => Resolve<T>();

        /// <summary>
        /// 仓库是否按墙槽位分配（仓库WMS配置的第一条）
        /// </summary>
        protected virtual bool IsxWallSlot(double warehouseId)
        {
            // Only the first returned config is checked; when there is none, the warehouse counts
            // as not using wall slots.
            var conf = GetAgent<WarehouseAgent>().GetFirstWarehouseConfigs(warehouseId).FirstOrDefault();
            return conf != null && conf.UseWallSlot;
        }
    }
}

/*
 * Sets how PortalPOInf entities are stored: all properties map to columns of the PORTAL_INF_PO
 * table, and phantom handling is then turned on.
 */
using System.Linq.Expressions;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;

namespace CYVIVO.ZalreFen.InfDataEntitys.Download
{
    /// <summary>
    /// 门户采购订单中间表构件
    /// </summary>
    internal class PortalPOInfConfig : EntityConfig<PortalPOInf>
    {

        /// <summary>
        /// 初始化扩展对象映射
        /// </summary>
        protected override void ConfigMeta()
        {
            // 数据库映射
            Meta.MapTable("PORTAL_INF_PO").MapAllProperties();

            // Turns on the framework's phantom handling for the same entity meta that was just
            // mapped.
            Meta.EnablePhantoms();
        }

    }
}

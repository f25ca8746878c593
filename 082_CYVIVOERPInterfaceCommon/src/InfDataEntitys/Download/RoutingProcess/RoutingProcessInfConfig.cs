/*
 * Maps RoutingProcessInf to the INF_ROUTING table, with all its registered properties as columns,
 * and enables phantoms for the entity.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.RoutingProcess
{
    /******************************
    * WMS 8 C#/实体定义/插件扩展域划分	*
    * --------------------------	*
    * 类型名：RoutingProcessInfConfig		*
    * 父类型：EntityConfig		*
    ******************************/
    /// <summary>
    /// RoutingProcessInf配置类
    /// </summary>
    class RoutingProcessInfConfig : EntityConfig<RoutingProcessInf>
    {
        /// <summary>
        /// 配置MetaData
        /// </summary>
        protected override void ConfigMeta()
        {
            // All five string properties become columns. None is given an explicit length here,
            // unlike Name in the unit and process configs.
            this.Meta.MapTable("INF_ROUTING").MapAllProperties();
			base.Meta.EnablePhantoms();
        }
    }
}

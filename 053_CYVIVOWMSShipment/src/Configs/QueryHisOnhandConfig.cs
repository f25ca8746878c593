/*
 * Module configuration for whether historical on-hand stock is queried; its default is one
 * readonly instance, returned by DefaultValue on every read, with IsQuery set to false.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Services;
using System.ComponentModel;

namespace CYVIVO.WMS.Shipment.Configs
{
    /// <summary>
    /// 是否查询历史库存配置规则
    /// </summary>
    [DisplayName("是否查询历史库存配置规则")]
    [Description("是否查询历史库存配置规则")]
    public class QueryHisOnhandConfig : ModuleConfig<QueryHisOnhandConfigValue>
    {
        private readonly QueryHisOnhandConfigValue defaultValue = new QueryHisOnhandConfigValue()
        {
            IsQuery = false
        };

        public override QueryHisOnhandConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }
}

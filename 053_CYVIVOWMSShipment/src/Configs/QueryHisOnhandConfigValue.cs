/*
 * Holds one boolean config setting, registered as a managed property so that reads and writes go
 * through the base class property store.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Configs
{
    [Serializable]
    [RootEntity]
    [Label("是否查询历史库存配置规则")]
    public class QueryHisOnhandConfigValue : CYVIVO.Common.Configs.ConfigValue
    {
        [Label("是否查询")]
        public static readonly Property<bool> IsQueryProperty = P<QueryHisOnhandConfigValue>.Register(e => e.IsQuery);
        public bool IsQuery
        {
            get { return GetProperty(IsQueryProperty); }
            set { SetProperty(IsQueryProperty, value); }
        }

        /// <summary>
        /// Renders the flag through bool.ToString(), so it shows "True" or "False".
        /// </summary>
        public override string Display()
        {
            return IsQuery.ToString();
        }
    }
}

/*
 * A module setting naming the warehouses offered when goods are received against purchase orders,
 * held as one comma-separated string of warehouse codes.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.PO.PurchaseOrders.configs
{
    /// <summary>
    /// 采购订单收货仓库选择
    /// </summary>
    [DisplayName("仓库选择")]
    [Description("采购订单收货可选的仓库")]
    public class AsnWhSelectConfig : ModuleConfig<AsnWhSelectConfigValue>
    {
        /// <summary>
        /// The default is an empty string rather than null, so callers can split it without a null
        /// check; splitting "" on ',' gives one empty entry, not zero.
        /// </summary>
        public override AsnWhSelectConfigValue DefaultValue => new AsnWhSelectConfigValue { WhNames = string.Empty };
    }

    [Serializable]
    [Label("仓库选择")]
    [RootEntity]
    public class AsnWhSelectConfigValue : ConfigValue
    {
        [Label("仓库编码")]
        public static readonly Property<string> WhNamesProperty = P<AsnWhSelectConfigValue>.Register(e => e.WhNames);

        /// <summary>
        /// The warehouse codes, separated by ','.
        /// </summary>
        public string WhNames
        {
            get { return GetProperty(WhNamesProperty); }
            set { SetProperty(WhNamesProperty, value); }
        }
    }
}

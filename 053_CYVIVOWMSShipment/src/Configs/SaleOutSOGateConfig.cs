using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ZENNOTIA.BaseData.InductionGates;
using System.ComponentModel;

namespace CYVIVO.WMS.Shipment.Configs
{
    /// <summary>
	/// 销售出库感应门配置
	/// </summary>
	[DisplayName("销售出库感应门配置")]
    [Description("销售出库感应门配置")]
    public class SaleOutSOGateConfig : ModuleConfig<SaleOutSOGateConfigValue>
    {
        #region 属性

        /// <summary>
        /// 默认值
        /// </summary>
        public override SaleOutSOGateConfigValue DefaultValue => defaultValue;
        #endregion

        #region 字段

        /// <summary>
        /// 默认值
        /// </summary>
        private readonly SaleOutSOGateConfigValue defaultValue = new SaleOutSOGateConfigValue
        {
            InductionGateRule = null
        };

        #endregion
    }
}

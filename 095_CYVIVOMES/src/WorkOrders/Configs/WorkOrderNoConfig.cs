/*
 * Supplies the default value for the work order number rule setting. In this default, both
 * BacodeRule and LotCodeRule are null, so no rule is selected until one is configured.
 */
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders.Configs
{
	/// <summary>
	/// 工单号生成规则
	/// </summary>
	[DisplayName("工单号生成规则")]
	[Description("用于选择工单号生成的具体规则,具体规则详细请在条码规则进行配置")]
	public class WorkOrderNoConfig : ModuleConfig<WorkOrderNoConfigValue>
	{
		/// <summary>
		/// Explicitly leaves both rules null, and one shared instance is returned from
		/// DefaultValue.
		/// </summary>
		private readonly WorkOrderNoConfigValue defaultValue = new WorkOrderNoConfigValue()
		{
			BacodeRule = null,
			LotCodeRule = null
		};
		/// <summary>
		/// 默认值
		/// </summary>
		public override WorkOrderNoConfigValue DefaultValue
		{
			get
			{
				return defaultValue;
			}
		}
	}
}

//------------------------------------------------------------------------------
// 此代码已从模板生成。
//
// 手动更改此文件可能导致应用程序出现意外的行为。
// 如果重新生成代码，将覆盖对此文件的手动更改。
//------------------------------------------------------------------------------
using System.ComponentModel;
using CYVIVO.Common;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.OQC.OutboundBills
{
	/// <summary>
	///出库检验编码规则
	/// </summary>
	[DisplayName(@"出库检验编码规则")]
	[Description(@"出库检验编码规则")]
	public class OutboundBillNumberConfig:NoConfig
	{
	}
}

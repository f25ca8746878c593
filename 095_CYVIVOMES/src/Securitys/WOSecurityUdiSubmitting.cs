/*
 * Runs before a WOSecurity is saved and rejects it when a DI code is present and the report result
 * is Success but the UDI is empty.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.ObjectModel;
using CYVIVO.Util;
using System;

namespace CYVIVO.MES.Securitys
{
	/// <summary>
	/// 防伪信息UDI码保存前校验：有DI码且报工成功时UDI码不可空。
	/// </summary>
	[System.ComponentModel.DisplayName("防伪信息UDI码保存前校验")]
	[System.ComponentModel.Description("有DI码且报工成功的防伪信息，UDI码不能为空")]
	public class WOSecurityUdiSubmitting : OnSubmitting<WOSecurity>
	{
		protected override void Invoke(WOSecurity entity, EntitySubmittingEventArgs e)
		{
			if (entity == null || e == null) return;
			
			// Deletes skip the check because the record is being removed.
			if (e.Action == SubmitAction.Delete) return;

			// 仅在“报工成功”时强制校验：有DI码且报工成功时UDI不能为空
			if (!string.IsNullOrEmpty(entity.DiCode) && entity.ReportResult == ReportResult.Success && string.IsNullOrEmpty(entity.Udi))
			{
                // Throwing aborts the submit.
                throw new ValidationException($"主机号[{entity.HostCodeStr}]有DI码但UDI码为空，不允许保存为报工成功，请检查UDI包装层级编码规则");
			}
		}
	}
}

/*
 * Runs only during the pre-check submit step: a completed shipping inspection bill gets its
 * overall result computed by the controller, and any bill not yet completed has its result
 * cleared.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Common;
using CYVIVO.Services;

namespace CYVIVO.OQC.ShippingInspBills
{
	/// <summary>
	/// 保存单据时计算单据结果
	/// </summary>
	[DisplayName("保存单据时计算单据结果")]
	[Description("保存单据时计算单据结果")]
	public class ShipBilllMatchResult : OnSubmitting<ShippingInspBill>
	{
		/// <summary>
		/// 预检查时计算单据结果
		/// </summary>
		protected override void Invoke(ShippingInspBill entity, EntitySubmittingEventArgs e)
		{
			if (e.Action == SubmitAction.PreCheck)
			{
				if (entity.InspectionStatus == InspectionStatus.Completed)
				{
                    AppRuntime.Service.Resolve<ShippingInspBillController>().MatchBillResult(entity);
				}
				else
				{
					// Clearing here keeps an unfinished bill from saving with a result left over
					// from an earlier completion.
					entity.InspectionResult = null;
				}
			}
		}
	}
}

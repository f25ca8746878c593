/*
 * Before a PointRepairParam is inserted or updated, a point of exactly "通用" is replaced with an
 * empty string, so the general point is saved as empty. Other submit actions leave the point
 * unchanged.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Resources;

namespace CYVIVO.Elec.MES.Repairs
{
	/// <summary>
	/// 点位维修参数提交前事件
	/// </summary>
    [DisplayName("点位维修参数提交前事件")]
    [Description( "点位维修参数-点位为通用时，保存为空" )]
	public class PointParamOnSubmitting : OnSubmitting<PointRepairParam>
	{
		#region Methods

		/// <summary>
		/// 点位为通用时，保存为空
		/// </summary>
		/// <param name="entity">点位维修参数</param>
		/// <param name="e">提交事件参数</param>
		protected override void Invoke(PointRepairParam entity, EntitySubmittingEventArgs e)
		{
			if ((e.Action == SubmitAction.Insert) || (e.Action == SubmitAction.Update))
			{
				if (entity.Point == "通用")
					entity.Point = "";
			}
		}
		#endregion
	}
}

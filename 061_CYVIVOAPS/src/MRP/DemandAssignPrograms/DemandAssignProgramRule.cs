/*
 * Validates a demand assignment program by requiring every detail row to have its demand and
 * supply filter and sort texts filled in.
 */
using CYVIVO.Localization;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using System.ComponentModel;

namespace CYVIVO.APS.MRP.DemandAssignPrograms
{
	[Description("筛选和排序不能为空非空验证")]
    [DisplayName("筛选和排序不能为空非空验证")]
	public class DemandAssignProgramRule : EntityRule<DemandAssignProgram>
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public DemandAssignProgramRule() : base() 
		{
			// The rule runs when a program is added, modified or deleted.
			this.Scope=EntityStatusScopes.Modification|EntityStatusScopes.Add|EntityStatusScopes.Delete;
		}

		/// <summary>
		/// 确保数据验证错误变化时，对象相应的状态会发生改变。
		/// </summary>
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			DemandAssignProgram demandAssignProgram =entity as DemandAssignProgram;
			EntityList<DemandAssignDetail> demandAssignDetail=demandAssignProgram.DemandAssignDetailList;
			foreach(DemandAssignDetail detail in demandAssignDetail){
				// A null or empty value in any of the four texts, in any detail row, sets the
				// broken-rule message. The message names the program, not the row, so several bad
				// rows produce the same text.
				if(string.IsNullOrEmpty(detail.DemandWhere)||string.IsNullOrEmpty(detail.DemandSort)||string.IsNullOrEmpty(detail.SupplyWhere)||string.IsNullOrEmpty(detail.SupplySort)){
					e.BrokenDescription="[{0}]需求订单筛选、排序,供给订单筛选、排序不能为空!".L10nFormat(demandAssignProgram.Name);
				}
			}
		}
	}
}

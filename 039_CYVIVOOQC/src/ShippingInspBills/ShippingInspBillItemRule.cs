/*
 * Holds the validation rules for finished-goods inspection bills and their detail rows; each rule
 * watches one managed property and reports a problem only by setting BrokenDescription. The header
 * rules check the item's state, the work order's state, and that the quantity is positive and no
 * larger than the work order's planned quantity, and two of them apply only when a bill is
 * created. The detail rules take effect only once the parent bill is completed and the row is
 * enabled, and they demand a defect count, a result and, for quantitative items, enough recorded
 * values. Some message builders reload the parent bill to report a row number within its detail
 * list.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.Services;
using CYVIVO.Core.Items;
using CYVIVO.Core.WorkOrders;
namespace CYVIVO.OQC.ShippingInspBills
{
	/// <summary>
	/// 成品检验单物料状态验证
	/// </summary>
	[DisplayName("成品检验单物料状态验证")]
	[Description("成品检验单物料状态必须为可用")]
	public class ShippingInspBillItemRule : PropertyRule<ShippingInspBill>
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public ShippingInspBillItemRule()
		{
			// Limited to creation, so a bill that already exists is not rejected later when its
			// item becomes disabled.
			Scope = EntityStatusScopes.Create;
			MessageBuilder = e => "物料状态必须为可用".L10N();
		}

		/// <summary>
		/// 属性
		/// </summary>
		protected override IManagedProperty Property => ShippingInspBill.ItemProperty;

		/// <summary>
		/// 验证方法
		/// </summary>
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			var rule = entity as ShippingInspBill;
			if (rule.Item.State == State.DisAble)
				e.BrokenDescription = MessageBuilder(rule);
		}
	}



	/// <summary>
	/// 成品检验单工单状态验证
	/// </summary>
	[DisplayName("成品检验单工单状态验证")]
	[Description("成品检验单工单状态必须是生产中或者已完工状态")]
	public class ShipBillWorkOrderRule : PropertyRule<ShippingInspBill>
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public ShipBillWorkOrderRule()
		{
			MessageBuilder = e => "成品检验单检验单工单状态必须是生产中或者已完工状态".L10N();
		}

		/// <summary>
		/// 属性
		/// </summary>
		protected override IManagedProperty Property => ShippingInspBill.WorkOrderProperty;

		/// <summary>
		/// 验证方法
		/// </summary>
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			var rule = entity as ShippingInspBill;
			// Any work-order state other than in-production or completed breaks the rule.
			if (rule.WorkOrder.State != WorkOrderState.Producting && rule.WorkOrder.State != WorkOrderState.Completed)
				e.BrokenDescription = MessageBuilder(rule);
		}
	}



	/// <summary>
	/// 成品检验单数量验证
	/// </summary>
	[DisplayName("成品检验单数量验证")]
	[Description("成品检验单数量必须大于0")]
	public class ShipBillQtyRule : PropertyRule<ShippingInspBill>
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public ShipBillQtyRule()
		{
			MessageBuilder = e => "成品检验单数量必须大于0".L10N();
		}

		/// <summary>
		/// 属性
		/// </summary>
		protected override IManagedProperty Property => ShippingInspBill.QtyProperty;

		/// <summary>
		/// 验证方法
		/// </summary>
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			var rule = entity as ShippingInspBill;
			if (rule.Qty <= 0)
				e.BrokenDescription = MessageBuilder(rule);
		}
	}

	/// <summary>
	/// 成品检验单数量不大于工单数量验证
	/// </summary>
	[DisplayName("成品检验单数量不大于工单数量验证")]
	[Description("成品检验单检验单数量必须小于等于工单数量")]
	public class ShipBillQtyMaxRule : PropertyRule<ShippingInspBill>
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public ShipBillQtyMaxRule()
		{
			// Limited to creation, so a bill that already exists is not checked against its work
			// order's plan again.
			Scope = EntityStatusScopes.Create;
			MessageBuilder = e => "成品检验单检验单数量必须小于等于工单数量".L10N();
		}

		/// <summary>
		/// 属性
		/// </summary>
		protected override IManagedProperty Property => ShippingInspBill.QtyProperty;

		/// <summary>
		/// 验证方法
		/// </summary>
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			var rule = entity as ShippingInspBill;
			var planQty = rule.WorkOrder.PlanQty;
			// For example, Qty 120 against a PlanQty of 100 breaks the rule, while Qty 100 passes.
			if (rule.Qty > planQty)
				e.BrokenDescription = MessageBuilder(rule);
		}
	}



	/// <summary>
	/// 成品检验单提交验证
	/// </summary>
	[DisplayName("成品检验单提交验证")]
	[Description("检验项目必须存在缺陷数")]
	public class ShipBillDetailDefectQtyRule : PropertyRule<ShippingInspBillDetail>
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public ShipBillDetailDefectQtyRule()
		{
			// Loads the parent bill by id so the message can give the row number counted within
			// that bill's details of the same check tag; this lookup runs only when a message is
			// built.
			MessageBuilder = e => {
				var entity = e as ShippingInspBillDetail;
				var shipBill = RF.GetById<ShippingInspBill>(entity.ShippingInspBillId);
				var index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(entity, shipBill.DetailList, entity.CheckTag);
				return "{0} 行号:{1},项目:{2} 缺少缺陷数".L10nFormat(entity.CheckTag.ToLabel(), index, entity.InspectItemName);
			};
		}

		/// <summary>
		/// 属性
		/// </summary>
		protected override IManagedProperty Property => ShippingInspBillDetail.DefectQtyProperty;

		/// <summary>
		/// 验证方法
		/// </summary>
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			var rule = entity as ShippingInspBillDetail;
			// Disabled rows and rows not attached to a bill are not checked.
			if (!rule.IsEnable || rule.ShippingInspBill == null)
				return;
			// A missing defect count is allowed while the bill is still being inspected.
			if (rule.ShippingInspBill.InspectionStatus != InspectionStatus.Completed)
				return;
			if (!rule.DefectQty.HasValue)
			{
				e.BrokenDescription = MessageBuilder(rule);
			}
		}
	}


	/// <summary>
	/// 缺陷数验证
	/// </summary>
	[DisplayName("缺陷数验证")]
	[Description("缺陷数不能大于样本数")]
	public class ShipDetailDefectQtyRule : PropertyRule<ShippingInspBillDetail>
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public ShipDetailDefectQtyRule()
		{
			MessageBuilder = e => "缺陷数不能大于样本数".L10N();
		}

		/// <summary>
		/// 属性
		/// </summary>
		protected override IManagedProperty Property => ShippingInspBillDetail.DefectQtyProperty;

		/// <summary>
		/// 验证方法
		/// </summary>
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			var rule = entity as ShippingInspBillDetail;
			// DefectQty is nullable, and a comparison against null is false, so an empty defect
			// count passes here; DefectQty 3 with SamplingQty 2 breaks the rule.
			if (rule.DefectQty > rule.SamplingQty)
			{
				e.BrokenDescription = MessageBuilder(rule);
			}
		}
	}

	/// <summary>
	/// 成品检验单提交验证
	/// </summary>
	[DisplayName("成品检验单提交验证")]
	[Description("检验项目必须存在测试结果")]
	public class ShipBillDetailResultRule : PropertyRule<ShippingInspBillDetail>
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public ShipBillDetailResultRule()
		{
			// Builds its message in the same way as the defect-count rule, with the row number
			// taken from the reloaded parent bill.
			MessageBuilder = e => {
				var entity = e as ShippingInspBillDetail;
				var shipBill = RF.GetById<ShippingInspBill>(entity.ShippingInspBillId);
				var index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(entity, shipBill.DetailList, entity.CheckTag);
				return "{0} 行号:{1},项目:{2} 无检验结果".L10nFormat(entity.CheckTag.ToLabel(), index, entity.InspectItemName);
			};
		}

		/// <summary>
		/// 属性
		/// </summary>
		protected override IManagedProperty Property => ShippingInspBillDetail.InspectionResultProperty;

		/// <summary>
		/// 验证方法
		/// </summary>
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			var rule = entity as ShippingInspBillDetail;
			if (!rule.IsEnable || rule.ShippingInspBill == null)
				return;
			if (rule.ShippingInspBill.InspectionStatus != InspectionStatus.Completed)
				return;
			if (!rule.InspectionResult.HasValue)
			{
				e.BrokenDescription = MessageBuilder(rule);
			}
		}
	}


	/// <summary>
	/// 供应商成品检验单提交验证
	/// </summary>
	[DisplayName("供应商成品检验单提交验证")]
	[Description("定量检验项目测试样本数须大于配置项里默认的样本生成数量")]
	public class ResBillDetailValueQtyRule : PropertyRule<ShippingInspBillDetail>
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public ResBillDetailValueQtyRule()
		{
			MessageBuilder = e => {
				var entity = e as ShippingInspBillDetail;
				var shipBill = RF.GetById<ShippingInspBill>(entity.ShippingInspBillId);
				var index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(entity, shipBill.DetailList, entity.CheckTag);
				return "定量 行号:{0},项目:{1} 样本测试数量须大于等于配置项里配置的默认“生成检验值样本数量”".L10nFormat(index, entity.InspectItemName);
			};
		}

		/// <summary>
		/// 属性
		/// </summary>
		protected override IManagedProperty Property => ShippingInspBillDetail.SamplingQtyProperty;

		/// <summary>
		/// 验证方法
		/// </summary>
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			var rule = entity as ShippingInspBillDetail;
			if (!rule.IsEnable || rule.ShippingInspBill == null)
				return;
			// Attribute items are skipped, so only quantitative rows of a completed bill are
			// checked.
			if (rule.ShippingInspBill.InspectionStatus != InspectionStatus.Completed || rule.CheckTag == CheckTag.Attribute)
				return;
			// The sample-count setting is read from the configuration scoped to the
			// ShippingInspBill type.
			var config = CYVIVO.Common.Configs.ConfigService.GetConfig(new ValueConfig(),typeof(ShippingInspBill));
			// With a configured Qty of 5, a row sampling 8 units but holding only 3 values breaks
			// the rule; a row sampling 4 is not checked at all.
			if (rule.SamplingQty >= config.Qty && rule.ValueList.Count() < config.Qty)
            {
				e.BrokenDescription = MessageBuilder(rule);
			}
		}
	}
}

/*
 * Validation rules for finished-product inspection data. Two property rules check a bill's
 * quantity and its item state. Two more check that, on a bill in Suspended status, sample details
 * with defects carry a defect description and defect codes. Five entity rules, scoped to delete,
 * block removing a work order, process, station, item or inspection mode that a finished-product
 * inspection bill still refers to. Each rule sets its scope and message in its constructor and
 * reports a failure by setting e.BrokenDescription in Validate. The delete rules also set
 * ConnectToDataSource and ask FinInspBillController whether any references exist.
 */
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using CYVIVO.Items;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Common;
using CYVIVO.QMS.Common;

using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using System.ComponentModel;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Stations;
namespace CYVIVO.PQC.FinInspBills
{
	/// <summary>
	/// 成品检验列表规则
	/// </summary>
	[DisplayName("成品检验单数量验证")]
	[Description("成品检验单数量限制不能为0")]
	public class FinInspBillQtyRule : PropertyRule<FinInspBill>
	{
		#region 构造函数
		public FinInspBillQtyRule()
			: base()
		{
			// MessageBuilder ignores its argument and returns a fixed localized text.
			MessageBuilder = e => "单据数量必须大于0".L10N();
		}
		#endregion

		#region 属性
		/// <summary>
		/// Binds the rule to QtyProperty, which is declared on BillBase rather than on FinInspBill
		/// itself.
		/// </summary>
		protected override IManagedProperty Property { get { return CYVIVO.QMS.Common.BillBase.QtyProperty; } }
		#endregion

		#region 方法
		protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
		{
			var target = (FinInspBill)entity;
			// Zero and negative quantities both fail: Qty 0 or -1 sets the broken description,
			// while Qty 1 passes.
			if (target.Qty <= 0)
				e.BrokenDescription = MessageBuilder(target);
		}
		#endregion
	}
	/// <summary>
	/// 成品检验单物料属性
	/// </summary>
	[DisplayName("成品检验单物料状态验证")]
	[Description("成品检验单物料状态必须为可用")]
	public class FinInspBillItemRule : PropertyRule<FinInspBill>
	{
		#region 构造函数
		public FinInspBillItemRule()
			: base()
		{
			// Limited to the Modify scope, whereas the quantity rule keeps whatever scope base()
			// sets.
			Scope = MetaModel.EntityStatusScopes.Modify;
			MessageBuilder = e => "物料状态必须为可用".L10N();
		}
		#endregion

		#region 属性
		protected override IManagedProperty Property
		{
			get { return CYVIVO.QMS.Common.BillBase.ItemProperty; }
		}
		#endregion

		#region 方法
		protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
		{
			var target = (FinInspBill)entity;
			// Only State.Unavailable fails; any other item state passes.
			if (target.Item.State == CYVIVO.Domain.State.Unavailable)
				e.BrokenDescription = MessageBuilder(target);
		}
		#endregion
	}
	/// <summary>
	/// 成品检验单检验试测量维度明细数据验证
	/// </summary>
	[DisplayName("成品检验单提交验证")]
	[Description("检验项目不合格测试值必须填写缺陷描述")]
	public class FinInspSampleDetailDescriptionRule : PropertyRule<FinInspSampleDetail>
	{
		#region 构造函数
		public FinInspSampleDetailDescriptionRule()
			: base()
		{
			// The builder casts its argument back to FinInspSampleDetail and fetches the parent
			// sample by id through RF.GetById. This lets the message show the sample's Code next
			// to the check tag label and the inspection item name.
			MessageBuilder = e =>
			{
				var target = e as FinInspSampleDetail;
				var sampleMaster = Domain.RF.GetById<FinInspSample>(target.FinInspSampleId, null);
				return "{0} 样本编号/条码:{1},项目:{2} 缺少缺陷描述".L10nFormat(target.CheckTag.ToLabel(), sampleMaster.Code, target.InspectItemName);
			};
		}
		#endregion

		#region 属性
		protected override IManagedProperty Property
		{
			get { return CYVIVO.QMS.Common.BillDetailBase.DefectDescriptionProperty; }
		}
		#endregion

		#region 方法
		protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
		{
			var target = entity as FinInspSampleDetail;
			// Disabled details, and details not attached to a sample, are skipped before the
			// parent bill is read.
			if (!target.IsEnable || target.FinInspSample == null)
				return;
			// The check applies only while the parent bill's InspectionStatus is Suspended; bills
			// in any other status pass whatever their defects.
			if (target.FinInspSample.FinInspBill.InspectionStatus != InspectionStatus.Suspended)
				return;
			// Example: DefectQty 2 with a description of only spaces fails, while DefectQty 0
			// passes even with no description.
			if (target.DefectQty > 0 && target.DefectDescription.IsNullOrWhiteSpace())
			{
				e.BrokenDescription = MessageBuilder(target);
			}
		}
		#endregion
	}
	/// <summary>
	/// 成品检验单检验试测量维度明细数据验证
	/// </summary>
	[DisplayName("成品检验单提交验证")]
	[Description("检验项目不合格必须填写缺陷代码")]
	public class FinInspSampleDetailDefectRule : PropertyRule<FinInspSampleDetail>
	{
		#region 构造函数
		public FinInspSampleDetailDefectRule()
			: base()
		{
			MessageBuilder = e =>
			{
				var target = e as FinInspSampleDetail;
				var sampleMaster = Domain.RF.GetById<FinInspSample>(target.FinInspSampleId, null);
				return "{0} 样本编号/条码:{1},项目:{2} 缺少缺陷代码".L10nFormat(target.CheckTag.ToLabel(), sampleMaster.Code, target.InspectItemName);
			};
		}
		#endregion

		#region 属性
		protected override IManagedProperty Property
		{
			get { return CYVIVO.QMS.Common.BillDetailBase.DefectCodesProperty; }
		}
		#endregion

		#region 方法
		protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
		{
			var target = entity as FinInspSampleDetail;
			// Unlike the description rule, there is no IsEnable test here, so disabled details are
			// validated too once the parent bill is Suspended.
			if (target.FinInspSample == null)
				return;
			if (target.FinInspSample.FinInspBill.InspectionStatus != InspectionStatus.Suspended)
				return;
			// Either test catches an empty value. Whitespace-only codes, such as a single space,
			// are caught by the second test.
			if (target.DefectQty > 0 && (target.DefectCodes.IsNullOrEmpty() || target.DefectCodes.IsNullOrWhiteSpace()))
			{
				e.BrokenDescription = MessageBuilder(target);
			}
		}
		#endregion
	}
	/// <summary>
	/// 成品检验工单删除验证规则
	/// </summary>
	[DisplayName("成品检验工单删除验证规则")]
	[Description("关联工单不能删除")]
	public class WorkorderNoReferenceFinInspRule : EntityRule<WorkOrder>
	{
		#region 构造函数
		public WorkorderNoReferenceFinInspRule()
			: base()
		{
			// Delete scope: the rule is set for the deletion of a work order.
			Scope = MetaModel.EntityStatusScopes.Delete;
			ConnectToDataSource = true;
		}
		#endregion

		#region 方法
		protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
		{
			var target = (WorkOrder)entity;
			// FinInspBillHasWO returns a collection; any count above zero, whether one bill or
			// many, blocks the delete.
			var StorProdInspBillRequires = AppRuntime.Service.Resolve<FinInspBillController>().FinInspBillHasWO(target.Id);
			if (StorProdInspBillRequires.Count > 0)
				e.BrokenDescription = "不能删除，工单被成品检验单引用".L10N();
		}
		#endregion
	}
	/// <summary>
	/// 成品检验工序删除验证规则
	/// </summary>
	[DisplayName("成品检验工序删除验证规则")]
	[Description("关联工序不能删除")]
	public class ProcessNoReferenceFinInspRule : EntityRule<Process>
	{
		#region 构造函数
		public ProcessNoReferenceFinInspRule()
			: base()
		{
			Scope = MetaModel.EntityStatusScopes.Delete;
			ConnectToDataSource = true;
		}
		#endregion

		#region 方法
		protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
		{
			var target = (Process)entity;
			// Same check as the work order rule, keyed by process id.
			var StorProdInspBillRequires = AppRuntime.Service.Resolve<FinInspBillController>().FinInspBillHasProcess(target.Id);
			if (StorProdInspBillRequires.Count > 0)
				e.BrokenDescription = "不能删除，工序被成品检验单引用".L10N();
		}
		#endregion
	}
	/// <summary>
	/// 成品检验工位删除验证规则
	/// </summary>
	[DisplayName("成品检验工位删除验证规则")]
	[Description("关联工位不能删除")]
	public class StationReferenceFinInspRule : EntityRule<Station>
	{
		#region 构造函数
		public StationReferenceFinInspRule()
			: base()
		{
			Scope = MetaModel.EntityStatusScopes.Delete;
			ConnectToDataSource = true;
		}
		#endregion

		#region 方法
		protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
		{
			Station target = (Station)entity;
			// Same pattern as the rules above, keyed by station id.
			var result = AppRuntime.Service.Resolve<FinInspBillController>().FinInspBillHasStation(target.Id);
			if (result.Count > 0)
				e.BrokenDescription = "不能删除，工位被成品检验单引用";
		}
		#endregion
	}
	/// <summary>
	/// 成品检验物料删除验证规则
	/// </summary>
	[DisplayName("成品检验物料删除验证规则")]
	[Description("关联物料不能删除")]
	public class ItemNoReferenceFinInspRule : EntityRule<Item>
	{
		#region 构造函数
		public ItemNoReferenceFinInspRule()
			: base()
		{
			Scope = MetaModel.EntityStatusScopes.Delete;
			ConnectToDataSource = true;
		}
		#endregion

		#region 方法
		protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
		{
			Item target = (Item)entity;
			// Item references are looked up through SamplInspBillHasItem, and the message names
			// the item by its Code.
			var result = AppRuntime.Service.Resolve<FinInspBillController>().SamplInspBillHasItem(target.Id);
			if (result.Count > 0)
				e.BrokenDescription = "物料[{0}]已经被[{1}]引用，不能删除".L10nFormat(target.Code, "成品检验");
		}
		#endregion
	}
	/// <summary>
	/// 成品检验检验方式规则验证
	/// </summary>
	[DisplayName("成品检验检验方式规则验证")]
	[Description("检验方式被引用时不允许删除验证")]
	public class UnDeleteInspetionModeFinInspRule : EntityRule<InspectionMode>
	{
		#region 构造函数
		public UnDeleteInspetionModeFinInspRule()
			: base()
		{
			Scope = MetaModel.EntityStatusScopes.Delete;
			ConnectToDataSource = true;
		}
		#endregion
		#region 方法
		protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
		{
			InspectionMode target = (InspectionMode)entity;
			// This controller method returns a bool instead of a collection, so the call itself is
			// the test. The message names the mode by its Name.
			if (AppRuntime.Service.Resolve<FinInspBillController>().FinInspBillHasInspectionMode(target.Id))
				e.BrokenDescription = "检验方式{0}已被成品检验单引用，不允许删除".L10nFormat(target.Name);
		}
		#endregion
	}
}

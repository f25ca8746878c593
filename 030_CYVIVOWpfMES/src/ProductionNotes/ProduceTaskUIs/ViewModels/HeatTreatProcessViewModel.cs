/*
 * Lays out the header rows for a heat-treatment process note from the note and its work order,
 * with no controller lookups and no branching. The constructor runs Init, then sets the form type,
 * a top title and two info columns. The rows cover identifiers, plan dates, product data, weave
 * settings and the two heat-treatment temperatures. Spin plates are set to an empty list.
 */
using System;
using System.Collections.ObjectModel;
using CYVIVO;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.SilkWorkOrders;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels
{
	[RootEntity]
	[Serializable]
	public class HeatTreatProcessViewModel : BaseProcessViewModel
	{
		/// <summary>
		/// The assignments after Init override any values Init may set for the same members.
		/// </summary>
		public HeatTreatProcessViewModel(SilkWOProdNote selectData)
		{
			this.Init(selectData);
			this.UserCtlType = typeof(HeatTreatProcessForm);
			this.IsTitleTopVisible = true;
			this.InfoFieldColumns = 2;
		}

		/// <summary>
		/// Fills a new collection on each call, in a fixed order.
		/// </summary>
		public override void InitProdNotePropertys()
		{
			this.ProdNotePropertys = new ObservableCollection<ProdNoteProperty>();
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "通知单号:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.No
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "合同号:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.ContractNo
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "机台号:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.Machine.Code
			});
			// "0.#####" keeps up to five decimals and drops trailing zeros, e.g. 12.50 shows as
			// "12.5" and 1.234567 as "1.23457".
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "数量:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.Qty.ToString("0.#####")
			});
			// Convert.ToString formats with the current culture; a null value would give an empty
			// string.
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "计划开始时间:".L10N(),
				InfoValue = Convert.ToString(this.SilkWOProdNote.ProductionNote.PlanBeginDate)
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "计划结束时间:".L10N(),
				InfoValue = Convert.ToString(this.SilkWOProdNote.ProductionNote.PlanEndDate)
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "工单号:".L10N(),
				InfoValue = this.SilkWOProdNote.WorkOrder.No
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "产品编码:".L10N(),
				InfoValue = this.SilkWOProdNote.WorkOrder.Product.Code
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "产品名称:".L10N(),
				InfoValue = this.SilkWOProdNote.WorkOrder.Product.Name
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "产品型号:".L10N(),
				InfoValue = this.SilkWOProdNote.WorkOrder.Product.SpecificationModel
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "编织类型:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.WeaveType.ToLabel()
			});
			// NeedlesNum also goes through Convert.ToString, so a null value gives an empty
			// string.
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "编织针数:".L10N(),
				InfoValue = Convert.ToString(this.SilkWOProdNote.ProductionNote.NeedlesNum)
			});
			// Both temperatures are passed through as the stored text, with no formatting.
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "一次热处理℃:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.HeatTreat1
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "二次热处理℃:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.HeatTreat2
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "通知单状态:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.State.ToLabel()
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "备注:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.Remark
			});
		}

		/// <summary>
		/// The list is empty but not null, since this process has no spin plates.
		/// </summary>
		public override void InitProductSpinPlates()
		{
			this.ProductSpinPlates = new ObservableCollection<ProductSpinPlate>();
		}
	}
}

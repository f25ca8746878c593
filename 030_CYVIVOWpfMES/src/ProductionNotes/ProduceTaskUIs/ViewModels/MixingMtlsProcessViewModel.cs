/*
 * Lays out the header rows for a material-mixing process note: work order and note identifiers,
 * product, plan dates, quantities and colour batches, all read straight from the note and its work
 * order. The constructor runs Init, then sets the form type, a top title and two info columns.
 * Spin plates are set to an empty list.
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
	public class MixingMtlsProcessViewModel : BaseProcessViewModel
	{
		/// <summary>
		/// The assignments after Init override any values Init may set for the same members.
		/// </summary>
		public MixingMtlsProcessViewModel(SilkWOProdNote selectData)
		{
			this.Init(selectData);
			this.UserCtlType = typeof(MixingMtlsProcessForm);
			this.IsTitleTopVisible = true;
			this.InfoFieldColumns = 2;
		}

		public override void InitProdNotePropertys()
		{
			// Unlike the other process view models here, this one puts the work order number
			// first, before the note number.
			this.ProdNotePropertys = new ObservableCollection<ProdNoteProperty>();
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "工单号:".L10N(),
				InfoValue = this.SilkWOProdNote.WorkOrder.No
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "通知单号:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.No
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
				InfoName = "数量:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.Qty.ToString("0.#####")
			});
			// The reported quantity comes from the work order's FinishQty, not from the note, in
			// the same five-decimal format as the planned quantity.
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "报工数量:".L10N(),
				InfoValue = this.SilkWOProdNote.WorkOrder.FinishQty.ToString("0.#####")
			});
			// There are two batch rows: the issued one from OutColorBatch and the inbound one from
			// ColorMasterBatch.
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "领用色母号:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.OutColorBatch
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "入库色母号:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.ColorMasterBatch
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
		/// An empty, non-null collection for a process without spin plates.
		/// </summary>
		public override void InitProductSpinPlates()
		{
			this.ProductSpinPlates = new ObservableCollection<ProductSpinPlate>();
		}
	}
}

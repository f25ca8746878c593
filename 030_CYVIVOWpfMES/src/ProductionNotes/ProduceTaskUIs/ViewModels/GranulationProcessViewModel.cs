/*
 * Builds the header rows for a granulation process note. It makes one scrap-silk item lookup by
 * work order id, then lays out fixed rows from the note, its work order and that item in a single
 * collection initializer. The constructor runs Init, then sets the form type, a top title and two
 * info columns. This process has no spin plates, so that list is set to an empty collection.
 */
using System;
using System.Collections.ObjectModel;
using CYVIVO;
using CYVIVO.Items;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.Services;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels
{
	[RootEntity]
	[Serializable]
	public class GranulationProcessViewModel : BaseProcessViewModel
	{
		/// <summary>
		/// The assignments after Init win over any value Init may set for the same members.
		/// </summary>
		public GranulationProcessViewModel(SilkWOProdNote selectData)
		{
			this.Init(selectData);
			this.UserCtlType = typeof(GranulationProcessForm);
			this.IsTitleTopVisible = true;
			this.InfoFieldColumns = 2;
		}

		public override void InitProdNotePropertys()
		{
			// The item may be null; the ?. reads below then leave the scrap code and name null
			// instead of throwing.
			Item item = AppRuntime.Service.Resolve<ProductionNoteController>().GetScrapSilkItem(base.SilkWOProdNote.WorkOrderId);
			this.ProdNotePropertys = new ObservableCollection<ProdNoteProperty>
			{
				new ProdNoteProperty
				{
					// The rows keep initializer order, fifteen in all, with no branches that
					// depend on the process.
					InfoName = "通知单号:".L10N(),
					InfoValue = base.SilkWOProdNote.ProductionNote.No
				},
				new ProdNoteProperty
				{
					InfoName = "合同号:".L10N(),
					InfoValue = base.SilkWOProdNote.ProductionNote.ContractNo
				},
				new ProdNoteProperty
				{
					InfoName = "机台号:".L10N(),
					InfoValue = base.SilkWOProdNote.ProductionNote.Machine.Code
				},
				new ProdNoteProperty
				{
					InfoName = "数量:".L10N(),
					InfoValue = base.SilkWOProdNote.ProductionNote.Qty.ToString("0.##")
				},
				new ProdNoteProperty
				{
					InfoName = "计划开始时间:".L10N(),
					InfoValue = Convert.ToString(base.SilkWOProdNote.ProductionNote.PlanBeginDate)
				},
				new ProdNoteProperty
				{
					InfoName = "计划结束时间:".L10N(),
					InfoValue = Convert.ToString(base.SilkWOProdNote.ProductionNote.PlanEndDate)
				},
				new ProdNoteProperty
				{
					InfoName = "工单号:".L10N(),
					InfoValue = base.SilkWOProdNote.WorkOrder.No
				},
				new ProdNoteProperty
				{
					InfoName = "产品编码:".L10N(),
					InfoValue = base.SilkWOProdNote.WorkOrder.Product.Code
				},
				new ProdNoteProperty
				{
					InfoName = "产品名称:".L10N(),
					InfoValue = base.SilkWOProdNote.WorkOrder.Product.Name
				},
				new ProdNoteProperty
				{
					InfoName = "产品型号:".L10N(),
					InfoValue = base.SilkWOProdNote.WorkOrder.Product.SpecificationModel
				},
				new ProdNoteProperty
				{
					InfoName = "废丝编码:".L10N(),
					InfoValue = item?.Code
				},
				new ProdNoteProperty
				{
					InfoName = "废丝名称:".L10N(),
					InfoValue = item?.Name
				},
				new ProdNoteProperty
				{
					InfoName = "通知单状态:".L10N(),
					InfoValue = base.SilkWOProdNote.ProductionNote.State.ToLabel()
				},
				new ProdNoteProperty
				{
					InfoName = "备注:".L10N(),
					InfoValue = base.SilkWOProdNote.ProductionNote.Remark
				},
				new ProdNoteProperty
				{
					InfoName = "需求工厂:".L10N(),
					InfoValue = base.SilkWOProdNote.ProductionNote.DemandFactory
				}
			};
		}

		/// <summary>
		/// Assigns an empty collection rather than null, so ProductSpinPlates still holds a list,
		/// with zero items.
		/// </summary>
		public override void InitProductSpinPlates()
		{
			this.ProductSpinPlates = new ObservableCollection<ProductSpinPlate>();
		}
	}
}

/*
 * Configures an inline-editable failure record list that uses the repair view model's permissions
 * and offers an add command plus list edit and delete. The item and product batch lookups are
 * filled on demand from the record's work order: items come from its BOM, and batches depend on
 * the item already chosen.
 */
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.MES.FailProcess;
using CYVIVO.MES.FailProcess.ViewModels;
using CYVIVO.MES.FailRecords;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.MES.WIP.Repairs.Commands;

namespace CYVIVO.Wpf.MES.WIP.Repairs
{
	internal class FailRecordViewModelViewConfig : WPFViewConfig<FailRecordViewModel>
	{
		protected override void ConfigView()
		{
			// Uses the permissions of EvtatroRepairViewModel rather than its own.
			View.AssignAuthorize(typeof(EvtatroRepairViewModel)).UseDefaultBehaviors().InlineEdit();
		}

		protected override void ConfigListView()
		{
			View.InlineEdit().UseCommands(typeof(AddFailRecordCommand), WPFCommandNames.ListEdit, WPFCommandNames.ListDelete);
			// An entity that is not a FailRecordViewModel gets an empty list; otherwise the
			// choices are the BOM items of the record's WorkOrder.No.
			View.Property(p => p.Item).HasLabel("不良物料编码").Show(ShowInWhere.All)
				.UseDataSource((e, c, r) =>
				{
					var failRecordViewModel = e as FailRecordViewModel;
					if (failRecordViewModel == null) return new EntityList<Items.Item>();
					return AppRuntime.Service.Resolve<WorkOrderBomController>().GetWorkOrderBomItem(failRecordViewModel.WorkOrder.No);
				});
			View.Property(p => p.Item.Name).HasLabel("不良物料名称").Show(ShowInWhere.All).Readonly();
			View.Property(p => p.ProductBatch).HasLabel("不良批次").Show(ShowInWhere.All)
				.UseDataSource((e, c, r) =>
				{
					var failRecordViewModel = e as FailRecordViewModel;
					// The batch lookup stays empty until ItemId has a value; r is passed through
					// to the controller, and ReloadDataOnPopping refetches on every popup so a
					// changed item yields its own batches.
					if (failRecordViewModel == null || !failRecordViewModel.ItemId.HasValue) return new EntityList<FailProcessProductBatchViewModel>();
					return AppRuntime.Service.Resolve<FailProcessBillController>().GetFailProcessProductBatchViewModel(
						failRecordViewModel.ItemId.Value,
						failRecordViewModel.WorkOrder.No,
						r);
				})
				.UsePagingLookUpEditor(p => p.ReloadDataOnPopping = true);
			View.Property(p => p.FailReason).Show(ShowInWhere.All);
			// The quantity is edited as a whole number with no lower value than 0.
			View.Property(p => p.PoorQty).UseSpinEditor(p =>
			{
				p.Decimals = 0;
				p.MinValue = 0;
			}).Show(ShowInWhere.All);
			View.Property(p => p.PoorDesc).Show(ShowInWhere.All);
		}
	}
}

/*
 * Configures the InspectionViewModel screen. Its details view uses four columns, with read-only
 * work order, process and item fields on row 1, a barcode editor for scanning serial numbers, and
 * a child list of InspectionSnViewModel rows.
 */
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.MES.TaskManagement.Confirm;
using CYVIVO.Wpf.MES.TaskManagement.Reports;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
	class InspectionViewModelViewConfig : WPFViewConfig<InspectionViewModel>
	{

		protected override void ConfigView()
		{
			View.AssignAuthorize(typeof(TaskReportViewModel));



		}

		protected override void ConfigDetailsView()
		{
			View.AssignAuthorize(typeof(TaskReportViewModel));

			View.HasDetailColumnsCount(4);
			View.ClearCommands();

			View.Property(p => p.WorkOrder.No).ShowInDetail(row: 1).Readonly().HasLabel("工单号");

			View.Property(p => p.Process.Name).ShowInDetail(row: 1).Readonly().HasLabel("当前工序");

			View.Property(p => p.Item.Code).ShowInDetail(row: 1).Readonly().HasLabel("当前产品编号");

			View.Property(p => p.Item.Name).ShowInDetail(row: 1).Readonly().HasLabel("当前产品名称");

			// Of the fields configured here, only this one is editable, and it sits on row 4 below
			// the read-only fields.
			View.Property(p => p.Barcode).UseBarcodeEditor().ShowInDetail(0d, row: 4).HasLabel("请扫描序列号");

			// "SnListView" must match InspectionSnViewModelViewConfig.SnListView. If either one
			// changes alone, the children no longer get the layout that group defines.
			View.ChildrenProperty(p => p.InspectionSnViewModelList).UseViewGroup("SnListView").Show(ChildShowInWhere.ListView | ChildShowInWhere.DetailView);


		}





	}
}

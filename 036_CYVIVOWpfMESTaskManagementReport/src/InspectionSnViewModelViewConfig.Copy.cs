/*
 * Configures how InspectionSnViewModel rows are shown: the ordinary list and details views display
 * Sn and InspectionResult as read-only, with authorization tied to TaskReportViewModel and
 * InspectionViewModel. An extra view group, SnListView, gets its own layout.
 * InspectionViewModelViewConfig asks for that group when it shows its InspectionSnViewModelList
 * children.
 */
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.MES.TaskManagement.Confirm;
using CYVIVO.Wpf.MES.TaskManagement.Reports;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
	class InspectionSnViewModelViewConfig : WPFViewConfig<InspectionSnViewModel>
	{
		public const string SnListView = "SnListView";

		protected override void ConfigView()
		{
			View.InlineEdit();
			View.EnableEditing();
			View.UseDefaultBehaviors();

			// The group name is declared here, and the same constant is checked right below to
			// pick the SnListView layout.
			View.DeclareExtendViewGroup(new[] { SnListView });

			// This branch runs when the view is being built for the SnListView group. The early
			// return keeps anything added later in ConfigView out of that layout.
			if (ViewGroup == SnListView)
			{
				ConfigSnListView();
				return;
			}



		}

		protected override void ConfigListView()
		{
			View.AssignAuthorize(typeof(TaskReportViewModel), typeof(InspectionViewModel));

			View.Property(p => p.Sn);
			View.Property(p => p.InspectionResult);


		}

		protected override void ConfigDetailsView()
		{
			View.AssignAuthorize(typeof(TaskReportViewModel), typeof(InspectionViewModel));

			View.HasDetailColumnsCount(4);
			View.ClearCommands();

			View.Property(p => p.Sn).ShowInDetail(row: 1).Readonly();
			View.Property(p => p.InspectionResult).ShowInDetail(row: 1).Readonly();
		}

		protected void ConfigSnListView()
		{
			View.AssignAuthorize(typeof(TaskReportViewModel), typeof(InspectionViewModel));

			// Commands are cleared first, so ListDelete below ends up the only command this layout
			// adds.
			View.ClearCommands();

			View.UseChildrenAsHorizontal();

			View.UseCommands(WPFCommandNames.ListDelete);


			using (View.OrderProperties(1))
			{
				View.Property(p => p.Sn).Show(ShowInWhere.DetailView | ShowInWhere.ListViewInRow | ShowInWhere.DetailsInList).Readonly();
				View.Property(p => p.InspectionResult).Show(ShowInWhere.DetailView | ShowInWhere.ListViewInRow | ShowInWhere.DetailsInList).Readonly();

				// The nested StandardDetailViewModelList rows are drawn through their own
				// "ListView" group, so changing that group name changes how these nested rows
				// look.
				View.ChildrenProperty(p => p.StandardDetailViewModelList).UseViewGroup("ListView").Show(ChildShowInWhere.ListView | ChildShowInWhere.DetailView);
			}

		}




	}
}

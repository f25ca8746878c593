/*
 * Configures the views for MarkSnDetailViewModel rows and declares an extra MarkSnListView group.
 * The list and details views authorize against TaskReportViewModel and show Index, Sn and LinkSn1.
 * The details view shows them read-only in four columns with its commands cleared. The
 * MarkSnListView group uses inline editing with only the list edit command and shows the three
 * properties inside an ordered block.
 */
using CYVIVO;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MetaModel.View;
using System;
using System.Linq.Expressions;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
	class MarkSnDetailViewModelViewConfig : WPFViewConfig<MarkSnDetailViewModel>
	{
		public const string MarkSnListView = "MarkSnListView";
		protected override void ConfigView()
		{
			View.InlineEdit();
			View.EnableEditing();
			View.UseDefaultBehaviors();
			View.DeclareExtendViewGroup(new[] { MarkSnListView });
			// ConfigView runs for every view group, and the extra configuration below applies only
			// when the current group is MarkSnListView.
			if (ViewGroup == MarkSnListView)
			{
				ConfigMarkSnListView();
			}
		}

		protected override void ConfigListView()
		{
			View.AssignAuthorize(typeof(TaskReportViewModel));
			View.Property(p => p.Index);
			View.Property(p => p.Sn);
			View.Property(p => p.LinkSn1);
		}

		protected override void ConfigDetailsView()
		{
			View.AssignAuthorize(typeof(TaskReportViewModel));
			View.HasDetailColumnsCount(4);
			View.ClearCommands(true);
			View.Property(p => p.Index).ShowInDetail().Readonly();
			View.Property(p => p.Sn).ShowInDetail().Readonly();
			View.Property(p => p.LinkSn1).ShowInDetail().Readonly();
		}

		protected void ConfigMarkSnListView()
		{
			View.AssignAuthorize(typeof(TaskReportViewModel));
			View.InlineEdit();
			View.EnableEditing();
			View.ClearCommands(true);
			View.UseCommands(WPFCommandNames.ListEdit);
			using (View.OrderProperties(1))
			{
				View.Property(p => p.Index).Show();
				View.Property(p => p.Sn).Show();
				View.Property(p => p.LinkSn1).Show();
			}
		}
	}
}

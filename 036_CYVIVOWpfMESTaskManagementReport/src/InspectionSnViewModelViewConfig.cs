/*
 * Defines the views for serial-number records: an inline-editable single-record view, a plain list
 * view, a read-only four-column detail view, and an extra view group named SnListView. The
 * single-record configuration declares that group, and applies the SnListView layout only when
 * that group is the one being built. That layout attaches InspectionSnCurrentBehavior, so the
 * parent inspection record follows the selected serial row.
 */
using CYVIVO;
using CYVIVO.Packages;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
	internal class InspectionSnViewModelViewConfig : WPFViewConfig<InspectionSnViewModel>
	{
		/// <summary>
		/// nameof gives the string "SnListView", which InspectionViewModelViewConfig also uses to
		/// select this group.
		/// </summary>
		public const string SnListView = nameof(SnListView);
		
		/// <summary>
		/// 单条记录的View
		/// </summary>
		protected override void ConfigView()
		{
			this.View.InlineEdit().EnableEditing();
			this.View.UseDefaultBehaviors();
			this.View.DeclareExtendViewGroup(SnListView);
			// The check keeps the SnListView layout from being applied to the ordinary
			// single-record view.
			if(ViewGroup == SnListView)
			{
				ConfigSnListView();
			}
		}

		/// <summary>
		/// 列表View
		/// </summary>
		protected override void ConfigListView()
		{
			this.View.AssignAuthorize(typeof(TaskReportViewModel), typeof(InspectionViewModel));
			this.View.Property(p => p.Sn);
			this.View.Property(p => p.LinkSn);
			this.View.Property(p => p.InspectionResult);

		}

		protected override void ConfigDetailsView()
		{
			this.View.AssignAuthorize(typeof(TaskReportViewModel), typeof(InspectionViewModel));
			this.View.HasDetailColumnsCount(4);
			this.View.ClearCommands();
			// Only LinkSn can be changed in the detail view, because Sn and InspectionResult are
			// read-only.
			this.View.Property(p => p.Sn).ShowInDetail(null, 1).Readonly();
			this.View.Property(p => p.LinkSn).ShowInDetail(null, 1).Show();
			this.View.Property(p => p.InspectionResult).ShowInDetail(null, 1).Readonly();
		}

		protected void ConfigSnListView()
		{
			this.View.AssignAuthorize(typeof(TaskReportViewModel), typeof(InspectionViewModel));
			this.View.AddBehavior(typeof(InspectionSnCurrentBehavior));
			// Child lists are laid out horizontally beside the serial rows.
			this.View.UseChildrenAsHorizontal();
			this.View.UseCommands(WPFCommandNames.ListDelete, WPFCommandNames.ListEdit);
			using(this.View.OrderProperties(1))
			{
				this.View.Property(p => p.Sn).Show().Readonly();
				this.View.Property(p => p.LinkSn).Show();
				this.View.Property(p => p.InspectionResult).Show().Readonly();
				// Each serial row shows its standard detail children in their ListView group.
				this.View.ChildrenProperty(p => p.StandardDetailViewModelList).UseViewGroup("ListView").Show(ChildShowInWhere.InList);
			}
		}
	}
}

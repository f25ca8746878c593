/*
 * Configures the WPF views for inspection item order records, which set the order of data items
 * within a message. The single-record view is inline-editable. The list view is authorized against
 * the report and inspection view models.
 */
using CYVIVO;
using CYVIVO.Packages;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
	internal class InspectionItemOrderViewModelViewConfig : WPFViewConfig<InspectionItemOrderViewModel>
	{
		
		/// <summary>
		/// 单条记录的View
		/// </summary>
		protected override void ConfigView()
		{
			this.View.InlineEdit().EnableEditing();
			this.View.UseDefaultBehaviors();
		}

		/// <summary>
		/// 列表View
		/// </summary>
		protected override void ConfigListView()
		{
			this.View.AssignAuthorize(typeof(TaskReportViewModel), typeof(InspectionViewModel));
			this.View.UseCommands(WPFCommandNames.ListEdit);
			using(this.View.OrderProperties(1))
			{
				this.View.Property(p => p.Seq).Show().Readonly().HasLabel("报文序号");
				// ItemKey is chosen through the editor registered as InspectionItemSelectEditor,
				// while the sequence beside it stays read-only.
				this.View.Property(p => p.ItemKey).UseEditor("InspectionItemSelectEditor").Show().HasLabel("对应检验项目");
			}
		}
	}
}

/*
 * Serves portal widgets and each user's portal layout. Widgets are read in three ways: by class
 * name plus dll name, all of them, or by state ordered by id. Layouts are saved and read per
 * employee. SavePortalLayout keeps at most one slot assignment per employee and slot by detaching
 * the old widget's row before attaching the new one. Each employee and widget pair reuses a single
 * row across moves. GetPortalLayouts then returns only rows that currently hold a slot.
 */
using System.Data;
using System.Data.Common;

using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;

namespace CYVIVO.Common.Portals
{
	/// <summary>
	/// 小部件服务类
	/// </summary>
	public class WidgetController : DomainController
	{
		/// <summary>
		/// 模块键值
		/// </summary>
		public const string ModuleKeyLabel = "WidgetKeyLabel";

		/// <summary>
		/// 取部件
		/// </summary>
		/// <param name="widgetClass">部件类</param>
		/// <param name="dllName">dll名称</param>
		/// <returns></returns>
		public virtual Widget GetWidget(string widgetClass, string dllName)
		{
			// Both values must match exactly; if no widget matches, the result is null.
			return this.Query<Widget>().Where(p => p.WidgetClass == widgetClass && p.DllName == dllName).FirstOrDefault();
		}

		/// <summary>
		/// 取所有模块的模块配置
		/// </summary>
		/// <returns></returns>
		public virtual EntityList<Widget> GetAllModules()
		{
			return this.GetAll<Widget>();
		}

		/// <summary>
		/// 取小部件
		/// </summary>
		/// <param name="state">状态</param>
		/// <returns></returns>
		public virtual EntityList<Widget> GetWidgets(State state= State.Enable)
		{
			// Ordering by Id gives a stable list order; with no argument only enabled widgets are
			// returned.
			return this.Query<Widget>().Where(p => p.State == state).OrderBy(p => p.Id).ToList();
		}

		/// <summary>
		/// 保存首页布局
		/// </summary>
		/// <param name="layoutId">页面Id</param>
		/// <param name="widgetId">小部件Id</param>
		/// <returns></returns>
		public virtual PortalLayout SavePortalLayout(string layoutId, double widgetId)
		{
            // Both saves below run in one separate transaction scope on the PortalLayout
            // repository, so the slot release and the new assignment are committed together.
            using (var scope = DbAccesserFactory.AutonomousTransactionScope(RepositoryFactory.Find<PortalLayout>()))
            {
                //删除旧部件
                var griddata1 = this.Query<PortalLayout>().Where(p => p.LayoutId == layoutId && p.EmployeeId == AppRuntime.IdentityId).FirstOrDefault();
                // Re-saving the widget a slot already holds returns the existing row; only a query
                // has run at this point, so nothing is written.
                if (griddata1 != null && griddata1.WidgetId == widgetId) return griddata1;
                if (griddata1 != null)
                {
                    // Clearing LayoutId detaches the old widget from the slot but keeps its row,
                    // so a later save of that widget finds and reuses it. Example: user 7 holds
                    // widget 3 in slot "Tab", then saves ("Tab", 5); the row for widget 3 loses
                    // "Tab", and the row for widget 5 is found or created and given "Tab".
                    griddata1.LayoutId = null;
                    RepositoryFactory.Save(griddata1);
                }
                //查找新部件
                var griddata = this.Query<PortalLayout>().Where(p => p.WidgetId == widgetId && p.EmployeeId == AppRuntime.IdentityId).FirstOrDefault();
                // If this employee never placed the widget before, a new row is created; otherwise
                // the existing row is moved, which keeps one row per employee and widget.
                if (griddata == null) griddata = new PortalLayout();
                griddata.LayoutId = layoutId;
                // The owner is always the current identity, not a caller-supplied user, unlike the
                // read methods below.
                griddata.EmployeeId = AppRuntime.IdentityId;
                griddata.WidgetId = widgetId;
                RepositoryFactory.Save(griddata);
                // Marks the scope complete only after both saves succeed; an exception before this
                // line leaves the scope incomplete.
                scope.Complete();
                return griddata;
            }
		}

		/// <summary>
		/// 取得首页布局
		/// </summary>
		/// <param name="userId">用户Id</param>
		/// <param name="layoutId">布局Id，例如:Tab</param>
		/// <returns></returns>
		public virtual PortalLayout GetPortalLayout(double userId, string layoutId)
		{
			// Returns null when the user has nothing in that slot.
			return this.Query<PortalLayout>().Where(p => p.EmployeeId == userId && p.LayoutId == layoutId).FirstOrDefault();
		}

		/// <summary>
		/// 取得所有首页布局
		/// </summary>
		/// <param name="userId">用户Id</param>
		/// <returns></returns>
		public virtual EntityList<PortalLayout> GetPortalLayouts(double userId)
		{
			// Rows with a null LayoutId were detached by SavePortalLayout and are left out, so
			// only widgets currently on the page are returned.
			return this.Query<PortalLayout>().Where(p => p.EmployeeId == userId && p.LayoutId != null).ToList();
		}
	}

	class WidgetCriteria
	{
	}
}

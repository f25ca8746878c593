/*
 * Backs the widget selector. Init reloads the online widgets and the current user's portal
 * layouts, replacing what was there before. CanPortalLayout reports whether the selected widget
 * already appears in one of those layouts. Both collections are created once in the constructor
 * and then cleared and refilled, so bindings to them keep working. Each instance gets a new
 * ViewId.
 */
using CYVIVO.Common.Portals;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace CYVIVO.Wpf.Common.Portals.Model
{
    public class WidgetSelectorModel : ObservableObject
    {
        public WidgetSelectorModel()
        {
            // The "N" format gives 32 hex digits with no hyphens.
            this.ViewId = Guid.NewGuid().ToString("N");
            WidgetList = new ObservableCollection<Widget>();
            PortalLayoutList = new ObservableCollection<PortalLayout>();
        }

        public void Init()
        {
            WidgetList.Clear();
            PortalLayoutList.Clear();
            // Only widgets in State.Online are listed.
            AppRuntime.Service.Resolve<WidgetController>().GetWidgets(State.Online).ForEach(p => WidgetList.Add(p));
            AppRuntime.Service.Resolve<WidgetController>().GetPortalLayouts(AppRuntime.IdentityId).ForEach(p => PortalLayoutList.Add(p));
        }

        public bool CanPortalLayout()
        {
            if (SelectedWidget == null)
            {
                return false;
            }
            // Example: if the selected widget has Id 5 and some layout has WidgetId 5, the result
            // is true. A null selection always gives false.
            return PortalLayoutList.Any(p => p.WidgetId == SelectedWidget.Id);
        }

        public ObservableCollection<PortalLayout> PortalLayoutList { get; private set; }

        public ObservableCollection<Widget> WidgetList { get; private set; }

        public string ViewId
        {
            get { return GetProperty<string>(); }
            private set { SetProperty(value); }
        }

        public Widget SelectedWidget
        {
            get { return GetProperty<Widget>(); }
            set { SetProperty(value); }
        }
    }
}

/*
 * Holds the bound state of one portal slot: its layout id, title, icon, the visibility of the
 * parameter button, the stored PortalLayout and the live IWidget. InitWidget resets all of these
 * and fetches the current user's layout for LayoutId. It then finds the loaded module whose
 * assembly name equals the widget's DllName and creates WidgetClass from that assembly. Only when
 * the result is an IWidget does it load the saved Config into the widget's ParameterConfig and
 * show the parameter button.
 */
using CYVIVO.Common.Portals;
using CYVIVO.ObjectModel;
using System.Linq;
using System.Windows;

namespace CYVIVO.Wpf.Common.Portals.Model
{
    public class PortalLayoutModel : ObservableObject
    {
        public PortalLayoutModel(string layoutId)
        {
            this.LayoutId = layoutId;
            // Stays hidden until InitWidget has created a widget.
            this.ParameterConfigVisibility = Visibility.Collapsed;
        }

        public string LayoutId
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }

        public string Title
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }

        public string Icon
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }

        public Visibility ParameterConfigVisibility
        {
            get { return GetProperty<Visibility>(); }
            set { SetProperty(value); }
        }

        public PortalLayout PortalLayout
        {
            get { return GetProperty<PortalLayout>(); }
            set { SetProperty(value); }
        }

        public IWidget Widget
        {
            get { return GetProperty<IWidget>(); }
            set { SetProperty(value); }
        }

        public void InitWidget()
        {
            // Everything is reset first, so any early return below leaves a blank slot with no
            // leftover widget from an earlier call.
            Widget = null;
            Title = string.Empty;
            Icon = string.Empty;
            ParameterConfigVisibility = Visibility.Collapsed;
            PortalLayout = AppRuntime.Service.Resolve<WidgetController>().GetPortalLayout(AppRuntime.IdentityId, LayoutId);
            if (PortalLayout == null || PortalLayout.Widget == null)
            {
                return;
            }

            Title = PortalLayout.Widget.Name;
            Icon = PortalLayout.Widget.Icon;
            // Modules are matched on the simple assembly name, which must equal DllName exactly.
            var module = AppRuntime.GetAllModules().FirstOrDefault(p => p.Assembly.GetName().Name == PortalLayout.Widget.DllName);
            if (module == null)
            {
                return;
            }
            // CreateInstance gives null when the type name is not found, and the as cast gives
            // null when the type is not an IWidget.
            Widget = module.Assembly.CreateInstance(PortalLayout.Widget.WidgetClass) as IWidget;

            if (Widget == null)
            {
                return;
            }
            // Passes the stored config text, the same text that PortalLayoutControl saves from the
            // edited ParameterConfig.
            Widget.ParameterConfig.Initialize(PortalLayout.Config);
            ParameterConfigVisibility = Visibility.Visible;
        }
    }
}

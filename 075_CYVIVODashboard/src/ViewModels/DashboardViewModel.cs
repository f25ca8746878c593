/*
 * Abstract base for dashboard view models. Each one carries a Title and must build its own state
 * from DashboardSettings in Initialize; Closed is an empty hook.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Dashboard.Definitions;

namespace CYVIVO.Dashboard.ViewModels
{
	[Serializable]
	[RootEntity]
	public abstract class DashboardViewModel : ViewModel
	{
        public static readonly Property<string> TitleProperty = P<DashboardViewModel>.Register(e => e.Title);
        public string Title
        {
            get { return GetProperty(TitleProperty); }
            set { SetProperty(TitleProperty, value); }
        }

        public abstract void Initialize(DashboardSettings setting);

        public void Closed()
        {
        }
	}
}

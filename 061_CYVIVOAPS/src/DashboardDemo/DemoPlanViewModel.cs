/*
 * Defines a demo production plan view model carrying only a board name; it derives from ViewModel
 * rather than DataEntity and has no table mapping in the shown code.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Services;

namespace CYVIVO.APS.DashboardDemo
{
    ///<summary>
    ///生产计划K
    ///</summary>
    [Serializable]
    [RootEntity]
    [ObjectModel.Label("生产计划Demo")]
    public partial class DemoPlanViewModel: ViewModel
    {
        #region Domain Properties

        [ObjectModel.Label("生产计划看板名称")]
        public static readonly Property<string> NameProperty = P<DemoPlanViewModel>.Register( e => e.Name);
        [ObjectModel.Label("生产计划看板名称")]
        public string Name
        {
            get { return GetProperty<string>(NameProperty); }
            set { SetProperty(NameProperty, value); }

		}
		#endregion // Domain Properties

		public DemoPlanViewModel()
        {
        }
    }
}

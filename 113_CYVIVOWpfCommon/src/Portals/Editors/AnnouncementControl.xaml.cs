/*
 * Hosts the announcement panel and binds it to an AnnouncementModel created together with the
 * control. On the first Loaded event only, it calls Init and then OnLoad on the model, which fills
 * the bound values and starts its timers. Any later Loaded event is ignored. The button opens the
 * announcement list view, and the delegate passed to ShowView builds that view's UI from an
 * AnnouncementTemplate and sets its localized title.
 */
using CYVIVO.Wpf.Common.Announcements;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Common.Portals.Editors
{
    /// <summary>
    /// AnnouncementControl.xaml 的交互逻辑
    /// </summary>
    public partial class AnnouncementControl : UserControl
    {
        private Model.AnnouncementModel Model = new Model.AnnouncementModel();
        /// <summary>
        /// Guards against a second Init/OnLoad: the control can be loaded again when it is re-added
        /// to the visual tree, and OnLoad would start the timers again.
        /// </summary>
        private bool _isFirst = true;

        public AnnouncementControl()
        {
            InitializeComponent();
            this.DataContext = Model;
            this.Loaded += AnnouncementControl_Loaded;
        }

        private void AnnouncementControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isFirst)
            {
                return;
            }
            // The flag is cleared before the model calls, so a throw inside Init or OnLoad still
            // stops any retry on the next load.
            this._isFirst = false;
            this.Model.Init();
            this.Model.OnLoad();
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            var startSize = base.ArrangeOverride(arrangeBounds);
            // Gives the text block an explicit width, 45 less than the arranged width but not below
            // zero. For example, 600 gives 555.
            textBlock.Width = System.Math.Max(0, startSize.Width - 45);
            return startSize;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var workbench = ClientRuntime.Workbench;
            // The factory delegate sets the view title on the passed view object and returns the
            // UI built by the template.
            workbench.ShowView("AnnouncementListKey", (v) =>
            {
                var uiTemplate = new AnnouncementTemplate();
                var result = uiTemplate.CreateUI();
                v.Title = "公告列表".L10N();
                return result;
            });
        }
    }
}

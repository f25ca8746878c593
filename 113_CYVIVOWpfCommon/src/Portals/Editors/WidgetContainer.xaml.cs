/*
 * A user control used as the workbench home page, opened in the view registered under ViewId by
 * the static ShowHomePage methods once a shared static flag is set.
 */
using DevExpress.Xpf.Docking;
using CYVIVO.View;
using CYVIVO.View.Workbench;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Common.Portals.Editors {
    public partial class WidgetContainer : UserControl {

        public const string ViewId = "Portals";

        public WidgetContainer() {
            InitializeComponent();
        }

        /// <summary>
        /// Shared by all callers and false until ShowHomePage(bool) runs, so calling ShowHomePage()
        /// earlier does nothing.
        /// </summary>
        private static bool _canShow;

        /// <summary>
        /// 显示工作台主页
        /// </summary>
        public static void ShowHomePage(bool canShow)
        {
            _canShow = true;
            ShowHomePage();
        }

        public static void ShowHomePage()
        {
            if (!_canShow)
                return;
            // The lambda sets a localized title on p and returns a new container as the view's
            // content.
            ClientRuntime.Workbench.ShowView(ViewId, (p) => {
                p.Title = "首页".L10N();
                return new WidgetContainer();
            });
        }
    }
}

/*
 * Fills this docking layout from a set of UI parts: main control in the centre, optional command
 * bar in the toolbar, and the related ModulerBlock view moved into the left panel.
 */
using DevExpress.Xpf.Docking;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Rbac.Menus.Controls
{
    /// <summary>
    /// MenuDockLayout.xaml 的交互逻辑
    /// </summary>
    public partial class MenuDockLayout : UserControl, ILayoutControl
    {
        public MenuDockLayout()
        {
            InitializeComponent();
        }

        private FrameworkElement GridControl = null;

        public void Arrange(UIComponents components)
        {
            this.mainContainer.Content = components.Main.Control;
            if (components.CommandsContainer != null)
            {
                this.toolBarContainer.Content = components.CommandsContainer.Control;
            }

            GridControl = components.Main.MainView.Relations.Find("ModulerBlock").Control;
            // Detached first, since a WPF element can have only one parent.
            GridControl.RemoveFromParent(true);
            this.leftPanel.Content = GridControl;
        }
    }
}

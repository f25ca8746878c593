/*
 * Arranges a generated form as a DockPanel, adding the commands container first and then the main
 * section, both docked Top in that order. The main section is only added when it is a DevExpress
 * LayoutControl. Before the main section is added, the form panels in its layout groups after the
 * first get negative vertical margins so that the groups sit closer together.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.LayoutControl;
using CYVIVO.Wpf.Controls;
using CYVIVO.AutoUI;
using System.Linq;



namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    using Dock = System.Windows.Controls.Dock;

    public class DockLayout : DockPanel, ILayoutControl
    {
        public void Arrange(UIComponents components)
        {
            var operationControl = components.CommandsContainer;
            if (operationControl != null)
            {
                // The margin is 5 on the left, top and right and 0 at the bottom, so the command
                // bar meets the main section directly.
                operationControl.Control.Margin = new Thickness(5, 5, 5, 0);

                DockPanel.SetDock(operationControl.Control, Dock.Top);
                Children.Add(operationControl.Control);
            }

            // A main control of any other type is not added to the panel at all.
            if (components.Main.Control is LayoutControl mainSection)
            {
                SetPanelMargin(mainSection);
                DockPanel.SetDock(mainSection, Dock.Top);
                Children.Add(mainSection);
            }
        }

        /// <summary>
        /// Only direct children whose exact type is LayoutGroup count here, because GetType is
        /// compared, so subclasses are skipped. The first such group is left alone, and each later
        /// one has the FormPanel found by GetLogicalChild given top and bottom margins of -5. For
        /// example, with three groups, groups 2 and 3 are pulled 5 units tighter above and below.
        /// </summary>
        private void SetPanelMargin(LayoutControl control)
        {
            if (control == null)
            {
                return;
            }

            var groups = control.Children.OfType<FrameworkElement>()
                .Where(p => p.GetType() == typeof(LayoutGroup))
                .ToList();

            for (int i = 0; i < groups.Count; i++)
            {
                if (i == 0)
                {
                    continue;
                }

                var formPanel = groups[i].GetLogicalChild<FormPanel>();
                if (formPanel != null)
                {
                    formPanel.Margin = new Thickness(0, -5, 0, -5);
                }
            }
        }
    }
}

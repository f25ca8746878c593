/*
 * A modal window that docks the given control above a right-aligned row of buttons, one per entry
 * in Commands. The buttons are built only when the window loads, so Commands and DefaultButton can
 * still be changed between construction and showing, for example by the config callback of
 * Workbench.ShowDialog. Clicking a button stores its index in Result and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using CYVIVO.View.Workbench;

namespace CYVIVO.Wpf.Workbench
{
    /// <summary>
    /// 对话框：内容在上，一排按钮（Commands，默认“确定”“取消”）在下；按下按钮时 Result 为它的序号并关闭
    /// （Closing 中可取消），直接关闭时 Result 为 -1
    /// </summary>
    public class DialogContent : Window, IDialogContent
    {
        /// <summary>
        /// A WrapPanel lets the buttons wrap onto a new line when the dialog is too narrow for all
        /// of them.
        /// </summary>
        private readonly DevExpress.Xpf.Core.XPFItemsControl _buttons = new DevExpress.Xpf.Core.XPFItemsControl { ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel))), HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(8) };

        public DialogContent(FrameworkElement control)
        {
            this.Control = control;
            this.Commands = new ObservableCollection<string> { "确定".L10N(), "取消".L10N() };
            // -1 means that no button closed the dialog, for example after the title-bar close.
            this.Result = -1;
            this.Width = 600;
            this.Height = 420;
            this.ShowInTaskbar = false;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var dock = new DockPanel();
            DockPanel.SetDock(_buttons, System.Windows.Controls.Dock.Bottom);
            dock.Children.Add(_buttons);
            dock.Children.Add(control);
            this.Content = dock;
            // Buttons are created at Loaded rather than here, so commands added or replaced after
            // construction still get buttons.
            this.Loaded += (s, e) => this.CreateButtons();
        }

        /// <summary>对话框的内容</summary>
        public FrameworkElement Control { get; }

        public IList<string> Commands { get; }

        public int DefaultButton { get; set; }

        public int Result { get; set; }

        private void CreateButtons()
        {
            // Clearing first keeps a second Loaded from adding a duplicate row of buttons.
            _buttons.Items.Clear();
            for (int i = 0; i < this.Commands.Count; i++)
            {
                // Each handler captures its own copy of the index; capturing i itself would give
                // every button the final loop value.
                var index = i;
                // DefaultButton defaults to 0, so Enter presses the first command ("确定" unless
                // Commands was replaced); an index outside the list marks no button as default.
                var button = new DevExpress.Xpf.Core.SimpleButton { Content = this.Commands[i], MinWidth = 80, Margin = new Thickness(6, 0, 0, 0), IsDefault = i == this.DefaultButton };
                button.Click += (s, e) =>
                {
                    this.Result = index;
                    this.Close();
                    // Closing 中取消时对话框仍在，序号恢复为没有按下
                    if (this.IsVisible) this.Result = -1;
                };
                _buttons.Items.Add(button);
            }
        }
    }
}

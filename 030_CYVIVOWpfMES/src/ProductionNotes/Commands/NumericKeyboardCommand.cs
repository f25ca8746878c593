/*
 * Opens a numeric keypad in a workbench dialog. When the dialog closes with result 0, it converts
 * the entered value to decimal and passes it, with the command parameter, to the callback given at
 * construction. The dialog stays open if the keypad reports an error, or if conversion or the
 * callback throws, in which case the exception is shown through Alert. Once the dialog content
 * loads, the keypad buttons are enlarged.
 */
using CYVIVO.Wpf.MES.Controls;
using CYVIVO.Wpf.Workbench;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Button = DevExpress.Xpf.Core.SimpleButton;

namespace CYVIVO.Wpf.MES.ProductionNotes.Commands {
    internal class NumericKeyboardCommand : ICommand {

        private Action<decimal, object> _action;

#pragma warning disable 67

        public event EventHandler CanExecuteChanged;

#pragma warning restore 67

        public NumericKeyboardCommand(Action<decimal, object> action) {
            _action = action;
        }

        public bool CanExecute(object parameter) {
            return true;
        }

        public void Execute(object parameter) {
            var editor = new NumericKeyboardCtl();

            // A new GUID is the dialog key on each call, so every execution passes a different
            // key.
            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), editor, w => {
                w.Title = "输入数量".L10N();
                w.Height = 500;
                w.Width = 400;
                if ((w as DialogContent) is DialogContent dc) {
                    dc.Loaded += Dc_Loaded;
                    dc.ShowInTaskbar = false;
                }
                
                w.Closing += (s, e) => {
                    // Any result other than 0 lets the dialog close without reading the value or
                    // calling the callback.
                    if (w.Result != 0) { return; }
                    if (editor.HasError) {
                        e.Cancel = true;
                        return;
                    }

                    // Cancelling the close on an exception keeps the keypad open so the entry can
                    // be corrected.
                    try {
                        decimal val = editor.Value.ConvertTo<decimal>();
                        _action?.Invoke(val, parameter);
                    }
                    catch (Exception ex) {
                        e.Cancel = true;
                        ex.Alert();
                    }
                };
            });
        }

        /// <summary>
        /// Sets each SimpleButton in the XPFItemsControl returned by GetLogicalChild to 50 high and
        /// 120 wide, and skips items of any other type.
        /// </summary>
        private void Dc_Loaded(object sender, RoutedEventArgs e) {
            var dc = sender as DialogContent;
            var items = dc.GetLogicalChild<DevExpress.Xpf.Core.XPFItemsControl>();
            foreach(var item in items.Items) {
                var btn = item as Button;
                if(btn!=null) {
                    btn.Height = 50;
                    btn.Width = 120;
                }             
            }
        }
    }
}

/*
 * Runs a series of actions on a thread-pool thread behind a modal, topmost marquee progress dialog
 * that shows each action's Tips text. GenerateWaitDialog blocks in ShowDialog until the worker
 * closes the dialog through its dispatcher. Afterwards a caught exception is alerted; otherwise a
 * non-empty success message is shown. An exception stops the remaining actions.
 */
using System;
using System.Text;
using System.Windows;
using Controls = CYVIVO.Wpf.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes
{
    public static class WaitDialogHelper
    {
        public static void RunWaitDialog(string successMsg, params ActionParam[] actionParas)
        {
            GenerateWaitDialog(successMsg, actionParas);
        }

        public static void RunWaitDialog(StringBuilder successMsgBuilder, params ActionParam[] actionParas)
        {
            // The builder is turned into a string up front, so later changes to it do not affect
            // the message.
            string successMsg = successMsgBuilder.ToString();

            GenerateWaitDialog(successMsg, actionParas);
        }

        private static void GenerateWaitDialog(string successMsg, params ActionParam[] actionParas)
        {
            Exception exception = null;

            var win = new Wpf.Controls.WaitProgress.WaitDialog();
            win.Text = string.Empty;
            win.Width = 500;
            win.WindowStyle = WindowStyle.None;
            win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            win.Topmost = true;
            win.GetLogicalChild<DevExpress.Xpf.Editors.ProgressBarEdit>().StyleSettings = new DevExpress.Xpf.Editors.ProgressBarMarqueeStyleSettings();
            win.ShowInTaskbar = false;


            System.Threading.ThreadPool.QueueUserWorkItem(oo =>
            {
                try
                {
                    actionParas.ForEach(actionPara =>
                    {
                        // The tip is set through the dispatcher because the dialog belongs to the
                        // UI thread; Invoke waits, so each tip is shown before its action starts.
                        Application.Current.Dispatcher.Invoke(new Action(() => { win.Text = actionPara.Tips; }));

                        actionPara.Action();
                    });
                }
                catch (Exception ex)
                {
                    exception = ex;
                }

                // Closing is queued with BeginInvoke and is reached whether or not an action
                // failed, so ShowDialog returns in both cases.
                var action = new Action(() => win.DialogResult = true);
                win.Dispatcher.BeginInvoke(action, null);
            });

            win.ShowDialog();


            if (exception != null)
                exception.Alert();
            else if (successMsg.IsNotEmpty())
                ClientRuntime.MessageService.ShowMessage(successMsg, "操作提示".L10N());

        }


    }

    /// <summary>
    /// Pairs one unit of work with the text displayed while it runs.
    /// </summary>
    public class ActionParam
    {
        public System.Action Action { get; set; }
        public string Tips { get; set; }

    }


}

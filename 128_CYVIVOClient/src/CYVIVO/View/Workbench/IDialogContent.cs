/*
 * Defines the contract for a dialog with window-like size and style settings, a content element
 * and a row of buttons. The result is the index of the pressed button. Example: with the default
 * two buttons, 确定 gives 0, 取消 gives 1, and closing the window directly gives -1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace CYVIVO.View.Workbench
{
    /// <summary>
    /// 对话框：内容下方一排按钮（Commands），按下的按钮的序号为 Result，关闭前发生 Closing（可取消）
    /// </summary>
    public interface IDialogContent
    {
        string Title { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        double MinWidth { get; set; }
        double MinHeight { get; set; }
        WindowStyle WindowStyle { get; set; }

        /// <summary>对话框的内容</summary>
        FrameworkElement Control { get; }

        /// <summary>按钮的文字，按顺序排放；默认为“确定”“取消”</summary>
        IList<string> Commands { get; }

        /// <summary>回车时按下的按钮的序号</summary>
        int DefaultButton { get; set; }

        /// <summary>按下的按钮的序号，直接关闭时为 -1</summary>
        int Result { get; set; }

        /// <summary>关闭之前（设置 Cancel 不关闭）</summary>
        event CancelEventHandler Closing;

        /// <summary>关闭之后</summary>
        event EventHandler Closed;

        /// <summary>关闭对话框</summary>
        void Close();
    }
}

/*
 * Lets the user drag the panel's right edge to stretch it. A left press within 3 pixels of that
 * edge starts a drag, each move reports the horizontal change through Extrudeing, and release ends
 * the drag and raises ExtrudeComplete with 0. MouseDownPT and StartExtrude carry the state between
 * the three mouse handlers, so a move only reports after a qualifying press.
 */
using System;
using System.Windows.Forms;

namespace CYVIVO.Gantt
{
    public class StretchPanel : Canvas
    {
        /// <summary>
        /// Reference position for the next drag delta; during a drag only its X is advanced.
        /// </summary>
        System.Drawing.Point MouseDownPT;
        public StretchPanel()
        {
            this.SetStyle(
              ControlStyles.UserPaint |
              ControlStyles.ResizeRedraw |
              ControlStyles.AllPaintingInWmPaint |
              ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            // 設定這個物件是否由使用者繪製，若為否則由作業系統繪製，
            // 若設為 true 必須覆寫 OnPaint 方法自行繪製。
            // 其三個參數意義如下：
            // ResizeRedraw：當控制項大小改變時重繪控制項
            // AllPaintingInWmPaint：收到 WM_ERASEBKGND 消息時忽略擦除背景，
            // 減少閃爍。
            // OptimizedDoubleBuffer：繪製時使用兩層緩衝，減少閃爍。
        }
        public bool StartExtrude { get; set; } = false;
        public delegate void ExtrudeHandle(Panel pl, int effectValue);

        public event ExtrudeHandle ExtrudeComplete;
        public event ExtrudeHandle Extrudeing;

        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                if (StartExtrude && (e.Button == MouseButtons.Left))
                {
                    // The delta is measured from the previous move, not from the press: moves at X
                    // 200 then 205 report 5, so listeners must add the deltas up.
                    if (Extrudeing != null)
                        Extrudeing(this, e.X - MouseDownPT.X);    //拉管組中
                    MouseDownPT.X = e.X;
                }

                // Cursor feedback uses the same 3-pixel band as OnMouseDown: with a width of 300,
                // VSplit shows for X 297 and above.
                if (this.Width - e.X <= 3)    //拉伸標準線
                    this.Cursor = Cursors.VSplit;
                else
                    this.Cursor = Cursors.Default;

            }
            catch (Exception)
            {
            }

            base.OnMouseMove(e);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {

            MouseDownPT = new System.Drawing.Point(e.X, e.Y);
            if (!StartExtrude && (e.Button == MouseButtons.Left))
            {
                if (this.Width - e.X <= 3)    //拉伸的線，啟動拉管線
                    StartExtrude = true;
            }
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.Cursor = Cursors.Default;
            if (StartExtrude && (e.Button == MouseButtons.Left))
            {
                StartExtrude = false;
                if (ExtrudeComplete != null)
                    ExtrudeComplete(this, 0);   //拉管組到最終，送出終止事件
            }
            base.OnMouseUp(e);
        }
    }
}

namespace CYVIVO.Gantt
{
    partial class FrmTest
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">有受控資源應該要處置則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器
        /// 修改此方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.aP_Content1 = new CYVIVO.Gantt.AP_Content();
            this.SuspendLayout();
            // 
            // aP_Content1
            // 
            this.aP_Content1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.aP_Content1.Location = new System.Drawing.Point(0, 0);
            this.aP_Content1.Name = "aP_Content1";
            this.aP_Content1.Size = new System.Drawing.Size(1146, 755);
            this.aP_Content1.TabIndex = 0;
            // 
            // FrmTest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1146, 755);
            this.Controls.Add(this.aP_Content1);
            this.Name = "FrmTest";
            this.Text = "FrmTest";
            this.ResumeLayout(false);

        }
        private AP_Content aP_Content1;
        #endregion
    }
}

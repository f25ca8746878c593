/*
 * Shows AP_Content panels in a form: one docked fill from the designer, one added at construction.
 */
using System.Windows.Forms;

namespace CYVIVO.Gantt
{
    public partial class FrmTest : Form
    {
        public FrmTest()
        {
            InitializeComponent();
            AP_Content ap_content1 = new AP_Content();
            this.Controls.Add(ap_content1);
            ap_content1.Show();
        }

    }
}

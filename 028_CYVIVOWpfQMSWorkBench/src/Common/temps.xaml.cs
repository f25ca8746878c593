/*
 * Code-behind for a plain Grid-based view that only loads its XAML.
 */
namespace CYVIVO.Wpf.QMS.WorkBench.Common
{
    /// <summary>
    /// temps.xaml 的互動邏輯
    /// </summary>
    public partial class temps : System.Windows.Controls.Grid
    {
        public temps()
        {
            this.InitializeComponent();
        }
    }
}

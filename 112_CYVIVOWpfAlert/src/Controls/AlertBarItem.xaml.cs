namespace CYVIVO.Wpf.Alert.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// AlertBarItem.xaml interakciós logikája.
    /// </summary>
    public partial class AlertBarItem : UserControl
    {        
        /// <summary>
        /// Initializes a new instance of the <see cref="AlertBarItem" /> class.
        /// </summary>
        public AlertBarItem()
        {
            // Builds AlertItem from the markup and attaches its click handler.
            InitializeComponent();
        }

        /// <summary>
        /// Attached by the markup's ItemClick on AlertItem, so renaming this method also requires
        /// changing the XAML.
        /// </summary>
        private void AlertItem_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
        }
    }
}

// Stand-in for DevExpress WPF (DevExpress.Xpf.Core, not served): the simple button is a WPF button. No DevExpress
// behaviour is rebuilt.
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    /// <summary>The DevExpress button: a WPF button.</summary>
    public class SimpleButton : Button
    {
    }
}

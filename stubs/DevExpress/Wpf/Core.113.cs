// Stand-in for DevExpress WPF core (DevExpress.Xpf.Core, not served): the border that 113's portal dialogs paint. A WPF
// border; no DevExpress behaviour.
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    /// <summary>A border.</summary>
    public class DXBorder : Border
    {
    }
}

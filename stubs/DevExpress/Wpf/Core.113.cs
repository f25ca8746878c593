// Stand-in for DevExpress WPF core (DevExpress.Xpf.Core, not served): the border that 113's portal dialogs paint (a WPF
// border) and the list box that 028's history boards show their items in (a WPF list box). No DevExpress behaviour is rebuilt.
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    /// <summary>A border.</summary>
    public class DXBorder : Border
    {
    }

    /// <summary>The list box.</summary>
    public class DXListBox : ListBox
    {
    }
}

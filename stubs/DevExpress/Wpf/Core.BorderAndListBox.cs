// Stand-in for DevExpress WPF core (DevExpress.Xpf.Core, not served): the border that 113's portal dialogs paint (a WPF
// border), the list box that 028's history boards show their items in (a WPF list box) and the inverting converter of
// 113's catalog editor. No DevExpress behaviour is rebuilt.
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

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

    /// <summary>Converts a bool to its inverse (both ways).</summary>
    public class BoolInverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }
}

/*
 * A multi-value converter that also works as a XAML markup extension by returning itself. It picks
 * a text brush: gray when a value is missing or the widget is already placed in the model's portal
 * layout, matched by WidgetId, and the bright brush otherwise.
 */
using CYVIVO.Common.Portals;
using CYVIVO.Wpf.Common.Portals.Model;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace CYVIVO.Wpf.Common.Portals.Editors
{
    public class ForegroundConverterExtension : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// Each converter instance creates its own brushes, parsed once from the hex colour
        /// strings.
        /// </summary>
        private SolidColorBrush _brightColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4C4FDB"));
        private SolidColorBrush _gray = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CCCCCC"));

        public WidgetSelectorModel Model { get; set; }

        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding must supply at least two values: the selector model first and the widget
            // second. A value of the wrong type becomes null through as and gives gray.
            var model = value[0] as WidgetSelectorModel;
            var isInPortal = value[1] as Widget;
            if (isInPortal == null || model == null) { return _gray; }
            var list = model.PortalLayoutList;
            // Gray marks a widget that is already in the layout list; the bright colour marks one
            // that can still be added.
            return list.Any(p => p.WidgetId == isInPortal.Id) ? _gray : _brightColor;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}

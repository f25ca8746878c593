/*
 * Shows a read-only tip in large green text on a light gray background, bound to the property's
 * text. The box stays collapsed while the text is empty and appears once a value arrives.
 */
using System;
using System.Windows;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using CYVIVO.ManagedProperty;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.Common.Editors
{
    public class TipsEditor : TextEditor
    {
         public const string EditorName = "TipsEditor";
         protected override DependencyProperty BindingProperty()
         {
             return TextEdit.TextProperty;
         }
         protected override FrameworkElement CreateEditingElement()
                  {
                      // Starts collapsed, so an empty tip takes no layout space until the binding
                      // supplies text.
                      var txt = new TextEdit()
                      {
                          Name = Meta.Name,
                          FontSize = 24,
                          Foreground = new SolidColorBrush(Colors.Green),
                          Background = new SolidColorBrush(Colors.LightGray),
                          IsReadOnly = true,
                          BorderThickness = new Thickness(0),
                          Padding = new Thickness(0),
                          Visibility = Visibility.Collapsed,
                      };
                      // Visibility is recomputed on each value change: non-empty text shows the
                      // box, and clearing it collapses the box again.
                      txt.EditValueChanged += (s, e) =>
                      {
                          txt.Visibility = txt.Text.IsNotEmpty() ? Visibility.Visible : Visibility.Collapsed;
                      };
                      ResetBinding(txt);
                      
                      SetAutomationElement(txt);
                      return txt;
                  }
    }
}

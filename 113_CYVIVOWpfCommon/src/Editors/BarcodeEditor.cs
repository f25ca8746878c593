/*
 * Builds a barcode text box: a DevExpress TextEdit with font size 24, a light green background and
 * a length cap taken from the bound property's metadata, registered for read-only state and
 * automation. Pressing Enter writes the text to the binding source at once. Whenever the data
 * context implements IFocusTrigger, its Focused event moves keyboard focus into the box.
 */
using System;
using System.Windows;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Editors;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Controls;
using CYVIVO.MetaModel;

namespace CYVIVO.Wpf.Common.Editors
{
    public class BarcodeEditor : TextEditor
    {
        public const string EditorName = "BarcodeEditor";

        protected override DependencyProperty BindingProperty()
        {
            return TextEditBase.TextProperty;
        }

        protected override FrameworkElement CreateEditingElement()
        {
            var txtBarcode = new TextEdit { Name = Meta.Name };

            #region 设置字体基本样式

            txtBarcode.FontSize = 24;
            txtBarcode.Background = new SolidColorBrush(Colors.LightGreen);

            txtBarcode.KeyDown += this.TxtBarcode_KeyDown;
            ResetBinding(txtBarcode);

            // Reads the managed property's metadata for the owner's entity type; if it is not an
            // IPropertyMetadata, or MaxLength does not convert to an int, the box keeps its
            // default length limit.
            var property = ((EntityPropertyViewMeta)this.Meta).PropertyMeta.ManagedProperty.GetMeta(((EntityPropertyViewMeta)this.Meta).PropertyMeta.Owner.EntityType) as IPropertyMetadata;
            if (property != null)
            {
                var maxLength = property.MaxLength.ConvertTo<int?>();
                if (maxLength != null)
                {
                    txtBarcode.MaxLength = maxLength.Value;
                }
            }

            #endregion 设置字体基本样式

            #region 聚焦
            EventHandler focuse = (x, y) =>
            {
                txtBarcode.Focus();
            };
            txtBarcode.DataContextChanged += (s, e) =>
            {

                // Detaching from the previous context stops an old trigger from still focusing
                // this box after the data context changes.
                var oldfoucse = e.OldValue as IFocusTrigger;
                if (oldfoucse != null)
                {
                    oldfoucse.Focused -= focuse;
                };

                var focuseTrigger = e.NewValue as IFocusTrigger;

                if (focuseTrigger != null)
                {
                    focuseTrigger.Focused += focuse;
                }
            };
            #endregion

            this.AddReadOnlyComponent(txtBarcode, TextEditBase.IsReadOnlyProperty, true);

            this.SetAutomationElement(txtBarcode);
            return txtBarcode;
        }

        protected virtual void TxtBarcode_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Pushes the current text to the source right away instead of waiting for the
                // binding's usual update.
                var be = (sender as TextEdit).GetBindingExpression(TextEdit.TextProperty);
                if (be != null)
                {
                    be.UpdateSource();
                }

                // Marking the key handled stops other handlers from processing the Enter further.
                e.Handled = true;
            }
        }
    }
}

/*
 * Edits a config value through a read-only text box and an edit button that opens a modal details
 * dialog. The text box's Text is the binding target that BindingProperty returns. The button calls
 * PopupEdit, which copies the current value into a new instance of the config's value type and
 * shows a details view generated for that type over the copy. The copy is written back to the view
 * model only when the dialog closes with OK, so cancelling leaves the original value untouched.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Windows;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Domain;
using CYVIVO.View.Workbench;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using CYVIVO.Common.CollectBarcodeConverters;

namespace CYVIVO.Wpf.Common.Configs
{
   public class CategoryConfigValueEditor : PropertyEditor<EditorConfig>
   {
      public const string EditorName = "CategoryConfigValueEditor";

      /// <summary>
      /// Returns TextBox.Text as the property the value binds to, which matches the read-only
      /// TextBox built in CreateEditingElement.
      /// </summary>
      protected override System.Windows.DependencyProperty BindingProperty()
      {
         return TextBox.TextProperty;
      }

      protected override FrameworkElement CreateEditingElement()
      {
         DockPanel panel = new DockPanel();

         Button button = new Button();
         button.SetResourceReference(FrameworkElement.StyleProperty, "ImageButtonBaseStyle");
         button.Padding = new Thickness(0);
         Binding widthBinding = new Binding("ActualHeight");   // button的最小宽度和高度一致。大小和文本框大小一致。
         widthBinding.RelativeSource = RelativeSource.Self;
         button.SetBinding(FrameworkElement.WidthProperty, widthBinding);
         button.Content = IconManager.GetPackIcon("Edit", 16, 16);
         // The button docks Right and is added before the TextBox, so the TextBox, as the
         // DockPanel's last child, fills the remaining width.
         button.SetValue(DockPanel.DockProperty, System.Windows.Controls.Dock.Right);
         button.Click += (s, e) => { PopupEdit(); };
         // Tab skips the button and goes to the text box.
         KeyboardNavigation.SetIsTabStop(button, false);
         panel.Children.Add(button);

         // The box is read-only, so the popup dialog is the only way to change the value.
         TextBox textBox = new TextBox
         {
            AcceptsReturn = false,
            TextWrapping = TextWrapping.Wrap,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            Name = Meta.Name,
            IsReadOnly = true,
         };
         ResetBinding(textBox);  // 强制重新绑定数据，防止点击属性名导致和值的丢失绑定。
         panel.Children.Add(textBox);
         SetAutomationElement(textBox); // 设置自动化相关的元素

         RaisePropertyChangeEvents = true;
         return panel;
      }

      protected virtual void PopupEdit()
      {
         // The context's current object must be a ConfigDetailViewModel; for any other type the
         // as-cast gives null and the next member access throws.
         ConfigDetailViewModel viewModel = Context.CurrentObject as ConfigDetailViewModel;

         CloneOptions cloneOption = new CloneOptions(CloneActions.ReferenceJustDomainEntity
                 | CloneActions.ToTarget | CloneActions.FromSource | CloneActions.FromSourceToNewTargetWhenFromOtherMetaToHetero);
         // The dialog UI is generated from the same ValueType that tempValue is created from
         // below, so the view's fields match the edited object.
         DetailsUITemplate ui = new DetailsUITemplate(viewModel.ConfigViewModel.ValueType, "DetailsView");
         ControlResult control = ui.CreateUI();
         // 第一步，复制当前已有的值过去
         ConfigValue tempValue = Activator.CreateInstance(viewModel.ConfigViewModel.ValueType) as ConfigValue;
         // When there is no value yet, the dialog edits a freshly constructed default instance.
         if (viewModel.Value != null)
         {
            tempValue.Clone(viewModel.Value, cloneOption);
         }

         // 第二步，编辑编辑器中的值
         control.MainView.Data = tempValue;
         ClientRuntime.Workbench.ShowDialog(control, w =>
         {
            w.Title = "选择".L10N() + Meta.Label;
            w.Height = DialogHelper.GetHeight(control.MainView.Meta);
            w.MinWidth = 400;
            // An explicit control width gets 5 added; otherwise the width is 300 per detail
            // column, so 2 columns give 600, with MinWidth 400 as the floor.
            if (control.Control.Width > 0)
               w.Width = control.Control.Width + 5;
            else
               w.Width = 300 * ((WPFEntityViewMeta)control.MainView.Meta).DetailColumnsCount;
            w.Closing += (s, e) =>
            {
               // Only an OK result assigns the edited copy; any other result discards it.
               if (w.Result == UIDialogResult.OK)
                  viewModel.Value = tempValue;
            };
         });
      }
   }
}

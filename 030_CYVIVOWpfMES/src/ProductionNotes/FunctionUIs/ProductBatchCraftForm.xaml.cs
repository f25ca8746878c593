/*
 * Code-behind for a batch craft parameter list. Clicking the button opens a modal dialog that
 * edits a copy of the selected ProductBatchPara. While the user edits, the range text and the
 * upper and lower limits are recalculated whenever the standard value or tolerance changes. On
 * save, the copy is persisted through the controller and the edited fields are copied back to the
 * list item. The dialog's buttons are resized once it loads.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Services;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using CYVIVO.Wpf.Workbench;
using CYVIVO.View.Workbench;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using CYVIVO.Core.Lib.Extent;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs
{
    /// <summary>
    /// ProductBatchCraftForm.xaml 的交互逻辑
    /// </summary>
    public partial class ProductBatchCraftForm : UserControl
    {
        public ProductBatchCraftForm()
        {
            InitializeComponent();
        }
        private void btnProductBatch_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as ProductBatchCraftViewModel;
            // Throws when the DataContext is not a ProductBatchCraftViewModel; apart from this
            // check, vm is not used here.
            if (vm == null) throw new ValidationException("数据异常，请重新打开页面。".L10N());
            if (lbProductBatch.SelectedItem!=null)
            {
                var productbatch= lbProductBatch.SelectedItem as ProductBatchPara;
                if (productbatch!=null)
                {

                    var EditForm = new ProductBatchCraftEditCtl();

                    // Editing a clone means cancelling leaves the selected list item unchanged.
                    var Entity = new ProductBatchPara();
                    Entity.Clone(productbatch);

                    // Subscribing before the dialog opens keeps the range and limits in step with
                    // each edit.
                    Entity.PropertyChanged += EditEntity_PropertyChanged;

                    EditForm.DataContext = Entity;

                    // Commands are added in order, so a result of 0 means the first command, "保存".
                    // Any other result, including null, skips the save.
                    int? confirm = ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), EditForm,
                        w =>
                        {
                            w.Commands.Clear();
                            w.Commands.Add("保存");
                            w.Commands.Add("取消");
                            w.Width = 800;
                            w.Height = 300;

                            var dialog = w as DialogContent;
                            if (dialog != null)
                            {
                                dialog.Loaded += Dc_Loaded;
                                dialog.ShowInTaskbar = false;
                            }
                        });

                    if (confirm == 0)
                    {
                        // Id is set from the selected item before updating, so the update targets
                        // that item's Id.
                        Entity.Id = productbatch.Id;
                        AppRuntime.Service.Resolve<ProductBatchCraftController>().UpdateProductBatchPara(Entity);

                        // Only these five fields are copied back to the list item, which is then
                        // marked as saved.
                        productbatch.StandardValue = Entity.StandardValue;
                        productbatch.Tolerance = Entity.Tolerance ;
                        productbatch.ParaRange = Entity.ParaRange;
                        productbatch.LimitUpper = Entity.LimitUpper;
                        productbatch.LimitLower=Entity.LimitLower ;

                        productbatch.MarkSaved();
                    }

                }
            }
        }

        private void EditEntity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var productbatch = sender as ProductBatchPara;
            // Only standard value or tolerance changes trigger a recalculation. The range and
            // limit assignments below raise further events, which this filter ignores.
            if (productbatch!= null && e.PropertyName.Belongs(ProductBatchPara.StandardValueProperty.Name, ProductBatchPara.ToleranceProperty.Name))
            {
                // A negative tolerance is rejected by throwing from inside the property-changed
                // handler.
                if (productbatch.Tolerance < 0 )
                {
                    throw new ValidationException("工艺参数[{0}]公差必须大于等于0，请确认。".L10nFormat(productbatch.PararCode));
                }

                // A null tolerance counts as 0. For example, StandardValue 10 with a null
                // tolerance gives "10±0" and both limits 10; with tolerance 0.5 it gives "10±0.5",
                // upper 10.5 and lower 9.5.
                decimal tolerance = productbatch.Tolerance ?? 0;

                // The "0.#######" format keeps up to seven decimals and drops trailing zeros.
                productbatch.ParaRange = productbatch.StandardValue.ToString("0.#######") + "±" + tolerance.ToString("0.#######");
                productbatch.LimitUpper = productbatch.StandardValue + tolerance ;
                productbatch.LimitLower = productbatch.StandardValue - tolerance;
            }
        }
        /// <summary>
        /// Finds the dialog's XPFItemsControl holding its items and resizes each SimpleButton to
        /// 120 by 50; other items are skipped.
        /// </summary>
        private void Dc_Loaded(object sender, RoutedEventArgs e)
        {
            var dialog = sender as DialogContent;
            var itc = dialog.GetLogicalChild<XPFItemsControl>();

            foreach (var item in itc.Items)
            {
                var b = item as SimpleButton;
                if (b == null) continue;
                b.Height = 50;
                b.Width = 120;
            }
        }
    }
}

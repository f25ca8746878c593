/*
 * Code-behind for a manual report panel. The constructor fills the storage and shift combo boxes,
 * and a button lets the user pick a product lot for the view model. Which lots are offered depends
 * on the production note's process name: the process named "拌料" uses one controller query and
 * every other process uses another. Both queries are keyed by the production note id of
 * uiModel.DataContext.SilkWOProdNote.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes.ProductLots;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs
{
    /// <summary>
    /// ManualReportForm.xaml 的交互逻辑
    /// </summary>
    public partial class ManualReportForm : UserControl
    {
        public ManualReportForm()
        {
            this.InitializeComponent();
            // Both combo boxes list the display label of every enum value, in declaration order,
            // rather than the enum values themselves.
            this.cbbIsStorage.ItemsSource = Enum.GetValues(typeof(YesNo)).Cast<YesNo>().Select(p => p.ToLabel());
            cbxShift.ItemsSource = Enum.GetValues(typeof(WorkShift)).Cast<WorkShift>().Select(p => p.ToLabel());
        }
        private void LotBtn_Click(object sender, RoutedEventArgs e)
        {
            var uiModel = this.DataContext as ManualReportViewModel;
            if (uiModel == null)
                throw new Domain.Validation.ValidationException("数据异常，请重新打开页面。".L10N());
            var prodNotePropertys = uiModel.ProdNotePropertys;
            string prName = "";
            // Takes the InfoValue of the first property whose InfoName contains "工序名称". If none
            // matches, prName stays empty and the general lot query is used.
            foreach (var p in prodNotePropertys)
            {
                if (p.InfoName.Contains("工序名称"))
                {
                    prName = p.InfoValue;
                    break;
                }
            }
            // Both branches pass a first-load query called with an empty string and a paged query,
            // pass the ColorMother and Lot properties, and assign the chosen lot back to
            // uiModel.ProductLot.
            if (prName == "拌料")
                uiModel.ProductLot = DataEntitySelector.SelectOperation<ProductLot>(
               uiModel.ProductLot,
               "批次选择".L10N(),
               true,
               () => AppRuntime.Service.Resolve<ProductLotController>().GetBanLiaoProductLotsFromCs(
                   uiModel.DataContext.SilkWOProdNote.ProductionNoteId, ""),
                   pagingInfo => AppRuntime.Service.Resolve<ProductLotController>()
                       .GetBanLiaoProductLotsFromCs(uiModel.DataContext.SilkWOProdNote.ProductionNoteId, pagingInfo),
               ProductLot.ColorMotherProperty, ProductLot.LotProperty
               );
            else
                uiModel.ProductLot = DataEntitySelector.SelectOperation<ProductLot>(
              uiModel.ProductLot,
              "批次选择".L10N(),
              true,
              () => AppRuntime.Service.Resolve<ProductLotController>().GetProductLots(
                  uiModel.DataContext.SilkWOProdNote.ProductionNoteId, ""),
                  pagingInfo => AppRuntime.Service.Resolve<ProductLotController>()
                      .GetProductLots(uiModel.DataContext.SilkWOProdNote.ProductionNoteId, pagingInfo),
              ProductLot.ColorMotherProperty, ProductLot.LotProperty
              );

        }
    }
}

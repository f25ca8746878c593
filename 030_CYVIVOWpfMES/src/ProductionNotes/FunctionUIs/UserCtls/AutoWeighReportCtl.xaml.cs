/*
 * A WPF control for an automatic-weighing production report, which expects a
 * ProductReportViewModel as its DataContext. The constructor fills the combo boxes with enum
 * labels. The four auxiliary-material buttons share ShowSelAssistsWin, which loads the weights for
 * the production note's process and shows a selection dialog. When the user confirms a choice, a
 * per-button callback writes it back to the view model. The lot button opens an entity selector
 * whose lots are filtered by the production note and the view model's current host direction.
 */
namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
    using DevExpress.Xpf.Core;
    using CYVIVO.ZENNOTIA.BaseData;
    using CYVIVO.ZENNOTIA.BaseData.Enums;
    using CYVIVO.Core.Enums;
    using CYVIVO.Core.Processs.Enums;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Items.AssistWeights;
    using CYVIVO.Items.AuxWeights;
    using CYVIVO.MES.ProductionNotes.ProductLots;
    using CYVIVO.MES.SilkWorkOrders.Datas;
    using CYVIVO.MetaModel;
    using CYVIVO.Packages;
    using CYVIVO.Packages.ItemLabels;
    using CYVIVO.Rbac;
    using CYVIVO.View.Workbench;
    using CYVIVO.Wpf.Common;
    using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
    using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
    using CYVIVO.Wpf.Workbench;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public partial class AutoWeighReportCtl : UserControl
    {
        public AutoWeighReportCtl()
        {
            this.InitializeComponent();

            // The shift, water and flyer combos list only the enum labels, with no blank entry, so
            // the user can only pick one of the enum values.
            this.cbx.ItemsSource = from p in typeof(WorkShift).GetEnumValues().Cast<WorkShift>()
                                          select p.ToLabel();

            // A leading string.Empty gives a blank choice ahead of the enum labels, so the host
            // direction can be left unselected; the factory, glue type and twist lists below are
            // built the same way.
            var hostDirections = new List<string> { string.Empty };
            hostDirections.AddRange(from p in typeof(HostDirection).GetEnumValues().Cast<HostDirection>()
                                    select p.ToLabel());
            this.cbxHost.ItemsSource = hostDirections;

            var fcts = new List<string> { string.Empty };
            fcts.AddRange(from p in typeof(FactoryEnum).GetEnumValues().Cast<FactoryEnum>()
                          select p.ToLabel());
            this.cbxAllocateFactory.ItemsSource = fcts;

            this.cbxWater.ItemsSource = from p in typeof(YesNo).GetEnumValues().Cast<YesNo>()
                                        select p.ToLabel();

            var glueTypes = new List<string> { string.Empty };
            glueTypes.AddRange(from p in typeof(GlueType).GetEnumValues().Cast<GlueType>()
                               select p.ToLabel());
            this.cbxGlueType.ItemsSource = glueTypes;

            var twists = new List<string> { string.Empty };
            twists.AddRange(from p in typeof(TwistDirection).GetEnumValues().Cast<TwistDirection>()
                            select p.ToLabel());
            this.cbxTwist.ItemsSource = twists;

            this.cbxIsFlyer.ItemsSource = from p in typeof(YesNo).GetEnumValues().Cast<YesNo>()
                                          select p.ToLabel();

        }

        #region 副材

        private void fixtureBtn_Click(object sender,RoutedEventArgs e)
        {
            // For trays, the selected item's Weight is also copied into FixtureWeight, so the
            // weight follows the chosen type.
            this.ShowSelAssistsWin(AssistType.Tray,
                                  (uiModel, selModel) =>
                                  {
                                      uiModel.FixtureType = selModel.SelAssistWeight;
                                      uiModel.FixtureWeight = selModel.SelAssistWeight.Weight;
                                  });

        }

        private void ingotCylinderBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only the type is recorded for ingot cylinders; unlike tray and partition, no weight
            // field is set.
            this.ShowSelAssistsWin(AssistType.IngotCylinder,
                                  (uiModel, selModel) =>
                                  {
                                      uiModel.IngotCylinderType = selModel.SelAssistWeight;
                                  });

        }

        private void partitionBtn_Click(object sender, RoutedEventArgs e)
        {
            this.ShowSelAssistsWin(AssistType.Partition,
                                  (uiModel, selModel) =>
                                  {
                                      uiModel.PartitionType = selModel.SelAssistWeight;
                                      uiModel.PartitionWeight = selModel.SelAssistWeight.Weight;
                                  });

        }


        private void stretchFilmBtn_Click(object sender, RoutedEventArgs e)
        {
            // As with ingot cylinders, only the stretch film type is stored.
            this.ShowSelAssistsWin(AssistType.StretchFilm,
                                  (uiModel, selModel) =>
                                  {
                                      uiModel.StretchFilmType = selModel.SelAssistWeight;
                                  });
        }


        /// <summary>
        /// Throws a ValidationException when the DataContext is not a ProductReportViewModel,
        /// before any data is loaded. The callback runs only after the user confirms with a
        /// selection.
        /// </summary>
        private void ShowSelAssistsWin(AssistType assistType, Action<ProductReportViewModel, SelAssistViewModel> action)
        {
            var uiModel = this.DataContext as ProductReportViewModel;
            if (uiModel == null) throw new ValidationException("数据异常，请重新打开页面。".L10N());

            // Weights are filtered by assist type and the process of the current production note.
            var weights = AppRuntime.Service.Resolve<AssistWeightController>().GetAssistWeights(assistType, uiModel.DataContext.SilkWOProdNote.ProductionNote.ProcessId.Value);
            var module = CommonModel.Modules.FindModule(typeof(MainViewModel));
            var selModel = new SelAssistViewModel()
            {
                AssistWeightItems = weights.ToList(),
            };

            var selCtl = new SelAssistCtl();
            selCtl.DataContext = selModel;

            // A fresh GUID is used as the dialog key, so each call gets a distinct key.
            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString("N"), selCtl, v =>
            {
                v.Title = "辅材选择".L10N();
                v.Width = 400;
                v.Height = 400;
                DialogContent dc = v as DialogContent;
                if (dc != null)
                {
                    // Dc_Loaded resizes the dialog's buttons once its content has loaded.
                    dc.Loaded += new RoutedEventHandler(this.Dc_Loaded);
                    dc.ShowInTaskbar = false;
                }

                // Any result other than OK closes the dialog without changes. OK with nothing
                // selected shows an error and cancels the close, so the dialog stays open for
                // another pick.
                v.Closing += (o, ve) =>
                {
                    if (v.Result != DialogResult.OK) { return; }

                    if (selModel.SelAssistWeight == null)
                    {
                        ClientRuntime.MessageService.ShowError("请选择辅材。".L10N());
                        ve.Cancel = true;
                        return;
                    }

                    // The callback receives the uiModel captured when the dialog opened, along
                    // with the selection model.
                    action(uiModel, selModel);
                };
            });
        }

        #endregion

        #region 批次

        private void LotBtn_Click(object sender, RoutedEventArgs e)
        {
            var uiModel = this.DataContext as ProductReportViewModel;
            if (uiModel == null) throw new ValidationException("数据异常，请重新打开页面。".L10N());

            // The value returned by SelectOperation replaces ProductLot. It is given the current
            // lot, a title, an unpaged loader (null paging) and a paged loader, plus the
            // ColorMother and Lot properties.
            uiModel.ProductLot = DataEntitySelector.SelectOperation(uiModel.ProductLot, "批次选择".L10N(), true,
                () =>
                {
                    // Both loaders read uiModel.HostDirection when they run, not when the button
                    // is clicked, so the lots offered follow the host direction currently set.
                    return AppRuntime.Service.Resolve<ProductLotController>()
                                        .GetProductLots(uiModel.DataContext.SilkWOProdNote.ProductionNoteId, uiModel.HostDirection, null);
                }, (pagingInfo) =>
                {
                    return AppRuntime.Service.Resolve<ProductLotController>()
                                        .GetProductLots(uiModel.DataContext.SilkWOProdNote.ProductionNoteId, uiModel.HostDirection, 
                                        pagingInfo);
                }, ProductLot.ColorMotherProperty, ProductLot.LotProperty);

        }

        #endregion



        /// <summary>
        /// Sets each SimpleButton among the items of the XPFItemsControl found in the dialog to 120
        /// by 50; items that are not SimpleButtons are left as they are.
        /// </summary>
        private void Dc_Loaded(object sender, RoutedEventArgs e)
        {
            var dc = sender as DialogContent;
            var wrapPanel = dc.GetLogicalChild<XPFItemsControl>();
            foreach (var item in wrapPanel.Items)
            {
                var btn = item as SimpleButton;
                if (btn != null)
                {
                    btn.Height = 50;
                    btn.Width = 120;
                }
            }
        }
    }
}

/*
 * Code-behind for an edit form whose DataContext is a ProductBatchRecipeDetail. The constructor
 * fills four combo boxes with enum labels. One click handler writes a quantity returned through
 * NumericKeyboardCommand into the entity property named by the button's Tag. Another validates the
 * current item and then lets the user pick a new one from a paged selector, copying its code and
 * name onto the entity. Both handlers read DataContext at click time, so it must be set before the
 * buttons are used.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductBatchRecipes;
using CYVIVO.MES.Recipes;
using CYVIVO.Services;
using CYVIVO.Wpf.MES.Controls;
using CYVIVO.Wpf.MES.ProductionNotes.Commands;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
    /// <summary>
    /// AddProductBatchRecipeCtl.xaml 的交互逻辑
    /// </summary>
    public partial class AddProductBatchRecipeCtl : UserControl
    {
        public AddProductBatchRecipeCtl()
        {
            InitializeComponent();
            // Each box lists the ToLabel text of every enum value in declaration order, so its
            // items are strings rather than the enum values themselves.
            siloCodeCbx.ItemsSource = typeof(SiloCode).GetEnumValues().Cast<SiloCode>().Select(p => p.ToLabel());
            productTypeCbx.ItemsSource = typeof(RecipeProductType).GetEnumValues().Cast<RecipeProductType>().Select(p => p.ToLabel());
            inUseCbx.ItemsSource = typeof(YesNo).GetEnumValues().Cast<YesNo>().Select(p => p.ToLabel());
            isFirstCbx.ItemsSource = typeof(YesNo).GetEnumValues().Cast<YesNo>().Select(p => p.ToLabel());
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var entity = this.DataContext as ProductBatchRecipeDetail;
            var btn = sender as Button;
            // The callback receives the entered quantity and the Tag. A null Tag does nothing, and
            // a Tag that names no property in the entity's PropertyContainer is ignored.
            var cmdObj = new NumericKeyboardCommand((qty, para) =>
            {
                if (para == null) return;
                var proerty = entity.PropertyContainer.Find(para.ToString());

                if (proerty != null)
                    entity.SetProperty(proerty, qty);
            });
            // The Tag carries the property name, so each button declared in XAML chooses the field
            // it edits.
            cmdObj.Execute(btn.Tag);
        }

        private void ItemBtn_Click(object sender, RoutedEventArgs e)
        {
            var uiModel = this.DataContext as ProductBatchRecipeDetail;
            if (uiModel == null) throw new ValidationException("数据异常，请重新打开页面。".L10N());
            // A row that already holds an item must pass IsMatchItemGroup for this recipe before
            // that item can be replaced. Otherwise the user is told to delete and re-add the row.
            if (uiModel.ItemId.HasValue && uiModel.ItemId.Value > 0)
            {
                var bResult = AppRuntime.Service.Resolve<ProductBatchRecipeController>().IsMatchItemGroup(uiModel.ItemId, uiModel.ProductBatchRecipeId);
                if (!bResult)
                    throw new ValidationException("物料数据异常，请删除后重新添加。".L10N());
            }

            // keyWordData is captured by both loader lambdas, so every load reads the keyword
            // currently typed in the selector. The first loader passes null paging info, and the
            // second passes the requested page.
            var keyWordData = new KeyWordData();
            uiModel.Item = DataEntitySelector.SelectOperation(uiModel.Item, "物料选择".L10N(), true, () => AppRuntime.Service.Resolve<ProductBatchRecipeController>().GetItem(null, keyWordData.KeyWord, uiModel.ProductBatchRecipeId), (pagingInfo) => AppRuntime.Service.Resolve<ProductBatchRecipeController>().GetItem(pagingInfo, keyWordData.KeyWord, uiModel.ProductBatchRecipeId), keyWordData, Core.Items.Item.CodeProperty, Core.Items.Item.NameProperty);

            // If the selector returns a null Item, ItemCode and ItemName keep their previous
            // values.
            if (uiModel.Item != null)
            {
                uiModel.ItemCode = uiModel.Item.Code;
                uiModel.ItemName = uiModel.Item.Name;
            }
        }
    }
}

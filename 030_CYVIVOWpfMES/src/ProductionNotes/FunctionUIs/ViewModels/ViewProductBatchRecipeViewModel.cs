/*
 * Shows the recipe currently on SCADA for the equipment behind the selected die head. The
 * constructor looks up the SCADA data collection for the die head's child equipment, then loads
 * the recipe rows from that collection's table.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductBatchRecipes;
using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 查看配方：选中模头的设备在SCADA上的当前配方（各通道占比与类型）
    /// </summary>
    [Serializable, RootEntity]
    public class ViewProductBatchRecipeViewModel : ViewModel
    {
        public ViewProductBatchRecipeViewModel(ProductBatchRecipeViewModel vm)
        {
            var controller = AppRuntime.Service.Resolve<ProductBatchRecipeScadaController>();
            var dataCol = controller.GetScadaDataCollectByEquip(vm.SelDieHead.ChildEquipId);
            // When no data collection is found for the equipment, the table name is passed as null
            // and the result is whatever the controller returns for that.
            this.ViewProductBatchRecipes = controller.GetProductBatchRecipes(dataCol?.ScadaTableName);
        }

        [Label("SCADA配方")]
        public static readonly Property<List<ViewProductBatchRecipe>> ViewProductBatchRecipesProperty = P<ViewProductBatchRecipeViewModel>.Register(e => e.ViewProductBatchRecipes);
        public List<ViewProductBatchRecipe> ViewProductBatchRecipes
        {
            get { return GetProperty(ViewProductBatchRecipesProperty); }
            set { SetProperty(ViewProductBatchRecipesProperty, value); }
        }
    }
}

/*
 * Shows a note's recipes per die head. The constructor stores the work card and loads one
 * ProductBatchRecipe per die head through InitProductRecipeByNote. Choosing a head sets
 * SelDieHead. OnPropertyChanged reacts to that property alone by reloading ProdBatchRecipeDtls for
 * it. Clearing the choice gives an empty detail list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductBatchRecipes;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 生产配方：通知单各模头（机台子设备）的生产配方，选中模头时显示其配方明细
    /// </summary>
    [Serializable, RootEntity]
    public class ProductBatchRecipeViewModel : ReturnPreviousViewModel
    {
        public ProductBatchRecipeViewModel(BaseProcessViewModel vm)
        {
            // Set first; the following line dereferences vm.SilkWOProdNote without a null check.
            this.DataContext = vm;
            // The note's recipes are initialised on first opening and returned as they are afterwards.
            this.DieHeads = AppRuntime.Service.Resolve<ProductBatchRecipeController>().InitProductRecipeByNote(vm.SilkWOProdNote.ProductionNoteId);
        }

        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            // The base handling runs first; after that, only a change of SelDieHead triggers extra
            // work.
            base.OnPropertyChanged(e);
            // Setting ProdBatchRecipeDtls inside the query raises this override again, but that
            // property is not SelDieHeadProperty, so there is no loop.
            if (e.Property == SelDieHeadProperty) this.QueryProdBatchRecipeDtls();
        }

        [Label("模头配方")]
        public static readonly Property<EntityList<ProductBatchRecipe>> DieHeadsProperty = P<ProductBatchRecipeViewModel>.Register(e => e.DieHeads);
        public EntityList<ProductBatchRecipe> DieHeads
        {
            get { return GetProperty(DieHeadsProperty); }
            set { SetProperty(DieHeadsProperty, value); }
        }

        [Label("选中的模头")]
        public static readonly Property<ProductBatchRecipe> SelDieHeadProperty = P<ProductBatchRecipeViewModel>.Register(e => e.SelDieHead);
        public ProductBatchRecipe SelDieHead
        {
            get { return GetProperty(SelDieHeadProperty); }
            set { SetProperty(SelDieHeadProperty, value); }
        }

        [Label("配方明细")]
        public static readonly Property<EntityList<ProductBatchRecipeDetail>> ProdBatchRecipeDtlsProperty = P<ProductBatchRecipeViewModel>.Register(e => e.ProdBatchRecipeDtls);
        public EntityList<ProductBatchRecipeDetail> ProdBatchRecipeDtls
        {
            get { return GetProperty(ProdBatchRecipeDtlsProperty); }
            set { SetProperty(ProdBatchRecipeDtlsProperty, value); }
        }

        /// <summary>
        /// 查询选中模头的配方明细
        /// </summary>
        public void QueryProdBatchRecipeDtls()
        {
            // With no head selected, the view receives an empty list rather than null.
            this.ProdBatchRecipeDtls = this.SelDieHead == null ? new EntityList<ProductBatchRecipeDetail>()
                : AppRuntime.Service.Resolve<ProductBatchRecipeController>().GetDetails(this.SelDieHead.Id);
        }
    }
}

/*
 * Pages through the production-batch parameters of the work card's note, ten per page. The
 * constructor starts at page 1 and queries. The two commands move CurrentPage and query again
 * through QueryProductBatchParas. TotalCount of the returned list bounds the forward move.
 */
using System;
using System.Windows.Input;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.MES.ProductionNotes.Commands;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 生产工艺：通知单最新批次工艺的工艺参数，分页显示
    /// </summary>
    [Serializable, RootEntity]
    public class ProductBatchCraftViewModel : ReturnPreviousViewModel
    {
        /// <summary>
        /// Page size used both by the query and by the next-page check.
        /// </summary>
        private const int PageSize = 10;

        public ProductBatchCraftViewModel(BaseProcessViewModel vm)
        {
            // DataContext must be set before the first query, because QueryProductBatchParas reads
            // DataContext.SilkWOProdNote.
            this.DataContext = vm;
            this.CurrentPage = 1;
            this.QueryProductBatchParas();
        }

        [Label("工艺参数")]
        public static readonly Property<EntityList<ProductBatchPara>> ProductBatchParasProperty = P<ProductBatchCraftViewModel>.Register(e => e.ProductBatchParas);
        public EntityList<ProductBatchPara> ProductBatchParas
        {
            get { return GetProperty(ProductBatchParasProperty); }
            set { SetProperty(ProductBatchParasProperty, value); }
        }

        [Label("当前页")]
        public static readonly Property<int> CurrentPageProperty = P<ProductBatchCraftViewModel>.Register(e => e.CurrentPage);
        public int CurrentPage
        {
            get { return GetProperty(CurrentPageProperty); }
            set { SetProperty(CurrentPageProperty, value); }
        }

        /// <summary>
        /// Stops at page 1. A new CommandBase is created on each read of the property.
        /// </summary>
        public ICommand PreviousPageCommand => new CommandBase(param => { if (CurrentPage > 1) { CurrentPage--; QueryProductBatchParas(); } });

        /// <summary>
        /// With TotalCount 25: on page 1, 1*10 &lt; 25 moves to page 2. On page 2, 20 &lt; 25 moves
        /// to page 3. On page 3, 30 is not below 25, so it stays. Nothing moves before a first
        /// result exists.
        /// </summary>
        public ICommand NextPageCommand => new CommandBase(param => { if (ProductBatchParas != null && CurrentPage * PageSize < ProductBatchParas.TotalCount) { CurrentPage++; QueryProductBatchParas(); } });

        /// <summary>
        /// 查询当前页的工艺参数
        /// </summary>
        public void QueryProductBatchParas()
        {
            // No null check: a missing DataContext or SilkWOProdNote throws here. The result
            // replaces the whole list for the page.
            this.ProductBatchParas = AppRuntime.Service.Resolve<ProductionNoteController>()
                .GetProductBatchParas(this.DataContext.SilkWOProdNote.ProductionNoteId, new PagingInfo(this.CurrentPage, PageSize, true));
        }
    }
}

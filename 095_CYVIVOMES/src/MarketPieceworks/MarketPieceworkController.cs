/*
 * Builds the paged list of contract choices from supermarket grass notes of the cutting process.
 * One page of notes is loaded first, and two lookups then run against that page. The first finds
 * lawn work-order lines tied to the notes' ids, which give the product names. The second asks
 * SaleOrderController for customers by the notes' distinct contract numbers. Each note becomes one
 * MarketViewModel row that joins both lookups, and the list's total count is taken from the note
 * query.
 */
using CYVIVO.Core.Processs.Enums;
using System;
using System.Linq;

using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Diagnostics;
using CYVIVO.LogData;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.LawnWorkOrders.SupermarketGrassNotes;
using CYVIVO.SO.SaleOrders;
using NPOI;

namespace CYVIVO.MES.MarketPieceworks
{
    public class MarketPieceworkController : DomainController
    {
        public virtual EntityList<MarketViewModel> GetContractNoList(PagingInfo pagingInfo, string keyword)
        {

            //查询工序为裁工序
            var saleordersModels = this.Query<SupermarketGrassNote>()
                .Where(p => p.Process.PrimaryName == ProcessNameEnum.Cutting)
                ;

            if (!keyword.IsNullOrEmpty())
                saleordersModels.Where(p => p.ContractNo.Contains(keyword));
            saleordersModels.OrderByDescending(p => p.CreateDate);
            // Only this page of notes is fetched, so both lookups below cover just these notes.
            var saleOrders = saleordersModels.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            EntityList<MarketViewModel> result = new EntityList<MarketViewModel>();
            // Row ids are a running counter that starts at 1 in every call, not the note ids. For
            // example, three notes on a page get the Ids "1", "2" and "3".
            double id = 1;

            //派工单
            var ProId = saleOrders.Select(p => p.Id).ToList();
            // This collects the work-order lines whose ProductionNoteId is one of the page's note
            // ids. The code below reads only ProductionNoteId and the product name from them.
            var lawnProductionNotes = ProId.SplitContains(ids =>
            {
                var query = this.Query<LawnWOProdNote>();
                query.Where(p => ids.Contains(p.ProductionNoteId));
                query.Select(p => new
                {
                    WORK_ORDER_NO_VIEW = p.LawnWorkOrder.No,
                    PRODUCT_CODE_VIEW= p.LawnWorkOrder.Product.Code,
                    PRODUCT_NAME_VIEW = p.LawnWorkOrder.Product.Name,
                    PRODUCTION_NOTE_ID = p.ProductionNoteId,
                    PRODUCT_GAUGE_VIEW = p.LawnWorkOrder.Product.Gauge,
                    PRODUCT_STITCH_RATE_VIEW = p.LawnWorkOrder.Product.StitchRate
                });
                return query.ToList();
            });
            //订单合同号
            var contNoList = saleOrders.Select(p => p.ContractNo).Distinct().ToList();
            //销售订单
            var customerMsgList = AppRuntime.Service.Resolve<SaleOrderController>().GetSaleOrderCustomers(contNoList);
            foreach (var item in saleOrders)
            {
                var lawnList = lawnProductionNotes.Where(p => p.ProductionNoteId == item.Id).ToList();
                // The customer name is null when no sale order number equals the note's contract
                // number. When several sale orders match, the first one is used.
                var customerMsg = customerMsgList.FirstOrDefault(p => p.SaleOrderNo == item.ContractNo);
                var CustomeName = customerMsg?.CustomerName;
                // The product names of the note's lines are made distinct and joined with commas.
                // Two lines of product A and one of B give "A,B", and a note with no lines gives
                // an empty string.
                var ProName = string.Join(",", lawnList.Select(p => p.ProductNameView).Distinct().ToList());

                // Specs joins the width and VolumeLong with "×", and the "0.###" format keeps at
                // most three decimals and drops trailing zeros. For example, a width of 2.50 and a
                // length of 25 give "2.5×25".
                result.Add(new MarketViewModel()
                {
                    Id = id.ToString(),
                    ContractNo = item.ContractNo,
                    NoteNo =item.No,
                    CustomerName = CustomeName,
                    ProductModel = ProName,
                    Specs = item.Width.ToString("0.###") + "×" + item.VolumeLong.ToString("0.###"),
                    OrderQty = item.Qty
                });
                id++;

            }

            // The total comes from the note list, not from the count of rows built here, so the
            // paging total follows the note query.
            result.SetTotalCount(saleOrders.TotalCount);

            return result;

        }
    }
}

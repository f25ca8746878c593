/*
 * Builds item receipt, shipment and balance reports, in detail and summary form, for one warehouse
 * and ERP sub-warehouse over a transaction date window. The two unpaged methods read opening stock
 * through GetLatestStockSnapshotOnhand and signed transaction rows through the ITransStatistics
 * service, then group the rows by item code and work out balances in memory. The two paged methods
 * turn the criteria into a TransDtlCriteriaDto, validate it, and assemble Oracle SQL text. That
 * text is a WITH head of common table expressions from GetWithSql or GetSumWithSql, followed by a
 * union body; it is wrapped once in ROWNUM paging and once in COUNT, and both run on the "master"
 * connection. Every public method converts and validates its criteria before any query runs, and
 * the paged detail report carries running balances from page to page through the LastBalanceQty
 * string.
 */
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Trans;
using CYVIVO.Inventory.MonthlyBalances;
using CYVIVO.Inventory.Onhands.ViewModels;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ObjectModel;
using CYVIVO.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace CYVIVO.Inventory.Onhands
{
    public partial class ItemIoReportController : DomainController
    {
        /// <summary>
        /// 产品出入存查询明细报表数据
        /// </summary>
        public virtual EntityList<ItemIoDRViewModel> GetItemIoDeiatls(ItemIoDRViewModelCriteria criteria)
        {
            // The criteria are copied into a TransDtlCriteriaDto first, because
            // ValidationQueryCondition and the statistics service both read the DTO rather than
            // the view-model criteria.
            var criteriaDto = this.GenerateCriteriaDto(criteria);
            // Throws a ValidationException unless the ERP sub-warehouse, the warehouse and both
            // ends of the transaction date range are set, so no query is issued for an unbounded
            // request.
            this.ValidationQueryCondition(criteriaDto);

            // Opening stock rows per item. This list is consumed below: each row that matches a
            // transaction group is removed, so after the first loop only items with stock but no
            // movement in the window remain.
            var onhands = this.GetLatestStockSnapshotOnhand(criteriaDto);

            // Each returned row carries a signed Qty; the loop below treats a positive value as a
            // receipt and a negative one as a shipment.
            var tranDtlItems = AppRuntime.Service.Resolve<ITransStatistics>().GetTransactionDetails(criteriaDto);

            var viewModels = new EntityList<ItemIoDRViewModel>();
            // Each item code yields one header row that holds the opening quantity, followed by
            // one row per transaction. GroupBy keeps the service's row order inside each group,
            // and the running balance is built up in that order.
            foreach (var tranDtlGroup in tranDtlItems.GroupBy(p => p.ItemCode))
            {
                // Only the first snapshot row with the same item code is matched. With no match,
                // the header shows an opening quantity of 0.
                var stock = onhands.FirstOrDefault(p => p.ItemCode == tranDtlGroup.Key);
                // The header's opening and balance quantities both start at the snapshot quantity.
                // Its warehouse, location, lot and production-lot columns come from the criteria
                // rather than from a transaction, because the header describes the query scope.
                var detailRow = new ItemIoDRViewModel
                {
                    ItemCode = tranDtlGroup.Key,
                    ItemName = tranDtlGroup.FirstOrDefault()?.ItemName,
                    Specifications = tranDtlGroup.FirstOrDefault()?.Specifications,
                    UnitName = tranDtlGroup.FirstOrDefault()?.UnitName,
                    OpeningInvQty = stock?.Qty ?? 0,
                    BalanceQty = stock?.Qty ?? 0,
                    WarehouseCode = criteria.Warehouse?.Code,
                    WarehouseName = criteria.Warehouse?.Name,
                    LocationCode = criteria.StorageLocation?.Code,
                    LocationName = criteria.StorageLocation?.Name,
                    ErpWarehouseName = criteria.ErpWarehouse?.Name,
                    LotCode = criteria.LotCode,
                    ProductionLot = criteria.ProductionLot,
                };
                // The header is added ahead of its item's transaction rows, so the final stable
                // sort keeps that insertion order wherever the sort keys tie.
                viewModels.Add(detailRow);

                // Removing the matched snapshot row stops the trailing loop from emitting a second
                // header for the same item.
                if (stock != null)
                    onhands.Remove(stock);

                //期初余额
                decimal? balanceQty = detailRow.OpeningInvQty;

                //明细数据
                foreach (var item in tranDtlGroup)
                {
                    //期结余额 = 期初余额 + 本期收入 - 本期发出
                    balanceQty = balanceQty + item.Qty;

                    // balanceQty already includes this row's Qty, so BalanceQty is the closing
                    // figure after it: with an opening of 100 and rows of +30 then -20, the rows
                    // show 130 and then 110. ReceiveQty takes a positive Qty, and ShipmentQty
                    // takes a negative one, which stays negative (Qty -20 gives ShipmentQty -20
                    // and ReceiveQty 0). A Qty of 0 fills neither column.
                    var viewModel = new ItemIoDRViewModel
                    {
                        TransactionDate = item.TransactionDate,
                        ItemCode = item.ItemCode,
                        ItemName = item.ItemName,
                        Specifications = item.Specifications,
                        BillNo = item.BillNo,
                        BillLineNo = item.BillLineNo,
                        OrderType = item.OrderType,
                        TransactionName = item.TransactionName,
                        TransactionType = (TransactionType?)item.TransactionType,
                        UnitName = item.UnitName,
                        ReceiveQty = item.Qty > 0 ? item.Qty : 0,
                        ShipmentQty = item.Qty < 0 ? item.Qty : 0,
                        BalanceQty = balanceQty,
                        WarehouseCode = item.WarehouseCode,
                        WarehouseName = item.WarehouseName,
                        LocationCode = item.LocationCode,
                        LocationName = item.LocationName,
                        ErpWarehouseName = item.ErpWarehouseName,
                        LotCode = item.LotCode,
                        ProductionLot = item.ProductBatchLot,
                        CreateByName = item.CreateByName,
                    };
                    // Unlike the header, each transaction row keeps its own warehouse, location,
                    // lot and creator values from the service row.
                    viewModels.Add(viewModel);
                }
            }

            // The snapshot rows left here had no transactions in the window, so each becomes a
            // header only, with the opening and balance quantities equal.
            foreach (var onhand in onhands)
            {
                var detailRow = new ItemIoDRViewModel
                {
                    ItemCode = onhand.ItemCode,
                    ItemName = onhand.ItemName,
                    Specifications = onhand.Specifications,
                    UnitName = onhand.StockUnit,
                    OpeningInvQty = onhand?.Qty ?? 0,
                    BalanceQty = onhand?.Qty ?? 0,
                    WarehouseCode = criteria.Warehouse?.Code,
                    WarehouseName = criteria.Warehouse?.Name,
                    LocationCode = criteria.StorageLocation?.Code,
                    LocationName = criteria.StorageLocation?.Name,
                    ErpWarehouseName = criteria.ErpWarehouse?.Name,
                    LotCode = criteria.LotCode,
                    ProductionLot = criteria.ProductionLot,
                };
                viewModels.Add(detailRow);
            }

            viewModels.MarkSaved();
            // Within one item, only the header row carries OpeningInvQty. The descending second
            // key, together with LINQ's stable ordering, keeps the transaction rows in the order
            // in which their running balances were computed.
            return viewModels
                .OrderBy(p => p.ItemCode)
                .ThenByDescending(p => p.OpeningInvQty)
                .AsEntityList();
        }

        /// <summary>
        /// 产品出入存查询汇总报表数据
        /// </summary>
        public virtual EntityList<ItemIoSRViewModel> GetItemIoSummarys(ItemIoSRViewModelCriteria criteria)
        {
            // Same conversion and validation as the detail report. Bill number, order type and
            // transaction id are not copied for summary criteria.
            var criteriaDto = this.GenerateCriteriaDto(criteria);
            this.ValidationQueryCondition(criteriaDto);

            //获取期初数据
            var onhands = this.GetLatestStockSnapshotOnhand(criteriaDto);

            // Rows come from GetSumTransactionDetails, and the loop reads them as signed per-item
            // quantities.
            var tranDtlItems = AppRuntime.Service.Resolve<ITransStatistics>().GetSumTransactionDetails(criteriaDto);

            var viewModels = new EntityList<ItemIoSRViewModel>();
            //分组查询
            foreach (var tranDtlGroup in tranDtlItems.GroupBy(p => p.ItemCode))
            {
                // Only the first snapshot row with this item code is used as the opening figure.
                var stock = onhands.FirstOrDefault(p => p.ItemCode == tranDtlGroup.Key);
                // An item with transactions but no snapshot row opens at 0.
                var qty = stock?.Qty ?? 0;

                // Only the first positive row and the first negative row of each item are read.
                // Shipments stay negative, so the balance is the opening plus both: an opening of
                // 100, a +50 row and a -30 row give ReceiveQty 50, ShipmentQty -30 and BalanceQty
                // 120.
                var receiveQty = tranDtlGroup.FirstOrDefault(p => p.Qty > 0)?.Qty ?? 0;
                var shipmentQty = tranDtlGroup.FirstOrDefault(p => p.Qty < 0)?.Qty ?? 0;

                // Location, lot and production-lot columns echo the criteria, because one summary
                // row stands for the whole filtered scope of the item.
                var viewModel = new ItemIoSRViewModel
                {
                    ItemCode = tranDtlGroup.Key,
                    ItemName = tranDtlGroup.FirstOrDefault()?.ItemName,
                    Specifications = tranDtlGroup.FirstOrDefault()?.Specifications,
                    UnitName = tranDtlGroup.FirstOrDefault()?.UnitName,
                    OpeningInvQty = qty,
                    BalanceQty = qty + receiveQty + shipmentQty,
                    ReceiveQty = receiveQty,
                    ShipmentQty = shipmentQty,
                    WarehouseCode = criteria.Warehouse?.Code,
                    WarehouseName = criteria.Warehouse?.Name,
                    LocationCode = criteria.StorageLocation?.Code,
                    LocationName = criteria.StorageLocation?.Name,
                    ErpWarehouseName = criteria.ErpWarehouse?.Name,
                    LotCode = criteria.LotCode,
                    ProductionLot = criteria.ProductionLot,
                };
                // Added before the snapshot row is removed, so the row already holds the opening
                // quantity it read.
                viewModels.Add(viewModel);

                // Removal keeps this item out of the stock-only loop below.
                if (stock != null)
                    onhands.Remove(stock);
            }

            // Items that only have opening stock get a row whose balance equals the opening; their
            // receipt and shipment columns stay unset.
            foreach (var onhand in onhands)
            {
                var viewModel = new ItemIoSRViewModel
                {
                    ItemCode = onhand.ItemCode,
                    ItemName = onhand.ItemName,
                    Specifications = onhand.Specifications,
                    UnitName = onhand.StockUnit,
                    OpeningInvQty = onhand?.Qty ?? 0,
                    BalanceQty = onhand?.Qty ?? 0,
                    WarehouseCode = criteria.Warehouse?.Code,
                    WarehouseName = criteria.Warehouse?.Name,
                    LocationCode = criteria.StorageLocation?.Code,
                    LocationName = criteria.StorageLocation?.Name,
                    ErpWarehouseName = criteria.ErpWarehouse?.Name,
                    LotCode = criteria.LotCode,
                    ProductionLot = criteria.ProductionLot,
                };
                viewModels.Add(viewModel);
            }

            viewModels.MarkSaved();
            // Sorted by item code, then by opening quantity with the largest first.
            return viewModels
                .OrderBy(p => p.ItemCode)
                .ThenByDescending(p => p.OpeningInvQty)
                .AsEntityList();
        }

        /// <summary>
        /// 产品出入存查询明细报表数据-分页
        /// </summary>
        public virtual EntityList<ItemIoDRPageViewModel> GetItemIoDeiatls(ItemIoDRPageViewModelCriteria criteria)
        {
            //组装查询条件
            var criteriaDto = this.GeneratePageCriteriaDto(criteria);
            // Must run after GeneratePageCriteriaDto, which turns the warehouse code into an id.
            // An unknown code leaves WarehouseId null, and the request is rejected here.
            this.ValidationQueryCondition(criteriaDto);

            //取得最近生成月份的期初库存数据(快照)
            var onhand = this.GetLatestStockSnapshotOnhandPage(criteriaDto);

            // The snapshot does not supply quantities directly here. It only decides which
            // GENERATION_DATE the SQL reads and which transactions bridge the gap to the window
            // start.
            var viewModels = GetInvTransactionDtl(criteriaDto, criteria.PagingInfo, onhand);

            return viewModels;
        }

        /// <summary>
        /// 产品出入存查询汇总报表数据-分页
        /// </summary>
        public virtual EntityList<ItemIoSRPageViewModel> GetItemIoSummarys(ItemIoSRPageViewModelCriteria criteria)
        {
            //组装查询条件
            var criteriaDto = this.GeneratePageCriteriaDto(criteria);
            // Same checks as the paged detail report: the ERP sub-warehouse, the resolved
            // warehouse id and both date bounds are required.
            this.ValidationQueryCondition(criteriaDto);

            //取得最近生成月份的期初库存数据(快照)
            var onhand = this.GetLatestStockSnapshotOnhandPage(criteriaDto);

            // Receipt, shipment and balance totals for this page are computed inside the SQL built
            // by GetInvTransactionSum, so no balance carried from a previous page is involved.
            var viewModels = GetInvTransactionSum(criteriaDto, criteria.PagingInfo, onhand);

            return viewModels;
        }

        #region -- Common --

        /// <summary>
        /// 生成事务查询条件Dto
        /// </summary>
        private TransDtlCriteriaDto GenerateCriteriaDto(dynamic criteria)
        {
            // The dynamic parameter lets both the detail and the summary criteria types through.
            // Members are bound at run time, so a property missing on the passed type throws when
            // it is read instead of failing at compile time.
            var criteriaDto = new TransDtlCriteriaDto();

            criteriaDto.CreateById = criteria.CreateById;
            criteriaDto.ErpWarehouseId = criteria.ErpWarehouseId;
            criteriaDto.ItemId = criteria.ItemId;
            criteriaDto.LotCode = criteria.LotCode;
            criteriaDto.ProductionLot = criteria.ProductionLot;
            criteriaDto.StorageLocationId = criteria.StorageLocationId;
            criteriaDto.TransactionDate = criteria.TransactionDate;
            criteriaDto.TransactionType = criteria.TransactionType;
            criteriaDto.WarehouseId = criteria.WarehouseId;

            // Bill number, order type and transaction id are copied only for detail criteria; for
            // summary criteria the DTO leaves them unset.
            if (criteria is ItemIoDRViewModelCriteria)
            {
                criteriaDto.BillNo = criteria.BillNo;
                criteriaDto.OrderType = criteria.OrderType;
                criteriaDto.TransactionId = criteria.TransactionId;
            }

            // A page size above 10000 is rejected. Criteria whose PagingInfo is null skip this
            // check.
            if (criteria.PagingInfo != null && criteria.PagingInfo.PageSize > 10000)
                throw new ValidationException("每页行数不能超过10000。".L10N());

            return criteriaDto;
        }

        /// <summary>
        /// 生成事务查询条件Dto
        /// </summary>
        private TransDtlCriteriaDto GeneratePageCriteriaDto(dynamic criteria)
        {
            // Differs from GenerateCriteriaDto in that items arrive as a comma-separated code list
            // and the warehouse as a code, and both are looked up here as ids.
            var criteriaDto = new TransDtlCriteriaDto();

            criteriaDto.CreateById = criteria.CreateById;
            criteriaDto.ErpWarehouseId = criteria.ErpWarehouseId;
            criteriaDto.LotCode = criteria.LotCode;
            criteriaDto.ProductionLot = criteria.ProductionLot;
            criteriaDto.StorageLocationId = criteria.StorageLocationId;
            criteriaDto.TransactionDate = criteria.TransactionDate;
            criteriaDto.TransactionType = criteria.TransactionType;

            // A null ItemCodes gives an empty array, which skips the item lookup. "A01,A02" gives
            // two codes.
            string[] itemCodes = ((string)criteria.ItemCodes)?.Split(',') ?? new string[0];
            if (itemCodes.Length > 0)
                criteriaDto.ItemIds = string.Join(",", this.Query<Items.Item>().Where(p => itemCodes.Contains(p.Code))
                    .Select(p => p.Id).ToList().Select(p => p.Id));
            string warehouseCode = (string)criteria.WarehouseCode;
            // Takes the id of the first warehouse with this code, or null when none matches, which
            // ValidationQueryCondition then rejects.
            criteriaDto.WarehouseId = this.Query<Warehouses.Warehouse>().Where(p => p.Code == warehouseCode)
                .Select(p => p.Id).FirstOrDefault()?.Id;

            // Only the paged detail criteria carry bill filters and the balance carried over from
            // earlier pages.
            if (criteria is ItemIoDRPageViewModelCriteria)
            {
                criteriaDto.BillNo = criteria.BillNo;
                criteriaDto.OrderType = criteria.OrderType;
                criteriaDto.TransactionId = criteria.TransactionId;
                // LastBalanceQty arrives as the closing balances of earlier pages joined with '-',
                // one entry per page, in page order.
                string lastQtyStr = (string)criteria.LastBalanceQty;
                var pagingInfo = (criteria as ItemIoDRPageViewModelCriteria).PagingInfo;
                // On page 1, or when no string is sent, the DTO's LastBalanceQty is left at its
                // default and the page's running balance starts from it.
                if (lastQtyStr.IsNotEmpty() && pagingInfo.PageNumber > 1)
                {
                    var arr = lastQtyStr.Split('-');
                    // Page N reads entry N-2, which is the closing balance of page N-1: "120-95"
                    // on page 3 reads 95.
                    if (arr.Length > (pagingInfo.PageNumber - 2))
                    {
                        criteriaDto.LastBalanceQty = decimal.Parse(arr[(pagingInfo.PageNumber - 2)]);
                    }
                    else
                    {
                        // The list is shorter than needed, for example page 4 requested while only
                        // "120" is known. The request is refused with a message saying the
                        // previous page's closing value has not loaded yet.
                        throw new ValidationException("点击太快，前页结存值未加载完成。");
                    }
                }
            }

            // Same 10000-row page limit as in GenerateCriteriaDto.
            if (criteria.PagingInfo != null && criteria.PagingInfo.PageSize > 10000)
                throw new ValidationException("每页行数不能超过10000。".L10N());

            return criteriaDto;
        }

        /// <summary>
        /// 查询条件验证
        /// </summary>
        /// <param name="criteriaDto"></param>
        private void ValidationQueryCondition(TransDtlCriteriaDto criteriaDto)
        {
            // Required because every generated query restricts rows to this ERP sub-warehouse id.
            if (!criteriaDto.ErpWarehouseId.HasValue)
                throw new ValidationException("ERP子库不能为空。".L10N());

            // Required because the union queries restrict rows to this warehouse id.
            if (!criteriaDto.WarehouseId.HasValue)
                throw new ValidationException("仓库不能为空。".L10N());

            // Both bounds are needed, because the SQL builders dereference BeginValue.Value and
            // EndValue.Value without further checks.
            if (criteriaDto.TransactionDate?.BeginValue == null ||
                criteriaDto.TransactionDate?.EndValue == null)
                throw new ValidationException("交易时间不能为空。".L10N());
        }

        /// <summary>
        /// 转义sql字符串值中的单引号
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so the value stays inside one quoted Oracle literal: AB'C
            // becomes AB''C.
            return value?.Replace("'", "''");
        }

        #endregion

        #region -- Paging --

        /// <summary>
        /// 查询事务明细(分页查询)
        /// </summary>
        private EntityList<ItemIoDRPageViewModel> GetInvTransactionDtl(TransDtlCriteriaDto criteriaDto,
            PagingInfo pagingInfo, StockSnapshotOnhand onhand)
        {
            //明细sql
            string headSql = GetWithSql(criteriaDto, onhand);
            //Union所有sql
            string unionSql = GetUnionSql(criteriaDto, onhand);
            //分页sql
            string sql = headSql + GetPageSql(pagingInfo, unionSql);
            //总数sql
            string countSql = headSql + GetTotalCountSql(unionSql);

            // The total is the number of union rows before paging. The same CTE head is prefixed
            // because the count body refers to those expressions; the scalar is parsed as an int.
            var total = int.Parse(DbAccesserFactory.Create("master").ExecuteScalar(countSql, CommandType.Text).ToString());

            // The page query runs on its own accessor, which the using block disposes together
            // with the reader.
            using (var sqlAccesser = DbAccesserFactory.Create("master"))
            {
                using (var reader = sqlAccesser.ExecuteReader(sql))
                {
                    try
                    {
                        // Reader rows are mapped onto ItemIoDRPageViewModel using the column
                        // aliases set in GetUnionSql.
                        var viewModels = reader.ToList<ItemIoDRPageViewModel>().AsEntityList();

                        // With no rows on the page, neither the total count nor any balances are
                        // set.
                        if (viewModels.Count > 0)
                        {
                            // The count query's total, not the page size, goes to the list so the
                            // caller can work out the number of pages.
                            viewModels.SetTotalCount(total);

                            // The running balance starts from the previous page's closing value
                            // passed in through the criteria string.
                            decimal lastBalanceQty = criteriaDto.LastBalanceQty;
                            foreach (ItemIoDRPageViewModel vm in viewModels)
                            {
                                // An opening row (OpeningInvQty set) resets the balance; any other
                                // row adds its negative ShipmentQty and its ReceiveQty, with
                                // missing values counted as 0. Carried 95, then a receipt of 10
                                // gives 105, a shipment of -20 gives 85, and the next item's
                                // opening row of 40 gives 40. This relies on GetPageSql sorting
                                // each item's opening row first.
                                if (vm.OpeningInvQty.HasValue)
                                    lastBalanceQty = vm.OpeningInvQty.Value;
                                else
                                    lastBalanceQty = lastBalanceQty + vm.ShipmentQty.GetValueOrDefault() + vm.ReceiveQty.GetValueOrDefault();

                                // Balances are computed here rather than in SQL, which is why the
                                // last value of each page has to be sent back when the next page
                                // is requested.
                                vm.BalanceQty = lastBalanceQty;
                            }
                        }

                        // Any exception inside the try, while reading or mapping, returns an empty
                        // list without a total count.
                        viewModels.MarkSaved();
                        return viewModels;
                    }
                    catch (Exception ex)
                    {
                        var err = ex.Message;
                        return new EntityList<ItemIoDRPageViewModel>();
                    }
                }
            }
        }

        /// <summary>
        /// 查询事务汇总(分页查询)
        /// </summary>
        private EntityList<ItemIoSRPageViewModel> GetInvTransactionSum(TransDtlCriteriaDto criteriaDto,
            PagingInfo pagingInfo, StockSnapshotOnhand onhand)
        {
            //明细sql
            string headSql = GetSumWithSql(criteriaDto, onhand);
            //Union所有sql
            string unionSql = GetSumUnionSql(criteriaDto, onhand);
            //分页sql
            string sql = headSql + GetSumPageSql(pagingInfo, unionSql);
            //总数sql
            string countSql = headSql + GetTotalCountSql(unionSql);

            // Counts the grouped summary rows before paging; the head from GetSumWithSql is
            // prefixed because the body refers to its CTEs.
            var total = int.Parse(DbAccesserFactory.Create("master").ExecuteScalar(countSql, CommandType.Text).ToString());

            // The page query runs on a separate accessor that is disposed after reading.
            using (var sqlAccesser = DbAccesserFactory.Create("master"))
            {
                using (var reader = sqlAccesser.ExecuteReader(sql))
                {
                    try
                    {
                        // Mapped by the column aliases GetSumUnionSql gives, including the
                        // BalanceQty the SQL already computed.
                        var viewModels = reader.ToList<ItemIoSRPageViewModel>().AsEntityList();

                        if (viewModels.Count > 0)
                        {
                            // The total is set only when the page has rows.
                            viewModels.SetTotalCount(total);
                        }

                        viewModels.MarkSaved();
                        return viewModels;
                    }
                    catch (Exception ex)
                    {
                        // Any exception while reading or mapping yields an empty list.
                        var err = ex.Message;
                        return new EntityList<ItemIoSRPageViewModel>();
                    }
                }
            }
        }

        /// <summary>
        /// 生成with查询sql
        /// </summary>
        /// <param name="criteriaDto"></param>
        /// <param name="onhand"></param>
        /// <returns></returns>
        /*
         期初数据没有，交易事务有的数据，不在期初数据sql计算,WithSql中transDtlDiff计算出该数据（包含该类型事务数据）
         WithSql中已经把交易事务和期初都计算了。
         */
        private string GetWithSql(TransDtlCriteriaDto criteriaDto, StockSnapshotOnhand onhand)
        {
            // conditions collects filters for the snapshot query (filterCondition),
            // conditionsSelect the extra columns appended to every select list (gemSql), and
            // conditionsGroupBy the extra grouping columns (filterSql).
            List<string> conditions = new List<string>();
            List<string> conditionsSelect = new List<string>();
            List<string> conditionsGroupBy = new List<string>();
            //sql条件
            string filterCondition = string.Empty;
            //商品类别，lotCode和productionLot查询条件
            string filterSql = string.Empty;
            //查询条件
            string gemSql = string.Empty;
            //和期初数据日期不一致，计算作废数量条件
            string notMonthlySql = string.Empty;

            //本次事务vsql
            string sql = GetTransDtlSql(criteriaDto);

            // A lot filter puts the same column into the filter, the grouping and the select list,
            // so openData can select it and still group validly.
            if (criteriaDto.LotCode.IsNotEmpty())
            {
                // The quotes inside the value are doubled by EscapeSqlValue before it is placed
                // into the quoted literal.
                conditions.Add($"t.LOT_CODE = '{EscapeSqlValue(criteriaDto.LotCode)}'");
                conditionsGroupBy.Add("t.LOT_CODE");
                conditionsSelect.Add("t.LOT_CODE");
            }
            else
                conditionsSelect.Add($@"null  as LOT_CODE");

            // The production-lot filter follows the same three-way rule as the lot code.
            if (criteriaDto.ProductionLot.IsNotEmpty())
            {
                conditions.Add($"t.PRODUCTION_LOT = '{EscapeSqlValue(criteriaDto.ProductionLot)}'");
                conditionsGroupBy.Add("t.PRODUCTION_LOT");
                conditionsSelect.Add("t.PRODUCTION_LOT");
            }
            else
                conditionsSelect.Add($@"null  as PRODUCTION_LOT");

            // location_id is always a null literal here, so opening rows are per item, warehouse
            // and ERP sub-warehouse, never per location. conditionsSelect gets exactly three
            // entries in every case, so gemSql is never empty.
            conditionsSelect.Add($"null  as location_id");

            // The joined snapshot filters begin with "AND" so they can follow the fixed WHERE
            // clause directly.
            if (conditions.Count > 0)
                filterCondition = "AND " + string.Join(" AND ", conditions);

            // filterSql must list exactly the non-literal gemSql columns; otherwise Oracle rejects
            // the non-aggregated column in openData's GROUP BY query.
            if (conditionsGroupBy.Count > 0)
                filterSql = "," + string.Join(",", conditionsGroupBy);

            // Begins with a comma so it can follow the last fixed column in the select lists.
            if (conditionsSelect.Count > 0)
                gemSql = "," + string.Join(",", conditionsSelect);

            // A sign prefix for transDtlDiff's quantity: empty adds the bridging transactions to
            // the snapshot, and "-" subtracts them.
            string diffQtySql = "";
            string onhandStockDateSql;
            //没有期初快照
            if (onhand == null)
            {
                // Without a snapshot, the opening query reads snapshot rows generated up to the
                // window start.
                onhandStockDateSql = $"t.GENERATION_DATE <= to_date('{criteriaDto.TransactionDate.BeginValue.Value.ToString("yyyy-MM-dd HH:mm:ss")}','yyyy-MM-dd hh24:mi:ss')";
                // Without a snapshot, transDtlDiff takes every transaction up to the window start
                // as opening movement.
                notMonthlySql = $"t.Transaction_Date <= to_date('{criteriaDto.TransactionDate.BeginValue.Value.ToString("yyyy-MM-dd HH:mm:ss")}','yyyy-MM-dd hh24:mi:ss')";
            }
            else
            {
                // With a snapshot, only rows from that exact generation date feed the opening
                // figure.
                onhandStockDateSql = $"t.GENERATION_DATE = to_date('{onhand.GenerationDate.ToString("yyyy-MM-dd HH:mm:ss")}','yyyy-MM-dd hh24:mi:ss')";

                //事务开始日期 小于  期初快照日期 应该截取部分交易事务 计算期初[事务开始日期,期初快照日期]
                //如果事务开始日期大于期初快照日期，那么截取部分交易事务 计算期初（从常理上来说，不可能存在这样的情况，月底会生成下一个月期初例外）

                var minDate = onhand.GenerationDate <= criteriaDto.TransactionDate.BeginValue.Value ? onhand.GenerationDate : criteriaDto.TransactionDate.BeginValue.Value;
                // The bridging window runs from the earlier of the snapshot date and the window
                // start to the later one.
                var maxDate = onhand.GenerationDate > criteriaDto.TransactionDate.BeginValue.Value ? onhand.GenerationDate : criteriaDto.TransactionDate.BeginValue.Value;
                // Example: snapshot on the 1st and window start on the 10th give a window from the
                // 1st to the 10th with no sign, so those movements are added to the snapshot.
                // Snapshot on the 15th and start on the 10th give a window from the 10th to the
                // 15th with "-", rolling the snapshot back.
                diffQtySql = onhand.GenerationDate > criteriaDto.TransactionDate.BeginValue.Value ? "-" : diffQtySql;

                // Both bounds of the bridging window are inclusive.
                notMonthlySql = $@"
                    t.Transaction_Date >= to_date('{minDate.ToString("yyyy-MM-dd HH:mm:ss")}','yyyy-MM-dd hh24:mi:ss')
                    and t.Transaction_Date <= to_date('{maxDate.ToString("yyyy-MM-dd HH:mm:ss")}','yyyy-MM-dd hh24:mi:ss')";
            }

            // Only the WITH head is built here. The callers append either the paging query or the
            // count query, and both refer to these expressions.
            var stringBuilder = new StringBuilder();
            // transDtlSrc unions four branches. Movements out of a location become shipments
            // (ShipmentQty = -QTY, ERP sub-warehouse taken from the from-location), and movements
            // into a location become receipts. TransferToLocation adds shipment rows, and
            // TransferFromLocation adds receipt rows; in both, the ERP sub-warehouse is taken from
            // the transaction, must equal the requested one, and location_id is null. Every branch
            // appends GetTransDtlSql's filter, which needs the t and l aliases.
            stringBuilder.AppendLine("WITH transDtlSrc as(");
            //事务源
            stringBuilder.AppendLine($@"--出库
                            SELECT t.id,
                                 t.TRANSACTION_DATE,
                                 t.BILL_NO,
                                 t.BILL_DTL_NO,
                                 t.ORDER_TYPE,
                                 t.TRANSACTION_ID,
                                 t.ITEM_ID,
                                 t.CREATE_BY         as create_by_id,
                                 -t.QTY              as ShipmentQty,
                                 0                   as ReceiveQty,
                                 0                   as Qty,
                                 t.FROM_WAREHOUSE_ID as warehouse_id,
                                 t.FROM_LPN          as lpn,
                                 t.TRANSACTION_TYPE,
                                 t.LOT_ID,
                                 loc.Erp_Warehouse_Id,
                                 1                   as IS_RECEIVE,
                                 0                   as IS_OPEN_INV,
                                 t.LOT_CODE,
                                 l.Lot_Att04         as PRODUCTION_LOT,
                                 t.FROM_LOCATION_ID  as location_id
                            FROM INV_TRAN t
                            LEFT JOIN LOT l on l.id = t.LOT_ID
                            LEFT JOIN WH_LOCATION loc on loc.id = t.FROM_LOCATION_ID
                           WHERE t.FROM_LOCATION_ID IS NOT NULL
                             and t.IS_PHANTOM = 0
                             and t.INV_ORG_ID = {AppRuntime.InvOrg}
                            {sql}

                          UNION ALL
                          --入库
                          SELECT t.id,
                                 t.TRANSACTION_DATE,
                                 t.BILL_NO,
                                 t.BILL_DTL_NO,
                                 t.ORDER_TYPE,
                                 t.TRANSACTION_ID,
                                 t.ITEM_ID,
                                 t.CREATE_BY        as create_by_id,
                                 0                  as ShipmentQty,
                                 t.QTY              as ReceiveQty,
                                 0                  as Qty,
                                 t.TO_WAREHOUSE_ID  as warehouse_id,
                                 t.TO_LPN           as lpn,
                                 t.TRANSACTION_TYPE,
                                 t.LOT_ID,
                                 loc.Erp_Warehouse_Id,
                                 0                  as IS_RECEIVE,
                                 0                  as IS_OPEN_INV,
                                 t.LOT_CODE,
                                 l.Lot_Att04        as PRODUCTION_LOT,
                                 t.TO_LOCATION_ID   as location_id
                            FROM INV_TRAN t
                            LEFT JOIN LOT l on l.id = t.LOT_ID
                            LEFT JOIN WH_LOCATION loc on loc.id = t.TO_LOCATION_ID
                           WHERE t.TO_LOCATION_ID IS NOT NULL
                             and t.IS_PHANTOM = 0
                             and t.INV_ORG_ID = {AppRuntime.InvOrg}
                             {sql}

                          UNION ALL
                          --交易：出库，来源库位为PICKTO，事务来源子库为入参值,location_id是pickto库位，不是真实拣货来源库位，置为null
                            SELECT t.id,
                                 t.TRANSACTION_DATE,
                                 t.BILL_NO,
                                 t.BILL_DTL_NO,
                                 t.ORDER_TYPE,
                                 t.TRANSACTION_ID,
                                 t.ITEM_ID,
                                 t.CREATE_BY         as create_by_id,
                                 -t.QTY              as ShipmentQty,
                                 0                   as ReceiveQty,
                                 0                   as Qty,
                                 t.FROM_WAREHOUSE_ID as warehouse_id,
                                 t.FROM_LPN          as lpn,
                                 t.TRANSACTION_TYPE,
                                 t.LOT_ID,
                                 t.From_Erp_Warehouse_Id as Erp_Warehouse_Id,
                                 1                   as IS_RECEIVE,
                                 0                   as IS_OPEN_INV,
                                 t.LOT_CODE,
                                 l.Lot_Att04         as PRODUCTION_LOT,
                                 null                as location_id
                            FROM INV_TRAN t
                            LEFT JOIN LOT l on l.id = t.LOT_ID
                           WHERE t.FROM_LOCATION_ID IS NOT NULL
                             and t.IS_PHANTOM = 0
                             and t.INV_ORG_ID = {AppRuntime.InvOrg}
                             and t.TRANSACTION_TYPE = {(int)TransactionType.TransferToLocation}
                             and t.From_Erp_Warehouse_Id = {criteriaDto.ErpWarehouseId}
                            {sql}

                            UNION ALL
                          --交易：出库，目标库位为PICKTO，事务目标子库为入参值,location_id是pickto库位，不是真实拣货目标库位，置为null
                            SELECT t.id,
                                 t.TRANSACTION_DATE,
                                 t.BILL_NO,
                                 t.BILL_DTL_NO,
                                 t.ORDER_TYPE,
                                 t.TRANSACTION_ID,
                                 t.ITEM_ID,
                                 t.CREATE_BY         as create_by_id,
                                 0                   as ShipmentQty,
                                 t.QTY               as ReceiveQty,
                                 0                   as Qty,
                                 t.TO_WAREHOUSE_ID   as warehouse_id,
                                 t.TO_LPN            as lpn,
                                 t.TRANSACTION_TYPE,
                                 t.LOT_ID,
                                 t.To_Erp_Warehouse_Id as Erp_Warehouse_Id,
                                 1                   as IS_RECEIVE,
                                 0                   as IS_OPEN_INV,
                                 t.LOT_CODE,
                                 l.Lot_Att04         as PRODUCTION_LOT,
                                 null                as location_id
                            FROM INV_TRAN t
                            LEFT JOIN LOT l on l.id = t.LOT_ID
                           WHERE t.TO_LOCATION_ID IS NOT NULL
                             and t.IS_PHANTOM = 0
                             and t.INV_ORG_ID = {AppRuntime.InvOrg}
                             and t.TRANSACTION_TYPE = {(int)TransactionType.TransferFromLocation}
                             and t.To_Erp_Warehouse_Id = {criteriaDto.ErpWarehouseId}
                            {sql}),");

            // transDtl keeps only transDtlSrc rows inside the requested window, bounds inclusive.
            // transDtlDiff then takes the transDtlSrc rows in the bridging window, with ITEM_ID,
            // signed QTY, warehouse, ERP sub-warehouse and the gemSql columns in the snapshot
            // subquery's order, so SELECT * unions by position.
            stringBuilder.AppendLine($@"--交易事务源 - 日期过滤
                        transDtl as
                         (SELECT *
                            FROM transDtlSrc t
                           WHERE t.Transaction_Date >= to_date('{criteriaDto.TransactionDate.BeginValue.Value.ToString("yyyy-MM-dd HH:mm:ss")}','yyyy-MM-dd hh24:mi:ss')
                             and t.Transaction_Date <= to_date('{criteriaDto.TransactionDate.EndValue.Value.ToString("yyyy-MM-dd HH:mm:ss")}','yyyy-MM-dd hh24:mi:ss')
                          ),");

            //交易事务源 - 排除日期后的数据
            stringBuilder.AppendLine($@"     
                        transDtlDiff as
                         (SELECT t.ITEM_ID,
                                 {diffQtySql}(t.ShipmentQty + t.ReceiveQty) as QTY,
                                 t.warehouse_id,
                                 t.Erp_Warehouse_Id
                                {gemSql}
                            FROM transDtlSrc t
                           WHERE {notMonthlySql}
                          ),");

            // openData gives one opening row per item, warehouse and ERP sub-warehouse, plus any
            // filtered lot columns. QTY is the snapshot quantity plus the transDtlDiff quantity;
            // the row is dated at the window start, with IS_OPEN_INV 1 and null receipt and
            // shipment. Its 21 columns match transDtlSrc in count and order.
            stringBuilder.AppendLine($@"
                        openData as
                        (SELECT      0                       as ID,
                                     to_date('{criteriaDto.TransactionDate.BeginValue.Value.ToString("yyyy-MM-dd HH:mm:ss")}','yyyy-MM-dd hh24:mi:ss')       as TRANSACTION_DATE,
                                     ''                      as BILL_NO,
                                     ''                      as BILL_DTL_NO,
                                     null                    as ORDER_TYPE,
                                     null                    as TRANSACTION_ID,
                                     t.item_id               as ITEM_ID,
                                     null                    as create_by_id,
                                     null                    as ShipmentQty,
                                     null                    as ReceiveQty,
                                     SUM(t.QTY)              as QTY,
                                     t.warehouse_id,
                                     ''                      as lpn,
                                     null                    as TRANSACTION_TYPE,
                                     null                    as lot_id,
                                     t.Erp_Warehouse_Id,
                                     0                       as IS_RECEIVE,
                                     1                       as IS_OPEN_INV
                                    {gemSql}
                            FROM 
                             (SELECT t.item_id             as ITEM_ID,
                                     t.QTY                 as QTY,
                                     t.warehouse_id,
                                     loc.Erp_Warehouse_Id
                                    {gemSql}
                                FROM STOCK_SNAPSHOT_ONHAND t
                                LEFT JOIN WH_LOCATION loc on loc.id = t.storage_location_id
                               WHERE t.IS_PHANTOM = 0
                                 and t.INV_ORG_ID = {AppRuntime.InvOrg}
                                 and {onhandStockDateSql}
                                {filterCondition}

                              UNION ALL
            
                              SELECT * FROM transDtlDiff
                             ) t
                             GROUP BY t.item_id,t.warehouse_id,t.Erp_Warehouse_Id
                             {filterSql}
                        ),
                        
                        --有交易事务，没有期初，虚拟期初数
                        openDataZero as
                         (SELECT 0             as ID,
                               to_date('{criteriaDto.TransactionDate.BeginValue.Value.ToString("yyyy-MM-dd HH:mm:ss")}','yyyy-MM-dd hh24:mi:ss')       as TRANSACTION_DATE,
                               ''              as BILL_NO,
                               ''              as BILL_DTL_NO,
                               null            as ORDER_TYPE,
                               null            as TRANSACTION_ID,
                               td.item_id      as ITEM_ID,
                               null            as create_by_id,
                               null            as ShipmentQty,
                               null            as ReceiveQty,
                               0               as QTY,
                               td.warehouse_id,
                               null            lpn,
                               null            as TRANSACTION_TYPE,
                               null            as lot_id,
                               td.Erp_Warehouse_Id,
                               0               as IS_RECEIVE,
                               1               as IS_OPEN_INV,
                               null            as LOT_CODE,
                               ''              as PRODUCTION_LOT,
                               null            as location_id
                          FROM transDtl td
                          LEFT JOIN openData od
                            on td.ITEM_ID = od.ITEM_ID and td.warehouse_id = od.warehouse_id and td.Erp_Warehouse_Id = od.Erp_Warehouse_Id
                         WHERE od.id IS NULL
                         group by td.ITEM_ID, td.warehouse_id, td.Erp_Warehouse_Id");

            // Closes openDataZero, which gives an opening of 0 to any item that has window
            // transactions but no openData row. Because openData's ID is the constant 0, od.id is
            // null only when there is no match. The head ends with no trailing comma, so the
            // appended body begins with a plain SELECT.
            stringBuilder.AppendLine(")");

            // Returned separately so that GetInvTransactionDtl can prefix the same head to both
            // the page query and the count query.
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Summary counterpart of GetWithSql: the same date windows and sign rule, but no
        /// openDataZero and a trimmed column set. transDtlSrc and openData each have 13 columns in
        /// the same order, so GetSumUnionSql can use SELECT * on both.
        /// </summary>
        private string GetSumWithSql(TransDtlCriteriaDto criteriaDto, StockSnapshotOnhand onhand)
        {
            // Same roles as in GetWithSql: snapshot filters, extra select columns and extra
            // grouping columns.
            List<string> conditions = new List<string>();
            List<string> conditionsSelect = new List<string>();
            List<string> conditionsGroupBy = new List<string>();
            //sql条件
            string filterCondition = string.Empty;
            //条件
            string filterSql = string.Empty;
            //查询条件
            string gemSql = string.Empty;
            //和期初数据日期不一致，计算作废数量条件
            string notMonthlySql = string.Empty;

            //事务源
            string sql = GetTransDtlSql(criteriaDto);

            // A lot-code filter feeds the filter, the grouping and the select list alike, so
            // openData's GROUP BY covers the selected column.
            if (criteriaDto.LotCode.IsNotEmpty())
            {
                conditions.Add($"t.LOT_CODE = '{EscapeSqlValue(criteriaDto.LotCode)}'");
                conditionsGroupBy.Add("t.LOT_CODE");
                conditionsSelect.Add("t.LOT_CODE");
            }
            else
                conditionsSelect.Add($@"null  as LOT_CODE");

            // Production lot follows the same rule; without it a null literal keeps the column
            // positions.
            if (criteriaDto.ProductionLot.IsNotEmpty())
            {
                conditions.Add($"t.PRODUCTION_LOT = '{EscapeSqlValue(criteriaDto.ProductionLot)}'");
                conditionsGroupBy.Add("t.PRODUCTION_LOT");
                conditionsSelect.Add("t.PRODUCTION_LOT");
            }
            else
                conditionsSelect.Add($@"null  as PRODUCTION_LOT");

            // location_id is always null, so conditionsSelect always has three entries and gemSql
            // is never empty.
            conditionsSelect.Add($"null  as location_id");

            // Snapshot filters are joined with AND and begin with "AND".
            if (conditions.Count > 0)
                filterCondition = "AND " + string.Join(" AND ", conditions);

            // The grouping columns must mirror the non-literal entries in gemSql.
            if (conditionsGroupBy.Count > 0)
                filterSql = "," + string.Join(",", conditionsGroupBy);

            // Begins with a comma so it can follow the fixed select columns.
            if (conditionsSelect.Count > 0)
                gemSql = "," + string.Join(",", conditionsSelect);

            // An empty prefix adds the bridging movements to the snapshot; "-" rolls them back.
            string diffQtySql = "";
            string onhandStockDateSql;
            //没有期初快照
            if (onhand == null)
            {
                //没有期初快照 最初始的情况下的sql，没有月结所有的月份都算
                onhandStockDateSql = $"t.GENERATION_DATE <= to_date('{criteriaDto.TransactionDate.BeginValue.Value.ToString("yyyy-MM-dd HH:mm:ss")}','yyyy-MM-dd hh24:mi:ss')";
                // Without a snapshot, every transaction up to the window start counts toward the
                // opening.
                notMonthlySql = $"t.Transaction_Date <= to_date('{criteriaDto.TransactionDate.BeginValue.Value.ToString("yyyy-MM-dd HH:mm:ss")}','yyyy-MM-dd hh24:mi:ss')";
            }
            else
            {
                // With a snapshot, only the rows of its generation date are read.
                onhandStockDateSql = $"t.GENERATION_DATE = to_date('{onhand.GenerationDate.ToString("yyyy-MM-dd HH:mm:ss")}','yyyy-MM-dd hh24:mi:ss')";

                // The earlier of the snapshot date and the window start opens the bridging window.
                var minDate = onhand.GenerationDate <= criteriaDto.TransactionDate.BeginValue.Value ? onhand.GenerationDate : criteriaDto.TransactionDate.BeginValue.Value;
                // The later of the two closes it.
                var maxDate = onhand.GenerationDate > criteriaDto.TransactionDate.BeginValue.Value ? onhand.GenerationDate : criteriaDto.TransactionDate.BeginValue.Value;
                // A snapshot dated after the window start makes the bridging movements subtract: a
                // snapshot on the 15th and a start on the 10th remove movements from the 10th to
                // the 15th.
                diffQtySql = onhand.GenerationDate > criteriaDto.TransactionDate.BeginValue.Value ? "-" : diffQtySql;

                // Both bounds of the bridging window are inclusive.
                notMonthlySql = $@"
                    t.Transaction_Date >= to_date('{minDate.ToString("yyyy-MM-dd HH:mm:ss")}','yyyy-MM-dd hh24:mi:ss')
                    and t.Transaction_Date <= to_date('{maxDate.ToString("yyyy-MM-dd HH:mm:ss")}','yyyy-MM-dd hh24:mi:ss')";
            }
            // Here openData sets ShipmentQty and ReceiveQty to 0 rather than null. An item with
            // opening stock but no window transactions therefore sums to 0 receipts and 0
            // shipments, and its balance equals the opening instead of becoming null.
            var sumWithSql = $@"WITH transDtlSrc as
                         (SELECT t.TRANSACTION_DATE,
                                 t.ITEM_ID,
                                 t.CREATE_BY         as create_by_id,
                                 -t.QTY              as ShipmentQty,
                                 0                   as ReceiveQty,
                                 0                   as Qty,
                                 t.FROM_WAREHOUSE_ID as warehouse_id,
                                 loc.Erp_Warehouse_Id,
                                 1                   as IS_RECEIVE,
                                 0                   as IS_OPEN_INV,
                                 t.LOT_CODE,
                                 l.Lot_Att04         as PRODUCTION_LOT,
                                 t.FROM_LOCATION_ID  as location_id
                            FROM INV_TRAN t
                            LEFT JOIN LOT l on l.id = t.LOT_ID
                            LEFT JOIN WH_LOCATION loc on loc.id = t.FROM_LOCATION_ID
                           WHERE t.FROM_LOCATION_ID IS NOT NULL
                             and t.IS_PHANTOM = 0
                             and t.INV_ORG_ID = {AppRuntime.InvOrg}
                            {sql}

                          UNION ALL

                          SELECT t.TRANSACTION_DATE,
                                 t.ITEM_ID,
                                 t.CREATE_BY        as create_by_id,
                                 0                  as ShipmentQty,
                                 t.QTY              as ReceiveQty,
                                 0                  as Qty,
                                 t.TO_WAREHOUSE_ID  as warehouse_id,
                                 loc.Erp_Warehouse_Id,
                                 0                  as IS_RECEIVE,
                                 0                  as IS_OPEN_INV,
                                 t.LOT_CODE,
                                 l.Lot_Att04        as PRODUCTION_LOT,
                                 t.TO_LOCATION_ID   as location_id
                            FROM INV_TRAN t
                            LEFT JOIN LOT l on l.id = t.LOT_ID
                            LEFT JOIN WH_LOCATION loc on loc.id = t.TO_LOCATION_ID
                           WHERE t.TO_LOCATION_ID IS NOT NULL
                             and t.IS_PHANTOM = 0
                             and t.INV_ORG_ID = {AppRuntime.InvOrg}
                             {sql}

                          UNION ALL

                          --交易：出库，来源库位为PICKTO，事务来源子库为入参值,location_id是pickto库位，不是真实拣货来源库位，置为null
                          SELECT t.TRANSACTION_DATE,
                                 t.ITEM_ID,
                                 t.CREATE_BY         as create_by_id,
                                 -t.QTY              as ShipmentQty,
                                 0                   as ReceiveQty,
                                 0                   as Qty,
                                 t.FROM_WAREHOUSE_ID as warehouse_id,
                                 t.FROM_Erp_Warehouse_Id as Erp_Warehouse_Id,
                                 1                   as IS_RECEIVE,
                                 0                   as IS_OPEN_INV,
                                 t.LOT_CODE,
                                 l.Lot_Att04         as PRODUCTION_LOT,
                                 null                as location_id
                            FROM INV_TRAN t
                            LEFT JOIN LOT l on l.id = t.LOT_ID
                           WHERE t.FROM_LOCATION_ID IS NOT NULL
                             and t.IS_PHANTOM = 0
                             and t.INV_ORG_ID = {AppRuntime.InvOrg}
                             and t.TRANSACTION_TYPE = {(int)TransactionType.TransferToLocation}
                             and t.From_Erp_Warehouse_Id = {criteriaDto.ErpWarehouseId}
                            {sql}

                          UNION ALL
                          --交易：出库，目标库位为PICKTO，事务目标子库为入参值,location_id是pickto库位，不是真实拣货目标库位，置为null
                          SELECT t.TRANSACTION_DATE,
                                 t.ITEM_ID,
                                 t.CREATE_BY         as create_by_id,
                                 0                   as ShipmentQty,
                                 t.QTY               as ReceiveQty,
                                 0                   as Qty,
                                 t.TO_WAREHOUSE_ID   as warehouse_id,
                                 t.TO_Erp_Warehouse_Id as Erp_Warehouse_Id,
                                 1                   as IS_RECEIVE,
                                 0                   as IS_OPEN_INV,
                                 t.LOT_CODE,
                                 l.Lot_Att04         as PRODUCTION_LOT,
                                 null                as location_id
                            FROM INV_TRAN t
                            LEFT JOIN LOT l on l.id = t.LOT_ID
                           WHERE t.TO_LOCATION_ID IS NOT NULL
                             and t.IS_PHANTOM = 0
                             and t.INV_ORG_ID = {AppRuntime.InvOrg}
                             and t.TRANSACTION_TYPE = {(int)TransactionType.TransferFromLocation}
                             and t.TO_Erp_Warehouse_Id = {criteriaDto.ErpWarehouseId}
                            {sql}),

                        --交易事务源 - 日期过滤
                        transDtl as
                         (SELECT *
                            FROM transDtlSrc t
                           WHERE t.Transaction_Date >= to_date('{criteriaDto.TransactionDate.BeginValue.Value.ToString("yyyy-MM-dd HH:mm:ss")}','yyyy-MM-dd hh24:mi:ss')
                             and t.Transaction_Date <= to_date('{criteriaDto.TransactionDate.EndValue.Value.ToString("yyyy-MM-dd HH:mm:ss")}','yyyy-MM-dd hh24:mi:ss')
                          ),

                        --交易事务源 -  期初日期和条件开始时间之间事务明细
                        transDtlDiff as
                         (SELECT t.ITEM_ID,
                                 {diffQtySql}(t.ShipmentQty + t.ReceiveQty) as QTY,
                                 t.warehouse_id,
                                 t.Erp_Warehouse_Id
                                {gemSql}
                            FROM transDtlSrc t
                           WHERE {notMonthlySql}
                          ),

                        openData as
                         (SELECT to_date('{criteriaDto.TransactionDate.BeginValue.Value.ToString("yyyy-MM-dd HH:mm:ss")}','yyyy-MM-dd hh24:mi:ss')       as TRANSACTION_DATE,
                                 t.item_id               as ITEM_ID,
                                 null                    as create_by_id,
                                 0                       as ShipmentQty,
                                 0                       as ReceiveQty,
                                 SUM(t.QTY)            as QTY,
                                 t.warehouse_id,
                                 t.Erp_Warehouse_Id,
                                 0                       as IS_RECEIVE,
                                 1                       as IS_OPEN_INV
                                {gemSql}
                            FROM 
                               (SELECT t.item_id             as ITEM_ID,
                                       t.QTY                   as QTY,
                                       t.warehouse_id,
                                       loc.Erp_Warehouse_Id
                                      {gemSql}
                                FROM STOCK_SNAPSHOT_ONHAND t
                                LEFT JOIN WH_LOCATION loc on loc.id = t.storage_location_id
                               WHERE t.IS_PHANTOM = 0
                                 and t.INV_ORG_ID = {AppRuntime.InvOrg}
                                 and {onhandStockDateSql}
                                {filterCondition}

                              UNION ALL
            
                              SELECT * FROM transDtlDiff
                             ) t
                            GROUP BY t.item_id,t.warehouse_id,t.Erp_Warehouse_Id
                            {filterSql})";

            // Only the head is returned; GetInvTransactionSum prefixes it to both the page query
            // and the count query.
            return sumWithSql;
        }

        /// <summary>
        /// 生成Union查询sql
        /// </summary>
        private string GetUnionSql(TransDtlCriteriaDto criteriaDto, StockSnapshotOnhand onhand)
        {
            // These conditions apply only to the two opening branches. The transaction rows were
            // already filtered inside transDtlSrc through GetTransDtlSql.
            var conditions = new List<string>();
            string queryCondition = string.Empty;

            // A single item id, written unquoted.
            if (criteriaDto.ItemId.HasValue)
                conditions.Add($"t.ITEM_ID = {criteriaDto.ItemId}");
            // The comma-joined id list resolved from the item codes.
            if (criteriaDto.ItemIds.IsNotEmpty())
                conditions.Add($"t.ITEM_ID IN ({criteriaDto.ItemIds})");
            // The lot code is matched on the opening rows' LOT_CODE column.
            if (criteriaDto.LotCode.IsNotEmpty())
                conditions.Add($"t.LOT_CODE = '{EscapeSqlValue(criteriaDto.LotCode)}'");
            // The production lot is matched on the opening rows' PRODUCTION_LOT column.
            if (criteriaDto.ProductionLot.IsNotEmpty())
                conditions.Add($"t.PRODUCTION_LOT = '{EscapeSqlValue(criteriaDto.ProductionLot)}'");
            // Compared against the opening rows' location_id column.
            if (criteriaDto.StorageLocationId.HasValue)
                conditions.Add($"t.location_id = {criteriaDto.StorageLocationId}");

            // Joined with AND and prefixed so it can follow the warehouse conditions.
            if (conditions.Count > 0)
                queryCondition = "AND " + string.Join(" AND ", conditions);

            // Three branches return transactions (OpeningInvQty null), openData rows
            // (OpeningInvQty = QTY) and openDataZero rows (OpeningInvQty 0). Oracle takes column
            // names from the first branch, so all three keep the same count and order. The null in
            // transaction rows is what lets the paged balance loop tell them apart from opening
            // rows. Left joins give null names when a lookup row is missing.
            var txtSql = $@"--交易流水
                        SELECT t.TRANSACTION_DATE as TRANSACTIONDATE,i.CODE as ITEMCODE,i.NAME as ITEMNAME,i.SPECIFICATION_MODEL as SPECIFICATIONS,
                               u.NAME as UNITNAME,w.CODE as WAREHOUSECODE,w.NAME as WAREHOUSENAME,null as OpeningInvQty,t.ShipmentQty,t.ReceiveQty,
                               ew.NAME as ERPWAREHOUSENAME,t.item_id,e.name as CreateByName,
                               t.BILL_NO as BILLNO,t.BILL_DTL_NO as BillLineNo,t.ORDER_TYPE as ORDERTYPE,t.TRANSACTION_ID as TRANSACTIONID,tr.name as TransactionName,
                               t.LOT_CODE as LOTCODE,t.TRANSACTION_TYPE as TRANSACTIONTYPE,t.PRODUCTION_LOT as PRODUCTIONLOT,
                               loc.code as LocationCode,loc.name as LocationNAME,t.IS_OPEN_INV as IsOpenInv
                        FROM transDtl t
                        LEFT JOIN ITEM i on i.id = t.item_id              
                        LEFT JOIN BD_UNIT u on u.id = i.unit_id  
                        LEFT JOIN WH w on w.id = t.warehouse_id 
                        LEFT JOIN WH_LOCATION loc on loc.id = t.location_id
                        LEFT JOIN ERP_WH ew on ew.id = t.Erp_Warehouse_Id
                        LEFT JOIN TRANS_TRANSACTION tr on tr.id = t.TRANSACTION_ID
                        LEFT JOIN RES_EMP e on e.id = t.create_by_id
                        WHERE t.warehouse_id = {criteriaDto.WarehouseId}
                          AND t.Erp_Warehouse_Id = {criteriaDto.ErpWarehouseId}

                        UNION ALL

                        --期初数据
                        SELECT t.TRANSACTION_DATE as TRANSACTIONDATE,i.CODE as ITEMCODE,i.NAME as ITEMNAME,i.SPECIFICATION_MODEL as SPECIFICATIONS,
                               u.NAME as UNITNAME,w.CODE as WAREHOUSECODE,w.NAME as WAREHOUSENAME,t.QTY as OpeningInvQty,t.ShipmentQty,t.ReceiveQty,
                               ew.NAME as ERPWAREHOUSENAME,t.item_id,'' as CreateByName,
                               t.BILL_NO as BILLNO,t.BILL_DTL_NO as BillLineNo,t.ORDER_TYPE as ORDERTYPE,t.TRANSACTION_ID as TRANSACTIONID,'' as TransactionName,
                               t.LOT_CODE as LOTCODE,t.TRANSACTION_TYPE as TRANSACTIONTYPE,t.PRODUCTION_LOT as PRODUCTIONLOT,
                               loc.code as LocationCode,loc.name as LocationNAME,t.IS_OPEN_INV as IsOpenInv
                        FROM openData t
                        LEFT JOIN ITEM i on i.id = t.item_id              
                        LEFT JOIN BD_UNIT u on u.id = i.unit_id  
                        LEFT JOIN WH w on w.id = t.warehouse_id 
                        LEFT JOIN WH_LOCATION loc on loc.id = t.location_id
                        LEFT JOIN ERP_WH ew on ew.id = t.Erp_Warehouse_Id
                        WHERE t.warehouse_id = {criteriaDto.WarehouseId}
                          AND t.Erp_Warehouse_Id = {criteriaDto.ErpWarehouseId}
                          {queryCondition}

                        UNION ALL

                        --期初数据没有但是交易事务有的数据
                        SELECT t.TRANSACTION_DATE as TRANSACTIONDATE,i.CODE as ITEMCODE,i.NAME as ITEMNAME,i.SPECIFICATION_MODEL as SPECIFICATIONS,
                               u.NAME as UNITNAME,w.CODE as WAREHOUSECODE,w.NAME as WAREHOUSENAME,0 as OpeningInvQty,t.ShipmentQty,t.ReceiveQty,
                               ew.NAME as ERPWAREHOUSENAME,t.item_id,'' as CreateByName,
                               t.BILL_NO as BILLNO,t.BILL_DTL_NO as BillLineNo,t.ORDER_TYPE as ORDERTYPE,t.TRANSACTION_ID as TRANSACTIONID,'' as TransactionName,
                               t.LOT_CODE as LOTCODE,t.TRANSACTION_TYPE as TRANSACTIONTYPE,t.PRODUCTION_LOT as PRODUCTIONLOT,
                               loc.code as LocationCode,loc.name as LocationNAME,t.IS_OPEN_INV as IsOpenInv
                        FROM openDataZero t
                        LEFT JOIN ITEM i on i.id = t.item_id              
                        LEFT JOIN BD_UNIT u on u.id = i.unit_id  
                        LEFT JOIN WH w on w.id = t.warehouse_id 
                        LEFT JOIN WH_LOCATION loc on loc.id = t.location_id
                        LEFT JOIN ERP_WH ew on ew.id = t.Erp_Warehouse_Id
                        WHERE t.warehouse_id = {criteriaDto.WarehouseId}
                          AND t.Erp_Warehouse_Id = {criteriaDto.ErpWarehouseId}
                          {queryCondition}
                        ";

            // The union body is returned without a final ORDER BY; GetPageSql adds the ordering,
            // and GetTotalCountSql counts it unsorted.
            return txtSql;
        }

        /// <summary>
        /// 生成Union查询sql
        /// </summary>
        private string GetSumUnionSql(TransDtlCriteriaDto criteriaDto, StockSnapshotOnhand onhand)
        {
            // jonCondition1 collects extra GROUP BY columns; jonCondition2 collects extra columns
            // for the inner select, with literal placeholders so the outer query can always read
            // LOT_CODE, PRODUCTION_LOT and location_id.
            var jonCondition1 = new List<string>();
            var jonCondition2 = new List<string>();

            // Filters on the openData rows, alias od, inside the inner union.
            var conditions = new List<string>();
            string queryCondition = string.Empty;

            // Item filters apply to the opening rows; transaction rows were filtered in
            // transDtlSrc.
            if (criteriaDto.ItemId.HasValue)
                conditions.Add($"od.ITEM_ID = {criteriaDto.ItemId}");
            if (criteriaDto.ItemIds.IsNotEmpty())
                conditions.Add($"od.ITEM_ID IN ({criteriaDto.ItemIds})");
            // A lot filter both restricts the opening rows and splits the sums by lot code.
            if (criteriaDto.LotCode.IsNotEmpty())
            {
                conditions.Add($"od.LOT_CODE = '{EscapeSqlValue(criteriaDto.LotCode)}'");
                jonCondition1.Add($"h.LOT_CODE");
                jonCondition2.Add($"h.LOT_CODE");
            }
            else
                jonCondition2.Add($"'' as LOT_CODE");

            // A production-lot filter both restricts and splits the sums in the same way.
            if (criteriaDto.ProductionLot.IsNotEmpty())
            {
                conditions.Add($"od.PRODUCTION_LOT = '{EscapeSqlValue(criteriaDto.ProductionLot)}'");
                jonCondition1.Add($"h.PRODUCTION_LOT");
                jonCondition2.Add($"h.PRODUCTION_LOT");
            }
            else
                jonCondition2.Add($"'' as PRODUCTION_LOT");

            // A location filter adds location_id to the grouping so the outer join to WH_LOCATION
            // can resolve it.
            if (criteriaDto.StorageLocationId.HasValue)
            {
                conditions.Add($"od.location_id = {criteriaDto.StorageLocationId}");
                jonCondition1.Add($"h.location_id");
                jonCondition2.Add($"h.location_id");
            }
            else
                jonCondition2.Add($@"null as location_id");

            // create_by_id is added only to the GROUP BY, so totals split per creator while the
            // column itself is not returned.
            if (criteriaDto.CreateById.HasValue)
            {
                jonCondition1.Add($"h.create_by_id");
            }

            // Joined with AND and begins with "AND".
            if (conditions.Count > 0)
                queryCondition = "AND " + string.Join(" AND ", conditions);

            // Begins with a comma so it can follow the fixed GROUP BY columns.
            string conditionSql1 = "";
            if (jonCondition1.Count > 0)
                conditionSql1 = "," + string.Join(",", jonCondition1);

            // jonCondition2 always has three entries, so this string is never empty.
            string conditionSql2 = "";
            if (jonCondition2.Count > 0)
                conditionSql2 = "," + string.Join(",", jonCondition2);

            // Qty is 0 on every transDtl row and holds the opening figure on openData rows, so
            // SUM(Qty) is the opening quantity. Shipments are summed as negatives, so BalanceQty
            // is opening plus shipments plus receipts: 100 + (-30) + 50 = 120. Both unioned
            // sources use SELECT *, which depends on their identical 13-column layout.
            var txtSql = $@"
                        SELECT i.CODE as ITEMCODE,i.NAME as ITEMNAME,i.SPECIFICATION_MODEL as SPECIFICATIONS,
                               u.NAME as UNITNAME,w.CODE as WAREHOUSECODE,w.NAME as WAREHOUSENAME,
                               t.qty as OpeningInvQty,t.ShipmentQty,t.ReceiveQty,
                               t.qty + t.ShipmentQty + t.ReceiveQty as BalanceQty,
                               ew.NAME as ERPWAREHOUSENAME,t.item_id,
                               t.LOT_CODE as LOTCODE,t.PRODUCTION_LOT as PRODUCTIONLOT,
                               loc.code as LocationCode,loc.name as LocationNAME
                        FROM 
                            (
                                SELECT h.item_id,h.warehouse_id,h.Erp_Warehouse_Id,
                                       SUM(h.ShipmentQty) as ShipmentQty,SUM(h.ReceiveQty) as ReceiveQty,SUM(h.Qty) as Qty
                                       {conditionSql2}
                                FROM 
                                (
                                    --交易流水
                                    SELECT * FROM transDtl td
                                    WHERE td.warehouse_id = {criteriaDto.WarehouseId}
                                    AND td.Erp_Warehouse_Id = {criteriaDto.ErpWarehouseId}

                                    UNION ALL

                                    --期初数据
                                    SELECT * FROM openData od
                                    WHERE od.warehouse_id = {criteriaDto.WarehouseId}
                                    AND od.Erp_Warehouse_Id = {criteriaDto.ErpWarehouseId}
                                    {queryCondition}
                                ) h
                                GROUP BY h.item_id,h.warehouse_id,h.Erp_Warehouse_Id
                                {conditionSql1}
                            ) t
                        LEFT JOIN ITEM i on i.id = t.item_id              
                        LEFT JOIN BD_UNIT u on u.id = i.unit_id  
                        LEFT JOIN WH w on w.id = t.warehouse_id 
                        LEFT JOIN WH_LOCATION loc on loc.id = t.location_id
                        LEFT JOIN ERP_WH ew on ew.id = t.Erp_Warehouse_Id
                        ";


            // The body is returned without ordering; GetSumPageSql sorts it by item code.
            return txtSql;
        }

        /// <summary>
        /// 生成分页sql
        /// </summary>
        private string GetPageSql(PagingInfo pagingInfo, string sql)
        {
            // Rows are numbered from 1: PageSize 20 and PageNumber 3 give rows 41 to 60.
            var fromRow = pagingInfo.PageSize * (pagingInfo.PageNumber - 1) + 1;
            var toRow = pagingInfo.PageSize * pagingInfo.PageNumber;
            // ROWNUM is assigned before ORDER BY at the same level, so the sort runs innermost and
            // the numbering one level out. The upper bound is filtered with ROWNUM and the lower
            // bound with the RN alias at the outermost level. An item's opening row is dated at
            // the window start and has a non-null OpeningInvQty; with Oracle's default of
            // ascending nulls last, it sorts before transactions at the same instant, which the
            // balance loop needs.
            var pageSql = $@"SELECT * FROM
                            (
                                SELECT T.*, ROWNUM RN
                                FROM 
                                (
                                  SELECT * FROM 
                                  (
                                    {sql}
                                   ) TT
                                  ORDER BY TT.ITEMCODE,TT.TRANSACTIONDATE ASC,TT.OpeningInvQty
                                ) T
                                WHERE ROWNUM <= {toRow}
                            )
                            WHERE RN >= {fromRow}";
            return pageSql;
        }

        /// <summary>
        /// 生成分页sql
        /// </summary>
        private string GetSumPageSql(PagingInfo pagingInfo, string sql)
        {
            // Same row range as GetPageSql: PageSize 20 and PageNumber 3 give rows 41 to 60.
            var fromRow = pagingInfo.PageSize * (pagingInfo.PageNumber - 1) + 1;
            var toRow = pagingInfo.PageSize * pagingInfo.PageNumber;
            // Summary rows are ordered only by item code before numbering.
            var pageSql = $@"SELECT * FROM
                            (
                                SELECT T.*, ROWNUM RN
                                FROM 
                                (
                                  SELECT * FROM 
                                  (
                                    {sql}
                                   ) TT
                                  ORDER BY TT.ITEMCODE ASC
                                ) T
                                WHERE ROWNUM <= {toRow}
                            )
                            WHERE RN >= {fromRow}";
            return pageSql;
        }

        /// <summary>
        /// 查询总数量sql
        /// </summary>
        private string GetTotalCountSql(string sql)
        {
            // Counts the rows of the union body before paging; the caller must prefix the same CTE
            // head.
            var totalCountSql = "SELECT COUNT(0) FROM (" + sql + ")";
            return totalCountSql;
        }

        /// <summary>
        /// 生成查询事务条件sql
        /// </summary>
        private string GetTransDtlSql(TransDtlCriteriaDto criteriaDto)
        {
            // Collects the transaction filters that every transDtlSrc branch appends after its
            // fixed WHERE clause.
            var conditions = new List<string>();
            string filterCondition = string.Empty;

            //交易流水
            IEnumerable<int> columnExpression = EnumViewModel.GetByEnumType(typeof(TransactionType)).Where(p => p.Category == "ITEM_IO").Select(p => (int)(TransactionType)p.EnumValue);

            // Without an explicit type, only the TransactionType values that EnumViewModel lists
            // under the category "ITEM_IO" are included. Either way one type condition is always
            // added, so the returned fragment always begins with "AND ".
            if (criteriaDto.TransactionType.HasValue)
                conditions.Add($"t.Transaction_Type = {criteriaDto.TransactionType.Value}");
            else
                conditions.Add($"t.Transaction_Type in (" + string.Join(",", columnExpression) + ")");
            // The lot code is compared on the transaction row itself.
            if (criteriaDto.LotCode.IsNotEmpty())
                conditions.Add($"t.Lot_Code = '{EscapeSqlValue(criteriaDto.LotCode)}'");
            // The production lot is read from the LOT table's Lot_Att04 through alias l, which
            // every transDtlSrc branch joins.
            if (criteriaDto.ProductionLot.IsNotEmpty())
                conditions.Add($"l.Lot_Att04 = '{EscapeSqlValue(criteriaDto.ProductionLot)}'");
            // A single item id from the unpaged criteria.
            if (criteriaDto.ItemId.HasValue)
                conditions.Add($"t.ITEM_ID = {criteriaDto.ItemId}");
            // The comma-joined id list from the paged criteria, written unquoted inside IN.
            if (criteriaDto.ItemIds.IsNotEmpty())
                conditions.Add($"t.ITEM_ID IN ({criteriaDto.ItemIds})");
            // The bill number is quoted after its single quotes are doubled.
            if (criteriaDto.BillNo.IsNotEmpty())
                conditions.Add($"t.BILL_NO = '{EscapeSqlValue(criteriaDto.BillNo)}'");
            // The order type enum is written as its integer value.
            if (criteriaDto.OrderType.HasValue)
                conditions.Add($"t.ORDER_TYPE = {(int)criteriaDto.OrderType.Value}");
            // Transaction and creator ids are written unquoted.
            if (criteriaDto.TransactionId.HasValue)
                conditions.Add($"t.Transaction_Id = {criteriaDto.TransactionId}");
            if (criteriaDto.CreateById.HasValue)
                conditions.Add($"t.CREATE_BY = {criteriaDto.CreateById}");

            // The filters are joined with AND and prefixed so they can follow each branch's fixed
            // conditions.
            if (conditions.Count > 0)
                filterCondition = "AND " + string.Join(" AND ", conditions);

            // The same fragment is inserted into all four transDtlSrc branches, so the filters
            // apply equally to shipments, receipts and transfer rows.
            return filterCondition;
        }

        #endregion
    }
}

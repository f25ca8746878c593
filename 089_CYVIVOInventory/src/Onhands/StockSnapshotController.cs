/*
 * Serves the on-hand stock snapshot screen with three lookups: a paged list of snapshot rows for
 * one warehouse, ERP sub-warehouse, item and generation date; the ERP sub-warehouses of a
 * warehouse; and the snapshot dates that exist. The snapshot query joins each StockSnapshotOnhand
 * row to its item, the item's unit, its warehouse, its storage location and that location's ERP
 * sub-warehouse. It projects the display columns into StockSnapshotViewModel. Filters from the
 * criteria are added to that query, the whole result is loaded, and one page is cut from it in
 * memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.MonthlyBalances;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.Onhands.ViewModels;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Inventory.Onhands
{
    public class StockSnapshotController : DomainController
    {
        /// <summary>
        /// 获取即时库存列表
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<StockSnapshotViewModel> GetStockSnapshotViewModelListBy(StockSnapshotCritreia criteria)
        {
            var list = new EntityList<StockSnapshotViewModel>();
            // Warehouse, ERP sub-warehouse, item and generation date are all required. The first
            // one missing stops the method with a ValidationException before any query runs.
            if (criteria.Warehouse == null)
            {
                throw new ValidationException("仓库不能为空".L10N());
            }
            if (criteria.ErpWarehouse == null)
            {
                throw new ValidationException("ERP子库不能为空".L10N());
            }
            if (criteria.Item == null)
            {
                throw new ValidationException("物料不能为空".L10N());
            }
            // GenerationDate is a string here. It becomes a DateTime through Convert.ToDateTime in
            // the filter below, so a non-empty value that cannot be parsed fails there with a
            // FormatException.
            if (criteria.GenerationDate.IsNullOrEmpty())
            {
                throw new ValidationException("初期账期不能为空".L10N());
            }
            // The unit is reached through the item, and the ERP sub-warehouse through the storage
            // location, rather than from the snapshot row itself.
            var queryable = DB.Query<StockSnapshotOnhand>("p")
                  .Join<Item>((p, m) => p.ItemId == m.Id)
                  .Join<Item, Unit>((m, u) => m.UnitId == u.Id)
                  .Join<Warehouse>((p, w) => p.WarehouseId == w.Id)
                  .Join<StorageLocation>((p, sl) => p.StorageLocationId == sl.Id)
                  .Join<StorageLocation, ErpWarehouse>((sl, e) => sl.ErpWarehouseId == e.Id)
                  .Select((p, m, u, w, sl, e) => new
                  {
                      id = p.Id,
                      GenerateDateTime = p.GenerationDate,
                      ItemCode = m.Code,
                      ItemName = m.Name,
                      Specifications = m.SpecificationModel,
                      StockUnit = u.Name,
                      LotCode = p.LotCode,
                      ProductionLot = p.ProductionLot,
                      Qty = p.Qty,
                      WareHouseCode = w.Code,
                      WareHouseName = w.Name,
                      ErpWarehouseCode = e.Code,
                      ErpWarehouseName = e.Name,
                      StorageLocationCode = sl.Code,
                      StorageLocationName = sl.Name
                  });
            if (criteria.Warehouse != null)
            {
                queryable.Where(p => p.WarehouseId == criteria.WarehouseId);
            }
            if (criteria.ErpWarehouse !=null)
            {
                // This matches on the storage location's ERP sub-warehouse, the same path the join
                // above uses to fetch its code and name.
                queryable.Where(p => p.StorageLocation.ErpWarehouseId==criteria.ErpWarehouseId);
            }
            if (criteria.Item != null)
            {
                queryable.Where(p => p.ItemId == criteria.ItemId);
            }
            if (criteria.Specifications.IsNotEmpty())
            {
                // The specification filter joins Item a second time under alias c and tests its
                // SpecificationModel against the search text wrapped in %.
                queryable.Join<Item>("c", (p, c) => p.ItemId == c.Id && c.SpecificationModel.Contains("%{0}%".Formats(criteria.Specifications)));
            }
            if (criteria.GenerationDate.IsNotEmpty())
            {
                queryable.Where(p => p.GenerationDate == Convert.ToDateTime(criteria.GenerationDate));
            }
            if (criteria.StorageLocation != null)
            {
                queryable.Where(p => p.StorageLocationId == criteria.StorageLocationId);
            }
            if (criteria.LotCode.IsNotEmpty())
            {
                queryable.Where(p => p.LotCode.Contains("%{0}%".Formats(criteria.LotCode)));
            }
            if (criteria.ProuctionLot.IsNotEmpty())
            {
                queryable.Where(p => p.ProductionLot.Contains("%{0}%".Formats(criteria.ProuctionLot)));
            }
            // Every matching row is loaded here, so paging afterwards happens in memory, not in
            // the database.
            var resultList = queryable.ToList<StockSnapshotViewModel>();
            // PageNumber is 1-based: with PageSize 20 and PageNumber 3 the skip is 20 × 2 = 40, so
            // rows 41 to 60 are returned.
            var entityList = resultList.Skip(criteria.PagingInfo.PageSize * (criteria.PagingInfo.PageNumber - 1)).Take(criteria.PagingInfo.PageSize);
            list.AddRange(entityList);
            list.MarkSaved();
            // The total count comes from the full result, not the page, so a pager can show how
            // many rows matched overall.
            list.SetTotalCount(resultList.Count);
            return list;
        }

        /// <summary>
        /// 获取ERP子库数据集合
        /// </summary>
        /// <param name="wareHouseId"></param>
        /// <returns></returns>
        public virtual EntityList<ErpWarehouse> GetErpWarehouseListBy(Double wareHouseId, String keyWord, PagingInfo info)
        {
            var option = new EagerLoadOptions();
            option.LoadWithViewProperty();
            // ERP sub-warehouses are linked to the warehouse by comparing their warehouse code and
            // name with the code and name of the warehouse whose Id equals wareHouseId. No id
            // column is used for the link.
            var queryable = this.Query<ErpWarehouse>().Join<Warehouse>((a, b) => (a.WarehouseCode == b.Code && a.WarehouseName == b.Name && b.Id == wareHouseId));
            if (keyWord.IsNotEmpty())
            {
                queryable.Where(p => p.Code.Contains("{0}".Formats(keyWord)) || p.Name.Contains("{0}".Formats(keyWord)));
            }
            // Paging is applied through info, and the eager-load options built above are passed
            // along with it.
            var list = queryable.ToList<ErpWarehouse>(info, option);
            return list;
        }

        /// <summary>
        /// 获取探账账期集合
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<StockGenerationDateModel> GetStockGenerationDates(PagingInfo pagingInfo, string keyword = null)
        {
            DateTime date;
            var query = this.Query<StockGenerationDateModel>();
            // The keyword filters only when it parses as a date; a null or unparseable keyword
            // leaves all dates in, still paged.
            if (keyword != null && DateTime.TryParse(keyword, out date))
            {
                // The comparison uses SourceDate, the DateTime copy of the generation date, rather
                // than the string GenerationDate.
                query.Where(p => date == p.SourceDate);
            }
            return query.ToList(pagingInfo);
        }
    }
}

/*
 * Looks up Lot entities by code, by id, by criteria or by what an item holds in a warehouse, and
 * creates a lot when one is asked for. The list lookups for codes and ids follow one pattern: drop
 * blanks, remove duplicates, query 1000 keys at a time and join the results. The warehouse lookup
 * collects lot ids from LotLpnOnhand rows and passes them to the id overload, and the two
 * dictionary helpers build on the code overload. GetAppointLot, and InsertDefaultLot through it,
 * are the only members that save anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Commom
{
    /// <summary>
    /// 批次控制器
    /// </summary>
    public class LotController : DomainController
    {
        /// <summary>
        /// 按批次号获取批次
        /// </summary>
        public virtual Lot GetLot(string code)
        {
            // Null, empty or whitespace codes return null without querying, and GetAppointLot then
            // treats that null as not found.
            if (string.IsNullOrWhiteSpace(code)) return null;
            return Query<Lot>().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 按批次号集合获取批次
        /// </summary>
        public virtual EntityList<Lot> GetLot(List<string> codes)
        {
            return GetLots(codes);
        }

        /// <summary>
        /// 按批次号集合获取批次
        /// </summary>
        public virtual EntityList<Lot> GetLots(List<string> codes)
        {
            var list = new EntityList<Lot>();
            // A null list acts as empty. Null and empty strings are dropped and duplicates
            // removed, so each lot row matches at most one slice and is returned once.
            var keys = (codes ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            // 分批查询，避免IN参数过多
            for (int i = 0; i < keys.Count; i += 1000)
            {
                // Example: 2500 distinct codes run three queries with 1000, 1000 and 500 keys. An
                // empty key list runs no query and returns an empty list.
                var part = keys.Skip(i).Take(1000).ToList();
                list.AddRange(Query<Lot>().Where(p => part.Contains(p.Code)).ToList());
            }
            return list;
        }

        /// <summary>
        /// 按ID集合获取批次
        /// </summary>
        public virtual EntityList<Lot> GetLots(List<double> ids)
        {
            var list = new EntityList<Lot>();
            // Only duplicates are removed here, and the slicing works as in the code overload.
            var keys = (ids ?? new List<double>()).Distinct().ToList();
            for (int i = 0; i < keys.Count; i += 1000)
            {
                var part = keys.Skip(i).Take(1000).ToList();
                list.AddRange(Query<Lot>().Where(p => part.Contains(p.Id)).ToList());
            }
            return list;
        }

        /// <summary>
        /// 按条件查询批次
        /// </summary>
        /// <summary>
        /// 仓库内某物料在库的批次（可按库位编码、LPN 过滤，为空不过滤）
        /// </summary>
        public virtual EntityList<Lot> GetLots(double warehouseId, double itemId, string locationCode, string lpn)
        {
            var query = Query<CYVIVO.Inventory.Onhands.LotLpnOnhand>().Where(p => p.WarehouseId == warehouseId && p.ItemId == itemId);
            // A blank location code or LPN skips its Where call, so that filter does not restrict
            // the rows.
            if (!string.IsNullOrEmpty(locationCode)) query.Where(p => p.StorageLocation.Code == locationCode);
            if (!string.IsNullOrEmpty(lpn)) query.Where(p => p.Lpn == lpn);
            // Every matching onhand row contributes its LotId, whatever its Qty. Rows are loaded
            // in full and reduced to distinct ids before the lot lookup.
            var lotIds = query.ToList().Select(p => p.LotId).Distinct().ToList();
            return GetLots(lotIds);
        }

        public virtual EntityList<Lot> GetLots(LotCriteria criteria)
        {
            var query = Query<Lot>();
            // criteria must not be null, because it is read at once. Code and LotAtt04 are trimmed
            // and matched as substrings, while ItemId and StorerCode are compared exactly and
            // StorerCode is not trimmed.
            var code = criteria.Code?.Trim();
            var itemId = criteria.ItemId;
            var lotAtt04 = criteria.LotAtt04?.Trim();
            var storerCode = criteria.StorerCode;
            if (!string.IsNullOrEmpty(code)) query.Where(p => p.Code.Contains(code));
            if (itemId.HasValue) query.Where(p => p.ItemId == itemId.Value);
            if (!string.IsNullOrEmpty(lotAtt04)) query.Where(p => p.LotAtt04.Contains(lotAtt04));
            if (!string.IsNullOrEmpty(storerCode)) query.Where(p => p.StorerCode == storerCode);
            return query.OrderByDescending(p => p.Id).ToList(criteria.PagingInfo);
        }

        /// <summary>
        /// 获取物料的批次，关键字匹配批次号或生产批次；isExact为true时批次号精确匹配
        /// </summary>
        public virtual EntityList<Lot> GetItemLots(double itemId, string keyword, PagingInfo pagingInfo = null, EagerLoadOptions eagerLoadOptions = null, bool isExact = false)
        {
            var query = Query<Lot>().Where(p => p.ItemId == itemId);
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                // Example: the keyword " A1 " becomes "A1". With isExact false it matches codes or
                // LotAtt04 values that contain A1. With isExact true it matches only the code A1,
                // and LotAtt04 is ignored.
                keyword = keyword.Trim();
                if (isExact)
                    query.Where(p => p.Code == keyword);
                else
                    query.Where(p => p.Code.Contains(keyword) || p.LotAtt04.Contains(keyword));
            }
            return query.OrderByDescending(p => p.Id).ToList(pagingInfo, eagerLoadOptions);
        }

        /// <summary>
        /// 获取指定编码的批次，不存在时创建
        /// </summary>
        public virtual Lot GetAppointLot(string code)
        {
            var lot = GetLot(code);
            if (lot == null)
            {
                // For a null or whitespace code GetLot returns null, so each such call saves a new
                // Lot with that code.
                lot = new Lot { Code = code };
                RF.Save(lot);
            }
            return lot;
        }

        /// <summary>
        /// 创建默认批次
        /// </summary>
        public virtual Lot InsertDefaultLot()
        {
            return GetAppointLot(Lot.DefaultLotCode);
        }

        /// <summary>
        /// 按批次号获取批次字典（取入库日期LotAtt03用）
        /// </summary>
        public virtual Dictionary<string, Lot> GetLotLotAtt03Dic(List<string> codes)
        {
            // Codes that are not found are absent from the result, and lots that share a code
            // collapse to the first one returned.
            return GetLots(codes).GroupBy(p => p.Code).ToDictionary(p => p.Key, p => p.First());
        }

        /// <summary>
        /// 批次号 → 生产日期(LotAtt01)
        /// </summary>
        public virtual Dictionary<string, DateTime?> GetLotProdDateDict(List<string> codes)
        {
            // A found lot without LotAtt01 maps to null, while a code with no lot has no key at
            // all, so ContainsKey tells the two cases apart.
            return GetLots(codes).GroupBy(p => p.Code).ToDictionary(p => p.Key, p => p.First().LotAtt01);
        }
    }
}

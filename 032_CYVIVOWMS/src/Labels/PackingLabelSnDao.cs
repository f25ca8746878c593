/*
 * Reads, counts, updates and deletes the ledger of serial numbers (SN rows) kept for inner packing
 * labels. Most reads start from Query(), join each SN to its PackingLabelEx row, and then call one
 * of the private Set… helpers, which turn each row into LabelSnBaseData, LabelSnLocationData or
 * LabelSnLocationViewData. Those helpers read label columns such as Lot and Qty, so the join must
 * come first. Long lists of ids, numbers or LPNs are split into pieces by one of three means:
 * SplitContains, SplitDataExecute, or hand-written loops of 1000 items. Writes build a
 * DB.Update<PackingLabelSn>() and set only the columns whose arguments carry a value.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Core.Labels;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using SNState = CYVIVO.WMS.Common.SNState;
using OnhandState = CYVIVO.Inventory.Onhands.OnhandState;

namespace CYVIVO.WMS.Labels
{
    /// <summary>
    /// 内包装标签SN账本表Dao
    /// </summary>
    public class PackingLabelSnDao : Core.Common.Dao.BaseDao<PackingLabelSn>
    {
        /// <summary>
        /// 获取标签对应SN的数量
        /// </summary>
        /// <param name="rootId">父标签Id</param>
        /// <returns></returns>
        public virtual int GetLabelSnCountByRootId(double rootId, SNState? state)
        {
            // Counts SN rows whose packing label has the given RootId. The inner join both links
            // each SN to its label and applies the root filter, so an SN with no matching label
            // row is not counted. Scrapped labels are not excluded here. A null state counts SNs
            // in every state.
            var query = Query();
            query.Join<PackingLabelEx>((p, s) => s.RootId == rootId && s.Id == p.PackingLabelId);
            if (state.HasValue) query.Where((p) => p.SNState == state.Value);
            return query.Count();
        }
        /// <summary>
        /// Returns rows, not a number. Each row carries only the SN state and the label's RootId,
        /// so a caller can group and count per root and per state itself.
        /// </summary>
        public virtual EntityList<PackingLabelSn> GetLabelSnCountByRootIds(List<double> rootIds)
        {
            return rootIds.SplitContains((ids) =>
            {
                // SplitContains passes a list of root ids to this lambda, which builds one joined
                // query over those ids. The EntityList that is returned is the one SplitContains
                // builds from what the lambda returns.
                return Query().Join<PackingLabelEx>((p, s) => ids.Contains(s.RootId) && s.Id == p.PackingLabelId).Select((p, s) => new
                {
                    S_N_State = p.SNState,
                    Root_Id = s.RootId
                }).ToList();
            });
        }

        /// <summary>
        /// 获取标签对应SN的数量
        /// </summary>
        public virtual int GetLabelSnCount(List<string> noList, SNState? state)
        {
            // The Sn list is read in batches of 1000. For example, 2500 numbers give
            // Math.Ceiling(2.5) = 3 passes, covering items 0–999, 1000–1999 and 2000–2499. An
            // empty list gives no pass and a count of 0.
            var count = 0;
            for (var i = 0; i < Math.Ceiling(noList.Count / 1000.00); i++)
            {
                // The join condition excludes SNs whose label is scrapped.
                var query = Query().Join<PackingLabelEx>((x, y) => x.PackingLabelId == y.Id && !y.IsScrapped);
                // The lambda captures i, but Count() runs in this same pass, so the Skip/Take
                // window matches the current batch. Counts are added per batch, so an Sn that
                // appears in two different batches is counted twice.
                query.Where(x => noList.Skip(i * 1000).Take(1000).Contains(x.Sn));
                if (state.HasValue) query.Where(p => p.SNState == state.Value);
                count += query.Count();
            }
            return count;
        }
        /// <summary>
        /// 通过LPN获取标签数量
        /// </summary>
        /// <param name="lpn">内包装标签LPN</param>
        /// <returns>标签条码数量</returns>
        public virtual int GetLabelSnByLpn(string lpn)
        {
            // Despite the name, this returns how many SN rows match, not the rows themselves. SNs
            // on scrapped labels are left out.
            var query = Query();
            query.Join<PackingLabelEx>((p, l) => p.PackingLabelId == l.Id && !l.IsScrapped);
            // Contains makes this a substring match on Lpn. For example, "A1" also counts SNs
            // whose Lpn is "A10".
            query.Where(p => p.Lpn.Contains(lpn));
            return query.Count();
        }

        /// <summary>
        /// 获取激光标签SN还未出库的数量
        /// </summary>
        /// <param name="idList">标签条码Id集合</param>
        /// <returns>未出库的条码数量</returns>
        public virtual int GetLabelSnCountNotOutStorage(List<double> idList)
        {
            var count = 0;

            // This query has no label join, so SNs on scrapped labels are counted too. It matches
            // on PackingLabelId. count is a captured local, and each batch run by SplitDataExecute
            // adds its result to it.
            idList.SplitDataExecute(ids =>
            {
                count += Query().Where(p => p.SNState != SNState.OutStorage)
                                .Where(p => ids.Contains(p.PackingLabelId)).Count();
            });

            return count;
        }
        /// <summary>
        /// 获取激光标签SN还未出库的数量
        /// </summary>
        /// <param name="noList">SN编号集合</param>
        /// <returns>未出库的条码数量</returns>
        public virtual int GetLabelSnCountNotOutStorage(List<string> noList)
        {
            var count = 0;

            // Works the same way as the id overload, but matches on SN numbers. SNs on scrapped
            // labels are included here as well.
            noList.SplitDataExecute(nos =>
            {

                count += Query().Where(p => p.SNState != SNState.OutStorage)
                             .Where(p => nos.Contains(p.Sn)).Count();
            });

            return count;
        }

      /// <summary>
        /// 通过包装标签ID获取包装标签SN的Dto（含Sn、标签信息、包装标签Qty等记录）
        /// </summary>
        /// <param name="labelId">包装标签ID</param>
        /// <returns>包装标签SN的Dto（含Sn、标签信息、包装标签Qty等记录）</returns>
        public virtual LabelSnBaseData GetLabelSnBaseDataByLabelId(double labelId)
        {
            // One label usually has many SNs. With no OrderBy, FirstOrDefault returns whichever
            // matching row the database yields first. It returns the default when the label is
            // scrapped or has no SN rows.
            var query = Query().Join<PackingLabelEx>((x, y) => x.PackingLabelId == y.Id && !y.IsScrapped);

            // The projection reads Lot, Qty and PackageNo from the joined PackingLabelEx, so it
            // must be added after the join.
            SetLabelSnBaseData(query);

            query.Where(p => p.PackingLabelId == labelId);

            return query.FirstOrDefault<LabelSnBaseData>();
        }

        /// <summary>
        /// 通过SN的编号获取Dto
        /// </summary>
        /// <param name="labelNo">SN编号</param>
        /// <returns>包装标签SN的Dto（含Sn、标签信息、包装标签Qty等记录）</returns>
        public virtual LabelSnBaseData GetLabelSnBaseData(string labelNo)
        {
            // Looks up one SN by exact Sn. An SN whose label is scrapped returns the default, just
            // as an unknown number does.
            var query = Query().Join<PackingLabelEx>((x, y) => x.PackingLabelId == y.Id && !y.IsScrapped);

            SetLabelSnBaseData(query);

            query.Where(p => p.Sn == labelNo);

            return query.FirstOrDefault<LabelSnBaseData>();
        }
        /// <summary>
        /// 通过包装标签ID获取包装标签SN对应的库位地点信息
        /// </summary>
        /// <param name="labelId">包装标签ID</param>
        /// <returns>包装标签SN对应的库位地点信息</returns>
        public virtual LabelSnLocationData GetLabelSnLocationDataByLabelId(double labelId)
        {
            // Takes the first SN row of a non-scrapped label and returns it with its storage
            // location, LPN, owner and onhand fields. No order is applied, so which SN comes first
            // is up to the database.
            var query = Query().Join<PackingLabelEx>((x, y) => x.PackingLabelId == y.Id && !y.IsScrapped);

            SetLabelSnLocationData(query);

            query.Where(p => p.PackingLabelId == labelId);

            return query.FirstOrDefault<LabelSnLocationData>();
        }
        /// <summary>
        /// 通过SN编号获取包装标签SN对应的库位地点信息
        /// </summary>
        /// <param name="labelNo">SN编号</param>
        /// <returns>包装标签SN对应的库位地点信息</returns>
        public virtual LabelSnLocationData GetLabelSnLocationData(string labelNo)
        {
            // Exact Sn lookup that returns location data. It gives the default for an unknown
            // number or one on a scrapped label.
            var query = Query().Join<PackingLabelEx>((x, y) => x.PackingLabelId == y.Id && !y.IsScrapped);

            SetLabelSnLocationData(query);

            query.Where(p => p.Sn == labelNo);

            return query.FirstOrDefault<LabelSnLocationData>();
        }

        /// <summary>
        /// 通过SN编号和ItemId获取包装标签SN对应的库位地点信息
        /// </summary>
        /// <param name="labelNo">SN编号</param>
        /// <returns>包装标签SN对应的库位地点信息</returns>
        public virtual LabelSnLocationData GetLabelSnLocationData(string labelNo, double itemId)
        {
            // Sn and ItemId must both match. For example, an SN that exists but is recorded under
            // another item gives the default.
            var query = Query().Join<PackingLabelEx>((x, y) => x.PackingLabelId == y.Id && !y.IsScrapped);

            SetLabelSnLocationData(query);

            query.Where(p => p.Sn == labelNo && p.ItemId == itemId);

            return query.FirstOrDefault<LabelSnLocationData>();
        }
        /// <summary>
        /// 获取父标签下的第一个SN相关信息
        /// </summary>
        /// <param name="rootId">外包装标签Id</param>
        /// <returns>LabelSnLocationData对象</returns>
        public virtual LabelSnLocationData GetFirstLabelSnsLocationDataByRootId(double rootId)
        {
            // The join both links each SN to its label and filters by RootId. Unlike the lookups
            // by label id, it does not exclude scrapped labels. The "first" SN is whichever row
            // comes back first, since no order is given.
            var query = Query().Join<PackingLabelEx>((p, x) => p.PackingLabelId == x.Id && x.RootId == rootId);

            SetLabelSnLocationData(query);
            
            return query.FirstOrDefault<LabelSnLocationData>();
        }
        /// <summary>
        /// 通过包装标签ID获取包装标签SN对应的库位地点以及SN的LPN，签出人和签出日期数据
        /// </summary>
        /// <param name="labelId">包装标签ID</param>
        /// <returns>包装标签SN对应的库位地点以及SN的LPN，签出人和签出日期数据的Dto</returns>
        public virtual LabelSnLocationViewData GetLabelSnLocationViewDataByLabelId(double labelId)
        {
            var query = Query().Join<PackingLabelEx>((x, y) => x.PackingLabelId == y.Id && !y.IsScrapped);
            // Left joins keep SNs that have no storage location or warehouse row; their location
            // and warehouse codes then come back empty. SetLabelSnLocationViewData reads both
            // tables, so these joins must be added before it is called.
            query.LeftJoin<StorageLocation>((x, l) => x.StorageLocationId == l.Id);
            query.LeftJoin<Warehouse>((x, w) => x.WarehouseId == w.Id);
            
            SetLabelSnLocationViewData(query);

            query.Where(p => p.PackingLabelId == labelId);

            return query.FirstOrDefault<LabelSnLocationViewData>();
        }

        /// <summary>
        /// 通过SN条码查询 标签信息
        /// </summary>
        /// <param name="no">SN条码</param>
        /// <param name="elo">EagerLoadOptions</param>
        /// <returns>PackingLabelSn 对象</returns>
        public virtual PackingLabelSn GetPackingLabelSn(string no, EagerLoadOptions elo = null)
        {
            // Matches the exact Sn and returns the first row with view properties eager-loaded, or
            // the default when none is found.
            return Query().Where(p => p.Sn == no).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过外包装No查询内包装Sn明细
        /// </summary>
        /// <param name="rootNo">外包装标签No</param>
        /// <returns>labelInfo</returns>
        public virtual IList<LabelSnBaseData> GetLabelSnBaseDatasByRootNo(string rootNo)
        {
            // Joins twice. First each SN goes to its inner label, skipping scrapped ones. Then the
            // inner label's RootId is matched to the outer PackingLabel whose No equals rootNo.
            // Only the inner label is checked for scrapping.
            var query = Query().Join<PackingLabelEx>((p, x) => p.PackingLabelId == x.Id && !x.IsScrapped)
                 .Join<PackingLabelEx, Packages.ItemLabels.PackingLabel>((x, y) => x.RootId == y.Id && y.No == rootNo);

            SetLabelSnBaseData(query);
            return query.ToList<LabelSnBaseData>();
        }

        /// <summary>
        /// 根据被拆分标签id获取SN
        /// </summary>
        /// <param name="rootIds">被拆分标签id集合</param>
        /// <returns>包装标签SN的Dto（含Sn、标签信息、包装标签Qty等记录）</returns>
        public virtual List<LabelSnBaseData> GetLabelSnBaseDatasByRootIds(List<double> rootIds)
        {
            List<LabelSnBaseData> labelInfo = new List<LabelSnBaseData>();
            // Root ids are read 1000 per pass, and each pass's rows are appended in batch order.
            // An empty rootIds list returns an empty list without querying.
            for (var i = 0; i < Math.Ceiling(rootIds.Count / 1000.00); i++)
            {
                var query = Query().Join<PackingLabelEx>((p, x) => p.PackingLabelId == x.Id && rootIds.Skip(i * 1000).Take(1000).Contains(x.RootId) && !x.IsScrapped);
                SetLabelSnBaseData(query);
                labelInfo.AddRange(query.ToList<LabelSnBaseData>());
            }

            return labelInfo;
        }

        /// <summary>
        /// Returns base data for every SN of the listed labels, 1000 label ids per pass, leaving
        /// out scrapped labels. An empty input gives an empty list.
        /// </summary>
        public virtual List<LabelSnBaseData> GetLabelSnBaseDatasByLabelIds(List<double> labelIds)
        {
            List<LabelSnBaseData> labelInfo = new List<LabelSnBaseData>();
            for (var i = 0; i < Math.Ceiling(labelIds.Count / 1000.00); i++)
            {
                var query = Query().Join<PackingLabelEx>((x, y) => x.PackingLabelId == y.Id && !y.IsScrapped);
                SetLabelSnBaseData(query);
                // The query runs in the same pass via ToList, so the captured i still selects this
                // batch's ids.
                query.Where(x => labelIds.Skip(i * 1000).Take(1000).Contains(x.PackingLabelId));
                labelInfo.AddRange(query.ToList<LabelSnBaseData>());
            }

            return labelInfo;
        }
        /// <summary>
        /// 通过内包装标签Sn编号查询内包装标签Sn信息
        /// </summary>
        /// <param name="noList">内包装标签Sn编号</param>
        /// <param name="states">标签状态</param>
        /// <returns>labelInfo</returns>
        public virtual List<LabelSnBaseData> GetLabelSnBaseDatas(List<string> noList, List<SNState> states = null)
        {
            // Numbers are read 1000 per pass, so 1001 numbers take two queries. The rows found are
            // appended to labelInfo in pass order.
            List<LabelSnBaseData> labelInfo = new List<LabelSnBaseData>();
            for (var i = 0; i < Math.Ceiling(noList.Count / 1000.00); i++)
            {
                var query = Query().Join<PackingLabelEx>((x, y) => x.PackingLabelId == y.Id && !y.IsScrapped);
                SetLabelSnBaseData(query);
                query.Where(x => noList.Skip(i * 1000).Take(1000).Contains(x.Sn));
                // A null or empty states list applies no state filter. With values, the state
                // filter is combined with the Sn batch in the same query.
                if (states != null && states.Count > 0)
                {
                    query.Where(p => states.Contains(p.SNState));
                }
                labelInfo.AddRange(query.ToList<LabelSnBaseData>());
            }
            return labelInfo;
        }
        /// <summary>
        /// 通过内包装标签Sn编号查询内包装标签Sn位置信息
        /// </summary>
        /// <param name="noList">内包装标签Sn编号</param>
        /// <param name="states">标签状态</param>
        /// <returns>labelInfo</returns>
        public virtual List<LabelSnLocationData> GetLabelSnLocationDatas(List<string> noList, List<SNState> states = null)
        {
            List<LabelSnLocationData> labelInfo = new List<LabelSnLocationData>();
            // Same batching as GetLabelSnBaseDatas, but each row carries location, LPN, owner and
            // onhand fields instead of only the base fields.
            for (var i = 0; i < Math.Ceiling(noList.Count / 1000.00); i++)
            {
                var query = Query().Join<PackingLabelEx>((x, y) => x.PackingLabelId == y.Id && !y.IsScrapped);
                SetLabelSnLocationData(query);
                query.Where(x => noList.Skip(i * 1000).Take(1000).Contains(x.Sn));
                if (states != null && states.Count > 0)
                {
                    query.Where(p => states.Contains(p.SNState));
                }
                labelInfo.AddRange(query.ToList<LabelSnLocationData>());
            }
            return labelInfo;
        }
        /// <summary>
        /// 通过包装标签ID查询内包装标签Sn位置信息
        /// </summary>
        /// <param name="labelIds">包装标签ID</param>
        /// <returns>labelInfo</returns>
        public virtual List<LabelSnLocationData> GetLabelSnLocationDatasByLabelIds(List<double> labelIds)
        {
            List<LabelSnLocationData> labelInfo = new List<LabelSnLocationData>();
            // Label ids are read 1000 per pass. Every SN of each non-scrapped label is returned
            // with its location fields.
            for (var i = 0; i < Math.Ceiling(labelIds.Count / 1000.00); i++)
            {
                var query = Query().Join<PackingLabelEx>((x, y) => x.PackingLabelId == y.Id && !y.IsScrapped);
                SetLabelSnLocationData(query);
                query.Where(x => labelIds.Skip(i * 1000).Take(1000).Contains(x.PackingLabelId));

                labelInfo.AddRange(query.ToList<LabelSnLocationData>());
            }

            return labelInfo;
        }
        /// <summary>
        /// Returns location data for every SN under the given root ids, with batching done by
        /// SplitContains. This join does not exclude scrapped labels.
        /// </summary>
        public virtual List<LabelSnLocationData> GetLabelSnsLocationDatasByRootIds(List<double> rootIds)
        {
            return rootIds.SplitContains((ids) =>
            {
                var query = Query().Join<PackingLabelEx>((p, x) => p.PackingLabelId == x.Id && ids.Contains(x.RootId));

                SetLabelSnLocationData(query);
                return query.ToList<LabelSnLocationData>().ToList();
            });
        }

        /// <summary>
        /// 通过内包装标签条码查询标签位置信息
        /// </summary>
        /// <param name="lpn">内包装标签条码</param>
        /// <param name="states">内包装标签状态</param>
        /// <returns>内包装SN的位置信息</returns>
        public virtual IList<LabelSnLocationData> GetLabelSnLocationDatasByLpn(string lpn, List<SNState> states = null)
        {
            // Returns location rows for SNs on non-scrapped labels whose Lpn contains the given
            // text.
            var query = Query();
            query.Join<PackingLabelEx>((p, l) => p.PackingLabelId == l.Id && !l.IsScrapped);
            // This is a substring match, unlike GetLabelSnLocationDatasByLpns, which needs the
            // whole LPN to match.
            query.Where(p => p.Lpn.Contains(lpn));
            SetLabelSnLocationData(query);
            // A null or empty states list applies no state filter.
            if (states != null && states.Any())
            {
                query.Where(p => states.Contains(p.SNState));
            }
            return query.ToList<LabelSnLocationData>();
        }
        /// <summary>
        /// Each LPN must match exactly through the list Contains, and the list is batched by
        /// SplitContains. A null or empty states list keeps every state.
        /// </summary>
        public virtual List<LabelSnLocationData> GetLabelSnLocationDatasByLpns(List<string> lpns, List<SNState> states = null)
        {
            return lpns.SplitContains((tempLpns) =>
            {
                var query = Query();
                query.Join<PackingLabelEx>((p, l) => p.PackingLabelId == l.Id && !l.IsScrapped);
                query.Where(p => tempLpns.Contains(p.Lpn));
                SetLabelSnLocationData(query);
                if (states != null && states.Any())
                {
                    query.Where(p => states.Contains(p.SNState));
                }
                return query.ToList<LabelSnLocationData>().ToList();
            });
        }
        /// <summary>
        /// 根据locationId,状态获取SN对应的位置信息
        /// </summary>
        /// <param name="locationId">库位条码Id</param>
        /// <param name="state">内包装标签状态</param>
        /// <returns>内包装SN的位置信息</returns>
        public virtual IList<LabelSnLocationData> GetLabelSnLocationDatasByLocId(double locationId, SNState? state)
        {
            // Returns SNs at exactly the given storage location, on non-scrapped labels. A null
            // state returns SNs in all states.
            var query = Query();
            query.Join<PackingLabelEx>((p, l) => p.PackingLabelId == l.Id && !l.IsScrapped);
            query.Where(p => p.StorageLocationId == locationId);
            SetLabelSnLocationData(query);
            if (state.HasValue)
            {
                query.Where(p => p.SNState == state.Value);
            }
            return query.ToList<LabelSnLocationData>();
        }
        /// <summary>
        /// 根据Sn列表查询对应物料的在库条码
        /// </summary>
        /// <param name="itemIds"></param>
        /// <returns></returns>
        public virtual Dictionary<double, SnLabelViewModel> GetPackingLabelSnByItemOnhandList(List<double> itemIds,string keyword)
        {
            // Only SNs with a storage location id above 0 are counted. An empty itemIds list
            // applies no item filter, so every item is counted.
            var query = Query().Where(p => p.StorageLocationId > 0);
            if (itemIds.Count > 0) query.Where(p => itemIds.Contains(p.ItemId));
            // The joins are added only when a keyword is given. An SN then matches if the keyword
            // appears in any of these: its LPN, the label's Lot, the location code or name, the
            // warehouse code or name, or the item code or name. By generic type order, y is the
            // StorageLocation and w is the Warehouse.
            if (!string.IsNullOrEmpty(keyword)) query.Join<PackingLabelEx>((a, p) => a.PackingLabelId == p.Id).LeftJoin<StorageLocation>((a, s) => a.StorageLocationId == s.Id).LeftJoin<Warehouse>((a, w) => a.WarehouseId == w.Id).LeftJoin<Item>((a, i) => a.ItemId == i.Id).Where<PackingLabelEx, StorageLocation, Warehouse, Item>((x, p, y, w, z) => x.Lpn.Contains(keyword) || p.Lot.Contains(keyword) || y.Code.Contains(keyword) || y.Name.Contains(keyword) || w.Code.Contains(keyword) || w.Name.Contains(keyword) || z.Code.Contains(keyword) || z.Name.Contains(keyword));
            // Groups by ItemId and counts Sn in each group. For example, three located SNs of item
            // 5 give SnCount 3 under key 5. Grouping makes each ItemId unique, so ToDictionary
            // gets no duplicate keys.
            var model = query.Select(p => new { p.ItemId, SnCount = FunctionExtension.COUNT(p.Sn) }).GroupBy(p => new { p.ItemId }).ToList<SnLabelViewModel>();
            return model.ToDictionary(p => p.ItemId);
        }

        /// <summary>
        /// 外包装标签条码查询
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<PackingLabelSn> GetPackingLabelSns(PackingLabelSnCriteria criteria)
        {
            // The WarehouseController call receives the aliased query and WarehouseIdProperty, and
            // runs before the joins and the criteria filters.
            var query = Query().As("A0");
            AppRuntime.Service.Resolve<WarehouseController>().ExistWarehouseTypeEmplyee<PackingLabelSn>(query, PackingLabelSn.WarehouseIdProperty, LibraryType.CommonLibrary);
            // Inner joins drop SNs whose label or item row is missing. This search does not
            // exclude scrapped labels.
            query.Join<PackingLabelEx>((x, y) => x.PackingLabelId == y.Id)
                 .Join<Item>((x, i) => x.ItemId == i.Id);
            // Text criteria such as No, PackageNo, item code and name, lot and Lpn use substring
            // Contains. State, warehouse, location and onhand state use equality. Each filter is
            // added only when its criterion has a value.
            if (!criteria.No.IsNullOrEmpty())
                query.Where(p => p.Sn.Contains(criteria.No));
            if (!criteria.PackageNo.IsNullOrEmpty())
                query.Where(p => p.PackingLabel.PackageNo.Contains(criteria.PackageNo));
            if (criteria.SNState.HasValue)
                query.Where(p => p.SNState == criteria.SNState.Value);
            if (!criteria.ItemCode.IsNullOrEmpty())
                query.Where<Item>((x, i) => x.ItemId == i.Id && i.Code.Contains(criteria.ItemCode));
            if (!criteria.ItemName.IsNullOrEmpty())
                query.Where<Item>((x, i) => x.ItemId == i.Id && i.Name.Contains(criteria.ItemName));
            if (!criteria.LotCode.IsNullOrEmpty())
                query.Where<PackingLabelEx>((x, y) => x.PackingLabelId == y.Id && y.Lot.Contains(criteria.LotCode));
            if (criteria.WarehouseId.HasValue)
                query.Where(f => f.WarehouseId == criteria.WarehouseId.Value);
            if (criteria.StorageLocationId.HasValue)
                query.Where(f => f.StorageLocationId == criteria.StorageLocationId.Value);
            if (!criteria.Lpn.IsNullOrEmpty()) query.Where(p => p.Lpn.Contains(criteria.Lpn));

            // Both date bounds are inclusive and each is optional. For example, only a BeginValue
            // gives every SN created on or after it.
            if (criteria.CreateDate.BeginValue.HasValue)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate.EndValue.HasValue)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);

            if (criteria.OnhandState != null) query.Where(p => p.OnhandState == criteria.OnhandState);
            if (StringExtension.IsNotEmpty(criteria.ProductBatch)) query.Where(p => p.PackingLabel.ProductBatch.Contains(criteria.ProductBatch));
            if (StringExtension.IsNotEmpty(criteria.FBomIdFNumber)) query.Where(p => p.PackingLabel.LotAtt08.Contains(criteria.FBomIdFNumber));
            if (criteria.OnhandState != null) query.Where(p => p.OnhandState == criteria.OnhandState);
            // The ERP warehouse filter applies only for a positive value and compares through the
            // StorageLocation navigation.
            if (criteria.ErpWarehouseId != null && criteria.ErpWarehouseId > 0) query.Where(p => p.StorageLocation.ErpWarehouseId == criteria.ErpWarehouseId);
            var elo = new EagerLoadOptions();
            elo.LoadWithViewProperty();
            // Applies the caller's ordering, then Distinct. Paging by criteria.PagingInfo is
            // applied to the distinct rows, with view properties eager-loaded.
            query.OrderBy(criteria.OrderInfoList);
            return query.Distinct().ToList<PackingLabelSn>(criteria.PagingInfo, elo);
        }

        /// <summary>
        /// 通过内包装标签Sn编号查询内包装标签Sn信息
        /// </summary>
        /// <param name="noList">内包装标签Sn编号</param>
        /// <param name="elo">EagerLoadOptions</param>
        /// <returns>labelInfo</returns>
        public virtual EntityList<PackingLabelSn> GetPackingLabelSns(List<string> noList, EagerLoadOptions elo = null)
        {
            var list = new EntityList<PackingLabelSn>();
            // Numbers are read 1000 per pass, leaving out scrapped labels. elo is passed through
            // to ToList and may be null.
            for (var i = 0; i < Math.Ceiling(noList.Count / 1000.00); i++)
            {
                var query = Query().Join<PackingLabelEx>((x, y) => x.PackingLabelId == y.Id && !y.IsScrapped);
                query.Where(x => noList.Skip(i * 1000).Take(1000).Contains(x.Sn));
                list.AddRange(query.ToList(elo: elo));
            }
            return list;
        }

        public virtual EntityList<PackingLabelSn> GetPackingLabelSnListByIds(List<double> ids)
        {
            // Loads SN entities by primary key, in the pieces SplitContains hands over, with view
            // properties eager-loaded.
            return ids.SplitContains(tempIds =>
            {
                return Query().Where(p => tempIds.Contains(p.Id)).ToList<PackingLabelSn>(elo: new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 通过外包装和物料查询内包装标签
        /// </summary>
        /// <param name="rootIds">外箱Id</param>
        /// <param name="itemId">物料ID</param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelSn> GetPackingLabelsByNos(List<double> rootIds, double? itemId, PagingInfo pagingInfo, EagerLoadOptions elo = null)
        {
            // The whole rootIds list goes into a single Contains condition, with no batching. A
            // null itemId keeps every item, and pagingInfo limits the rows returned.
            var query = this.Query().Join<PackingLabelEx>((p, x) => p.PackingLabelId == x.Id && rootIds.Contains(x.RootId));
            if (itemId.HasValue)
            {
                query.Where(p => p.ItemId == itemId.Value);
            }
            return query.ToList<PackingLabelSn>(pagingInfo: pagingInfo, elo: elo);
        }

        /// <summary>
        /// 更新SN状态
        /// </summary>
        /// <param name="labelSnIds">SNId列表</param>
        /// <param name="state">状态</param>
        public int UpdatePackingLabelSnState(List<double> labelSnIds, SNState? state, OnhandState? onhandState)
        {
            // Each batch runs one UPDATE keyed by Id, and the affected row counts are added
            // together. Only a state or onhandState that has a value is written; a null one keeps
            // the stored value.
            var count = 0;

            labelSnIds.SplitDataExecute(ids =>
            {
                var query = DB.Update<PackingLabelSn>();
                if (state.HasValue) query.Set(p => p.SNState, state);
                if (onhandState.HasValue) query.Set(p => p.OnhandState, onhandState);
                count += query.Where(p => ids.Contains(p.Id)).Execute();
            });
            return count;
        }
        public int UpdatePackingLabelSnState(List<string> labelSnNos, SNState? state, OnhandState? onhandState)
        {
            var count = 0;
            // When both states are null, nothing is run and 0 is returned.
            if (state.HasValue || onhandState.HasValue)
            {
                labelSnNos.SplitDataExecute(sns =>
                {
                    // Every row updated here also gets UpdateBy set to the current identity and
                    // UpdateDate set to local DateTime.Now.
                    var query = DB.Update<PackingLabelSn>().Set(p => p.UpdateBy, AppRuntime.IdentityId).Set(p => p.UpdateDate, DateTime.Now);
                    if (state.HasValue) query.Set(p => p.SNState, state);
                    if (onhandState.HasValue) query.Set(p => p.OnhandState, onhandState);
                    count += query.Where(p => sns.Contains(p.Sn)).Execute();
                });
            }
            return count;
        }

        public int UpdatePackingLabelSns(List<string> nos, double? warehouseId, double? locationId, string lpn, SNState? state)
        {
            // Updates by Sn. Warehouse, location and state are written only when they have a
            // value. Lpn is written only when lpn is not empty, so an existing Lpn cannot be
            // cleared through this overload. Returns the total number of rows changed.
            var count = 0;

            nos.SplitDataExecute(sns =>
            {
                var query = DB.Update<PackingLabelSn>();
                if (warehouseId.HasValue) query.Set(p => p.WarehouseId, warehouseId);
                if (locationId.HasValue) query.Set(p => p.StorageLocationId, locationId);
                if (lpn.IsNotEmpty()) query.Set(p => p.Lpn, lpn);
                if (state.HasValue) query.Set(p => p.SNState, state);
                count += query.Where(p => sns.Contains(p.Sn)).Execute();
            });
            return count;
        }

        public int UpdatePackingLabelSns(List<double> ids, Action<IEntityUpdate<PackingLabelSn>> updateAction)
        {
            // updateAction chooses which columns change; a null action is skipped by ?.Invoke. The
            // WHERE on Id is added after the action, and the row counts from all batches are added
            // together.
            var count = 0;
            ids.SplitDataExecute(tempIds =>
            {
                var query = DB.Update<PackingLabelSn>();
                updateAction?.Invoke(query);
                count += query.Where(p => tempIds.Contains(p.Id)).Execute();
            });

            return count;
        }

        public int UpdatePackingLabelSns(List<string> nos, Action<IEntityUpdate<PackingLabelSn>> updateAction)
        {
            // Same as the id overload, but each batch matches on Sn.
            var count = 0;
            nos.SplitDataExecute(tempNos =>
            {
                var query = DB.Update<PackingLabelSn>();
                updateAction?.Invoke(query);
                count += query.Where(p => tempNos.Contains(p.Sn)).Execute();
            });

            return count;
        }

        /// <summary>
        /// 更新标签SN状态
        /// </summary>
        /// <param name="noList">内包装标签Sn编号</param>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="lpn">LPN</param>
        /// <param name="isUpdateLpn">是否更新LPN</param>
        /// <param name="state">Sn状态</param>
        public virtual void UpdatePackingLabelSns(List<string> noList, double? warehouseId, double? storageLocationId, string lpn,
                               bool? isUpdateLpn = false, SNState? state = null, bool isOnlyPass = false)
        {
            // Updates by Sn and returns nothing. Each argument without a value leaves its column
            // as it is.
            noList.SplitDataExecute(nos =>
            {
                var query = DB.Update<PackingLabelSn>();
                // With isOnlyPass, rows whose OnhandState has an integer value other than 10 are
                // not updated.
                if (isOnlyPass) query.Where(p => (int)p.OnhandState == 10);
                if (warehouseId.HasValue)
                    query.Set(p => p.WarehouseId, warehouseId);
                if (storageLocationId.HasValue)
                    query.Set(p => p.StorageLocationId, storageLocationId);
                // Lpn is written only when isUpdateLpn is true, and an empty lpn is stored as "*".
                // For example, isUpdateLpn true with lpn "" writes "*", while isUpdateLpn false or
                // null keeps the stored Lpn.
                if (isUpdateLpn.HasValue && isUpdateLpn.Value)
                {
                    query.Set(p => p.Lpn, !lpn.IsNullOrEmpty() ? lpn : "*");
                }
                if (state.HasValue)
                    query.Set(p => p.SNState, state.Value);
                query.Where(p => nos.Contains(p.Sn));

                query.Execute();
            });
        }
        /// <summary>
        /// 更新序列号的仓库、库位与LPN（LPN为空时写"*"）；states 不为空时只更新处于这些状态的序列号；isNewlyReceived 为真时状态改为收货中
        /// </summary>
        public virtual void UpdatePackingLabelSns(List<string> noList, double? warehouseId, double? storageLocationId, string lpn, List<SNState> states, bool isNewlyReceived)
        {
            noList.SplitDataExecute(nos =>
            {
                var query = DB.Update<PackingLabelSn>();
                if (warehouseId.HasValue)
                    query.Set(p => p.WarehouseId, warehouseId);
                if (storageLocationId.HasValue)
                    query.Set(p => p.StorageLocationId, storageLocationId);
                // Lpn is always written in this overload, as "*" when lpn is null or empty.
                query.Set(p => p.Lpn, !lpn.IsNullOrEmpty() ? lpn : "*");
                // isNewlyReceived sets the state to OnReceiving; otherwise SNState is not touched.
                if (isNewlyReceived)
                    query.Set(p => p.SNState, SNState.OnReceiving);
                // The states filter tests the state stored before this update. For example, states
                // [OutStorage] leaves SNs in every other state unchanged.
                if (states != null && states.Count > 0)
                    query.Where(p => states.Contains(p.SNState));
                query.Where(p => nos.Contains(p.Sn));
                query.Execute();
            });
        }

        /// <summary>
        /// 根据包装标签ID批量更新状态下SN
        /// </summary>
        /// <param name="labelIdList">包装标签ID</param>
        /// <param name="state">SN状态</param>
        /// <param name="warehouseId">仓库ID</param>
        /// <param name="storageLocationId">库位ID</param>
        /// <param name="lpn">LPN编号</param>
        /// <param name="isUpdateLpn">是否更新LPN</param> 
        public virtual void UpdatePackingLabelSns(List<double> labelIdList, SNState? state, double? warehouseId,
                                double? storageLocationId, string lpn, bool? isUpdateLpn = false)
        {
            // Batches are split by label id, not by Sn.
            labelIdList.SplitDataExecute(labelIds =>
            {
                var query = DB.Update<PackingLabelSn>();
                if (state.HasValue)
                    query.Set(p => p.SNState, state.Value);
                if (warehouseId.HasValue)
                    query.Set(p => p.WarehouseId, warehouseId);
                if (storageLocationId.HasValue)
                    query.Set(p => p.StorageLocationId, storageLocationId);
                if (isUpdateLpn.HasValue && isUpdateLpn.Value)
                {
                    query.Set(p => p.Lpn, !lpn.IsNullOrEmpty() ? lpn : "*");
                }
                // Matches on PackingLabelId, so every SN of each listed label is changed together.
                query.Where(p => labelIds.Contains(p.PackingLabelId));

                query.Execute();
            });
        }

        /// <summary>
        /// 更新SN状态
        /// </summary>
        /// <param name="noList">内包装SN编号</param>
        /// <param name="storerCode">货主编码</param>
        /// <param name="projectNo">DN编号</param>
        /// <param name="taskNo">任务编号</param>
        /// <param name="onhandState">在库状态</param>
        /// <param name="state">SN状态</param>
        public virtual void UpdatePackingLabelSns(List<string> noList, string storerCode, string projectNo, string taskNo,
                                OnhandState? onhandState, SNState? state = null)
        {
            // Writes owner, project, task and onhand or SN state to the SNs with the given
            // numbers.
            noList.SplitDataExecute(nos =>
            {
                var query = DB.Update<PackingLabelSn>();
                // Null or empty strings leave storer, project and task unchanged, so this overload
                // cannot set those fields to empty.
                if (!string.IsNullOrEmpty(storerCode))
                    query.Set(p => p.StorerCode, storerCode);
                if (!string.IsNullOrEmpty(projectNo))
                    query.Set(p => p.ProjectNo, projectNo);
                if (!string.IsNullOrEmpty(taskNo))
                    query.Set(p => p.TaskNo, taskNo);
                if (onhandState.HasValue)
                    query.Set(p => p.OnhandState, onhandState.Value);
                if (state.HasValue)
                    query.Set(p => p.SNState, state.Value);
                query.Where(p => nos.Contains(p.Sn));

                query.Execute();
            });
        }

        /// <summary>
        /// 通过Id删除Sn
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual int DeletePackingLabelSns(List<double> ids)
        {
            // Runs one DELETE per batch of ids and returns the total number of rows removed.
            var count = 0;
            ids.SplitDataExecute(tempIds =>
            {
                var query = DB.Delete<PackingLabelSn>();
                query.Where(p => tempIds.Contains(p.Id));
                count += query.Execute();
            });
            return count;
        }

        /// <summary>
        /// Each entry in itemIds is a combined key, as the inline comment below describes. Only SNs
        /// in InStroage state that sit at a location (id above 0) on a non-scrapped label with Qty
        /// above 0 are returned. An empty list returns all such SNs.
        /// </summary>
        public virtual EntityList<PackingLabelSn> GetPackingLabelSns(List<string> itemIds)
        {
            var query = Query().Where(p => p.StorageLocationId > 0 && p.SNState == SNState.InStroage);
            query.Join<PackingLabelEx>((p, l) => p.PackingLabelId == l.Id && l.Qty > 0 && !l.IsScrapped);
            if (itemIds.Count > 0) query.Where(p => itemIds.Contains(p.ItemId + p.PackingLabel.Lot + p.StorageLocationId));//物料id+批号+库位id确认一个库存行
            return query.ToList<PackingLabelSn>(elo: new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// Maps each row to the fields of LabelSnBaseData by name. It reads l, so the query must
        /// already be joined to PackingLabelEx; each caller in this class adds that join first.
        /// </summary>
        private void SetLabelSnBaseData(IEntityQueryer<PackingLabelSn> query)
        {
            query.Select<PackingLabelEx>((p, l) => new
            {
                Id = p.Id,
                Sn = p.Sn,
                SNState = p.SNState,
                PackingLabelId = p.PackingLabelId,
                WarehouseId = p.WarehouseId,
                ItemId = p.ItemId,
                ItemExtProp = p.ItemExtProp,
                ItemExtPropName = p.ItemExtPropName,
                Lot = l.Lot,
                Qty = l.Qty,
                PackageNo = l.PackageNo
            });
        }

        /// <summary>
        /// Like the base projection, plus location, LPN, owner, project, task and onhand state.
        /// This also needs the PackingLabelEx join.
        /// </summary>
        /// <summary>
        /// 在库序列号的位置信息：按仓库、物料与批次、库位、LPN、货主、项目号、任务号、物料扩展属性（有值时）、
        /// 标签状态、库存状态与库区是否允许人工上架（有值时）过滤；不含报废的标签
        /// </summary>
        public virtual IList<LabelSnLocationData> GetLabelSnLocationDatas(double warehouseId, double itemId, string lotCode, double? locId, string lpn, string storerCode, string projectNo, string taskNo, string itemExtProp, SNState? snState = null, OnhandState? onhandState = null, bool? isAllow = null)
        {
            // Warehouse and item are always required. Every other argument adds an exact-match
            // filter only when it has a value. Scrapped labels are left out.
            var query = Query().Join<PackingLabelEx>((p, l) => p.PackingLabelId == l.Id && !l.IsScrapped);
            query.Where(p => p.WarehouseId == warehouseId && p.ItemId == itemId);
            // The lot is compared on the joined label row, not on the SN row.
            if (!string.IsNullOrEmpty(lotCode)) query.Where<PackingLabelEx>((p, l) => l.Lot == lotCode);
            if (locId.HasValue) query.Where(p => p.StorageLocationId == locId.Value);
            if (!string.IsNullOrEmpty(lpn)) query.Where(p => p.Lpn == lpn);
            if (!string.IsNullOrEmpty(storerCode)) query.Where(p => p.StorerCode == storerCode);
            if (!string.IsNullOrEmpty(projectNo)) query.Where(p => p.ProjectNo == projectNo);
            if (!string.IsNullOrEmpty(taskNo)) query.Where(p => p.TaskNo == taskNo);
            if (!string.IsNullOrEmpty(itemExtProp)) query.Where(p => p.ItemExtProp == itemExtProp);
            if (snState.HasValue) query.Where(p => p.SNState == snState.Value);
            if (onhandState.HasValue) query.Where(p => p.OnhandState == onhandState.Value);
            // isAllow is compared with the IsAllowManualGrounding flag of the location's area,
            // through the StorageLocation and Area navigations.
            if (isAllow.HasValue) query.Where(p => p.StorageLocation.Area.IsAllowManualGrounding == isAllow.Value);
            SetLabelSnLocationData(query);
            return query.ToList<LabelSnLocationData>();
        }

        /// <summary>
        /// 物料的在库序列号（已在库位上）：按仓库、批次、库区、库位、LPN、货主、项目号、任务号（有值时）过滤，可分页
        /// </summary>
        public virtual EntityList<PackingLabelSn> GetPackingLabelSns(List<double> itemIds, double? warehouseId, string lotCode, double? areaId, double? locId, string lpn,
            string storerCode, string projectNo, string taskNo, PagingInfo pagingInfo = null)
        {
            // Uses the same SetOnhandSnFilter as the per-item count below, so this list and those
            // counts apply the same conditions. View properties are eager-loaded, and pagingInfo
            // may be null.
            var query = Query().Join<PackingLabelEx>((p, l) => p.PackingLabelId == l.Id && !l.IsScrapped);
            SetOnhandSnFilter(query, itemIds, warehouseId, lotCode, areaId, locId, lpn, storerCode, projectNo, taskNo);
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按物料统计在库序列号数（已在库位上），过滤条件同 <see cref="GetPackingLabelSns(List{double}, double?, string, double?, double?, string, string, string, string, PagingInfo)"/>
        /// </summary>
        public virtual Dictionary<double, SnLabelViewModel> GetPackingLabelSnByItemOnhandList(List<double> itemIds, double? warehouseId, string lotCode, double? areaId, double? locId, string lpn,
            string storerCode, string projectNo, string taskNo)
        {
            var query = Query().Join<PackingLabelEx>((p, l) => p.PackingLabelId == l.Id && !l.IsScrapped);
            SetOnhandSnFilter(query, itemIds, warehouseId, lotCode, areaId, locId, lpn, storerCode, projectNo, taskNo);
            // Groups the filtered SNs by ItemId and counts Sn in each group. For example, two
            // matching SNs of item 7 give {7: SnCount 2}. Grouping leaves one row per item for
            // ToDictionary.
            var model = query.Select(p => new { p.ItemId, SnCount = FunctionExtension.COUNT(p.Sn) }).GroupBy(p => new { p.ItemId }).ToList<SnLabelViewModel>();
            return model.ToDictionary(p => p.ItemId);
        }

        /// <summary>
        /// Always restricts to SNs with a storage location id above 0. Every other argument adds an
        /// exact-match filter only when it has a value. The lot filter reads PackingLabelEx, so the
        /// query must already carry that join, as both callers ensure.
        /// </summary>
        private static void SetOnhandSnFilter(IEntityQueryer<PackingLabelSn> query, List<double> itemIds, double? warehouseId, string lotCode, double? areaId, double? locId, string lpn,
            string storerCode, string projectNo, string taskNo)
        {
            query.Where(p => p.StorageLocationId > 0);
            if (itemIds != null && itemIds.Count > 0) query.Where(p => itemIds.Contains(p.ItemId));
            if (warehouseId.HasValue) query.Where(p => p.WarehouseId == warehouseId.Value);
            if (!string.IsNullOrEmpty(lotCode)) query.Where<PackingLabelEx>((p, l) => l.Lot == lotCode);
            // The area is matched through the SN's StorageLocation navigation, not a column on the
            // SN row.
            if (areaId.HasValue) query.Where(p => p.StorageLocation.AreaId == areaId.Value);
            if (locId.HasValue) query.Where(p => p.StorageLocationId == locId.Value);
            if (!string.IsNullOrEmpty(lpn)) query.Where(p => p.Lpn == lpn);
            if (!string.IsNullOrEmpty(storerCode)) query.Where(p => p.StorerCode == storerCode);
            if (!string.IsNullOrEmpty(projectNo)) query.Where(p => p.ProjectNo == projectNo);
            if (!string.IsNullOrEmpty(taskNo)) query.Where(p => p.TaskNo == taskNo);
        }

        /// <summary>
        /// Projects the LabelSnBaseData fields and adds storage location, LPN, storer, project,
        /// task and onhand state. It reads l, so a join to PackingLabelEx must already be in place.
        /// </summary>
        private void SetLabelSnLocationData(IEntityQueryer<PackingLabelSn> query)
        {
            query.Select<PackingLabelEx>((p, l) => new
            {
                Id = p.Id,
                Sn = p.Sn,
                SNState = p.SNState,
                PackingLabelId = p.PackingLabelId,
                WarehouseId = p.WarehouseId,
                ItemId = p.ItemId,
                ItemExtProp = p.ItemExtProp,
                ItemExtPropName = p.ItemExtPropName,
                Lot = l.Lot,
                StorageLocationId = p.StorageLocationId,
                Lpn = p.Lpn,
                StorerCode = p.StorerCode,
                ProjectNo = p.ProjectNo,
                TaskNo = p.TaskNo,
                OnhandState = p.OnhandState,
                Qty = l.Qty,
                PackageNo = l.PackageNo
            });
        }

        /// <summary>
        /// Needs joins to PackingLabelEx, StorageLocation and Warehouse, in that generic order,
        /// before it is called; only GetLabelSnLocationViewDataByLabelId sets these up. Compared
        /// with SetLabelSnLocationData, it drops Qty and PackageNo and adds the location and
        /// warehouse codes.
        /// </summary>
        private void SetLabelSnLocationViewData(IEntityQueryer<PackingLabelSn> query)
        {
            query.Select<PackingLabelEx, StorageLocation, Warehouse>((p, l, loc, w) => new
            {
                Id = p.Id,
                Sn = p.Sn,
                SNState = p.SNState,
                PackingLabelId = p.PackingLabelId,
                WarehouseId = p.WarehouseId,
                ItemId = p.ItemId,
                ItemExtProp = p.ItemExtProp,
                ItemExtPropName = p.ItemExtPropName,
                Lot = l.Lot,
                StorageLocationId = p.StorageLocationId,
                Lpn = p.Lpn,
                StorerCode = p.StorerCode,
                ProjectNo = p.ProjectNo,
                TaskNo = p.TaskNo,
                OnhandState = p.OnhandState,
                LocationCode = loc.Code,
                WarehouseCode = w.Code
            });
        }
    }
}

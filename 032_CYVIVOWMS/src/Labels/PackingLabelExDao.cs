/*
 * Reads, counts, updates and marks packing-label rows, where each label can hang under a parent
 * label through its parent number and belongs to a tree identified by a root id (a top label's
 * root id is its own id). Lists of numbers or ids are cut into batches of at most 1000 through the
 * DataProcessEx and EntityQueryerExtension helpers, and per-batch counts or lists are summed or
 * joined. Most readers build a queryer, add filters to it in place, and then apply one of the
 * private projection helpers at the end of the class. Many tree readers first resolve root ids
 * with GetLabelRootIds and then fetch rows by those ids.
 */
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using Newtonsoft.Json;
using CYVIVO.Services;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.WMS.Common.Datas;
using Newtonsoft.Json.Linq;
using CYVIVO.MetaModel;
using CYVIVO.Data;
using CYVIVO.Core.Labels;
using CYVIVO.CSM;
using CYVIVO.Items;
using CYVIVO.Domain.ORM;
using System.Data;
using CYVIVO.Inventory;
using CYVIVO.Packages.Packages;
using CYVIVO.Resources.Employees;
using CYVIVO.Common;
using PackingLabel = CYVIVO.Packages.ItemLabels.PackingLabel;
using SNState = CYVIVO.WMS.Common.SNState;

namespace CYVIVO.WMS.Labels
{
    /// <summary>
    /// 包装标签Dao
    /// </summary>
    public class PackingLabelExDao : BaseDao<PackingLabelEx>
    {
      
        /// <summary>
        /// 检查指定条码列表对应的条码记录在库存系统中是否已存在对应的记录。若记录存在，则说明已经录入过对应条码信息，返回插入失败
        /// </summary>
        /// <param name="noList"></param>
        /// <returns>存在的条码数</returns>
        public virtual int CheckLabelExists(List<string> noList)
        {            
            // Counts unscrapped rows whose number is in the list, not distinct numbers, so the
            // caller can compare the count with zero or with the list size.
            var result = 0;
            // The list goes to SplitDataExecute with a batch size of 1000, and the lambda adds
            // each batch's count to result. For example, 2500 numbers give three batches (1000,
            // 1000, 500) and three counts summed. A number repeated inside one batch matches its
            // rows once, but a number repeated in two batches is counted in both.
            DataProcessEx.SplitDataExecute(noList, nos =>
            {
                result += Query().Where(p => !p.IsScrapped).Where(p => nos.Contains(p.No)).Count();
            }, 1000);
            return result;
        }
        /// <summary>
        /// 判断指定的条码是否具有最低级条码，即该条码未进行继续包装
        /// </summary>
        /// <param name="noList">条码列表</param>
        /// <returns></returns>
        public virtual int CheckLowestLabelCount(List<string> noList)
        {
            // Counts rows with the given numbers whose IsDataItem flag is false. Scrapped rows are
            // not excluded here, unlike the neighbouring checks.
            var result = 0;
            DataProcessEx.SplitDataExecute(noList, nos =>
            {
                // An empty list runs no batch, so the result stays 0.
                result += Query().Where(p => !p.IsDataItem).Where(p => nos.Contains(p.No)).Count();
            }, 1000);
            return result;
        }

        /// <summary>
        /// 判断指定的条码是否有父条码
        /// </summary>
        /// <param name="noList">条码列表</param>
        /// <returns></returns>
        public virtual int CheckHasPackageNoCount(List<string> noList)
        {
            // Counts unscrapped labels among the given numbers that already sit inside a parent.
            var result = 0;
            DataProcessEx.SplitDataExecute(noList, nos =>
            {
                // A parent number counts as present only when it is neither null nor an empty
                // string, so both ways of storing "no parent" are treated alike.
                result += Query().Where(p => p.PackageNo != "" && p.PackageNo != null && !p.IsScrapped).Where(p => nos.Contains(p.No)).Count();
            }, 1000);

            return result;
        }

        /// <summary>
        /// 判断指定的条码是否有子条码
        /// </summary>
        /// <param name="noList">条码列表</param>
        /// <returns></returns>
        public virtual int CheckHasSonCount(List<string> noList)
        {
            // The list here holds parent numbers. Every unscrapped row whose parent number is in
            // the list is counted, so a parent with three children adds 3, not 1.
            var result = 0;
            DataProcessEx.SplitDataExecute(noList, nos =>
            {
                // Matching is on PackageNo, the child's link to its parent, rather than on No.
                result += Query().Where(p => nos.Contains(p.PackageNo)).Where(p => !p.IsScrapped).Count();
            }, 1000);

            return result;
        }

        /// <summary>
        /// 判断指定的条码是否有子条码
        /// </summary>
        /// <param name="no">条码</param>
        /// <returns></returns>
        public virtual int CheckHasSonCount(string no)
        {
            // Single-number form of the child count with no batching: counts unscrapped rows whose
            // parent number equals the given number.
            var result = Query().Where(p => p.PackageNo == no && !p.IsScrapped).Count();
            return result;
        }

        /// <summary>
        /// 检查条码是否可以进行取消操作，即检查条码及其子条码对应的SN是否已经出货
        /// </summary>
        /// <param name="nos"></param>
        /// <returns></returns>
        public virtual int CheckPackingLabelsCountBySnState(List<string> nos, List<SNState> states)
        {
            // Counts unscrapped labels among the given numbers that have at least one serial row
            // in one of the given states. It is used to decide whether a label tree can be
            // cancelled.
            var result = 0;            
            DataProcessEx.SplitDataExecute(nos, tempNos =>
            {
                // The inner join keeps only label rows paired with a serial row whose label id
                // matches and whose state is in the list. A label with no serial rows, or none in
                // those states, drops out of the count. An empty states list therefore matches
                // nothing.
                var sql = this.Query().Join<PackingLabelSn>((x, y) => x.Id == y.PackingLabelId && states.Contains(y.SNState)).Where(p => !p.IsScrapped);
                result += sql.Where(p => tempNos.Contains(p.No)).Count();
            }, 1000);
            return result;
        }

        /// <summary>
        /// 判断是否混合装箱
        /// </summary>
        /// <param name="noList"></param>
        /// <returns></returns>
        public virtual bool CheckHaveMixLabel(List<string> noList)
        {
            // Returns true once any unscrapped, mixed-packing label is found among the given
            // numbers.
            var result = false;
            DataProcessEx.SplitDataExecute(noList, nos =>
            {
                // The || short-circuits: once an earlier batch has set result to true, later
                // batches skip their query. For example, with 3000 numbers and a hit in the first
                // 1000, only one count query runs.
                result = result || Query().Where(p => !p.IsScrapped && p.IsMixPacking).Where(p => nos.Contains(p.No)).Count() > 0;
            }, 1000);
            return result;
        }

        /// <summary>
        /// 获取指定ASN的条码个数
        /// </summary>
        /// <param name="asnNo"></param>
        /// <returns></returns>
        public virtual int GetAsnLabelCount(string asnNo)
        {
            // Counts unscrapped labels created for one ASN number with a single query.
            var result = Query().Where(p => p.AsnNo == asnNo && !p.IsScrapped).Count();
            return result;
        }

        /// <summary>
        /// 根据编号获取包含的实体对象
        /// </summary>
        /// <param name="no">编号</param>
        /// <param name="isContainScarp">是否包含废弃,默认不包含</param>
        /// <param name="elo">邻接实体</param>
        /// <returns>实体对象</returns>
        public PackingLabelEx GetPackingLabel(string no, bool isContainScarp = false, EagerLoadOptions elo = null)
        {
            // Conditions are added to the queryer object itself without reassigning it, the same
            // pattern used throughout this class.
            var dataQuery = Query().Where(x => x.No == no);
            // By default scrapped rows are filtered out. Passing true keeps them, so a scrapped
            // and a live row with the same number may both match, and FirstOrDefault returns only
            // one of them.
            if (!isContainScarp)
                dataQuery.Where(x => x.IsScrapped == false);
            // Returns null when nothing matches. elo decides which related entities are loaded
            // along with the label.
            return dataQuery.FirstOrDefault(elo);
        }

        /// <summary>
        /// 根据条码编号，查找条码实体
        /// 根据是否有父条件进行区分
        /// </summary>
        /// <param name="no">编号</param>
        /// <param name="isHasParent">有父条码</param>
        /// <param name="elo">邻接实体</param>
        /// <returns>实体对象</returns>
        public virtual PackingLabelEx GetPackingLabelHasParent(string no, bool isHasParent, EagerLoadOptions elo = null)
        {
            // Scrapped rows are not filtered here. The flag only chooses whether the label must
            // sit inside a parent or must be at top level.
            var dataQuery = Query().Where(x => x.No == no);
            if (isHasParent)
            {
                // IsNotEmpty and IsNullOrEmpty are used inside the expression, so the query
                // provider has to translate them into conditions on the parent-number column.
                dataQuery.Where(x => x.PackageNo.IsNotEmpty());
            }
            else
            {
                dataQuery.Where(x => x.PackageNo.IsNullOrEmpty());
            }
            return dataQuery.FirstOrDefault(elo);
        }

        /// <summary>
        /// 根据编码获取打印标签实体，包含废弃
        /// </summary>
        /// <param name="no"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual PackingLabelEx GetPackingLabelContainScarped(string no, EagerLoadOptions elo = null)
        {
            // Takes the first row with this number whatever its scrapped state, or null.
            var dataQuery = Query().Where(x => x.No == no);
            return dataQuery.FirstOrDefault(elo);
        }

        #region 多级包装标签打印相关取数方法

        /// <summary>
        /// 获取条码打印信息
        /// </summary>
        /// <param name="no">条码号</param>
        /// <param name="containScarped">是否包含废弃</param>
        /// <returns></returns>
        public virtual LabelCollectData GetLabelCollectData(string no, bool containScarped = false)
        {
            // Returns a single LabelCollectData: the columns chosen in SetLabelCollectDataSql,
            // read from the first matching row.
            var query = Query().Where(p => p.No == no);
            if (!containScarped) { query.Where(p => !p.IsScrapped); }
            // The projection must be set before the typed FirstOrDefault, because it decides which
            // columns are read into LabelCollectData.
            SetLabelCollectDataSql(query);
            return query.FirstOrDefault<LabelCollectData>();
        }

        /// <summary>
        /// 获取条码的基础数据
        /// </summary>
        /// <param name="no">条码号</param>
        /// <param name="containScarped">是否包含废弃</param>
        /// <returns></returns>
        public virtual LabelBaseData GetLabelBaseData(string no, bool containScarped = false)
        {
            // Same flow as GetLabelCollectData, but it reads the shorter LabelBaseData column set.
            var query = Query().Where(p => p.No == no);
            if (!containScarped) { query.Where(p => !p.IsScrapped); }
            SetLabelBaseData(query);
            return query.FirstOrDefault<LabelBaseData>();
        }

        /// <summary>
        /// 获取最高级条码的基础数据
        /// </summary>
        /// <param name="no">条码号</param>
        /// <returns></returns>
        public virtual LabelBaseData GetHighestLabelBaseData(string no)
        {
            // Finds the label named no (alias p), takes its RootId, and returns the unscrapped row
            // x whose Id equals that root, which is the top of the tree. Only the top row has to
            // be unscrapped; the scrapped state of the label named no is not checked. For example,
            // if label C has RootId 10, the row with Id 10 is returned.
            var query = Query().Where(p => !p.IsScrapped)
                               .Join<PackingLabel>((x, p) => p.RootId == x.Id && p.No == no);
            SetLabelBaseData(query);
            return query.FirstOrDefault<LabelBaseData>();
        }

        /// <summary>
        /// Returns the distinct parent numbers, from the given list, that hold at least one
        /// mixed-packing child. Scrapped children are not excluded, and the list is queried without
        /// batching.
        /// </summary>
        public virtual IList<string> GetMixPackLabelPackageNos(List<string> pkgNos)
        {
            var query = Query();
            query.Where(p => pkgNos.Contains(p.PackageNo) && p.IsMixPacking);
            // Distinct is applied because several mixed children under the same parent would
            // otherwise repeat that parent number.
            return query.Select(p => p.PackageNo).Distinct().ToList<string>();
        }

        /// <summary>
        /// 获取条码编码集合对应的初始条码集合
        /// </summary>
        /// <param name="labelNos"></param>
        /// <returns></returns>
        public virtual List<double> GetLabelRootIds(List<string> labelNos)
        {
            // Maps label numbers to the distinct root ids of their trees. Distinct works per
            // batch, so two numbers from different batches in the same tree can return that root
            // twice. Scrapped rows are included.
            return DataProcessEx.SplitContains(labelNos, tempNos =>
            {
                return this.Query().Where(p => tempNos.Contains(p.No)).Select(p => p.RootId).Distinct().ToList<double>().ToList();
            });
        }

        /// <summary>
        /// 获取对象的RootId，若为最高级，则为自身Id
        /// </summary>
        /// <param name="labelIds"></param>
        /// <returns></returns>
        public virtual List<double> GetLabelRootIds(List<double> labelIds)
        {
            // Same as the number-based overload but keyed on Id. A top label returns its own id,
            // because its RootId equals its Id.
            return DataProcessEx.SplitContains(labelIds, tempIds =>
            {
                return this.Query().Where(p => tempIds.Contains(p.Id)).Select(p => p.RootId).Distinct().ToList<double>().ToList();
            });
        }

        /// <summary>
        /// 根据Id集合查询未作废的实体
        /// </summary>
        /// <param name="idList"></param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelEx> GetPackingLabels(List<double> idList, EagerLoadOptions elo = null)
        {
            // Loads unscrapped entities by id, one query per batch, and joins the per-batch lists
            // into one EntityList.
            return EntityQueryerExtension.SplitContains<PackingLabelEx, double>(idList, ids =>
            {
                var query = Query().Where(p => ids.Contains(p.Id)).Where(p => !p.IsScrapped);
                return query.ToList(elo: elo);
            });
        }

        /// <summary>
        /// 根据编码集合查询实体
        /// </summary>
        /// <param name="noList"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelEx> GetPackingLabels(List<string> noList, EagerLoadOptions elo = null)
        {
            // Loads unscrapped entities by number. Scrapped rows sharing a number are left out.
            return EntityQueryerExtension.SplitContains<PackingLabelEx, string>(noList, nos =>
            {
                var query = Query().Where(p => nos.Contains(p.No)).Where(p => !p.IsScrapped);
                return query.ToList(elo: elo);
            });
        }

        /// <summary>
        /// 根据父条码编码集合查询实体
        /// </summary>
        /// <param name="parNoList">父条码编码集合</param>
        /// <param name="eagerLoadOptions">外键，默认不需要</param>
        /// <returns>父条码编码集合</returns>
        public virtual EntityList<PackingLabelEx> GetPackingLabelsByParentNos(List<string> parNoList, EagerLoadOptions eagerLoadOptions = null)
        {
            // Returns every child of the given parents, scrapped or not, since no IsScrapped
            // filter is applied.
            return EntityQueryerExtension.SplitContains<PackingLabelEx, string>(parNoList, parNos =>
            {
                var query = Query().Where(p => parNos.Contains(p.PackageNo));
                return query.ToList(elo: eagerLoadOptions);
            });

        }

        /// <summary>
        /// 根据物料ID或批次号查询包装标签
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="lotCode"></param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelEx> GetPackingLabelsByItemOrLot(double? itemId, string lotCode)
        {
            // Filters are optional: a null or non-positive itemId skips the item filter, because a
            // null comparison with 0 is false, and an empty lot skips the lot filter. If both are
            // skipped, every row is returned, scrapped ones included, with no paging.
            var query = Query();
            if (itemId > 0)
            {
                query.Where(p => p.ItemId == itemId);
            }

            if (lotCode.IsNotEmpty())
            {
                query.Where(p => p.Lot == lotCode);
            }

            return query.ToList();
        }
        /// <summary>
        /// 根据序列号状态查询包装标签
        /// </summary>
        /// <param name="noList">标签编码集合</param>
        /// <param name="sNState">序列号已接收状态</param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelEx> GetPackingLabelsBySnState(List<string> noList, SNState sNState)
        {
            // Loads unscrapped labels among the numbers that have a serial row in exactly one
            // state, with view properties eagerly loaded.
            return EntityQueryerExtension.SplitContains<PackingLabelEx, string>(noList, nos =>
            {
                // The scrapped filter sits inside the join condition rather than in a separate
                // Where. Rows are still dropped because the join is inner.
                var query = Query().Join<PackingLabelSn>((x, y) => x.Id == y.PackingLabelId && y.SNState == sNState && x.IsScrapped == false).Where(p => nos.Contains(p.No));
                return query.ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 根据ASNNo，查询初始到货物料条码对象集合
        /// </summary>
        /// <param name="asnNoList"></param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelEx> GetPackingLabelsByInvOnhandInit(List<string> asnNoList, List<string> flags)
        {
            // Initial-stock lookup: unscrapped labels whose ASN number is in one list and whose
            // GenerateLotFlag is in the other. An empty list for either matches nothing.
            var query = Query()
                    .Where(p => !p.IsScrapped)
                    .Where(p => asnNoList.Contains(p.AsnNo))
                    .Where(p => flags.Contains(p.GenerateLotFlag));

            return query.ToList();
        }


        /// <summary>
        /// Variant that matches unscrapped labels by label number alone, without ASN or flag
        /// filters and without batching.
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetPackingLabelsByInvOnhandInit2(List<string> snList)
        {
            var query = Query()
                    .Where(p => !p.IsScrapped)
                    .Where(p => snList.Contains(p.No));

            return query.ToList();
        }
        /// <summary>
        /// 根据RootId，查询初始到货PackingLabel对象集合
        /// </summary>
        /// <param name="rootId"></param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelEx> GetPackingLabelsByRootId(double rootId, EagerLoadOptions elo)
        {
            // The RootId > 0 condition means a root id of 0 (or less) returns an empty list
            // instead of every label lacking a tree.
            var query = Query().Where(p => p.RootId == rootId && p.RootId > 0 && !p.IsScrapped).ToList(elo: elo);
            return query;
        }
        /// <summary>
        /// 根据多个RootId，查询初始到货PackingLabel对象集合
        /// </summary>
        /// <param name="rootIds"></param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelEx> GetPackingLabelByRootIds(List<double> rootIds)
        {
            // Duplicates are removed first so that a root id repeated in the input is not queried
            // in two batches, which would return its labels twice.
            rootIds = rootIds.Distinct().ToList();
            return EntityQueryerExtension.SplitContains<PackingLabelEx, double>(rootIds, ids =>
            {
                // Returns all unscrapped labels in each tree, so the top label and every level
                // below it are included.
                var query = Query().Where(p => ids.Contains(p.RootId) && !p.IsScrapped).ToList();
                return query;
            });
        }


        /// <summary>
        /// 根据任一标签编码，查询其ROOTID下所有标签
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetPackingLabelsByRootId(string anyLabelNo, EagerLoadOptions elo)
        {
            // Resolves the root id of any label in the tree. If the number is unknown,
            // FirstOrDefault yields 0, and the RootId > 0 check in the other overload then returns
            // an empty list.
            var rootId = this.GetLabelRootIds(new List<string> { anyLabelNo }).FirstOrDefault();
            return this.GetPackingLabelsByRootId(rootId, elo);
        }

        /// <summary>
        /// 获取标签下最底层（无未作废子标签）的未作废标签，标签本身无子标签时返回自身
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetLowestPackingLabelEx(string no, EagerLoadOptions elo)
        {
            // Walks down the tree one level at a time. Each pass loads the unscrapped children of
            // the current level, adds the current labels that have no children to the result, and
            // moves to the children. The loop ends when a level has no unscrapped children, so
            // parent links are assumed to form a tree.
            var result = new EntityList<PackingLabelEx>();
            var current = Query().Where(p => p.No == no && !p.IsScrapped).ToList(elo: elo);
            while (current.Count > 0)
            {
                // Example: A holds B and C, and B holds D. Pass 1: current [A], children [B, C],
                // and A has children, so nothing is added. Pass 2: current [B, C], children [D],
                // and C is added. Pass 3: current [D], no children, and D is added. The result is
                // [C, D].
                var parNos = current.Select(p => p.No).ToList();
                var sons = EntityQueryerExtension.SplitContains<PackingLabelEx, string>(parNos, nos =>
                    Query().Where(p => nos.Contains(p.PackageNo) && !p.IsScrapped).ToList(elo: elo));
                // Only the parent numbers actually referenced by the loaded children count as
                // having children. A label whose children are all scrapped is therefore treated as
                // a leaf.
                var hasSonNos = sons.Select(p => p.PackageNo).Distinct().ToList();
                result.AddRange(current.Where(p => !hasSonNos.Contains(p.No)));
                current = sons;
            }
            return result;
        }

        /// <summary>
        /// 统计标签最底层中序列号为指定状态的数量
        /// </summary>
        public virtual int CheckLowestCountBySnState(string parNo, SNState state)
        {
            // Collects the ids of the leaf labels under parNo (or parNo itself if it has no
            // children), then counts their serial rows in the given state, 1000 ids per query.
            var ids = this.GetLowestPackingLabelEx(parNo, null).Select(p => p.Id).ToList();
            var result = 0;
            DataProcessEx.SplitDataExecute(ids, tempIds =>
            {
                // The count is of serial rows, not labels, so a leaf with four serials in the
                // state adds 4.
                result += DB.Query<PackingLabelSn>().Where(p => tempIds.Contains(p.PackingLabelId) && p.SNState == state).Count();
            }, 1000);
            return result;
        }

        /// <summary>
        /// 统计标签最底层中序列号不为指定状态的数量
        /// </summary>
        public virtual int CheckLowestCountNotBySnState(string parNo, SNState state)
        {
            // Mirror of CheckLowestCountBySnState: counts leaf serial rows whose state differs
            // from the one given.
            var ids = this.GetLowestPackingLabelEx(parNo, null).Select(p => p.Id).ToList();
            var result = 0;
            DataProcessEx.SplitDataExecute(ids, tempIds =>
            {
                result += DB.Query<PackingLabelSn>().Where(p => tempIds.Contains(p.PackingLabelId) && p.SNState != state).Count();
            }, 1000);
            return result;
        }

        /// <summary>
        /// 根据条码、物料、批次、来源货位及LPN查询上架的标签
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetLabelDataByGroundings(List<string> noList, double itemId, string lot, double? locId, string lpn)
        {
            // Each batch first filters by number, item and unscrapped state. The lot, location and
            // LPN filters are added only when a value is supplied.
            return EntityQueryerExtension.SplitContains<PackingLabelEx, string>(noList, nos =>
            {
                var query = Query().Where(p => nos.Contains(p.No) && p.ItemId == itemId && !p.IsScrapped);
                if (!string.IsNullOrEmpty(lot))
                    query.Where(p => p.Lot == lot);
                // The serial table is joined only when a location or an LPN filter needs it,
                // because both conditions are on serial rows.
                if (locId.HasValue || !string.IsNullOrEmpty(lpn))
                {
                    query.Join<PackingLabelSn>((x, y) => x.Id == y.PackingLabelId);
                    if (locId.HasValue)
                        query.Where<PackingLabelSn>((x, y) => y.StorageLocationId == locId.Value);
                    if (!string.IsNullOrEmpty(lpn))
                        query.Where<PackingLabelSn>((x, y) => y.Lpn == lpn);
                }
                // Distinct collapses the repeats that appear when one label joins to several
                // serial rows meeting the location or LPN filter.
                return query.Distinct().ToList();
            });
        }

        /// <summary>
        /// 根据ASNNO及物料查询第一层（无父标签）未作废标签基础数据
        /// </summary>
        public virtual IList<LabelBaseData> GetPackingLabelsByAsnNo(string asnNo, List<double> itemIds)
        {
            // Item ids are deduplicated and converted to double? so that Contains can be compared
            // with the nullable ItemId column.
            var ids = itemIds.Distinct().Select(p => (double?)p).ToList();
            return DataProcessEx.SplitContains(ids, tempIds =>
            {
                // Top-level labels only: the parent number must be null or empty. For example, a
                // carton inside a pallet on the same ASN is left out.
                var query = Query().Where(p => p.AsnNo == asnNo && !p.IsScrapped && (p.PackageNo == null || p.PackageNo == ""))
                    .Where(p => tempIds.Contains(p.ItemId));
                SetLabelBaseData(query);
                return query.ToList<LabelBaseData>().ToList();
            });
        }
        #endregion

        #region 包装标签打印相关方法
        /// <summary>
        /// 根据条件查询包装标签信息
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelEx> CriteriaGetPackingLabels(PackingLabelExCriteria criteria)
        {
            // Search screen query. Each criterion adds a filter only when it is filled in. Text
            // criteria use contains matching, while OrderNo needs an exact match and CreateDate
            // uses an inclusive range.
            var query = this.Query();
            // Item is left-joined so that the item code, name and specification filters can refer
            // to it without dropping labels whose item row is missing when those filters are
            // unused.
            query.LeftJoin<Item>((x, y) => x.ItemId == y.Id);
            if (criteria.PackageNo.IsNotEmpty()) query.Where(p => p.PackageNo.Contains(criteria.PackageNo));
            if (!criteria.No.IsNullOrEmpty()) query.Where(p => p.No.Contains(criteria.No));
            if (!criteria.AsnNo.IsNullOrEmpty()) query.Where(p => p.AsnNo.Contains(criteria.AsnNo));
            if (!criteria.ItemCode.IsNullOrEmpty()) query.Where<Item>((x, y) => y.Code.Contains(criteria.ItemCode));
            if (!criteria.ItemName.IsNullOrEmpty()) query.Where<Item>((x, y) => y.Name.Contains(criteria.ItemName));
            if (criteria.SpecificationModel.IsNotEmpty()) query.Where<Item>((x, y) => y.SpecificationModel.Contains(criteria.SpecificationModel));
            if (!criteria.LotCode.IsNullOrEmpty()) query.Where(p => p.Lot.Contains(criteria.LotCode));
            if (!criteria.ProductBatch.IsNullOrEmpty()) query.Where(p => p.ProductBatch.Contains(criteria.ProductBatch));
            if (!criteria.GenerateLotFlag.IsNullOrEmpty()) query.Where(p => p.GenerateLotFlag.Contains(criteria.GenerateLotFlag));
            if (criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            if (criteria.CreateById.HasValue) { query.Where(p => p.CreateBy == criteria.CreateById.Value); }
            if (criteria.OrderNo.IsNotEmpty()) query.Where(p => p.OrderNo == criteria.OrderNo);
            if (criteria.SourceLabelNo.IsNotEmpty()) query.Where(p => p.SourceLabelNo.Contains(criteria.SourceLabelNo));
            // IsCollect is tri-state: null leaves the filter off, Yes keeps collected labels, and
            // any other value keeps uncollected ones.
            if (criteria.IsCollect != null)
            {
                if (criteria.IsCollect == YesNo.Yes)
                {
                    query.Where(p => p.IsCollect == true);
                }
                else
                {
                    query.Where(p => p.IsCollect == false);
                }
            }

            var elo = new EagerLoadOptions().LoadWithViewProperty();
            // Ordering is applied before paging, so PagingInfo pages through rows that are already
            // sorted.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, elo: elo);
        }

        /// <summary>
        /// 获取包装标签基础数据
        /// </summary>
        /// <param name="noList"></param>
        /// <param name="containScarped"></param>
        /// <returns></returns>
        public virtual IList<LabelBaseData> GetLabelBaseDatas(List<string> noList, bool containScarped = false)
        {
            // Batches the numbers and returns LabelBaseData projections. Scrapped rows are
            // excluded unless containScarped is true.
            return DataProcessEx.SplitContains(noList, nos =>
            {
                var query = Query().Where(p => nos.Contains(p.No));
                if (!containScarped)
                    query.Where(p => !p.IsScrapped);
                SetLabelBaseData(query);
                return query.ToList<LabelBaseData>();
            });
        }

        /// <summary>
        /// 获取包装标签基础数据
        /// </summary>
        /// <param name="idList"></param>
        /// <param name="containScarped"></param>
        /// <returns></returns>
        public virtual IList<LabelBaseData> GetLabelBaseDatas(List<double> idList, bool containScarped = false)
        {
            // Id-based twin of the overload above, with the same scrapped handling and projection.
            return DataProcessEx.SplitContains(idList, ids =>
            {
                var query = Query().Where(p => ids.Contains(p.Id));
                if (!containScarped)
                    query.Where(p => !p.IsScrapped);
                SetLabelBaseData(query);
                return query.ToList<LabelBaseData>();
            });
        }

        /// <summary>
        /// 获取包装标签基础数据
        /// </summary>
        /// <param name="parNoList">包装标签父编码</param>
        /// <returns></returns>
        public virtual IList<LabelBaseData> GetLabelBaseDatasByParentNos(List<string> parNoList)
        {
            // Returns base data for every child of the given parents, scrapped children included.
            return DataProcessEx.SplitContains(parNoList, parNos =>
            {
                var query = Query().Where(p => parNos.Contains(p.PackageNo));
                SetLabelBaseData(query);
                return query.ToList<LabelBaseData>();
            });
        }

        /// <summary>
        /// 获取最高级条码的基础数据集合
        /// </summary>
        /// <param name="labelNos"></param>
        /// <returns></returns>
        public virtual List<LabelBaseData> GetHighestLabelBaseDatas(List<string> labelNos)
        {
            // An empty or null input returns an empty list before any root lookup runs.
            if (labelNos == null || labelNos.Count == 0)
            {
                return new List<LabelBaseData>();
            }
            else
            {
                // Root ids are collected from scrapped labels as well, and the top rows are then
                // read without a scrapped filter, as the inline comment says.
                var labelRootIds = this.GetLabelRootIds(labelNos);
                return DataProcessEx.SplitContains(labelRootIds, rootIds =>
                {
                    //也要获取废弃标签的最高级数据
                    var query = Query();
                    // The rows picked are those whose own Id is one of the collected root ids and
                    // whose RootId is positive, so the top label of each tree. Distinct drops
                    // repeats within a batch.
                    query.Where(p => p.RootId > 0 && rootIds.Contains(p.Id));
                    SetLabelBaseData(query);
                    return query.Distinct().ToList<LabelBaseData>().ToList();
                });
            }
        }
        /// <summary>
        /// 根据父编码查询数据集合
        /// </summary>
        /// <param name="parNoList"></param>
        /// <returns></returns>
        public virtual IList<LabelEagerData> GetLabelEagerDataByParentNos(List<string> parNoList)
        {
            // Returns the item, unit, packing-unit and item-manager enriched data for every child
            // of the given parents. Because of the joins in SetLabelEagerData, a child can appear
            // once per unit row of its item.
            return DataProcessEx.SplitContains(parNoList, parNos =>
            {
                var query = Query().Where(p => parNos.Contains(p.PackageNo));
                SetLabelEagerData(query);
                return query.ToList<LabelEagerData>();
            });
        }

        /// <summary>
        /// (多级包装标签相关)不同之处在于，不再需要all键
        /// 获取包装标签基础数据添加ext属性相关
        /// </summary>
        /// <param name="noList"></param>
        /// <param name="containScarped"></param>
        /// <returns></returns>
        public virtual IList<LabelBaseDataExt> GetLabelBaseDataExts(List<string> noList, bool containScarped = false)
        {
            // Batches the numbers and reads the extended column set (ext properties, ASN, source,
            // lot and collect flag). Scrapped rows are excluded unless containScarped is true.
            return DataProcessEx.SplitContains(noList, nos =>
            {
                var query = Query().Where(p => nos.Contains(p.No));
                if (!containScarped)
                    query.Where(p => !p.IsScrapped);
                SetLabelBaseDataExt(query);
                return query.ToList<LabelBaseDataExt>();
            });
        }

        /// <summary>
        /// 获取包装标签基础数据添加ext属性相关
        /// LPN
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="states"></param>
        /// <param name="containScarped"></param>
        /// <returns></returns>
        public virtual IList<LabelBaseDataExt> GetLabelBaseDataExtsByLpn(string lpn, List<SNState> states, bool containScarped = false)
        {
            // The inner join to serial rows restricts results to labels that have a serial with
            // this LPN. A label with several such serials can come back once per serial.
            var query = Query().Join<PackingLabelSn>((p, s) => p.Id == s.PackingLabelId);
            SetLabelBaseDataExt(query);
            if (!containScarped)
            {
                query.Where(p => !p.IsScrapped);
            }

            query.Where<PackingLabelSn>((p, s) => s.Lpn == lpn);
            // A null or empty states list leaves the state filter off, so every serial state
            // matches.
            if (states != null && states.Any())
            {
                query.Where<PackingLabelSn>((p, s) => states.Contains(s.SNState));
            }
            return query.ToList<LabelBaseDataExt>();
        }

        /// <summary>
        /// 获取包装标签基础数据添加ext属性相关
        /// 子标签的lot属性，是没记录到包装标签上面的，需要找到最低级数据才能获取
        /// </summary>
        /// <param name="labelNos"></param>
        /// <returns></returns>
        public virtual IList<LabelBaseDataExt> GetLowestLabelBaseDataExts(List<string> labelNos)
        {
            // An empty input short-circuits. Otherwise root ids are resolved from the numbers and
            // the rows are chosen by id.
            if (labelNos == null || labelNos.Count == 0)
            {
                return new List<LabelBaseDataExt>();
            }
            else
            {
                var labelRootIds = this.GetLabelRootIds(labelNos);

                return DataProcessEx.SplitContains(labelRootIds, rootIds =>
                {
                    //也要获取废弃标签的最高级数据
                    var query = Query();
                    // The rows picked are those whose own Id is one of the collected root ids and
                    // whose RootId is zero or less. This is the reverse of the RootId > 0 test in
                    // GetHighestLabelBaseDatas.
                    query.Where(p => p.RootId <= 0 && rootIds.Contains(p.Id));
                    SetLabelBaseDataExt(query);
                    return query.Distinct().ToList<LabelBaseDataExt>().ToList();
                });
            }
        }
        /// <summary>
        /// 根据标签Id获取包装标签基础数据添加ext属性相关（取其初始标签数据）
        /// </summary>
        public virtual IList<LabelBaseDataExt> GetLowestLabelBaseDataExts(List<double> highestLabelIds)
        {
            // Id-based form: resolves the root ids of the given labels, then selects the same kind
            // of rows as the number-based overload, with RootId <= 0 and Id among the roots.
            if (highestLabelIds == null || highestLabelIds.Count == 0)
            {
                return new List<LabelBaseDataExt>();
            }
            var labelRootIds = this.GetLabelRootIds(highestLabelIds);
            return DataProcessEx.SplitContains(labelRootIds, rootIds =>
            {
                var query = Query();
                query.Where(p => p.RootId <= 0 && rootIds.Contains(p.Id));
                SetLabelBaseDataExt(query);
                return query.Distinct().ToList<LabelBaseDataExt>().ToList();
            });
        }

        /// <summary>
        /// 根据单个标签Id获取包装标签基础数据添加ext属性相关
        /// </summary>
        public virtual IList<LabelBaseDataExt> GetLowestLabelBaseDataExts(double labelId)
        {
            // Wraps one id in a list so that the empty-input guard and the root lookup of the list
            // overload apply.
            return this.GetLowestLabelBaseDataExts(new List<double> { labelId });
        }


        /// <summary>
        /// 获取标签的最底层标签数据（含扩展属性）
        /// </summary>
        /// <param name="no">标签编码</param>
        public virtual IList<LabelEagerData> GetLowestLabelEagerDatas(string no)
        {
            // A null or empty number returns an empty list without querying.
            if (string.IsNullOrEmpty(no))
            {
                return new List<LabelEagerData>();
            }
            var labelRootIds = this.GetLabelRootIds(new List<string> { no });
            return DataProcessEx.SplitContains(labelRootIds, rootIds =>
            {
                // Same row choice as GetLowestLabelBaseDataExts, but projected through
                // SetLabelEagerData. Distinct removes exact duplicates produced by the joins.
                var query = Query();
                query.Where(p => p.RootId <= 0 && rootIds.Contains(p.Id));
                SetLabelEagerData(query);
                return query.Distinct().ToList<LabelEagerData>().ToList();
            });
        }

        /// <summary>
        /// 获取最底层标签数据集合
        /// </summary>
        /// <param name="topNo">入口标签编码</param>
        /// <returns>最底层数据</returns>
        public virtual LabelEagerData GetInnerLabelEagerDatas(string topNo)
        {
            // Returns the first unscrapped label with this number, mapped to LabelEagerData, or
            // null. No projection helper is applied, so the join-based item and unit fields are
            // not selected here.
            var query = DB.Query<PackingLabelEx>()
                .Where(p => p.IsScrapped == false && p.No == topNo);
            var queryInners = query.FirstOrDefault<LabelEagerData>();
            return queryInners;
        }

        /// <summary>
        /// 获取下级条码数量
        /// </summary>
        /// <param name="parNoList"></param>
        /// <returns></returns>
        public virtual IList<PackageLabelCount> GetLabelCounByParentNos(List<string> parNoList)
        {
            // For each batch of parent numbers, groups child rows by parent number and returns
            // each parent with its child count. Scrapped children are counted too. A parent with
            // no children gets no entry at all.
            return DataProcessEx.SplitContains(parNoList, parNos =>
            {
                return Query().Where(p => parNos.Contains(p.PackageNo)).Select(p => new { PackageNo = p.PackageNo, Qty = FunctionExtension.COUNT(p.PackageNo) }).GroupBy(p => p.PackageNo).Having(p => FunctionExtension.COUNT(p.PackageNo) > 0).ToList<PackageLabelCount>();
            });

        }

        /// <summary>
        /// 通过标签编码查询成一个包装标签实体PackingLabelEx 
        /// </summary>
        /// <param name="no">实体编码</param>
        /// <returns>PackingLabelEx</returns>
        public virtual PackingLabelEx GetLabelEx(string no, EagerLoadOptions elo)
        {
            // Reads through DB.Query, so a scrapped row with this number can be returned. It
            // returns null when none exists.
            var query = DB.Query<PackingLabelEx>().Where(p => p.No == no);
            var data = query.FirstOrDefault(elo);
            return data;
        }
        /// <summary>
        /// 获取高级标包装象树
        /// </summary>
        /// <param name="labelNos"></param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelEx> GetPackingLabelExTree(List<string> labelNos)
        {
            // An empty input returns an empty list. Otherwise every row of each tree containing
            // the given labels is loaded, scrapped rows included.
            if (labelNos == null || labelNos.Count == 0)
            {
                return new EntityList<PackingLabelEx>();
            }
            else
            {
                var rootIds = this.GetLabelRootIds(labelNos);
                var data = new EntityList<PackingLabelEx>();
                // Batches the root ids by hand in groups of 1000. For example, 2500 ids give
                // Ceiling(2.5) = 3 passes: ids 0–999, 1000–1999 and 2000–2499. Zero ids give no
                // pass.
                for (int i = 0; i < Math.Ceiling(rootIds.Count / 1000.0); i++)
                {
                    var ids = rootIds.Skip(i * 1000).Take(1000).ToList();
                    var query = Query();
                    // Matching on RootId rather than Id pulls in the whole tree, not just its top
                    // row.
                    query.Where(p => p.RootId > 0 && ids.Contains(p.RootId));
                    data.AddRange(query.ToList());
                }
                return data;
            }
        }

        /// <summary>
        /// 获取包装标签打印信息集合
        /// </summary>
        /// <param name="rootIds"></param>
        /// <returns></returns>
        public virtual List<LabelCollectData> GetLabelCollectDatasTreeByRootIds(List<double> rootIds)
        {
            // Returns print data for every row of the given trees, scrapped rows included. The
            // RootId > 0 test excludes rows with no tree.
            return DataProcessEx.SplitContains(rootIds, ids =>
            {
                var query = this.Query().Where(p => ids.Contains(p.RootId) && p.RootId > 0);
                SetLabelCollectDataSql(query);
                return query.Distinct().ToList<LabelCollectData>().ToList();
            });
        }

        /// <summary>
        /// 获取包装标签打印信息集合
        /// </summary>
        /// <param name="labelNos"></param>
        /// <returns></returns>
        public virtual IList<LabelCollectData> GetPackingLabelDatasTree(List<string> labelNos)
        {
            // Number-based entry: resolves the trees of the given labels and returns print data
            // for every row in them.
            if (labelNos == null || labelNos.Count == 0)
            {
                return new List<LabelCollectData>();
            }
            else
            {
                var labelRootIds = this.GetLabelRootIds(labelNos);
                return DataProcessEx.SplitContains(labelRootIds, rootIds =>
                {
                    var query = Query();
                    query.Where(p => p.RootId > 0 && rootIds.Contains(p.RootId));
                    SetLabelCollectDataSql(query);
                    return query.Distinct().ToList<LabelCollectData>().ToList();
                });
            }
        }

        /// <summary>
        /// 获取包装标签打印信息集合
        /// </summary>
        /// <param name="labelIds"></param>
        /// <returns></returns>
        public virtual IList<LabelCollectData> GetPackingLabelDatasTree(List<double> labelIds)
        {
            // Each batch of ids is turned into root ids and then into tree rows. If two batches
            // reach the same tree, its rows are returned twice.
            return DataProcessEx.SplitContains(labelIds, tempIds =>
            {
                return this.GetLabelCollectDatasTreeByRootIds(this.GetLabelRootIds(tempIds.ToList()));
            });
        }

        /// <summary>
        /// 获取包装标签打印信息集合
        /// </summary>
        /// <param name="nos"></param>
        /// <returns></returns>
        public virtual IList<LabelCollectData> GetLabelCollectDatas(List<string> nos)
        {
            // Print data for exactly the given numbers, without walking the tree and without a
            // scrapped filter.
            return DataProcessEx.SplitContains(nos, tempNos =>
            {
                var query = Query().Where(p => tempNos.Contains(p.No));
                SetLabelCollectDataSql(query);
                return query.ToList<LabelCollectData>();
            });
        }

        /// <summary>
        /// 获取标签需要的物料视图数据
        /// </summary>
        /// <param name="labelNos">标签编码</param>
        /// <returns></returns>
        public virtual IList<LabelItemViewData> GetLabelItemViewDatas(List<string> labelNos)
        {
            // Each batch reads unscrapped labels joined to their item (inner join, so labels
            // without an item row are dropped) and left-joined to the item's unit, giving item
            // code, name, unit name and specification next to the label fields.
            return DataProcessEx.SplitContains(labelNos, nos =>
            {
                return DB.Query<PackingLabelEx>().Where(p => nos.Contains(p.No)).Where(p => !p.IsScrapped)
                       .Join<Item>((x, y) => x.ItemId == y.Id)
                       .LeftJoin<Item, Unit>((y, z) => y.UnitId == z.Id)
                       .Select<Item, Unit>((x, y, z) => new
                       {
                           Id = x.Id,
                           No = x.No,
                           PackageNo = x.PackageNo,
                           Qty = x.Qty,
                           RootId = x.RootId,
                           ItemId = x.ItemId,
                           ItemCode = y.Code,
                           ItemName = y.Name,
                           ItemUnitName = z.Name,
                           ItemSpecificationModel = y.SpecificationModel
                       })
                       .ToList<LabelItemViewData>();

            });
        }

        /// <summary>
        /// 批量获取多个最低级条码All数据，用于取父条码
        /// </summary>
        /// <param name="lowestNos"></param>
        /// <returns></returns>
        public virtual List<PackingLabelRoot> GetPackingLabelRoots(List<string> lowestNos)
        {
            // For each given label, joins to the row whose Id is its RootId. The returned Id, No
            // and Qty belong to that top row, while LowestNo and LowestQty belong to the given
            // label. PackageNo is the given label's parent number.
            return DataProcessEx.SplitContains(lowestNos, nos =>
            {
                var query = Query().Join<PackingLabel>((p, h) => h.Id == p.RootId);
                query.Select<PackingLabel>((p, h) => new { Id = h.Id, No = h.No, PackageNo = p.PackageNo, LowestNo = p.No, LowestQty = p.Qty, Qty = h.Qty });
                // The number filter applies to the given label (the first entity), not to the top
                // row it joins to.
                return query.Where(p => nos.Contains(p.No)).ToList<PackingLabelRoot>()
                    .ToList();
            });
        }

        
        /// <summary>
        /// 根据ASN行Id、物料和批次获取包装标签数据
        /// </summary>
        /// <param name="asnDetailId"></param>
        /// <param name="itemId"></param>
        /// <param name="lot"></param>
        /// <returns></returns>
        public virtual IList<LabelBaseDataExt> GetLabelNoList(double asnDetailId,double itemId, string lot)
        {
            // All three values must match exactly, so a null or different lot on either side
            // excludes the row.
            var query = Query().Where(p => p.SourceId == asnDetailId && p.ItemId == itemId&&p.Lot == lot &&!p.IsScrapped);
            SetLabelBaseDataExt(query);
            return query.ToList<LabelBaseDataExt>();
        }

        /// <summary>
        /// 根据ASNNo和LineNo获取打印包装标签
        /// </summary>
        /// <param name="asnNo"></param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelEx> GetLabelDataList(string asnNo, string lineNo, PagingInfo pagingInfo)
        {
            // The ASN line number is matched against SourceData. Scrapped labels are included, and
            // the result is paged.
            var query = Query().Where(p => p.AsnNo == asnNo && p.SourceData == lineNo);
            return query.ToList(pagingInfo, elo: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据ASNNo和LineNo获取包装标签信息，可按是否废弃过滤
        /// </summary>
        /// <param name="asnNo"></param>
        /// <param name="lineNo"></param>
        /// <param name="isScrapped"></param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelEx> GetEffectiveLabels(string asnNo, string lineNo, bool? isScrapped, PagingInfo pagingInfo = null)
        {
            // A null isScrapped returns both scrapped and live labels, true returns only scrapped
            // ones, and false returns only live ones.
            var query = Query().Where(p => p.AsnNo == asnNo && p.SourceData == lineNo);
            ////废弃
            if (isScrapped.HasValue)
                query.Where(p => p.IsScrapped == isScrapped);
            return query.ToList(pagingInfo, elo: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据物料Id, 生产批次，lot，创建时间
        /// 查找未作废包装标签
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelEx> GetEffectiveLabels(double itemId, string itemExtProp, string lotCode, DateTime dt)
        {
            // CreateDate must be strictly later than dt, so a label created exactly at dt is
            // excluded.
            var query = Query().Where(p => p.ItemId == itemId && p.ItemExtProp == itemExtProp && p.CreateDate > dt && !p.IsScrapped && p.Lot == lotCode);
            return query.ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<PackingLabelEx> GetEffectiveLabels(string asnNo, string lineNo, double? packingTypeId, PagingInfo pagingInfo = null)
        {
            // Unscrapped labels for an ASN line, optionally narrowed to one packing type. A null
            // packingTypeId leaves the type filter off.
            var query = Query().Where(p => p.AsnNo == asnNo && p.SourceData == lineNo && !p.IsScrapped);
            if (packingTypeId.HasValue)
                query.Where(p => p.PackingTypeId == packingTypeId);
            return query.ToList(pagingInfo, elo: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据来源Id和来源类型获取未作废包装标签信息
        /// </summary>
        /// <param name="sourceId"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelEx> GetEffectiveLabels(double sourceId, string sourceType)
        {
            // Unscrapped labels whose source id and source type both match, with view properties
            // eagerly loaded.
            var query = Query().Where(p => p.SourceId == sourceId && p.SourceType == sourceType && !p.IsScrapped);
            return query.ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据来源Id集合和来源类型获取未作废包装标签信息
        /// </summary>
        /// <param name="sourceIds"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelEx> GetEffectiveLabels(List<double> sourceIds, string sourceType)
        {
            // An empty or null list returns an empty EntityList before any query runs.
            if (sourceIds == null || sourceIds.Count == 0)
            {
                return new EntityList<PackingLabelEx>();
            }

            // The ids are copied into double? so that Contains can be compared with the nullable
            // SourceId column. This list is queried in one go, without batching.
            var souIds = new List<double?>();
            sourceIds.ForEach(f =>
            {
                souIds.Add(f);
            });

            var query = Query().Where(p => souIds.Contains(p.SourceId) && p.SourceType == sourceType && !p.IsScrapped);
            return query.ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 获取包装检验单上进行判定的条码集合(批次策略不是标准规则)
        /// </summary>
        /// <param name="asnNo">ASN单号</param>
        /// <param name="generateLotFlag">包装标签生产批次</param>
        /// <param name="packingTypeId">包装类型ID</param>
        /// <returns>包装标签集合</returns>
        public virtual EntityList<PackingLabelEx> GetEffectiveLabelsByFlag(string generateLotFlag, string asnNo, double? packingTypeId, PagingInfo pagingInfo = null)
        {
            // GenerateLotFlag is required and matched exactly. The packing type and ASN filters
            // are added only when supplied.
            var query = Query().Where(p => p.GenerateLotFlag == generateLotFlag && !p.IsScrapped);
            if (packingTypeId.HasValue)
                query.Where(p => p.PackingTypeId == packingTypeId);
            if (asnNo.IsNotEmpty())
                query.Where(p => p.AsnNo == asnNo);
            return query.ToList(pagingInfo, elo: new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion

        /// <summary>
        /// 根据asn行Id获取包装标签
        /// </summary>
        /// <param name="sourceId"></param>
        /// <returns></returns>
        public virtual LabelBaseDataExt GetPackingLabelByAsnDetail(double? sourceId, string no)
        {
            // With no source id and no number, this returns the first unscrapped label of all. A
            // number is matched as a substring, so the row returned may be any of several partial
            // matches.
            var query = Query().Where(p => !p.IsScrapped);
            if (sourceId.HasValue)
                query.Where(p => p.SourceId == sourceId);
            if (!no.IsNullOrEmpty())
                query.Where(p => p.No.Contains(no) && !p.IsScrapped);
            SetLabelBaseDataExt(query);
            return query.FirstOrDefault<LabelBaseDataExt>();
        }

        /// <summary>
        /// 通过ASN单的号码将关联的包装标签信息作废
        /// </summary>
        /// <param name="asnNo">ASN单的号码</param>
        public virtual void LabelScrapByAsn(string asnNo)
        {
            // Sets IsScrapped on every label of the ASN in one update, whether the labels are
            // already scrapped or not, and whatever their serial state.
            DB.Update<PackingLabelEx>()
                .Set(p => p.IsScrapped, true)
                .Where(p => p.AsnNo == asnNo)
                .Execute();
        }

        /// <summary>
        /// 批量插入包装标签
        /// </summary>
        /// <param name="labels"></param>
        public void InsertPackingLabels(EntityList<PackingLabelEx> labels)
        {
            // A null list is ignored. An empty list is still passed on to the controller.
            if (labels == null)
                return;
            // Insertion goes through the CommonController resolved from the app runtime's service
            // container rather than through this class's own update builder.
            var controller = AppRuntime.Service.Resolve<CommonController>();
            controller.BatchInsertSave(labels, true);
        }

        /// <summary>
        /// 批量更新条码信息
        /// </summary>
        /// <param name="labelIds">条码Id列表</param>
        /// <param name="updateAction">更新操作</param>
        public int UpdatePackingLabels(List<double> labelIds, Action<IEntityUpdate<PackingLabelEx>> updateAction)
        {
            // Returns the total number of rows the update touched across all batches.
            var result = 0;
            DataProcessEx.SplitDataExecute(labelIds, ids =>
            {
                var update = DB.Update<PackingLabelEx>();
                // The caller's action runs before the id filter is added, so its Set clauses, and
                // any extra Where it adds, apply to each batch. A null action leaves the update
                // with no Set.
                updateAction?.Invoke(update);
                var count = update.Where(p => ids.Contains(p.Id)).Execute();
                result += count;
            }, 1000);
            return result;
        }

        /// <summary>
        /// 批量更新条码信息
        /// </summary>
        /// <param name="labelNos">条码编码列表</param>
        /// <param name="updateAction">更新操作</param>
        public int UpdatePackingLabels(List<string> labelNos, Action<IEntityUpdate<PackingLabelEx>> updateAction)
        {
            // Same as the id overload, but rows are matched by label number. Every row sharing a
            // number is updated, scrapped ones included.
            var count = 0;
            DataProcessEx.SplitDataExecute(labelNos, nos =>
            {
                var update = DB.Update<PackingLabelEx>();
                updateAction?.Invoke(update);                
                count += update.Where(p => nos.Contains(p.No)).Execute();
            }, 1000);            
            return count;
        }
        /// <summary>
        /// 通过父条码平铺更新条码信息
        /// </summary>
        /// <param name="packageNos">父条码集合</param>
        /// <param name="updateAction">更新条码动作</param>
        /// <returns></returns>
        public virtual int UpdatePackingLabelByParentNos(List<string> packageNos, Action<IEntityUpdate<PackingLabelEx>> updateAction)
        {
            // Applies the update to every direct child of the given parents, not to the parents
            // themselves or to deeper levels.
            var count = 0;
            DataProcessEx.SplitDataExecute(packageNos, nos =>
            {
                var update = DB.Update<PackingLabelEx>();
                updateAction?.Invoke(update);
                count += update.Where(p => nos.Contains(p.PackageNo)).Execute();
            }, 1000);
            return count;
        }

        /// <summary>
        /// 通过原RootId集合,RootId更新条码信息        
        /// </summary>
        /// <param name="oldRootIds">原RootId集合</param>
        /// <param name="newRootId">更新RootId值</param>
        /// <returns></returns>
        public virtual int UpdatePackingLabelByRootId(List<double> oldRootIds, double newRootId)
        {
            // Moves whole trees under a new root. Rows are updated only when their RootId is one
            // of the old roots, is positive, and differs from the new root, so the count covers
            // only rows that actually change.
            var count = 0;
            DataProcessEx.SplitDataExecute(oldRootIds, ids =>
            {
                // Example: oldRootIds [5, 7] and newRootId 5. Rows with RootId 7 become 5, and
                // rows already at 5 are skipped by the != filter.
                count += DB.Update<PackingLabelEx>().Set(p => p.RootId, newRootId).Where(p => ids.Contains(p.RootId)).Where(p => p.RootId > 0).Where(p => p.RootId != newRootId).Execute();
            }, 1000);            
            return count;
        }

        /// <summary>
        /// 通过Id集合,RootId更新条码信息        
        /// </summary>
        /// <param name="labelIds">条码Id集合</param>
        /// <param name="newRootId">更新RootId值</param>
        /// <returns></returns>
        public virtual int UpdatePackingLabelByIds(List<double> labelIds, double newRootId)
        {
            // Same guards as the root-id update, but rows are chosen by their own id. A row with
            // RootId 0 or less is left unchanged.
            var count = 0;
            // An empty id list skips batching and returns 0.
            if (labelIds.Count()>0)
            {
                DataProcessEx.SplitDataExecute(labelIds, ids =>
                {
                    count += DB.Update<PackingLabelEx>().Set(p => p.RootId, newRootId).Where(p => ids.Contains(p.Id)).Where(p => p.RootId > 0).Where(p => p.RootId != newRootId).Execute();
                }, 1000);
            }
            return count;
        }
        /// <summary>
        /// Instead of removing rows, sets IS_PHANTOM to 1 and stamps UPDATE_DATE with the
        /// database's SYSDATE, through raw SQL on the PACK_LABEL table.
        /// </summary>
        public virtual int DeletePackingLabels(List<double> ids)
        {
            var count = 0;
            // The connection settings come from the repository registered for PackingLabelEx, so
            // the raw SQL runs against the same database as the queries above.
            var setting = RdbDataProvider.Get(RepositoryFactory.Find<PackingLabelEx>()).DbSetting;
            DataProcessEx.SplitDataExecute(ids, tempIds =>
            {
                // The ids are joined with commas into an IN list, at most 1000 per statement.
                var sql = $"UPDATE PACK_LABEL SET UPDATE_DATE = SYSDATE,IS_PHANTOM = 1 WHERE ID IN ({string.Join(",", tempIds)})";
                var dbAccesser = new DbAccesser(setting);
                count += dbAccesser.ExecuteNonQuery(sql);
            }, 1000);
            return count;
        }

        /// <summary>
        /// 序列号匹配查询时候，根据labelNo模糊匹配，返回已有的列表
        /// </summary>
        /// <param name="labelNo"></param>
        /// <returns></returns>
        public virtual List<string> GetPackingLabelNosByNo(string labelNo)
        {
            // The keyword is passed through ToolController.ConvertKeyword before the contains
            // match. Full entities are loaded and then reduced to their numbers in memory.
            labelNo = ToolController.ConvertKeyword(labelNo);
            return DB.Query<PackingLabelEx>().Where(p => p.No.Contains(labelNo)).ToList().Select(p => p.No).ToList(); ;
        }
        /// <summary>
        /// 根据其下包装标签，获取最高级标签的Id集合
        /// </summary>
        /// <param name="innerPackingLabelIds"></param>
        /// <returns></returns>
        public virtual List<double> GetOutPackingLabelIds(List<double> innerPackingLabelIds)
        {
            // Returns the distinct root ids of the given labels that are not themselves top
            // labels. The list is empty when every given label is a top label or the input is
            // empty.
            var result = new List<double>();
            if (innerPackingLabelIds.Count == 0)
                return result;
            // The id list is queried in one go, without the 1000-item batching used elsewhere, and
            // scrapped rows are included.
            var innerPackingLabels = DB.Query<PackingLabelEx>().Where(p => innerPackingLabelIds.Contains(p.Id)).ToList();
            //判断当前传的Id对应的标签非最高级
            var rootIds = innerPackingLabels.Where(w => w.Id != w.RootId).Select(p => p.RootId).Distinct().ToList();
            if (rootIds.Count == 0)
                return result;
            else
            {
                // Example: inputs 11 and 12 under root 10, plus top label 20 (RootId 20), give
                // [10].
                result.AddRange(rootIds);
                return result;
            }
        }

        /// <summary>
        /// 设置包装标签基础数据查询列
        /// </summary>
        /// <param name="query"></param>
        private void SetLabelBaseData(IEntityQueryer<PackingLabelEx> query)
        {
            // The target type receives these columns by property name, so a name changed here
            // without the matching change in LabelBaseData stops that value from being filled.
            query.Select(p => new
            {
                Id = p.Id,
                No = p.No,
                PackageNo = p.PackageNo,
                Qty = p.Qty,
                RootId = p.RootId,
                IsScrapped = p.IsScrapped,
                ItemId = p.ItemId,
                IsSequence = p.IsSequence,
                Lot = p.Lot,
                IsMixPacking = p.IsMixPacking,
                CreateBy = p.CreateBy
            });
        }

        /// <summary>
        /// 设置包装标签扩展基础数据查询列
        /// </summary>
        /// <param name="query"></param>
        private void SetLabelBaseDataExt(IEntityQueryer<PackingLabelEx> query)
        {
            // Extended column set shared by the LabelBaseDataExt readers. Compared with
            // SetLabelBaseData it adds ext properties, packing type, ASN and source fields,
            // package rule, collect flag and LotAtt08, and drops CreateBy.
            query.Select(p => new
            {
                Id = p.Id,
                No = p.No,
                PackageNo = p.PackageNo,
                Qty = p.Qty,
                RootId = p.RootId,
                IsScrapped = p.IsScrapped,
                ItemId = p.ItemId,
                IsSequence = p.IsSequence,
                ItemExtPropName = p.ItemExtPropName,
                ItemExtProp = p.ItemExtProp,
                PackingTypeId = p.PackingTypeId,
                IsMixPacking = p.IsMixPacking,
                AsnNo = p.AsnNo,
                SourceId = p.SourceId,
                ItemPackageRuleId = p.ItemPackageRuleId,
                SourceData = p.SourceData,
                Lot = p.Lot,
                IsCollect = p.IsCollect,
                LotAtt08 = p.LotAtt08
            });
        }

        /// <summary>
        /// 设置包装标签关联物料、单位、包装单位及物料负责人的查询列
        /// </summary>
        /// <param name="query"></param>
        private void SetLabelEagerData(IEntityQueryer<PackingLabelEx> query)
        {
            // Item is inner-joined, so labels without a matching item are dropped. ItemUnit is
            // left-joined on item id, so an item with several unit rows repeats the label once per
            // unit. The employee, unit and packing-unit joins are left joins, so missing values
            // stay null.
            query.Join<Item>((x, y) => x.ItemId == y.Id)
                 .LeftJoin<Item, ItemUnit>((y, z) => z.ItemId == y.Id)
                 .LeftJoin<Item, Employee>((y, e) => y.ItemManagerId == e.Id)
                 .LeftJoin<ItemUnit, Unit>((z, u) => z.UnitId == u.Id)
                 .LeftJoin<PackingUnit>((x, p) => x.PackingTypeId == p.Id);
            // The lambda parameters follow the generic order: p is the label, y Item, u Unit, t
            // PackingUnit and e Employee. The unit name therefore comes through ItemUnit, and the
            // packing type name from the PackingUnit matched by PackingTypeId.
            query.Select<Item, Unit, PackingUnit, Employee>((p, y, u, t, e) => new
            {
                Id = p.Id,
                No = p.No,
                PackageNo = p.PackageNo,
                Qty = p.Qty,
                RootId = p.RootId,
                IsScrapped = p.IsScrapped,
                ItemId = p.ItemId,
                IsSequence = p.IsSequence,
                ItemExtPropName = p.ItemExtPropName,
                ItemExtProp = p.ItemExtProp,
                PackingTypeId = p.PackingTypeId,
                IsMixPacking = p.IsMixPacking,
                AsnNo = p.AsnNo,
                SourceId = p.SourceId,
                ItemPackageRuleId = p.ItemPackageRuleId,
                SourceData = p.SourceData,
                Lot = p.Lot,
                ItemCode = y.Code,
                ItemName = y.Name,
                ItemUnitName = u.Name,
                ItemSpecificationModel = y.SpecificationModel,
                PackingTypeName = t.Name,
                ItemManager = e.Name
            });
        }

        /// <summary>
        /// 设置包装标签打印信息查询列
        /// </summary>
        /// <param name="query"></param>
        private void SetLabelCollectDataSql(IEntityQueryer<PackingLabelEx> query)
        {
            // Widest projection, used for printing: it adds ASN time, source type, packed
            // quantity, dates, product batch, LotAtt05–LotAtt12 and the purchase and customer
            // fields. As with the other helpers, the names must match LabelCollectData.
            query.Select(p => new
            {
                Id = p.Id,
                No = p.No,
                PackageNo = p.PackageNo,
                Qty = p.Qty,
                RootId = p.RootId,
                IsScrapped = p.IsScrapped,
                AsnNo = p.AsnNo,
                AsnCreateTime = p.AsnCreateTime,
                SourceId = p.SourceId,
                SourceData = p.SourceData,
                SourceType = p.SourceType,
                ItemId = p.ItemId,
                IsMixPacking = p.IsMixPacking,
                ItemExtProp = p.ItemExtProp,
                ItemExtPropName = p.ItemExtPropName,
                PackingTypeId = p.PackingTypeId,
                PackedQty = p.PackedQty,
                Lot = p.Lot,
                IsSequence = p.IsSequence,
                ItemPackageRuleId = p.ItemPackageRuleId,
                ProductionDate = p.ProductionDate,
                InvalidDate = p.InvalidDate,
                CollectTime = p.CollectTime,
                ProductBatch = p.ProductBatch,
                LotAtt05 = p.LotAtt05,
                LotAtt06 = p.LotAtt06,
                LotAtt07 = p.LotAtt07,
                LotAtt08 = p.LotAtt08,
                LotAtt09 = p.LotAtt09,
                LotAtt10 = p.LotAtt10,
                LotAtt11 = p.LotAtt11,
                LotAtt12 = p.LotAtt12,
                SetQty = p.SetQty,
                XPlateQty = p.XPlateQty,
                CustomerId = p.CustomerId,
                PurchaseQty = p.PurchaseQty,
                PurchaseUnit = p.PurchaseUnit,
                OrderNo = p.OrderNo,
                PurchaseOrderId = p.PurchaseOrderId,
                PurchaseOrderDetailId = p.PurchaseOrderDetailId,
                DeliveryLineNo = p.DeliveryLineNo
            });
        }
    }
}

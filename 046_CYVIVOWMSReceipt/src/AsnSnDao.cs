/*
 * Reads, counts, updates and deletes AsnSn rows, which tie serial numbers and package numbers to
 * an ASN header (AsnId) and one of its detail lines (AsnDetailId). Callers look rows up by serial
 * or package number, ASN id, detail id, row id, LPN or ASN number. Write methods set the grounding
 * confirmation and inspection result with direct UPDATE statements, without loading entities
 * first. Several methods join AsnSn to label, item and unit tables and map the selected columns
 * into data objects. Long input lists are handled either by explicit 1000-item Skip/Take loops or
 * by the SplitContains and SplitDataExecute helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// Every query here starts from the base class's Query() or from DB, and no instance state is
    /// kept between calls.
    /// </summary>
    public class AsnSnDao : BaseDao<AsnSn>
    {
        /// <summary>
        /// 是否存在已经完成收货的记录
        /// </summary>
        /// <param name="noList"></param>
        /// <returns></returns>
        public virtual bool CheckExistsGroudConfirm(List<string> noList)
        {
            // The loop runs once per 1000-item slice, rounded up. For 2500 numbers,
            // Math.Ceiling(2.5) gives 3 passes of 1000, 1000 and 500. An empty list gives 0
            // passes, so the method returns false without querying.
            for (int i = 0; i < Math.Ceiling(noList.Count / 1000.0); i++)
            {
                var query = Query();
                var items = noList.Skip(i * 1000).Take(1000);
                // A number matches a row when it equals either the row's SN or its PackageNo. Only
                // rows with GroudingConfirm set are counted.
                var count = query.Where(x => items.Contains(x.SN) || items.Contains(x.PackageNo)).Where(p => p.GroudingConfirm).Count();
                // Returns on the first slice that has a hit, so later slices are never queried.
                if (count > 0) return true;
            }
            return false;
        }

        /// <summary>
        /// 是否存在已经完成收货的记录
        /// </summary>
        /// <param name="noList"></param>
        /// <param name="asnId"></param>
        /// <returns></returns>
        public virtual bool CheckExistsGroudConfirm(List<string> noList, double asnId)
        {
            for (int i = 0; i < Math.Ceiling(noList.Count / 1000.0); i++)
            {
                var query = Query();
                var items = noList.Skip(i * 1000).Take(1000);
                // Same slicing and early return as the overload above, but a match must also
                // belong to the given ASN. A confirmed serial under another ASN does not count.
                var count = query.Where(x => (items.Contains(x.SN) || items.Contains(x.PackageNo)) && x.AsnId == asnId).Where(p => p.GroudingConfirm).Count();
                if (count > 0) return true;
            }
            return false;
        }

        /// <summary>
        /// 单据是否存在AsnSN数据
        /// </summary>
        /// <param name="asnId"></param>
        /// <returns></returns>
        public virtual bool CheckIsExistsSn(double asnId)
        {
            // Any AsnSn row under the ASN makes the result true. The whole table is filtered by
            // AsnId, with no check on grounding state.
            var query = Query().Where(p => asnId == p.AsnId);
            return query.Count() > 0;
        }

        /// <summary>
        /// 单据是否存在AsnSN数据
        /// </summary>
        ///<param name="asnDtlIds"></param>
        ///  <param name="lpns"></param>
        /// <returns></returns>
        public virtual bool CheckIsExistsSn(List<double> asnDtlIds, List<string> lpns)
        {
            // The detail-id filter is what decides the result. True means at least one serial row
            // exists for any of the given detail lines.
            var query = Query().Where(p => asnDtlIds.Contains(p.AsnDetailId));
            if (lpns.Any(p => p.IsNotEmpty()))
            {
                query.Where(p => lpns.Contains(p.Lpn));
            }
            return query.Count() > 0;
        }

        /// <summary>
        /// Counts serial rows of one detail line whose SN appears in noList. Unlike the existence
        /// checks above, PackageNo is not matched here.
        /// </summary>
        public virtual int GetAsnSnCount(List<string> noList, double dtlId)
        {
            int count = 0;
            // The lambda adds its query count to the captured count variable. The returned total
            // is therefore the sum over every call SplitDataExecute makes with the value 1000.
            noList.SplitDataExecute((nos) =>
            {
                var query = Query();
                count += query.Where(x => nos.Contains(x.SN) && x.AsnDetailId == dtlId).Count();
            }, 1000);

            return count;
        }

        /// <summary>
        /// [标签补打界面] 查询Sn时限制条件为：只能查询未完成的内容，防止已完成内容被补打，造成数量不一致的问题
        /// </summary>
        public virtual IList<string> ImportGetAsnSns()
        {
            // The inner join to Asn drops serials whose header is cancelled or already grounded.
            // The result is only the SN strings, not entities.
            return (List<string>)Query()
                .Join<Asn>((a, b) => a.AsnId == b.Id)
                .Where<Asn>((a, b) => b.AsnState != AsnState.Cancel && b.AsnState != AsnState.Grounding)
                .Select(p => p.SN)
                .ToList();
        }

        /// <summary>
        /// 根据 AsnID 查询 AsnSn
        /// </summary>
        /// <param name="asnId"></param>
        /// <param name="orderInfos"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<AsnSn> GetAsnSn( double asnId, IList<OrderInfo> orderInfos = null, EagerLoadOptions elo = null)
        {
            return
                Query()
                    .Where(p => p.AsnId == asnId)
                    .OrderBy(orderInfos)
                    .ToList(elo: elo);
        }

        /// <summary>
        /// 根据序列号查询
        /// </summary>
        /// <param name="noList"></param>
        /// <returns></returns>
        public virtual EntityList<AsnSn> GetAsnSn(List<string> noList)
        {
            // The lambda matches on SN or PackageNo. SplitContains receives the list and its
            // return value is the method's result.
            return noList.SplitContains((nos) =>
            {
                var query = Query();
                return query.Where(x => nos.Contains(x.SN) || nos.Contains(x.PackageNo)).ToList();
            });
        }

        /// <summary>
        /// 根据送货单号查询
        /// </summary>
        /// <param name="AsnNoList">送货单号集合</param>
        /// <returns></returns>
        public virtual EntityList<AsnSn> GetAsnSnByNO(List<string> AsnNoList)
        {
            return AsnNoList.SplitContains((nos) =>
            {
                var query = Query();
                // The filter goes through the Asn navigation property, matching on the header's No
                // rather than an id. View properties are eager-loaded on the returned entities.
                return query.Where(x => nos.Contains(x.Asn.No)).ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 根据送货单明细查询ASN扩展
        /// </summary>
        /// <param name="asnDetailId"></param>
        /// <returns></returns>
        public virtual EntityList<AsnSn> GetAsnSn(List<double> asnDetailId)
        {
            return Query()
                .Where(p => asnDetailId.Contains(p.AsnDetailId))
                .ToList();
        }

        /// <summary>
        /// 根据送货单ID集合查询ASN扩展
        /// </summary>
        /// <param name="asnIdList"></param>
        /// <returns></returns>
        public virtual EntityList<AsnSn> GetAsnSnByAsnIdList(List<double> asnIdList)
        {
            return asnIdList.SplitContains((ids) =>
            {
                return Query()
                .Where(x => ids.Contains(x.AsnId))
                .ToList();
            });
        }

        /// <summary>
        /// 根据送货单ID查询ASN扩展
        /// </summary>
        /// <param name="asnId"></param>
        /// <returns></returns>
        public virtual EntityList<AsnSn> GetAsnSnById(double asnId)
        {
            return Query()
                .Where(p => p.AsnId == asnId)
                .ToList();
        }


        /// <summary>
        /// 根据送货单ID查询ASN扩展
        /// </summary>
        /// <param name="asnId">送货单ID</param>
        /// <param name="pagingInfo">分页</param>
        /// <returns></returns>
        public virtual EntityList<AsnSn> GetAsnSn(double asnId, PagingInfo pagingInfo)
        {
            // The same AsnId filter as GetAsnSnById, but paged by pagingInfo and with view
            // properties loaded.
            return Query()
                .Where(p => p.AsnId == asnId)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据送货单明细查询ASN扩展
        /// </summary>
        /// <param name="asnDtlId"></param>
        /// <param name="groudingConfirm"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<AsnSn> GetAsnSn(double asnDtlId, bool groudingConfirm, EagerLoadOptions elo)
        {
            // Both conditions must hold, so passing false returns only the detail line's serials
            // that are not yet confirmed.
            return Query()
                .Where(p => p.AsnDetailId == asnDtlId && p.GroudingConfirm == groudingConfirm)
                .ToList(elo: elo);
        }

        /// <summary>
        /// 根据ID集合查询ASN扩展
        /// </summary>
        /// <param name="idList"></param>
        /// <returns></returns>
        public virtual EntityList<AsnSn> GetAsnSnList(List<double> idList)
        {
            return idList.SplitContains((ids) =>
            {
                var query = Query().Where(p => ids.Contains(p.Id));
                return query.ToList();
            });
        }

        /// <summary>
        /// 根据送货单明细ID及lpn查询ASN扩展
        /// </summary>
        /// <param name="dtlId">送货单明细ID</param>
        /// <param name="lpn">lpn</param>
        /// <returns></returns>
        public virtual EntityList<AsnSn> GetAsnSnByLpn(double dtlId, string lpn)
        {
            return Query()
                .Where(p => p.AsnDetailId == dtlId && p.Lpn == lpn)
                .ToList();
        }

        /// <summary>
        /// 根据卷标获取料盘系列号信息
        /// </summary>
        /// <param name="reelId">料盘序列号</param>
        /// <returns></returns>
        public virtual EntityList<AsnSn> GetAsnSnsByReelId(string reelId)
        {
            // A serial is returned only if its detail line has a non-null CollectDate. A reel SN
            // under an uncollected detail yields an empty list.
            return Query().Where(p => p.AsnDetail.CollectDate != null && p.SN == reelId).ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 更新Asn送货单明细检验结果
        /// </summary>
        /// <param name="asnDtlId"></param>
        /// <param name="result"></param>
        public virtual void UpdateAsnInspectionResult(double asnDtlId, AsnSnInspectionResult result)
        {
            // One statement sets the result on every serial row of the detail line, whatever each
            // row's current value.
            DB.Update<AsnSn>().Set(p => p.InspectionResult, result).Where(p => p.AsnDetailId == asnDtlId).Execute();
        }

        /// <summary>
        /// 将序列号收货确认置为False
        /// </summary>
        /// <param name="sns"></param>
        public virtual void UpdateGroudingConfirm(List<string> sns)
        {
            sns.SplitDataExecute((nos) =>
            {
                // Clears confirmation only for rows whose SN is in the list. The statement runs
                // once per call SplitDataExecute makes with 1000.
                DB.Update<AsnSn>().Set(p => p.GroudingConfirm, false).Where(p => nos.Contains(p.SN)).Execute();
            }, 1000);
        }

        /// <summary>
        /// 将该单据明细收货确认置为True
        /// </summary>
        /// <param name="asnDtlId"></param>
        /// <param name="locId"></param>
        public virtual void UpdateGroudingConfirmLoc(double asnDtlId, double locId)
        {
            // Confirms every serial of the detail line in one statement and stores the grounding
            // storage location id on each of them.
            DB.Update<AsnSn>().Set(p => p.GroudingConfirm, true).Set(p => p.GroudingStorageLocationId, locId).Where(p => p.AsnDetailId == asnDtlId).Execute();
        }

        /// <summary>
        /// 更新Asn送货单明细检验结果
        /// </summary>
        /// <param name="asnDtlId"></param>
        /// <param name="sns"></param>
        public virtual void UpdateAsnInspectionResultFromPick(double asnDtlId, List<string> sns)
        {
            // Order matters. All serials of the detail line are first set to Pass. For example,
            // with serials A, B and C and sns = [B], the rows end as A Pass, B Fail and C Pass.
            if (sns != null && sns.Count > 0)
            {
                DB.Update<AsnSn>().Set(p => p.InspectionResult, AsnSnInspectionResult.Pass).Where(p => p.AsnDetailId == asnDtlId).Execute();
            }
            // Runs after the Pass update so the listed serials end as Fail. Swapping the two steps
            // would overwrite the Fail values with Pass.
            sns.SplitDataExecute((nos) =>
            {
                DB.Update<AsnSn>().Set(p => p.InspectionResult, AsnSnInspectionResult.Fail).Where(p => p.AsnDetailId == asnDtlId && nos.Contains(p.SN)).Execute();
            }, 1000);

        }

        /// <summary>
        /// 删除送货单系列号
        /// </summary>
        /// <param name="asnSnIds">送货单系列号ID集合</param>
        public virtual void DeleteAsnSn(List<double> asnSnIds)
        {
            // Deletes by row Id, so serial numbers play no part here. Each call of the lambda
            // issues one DELETE for the ids it receives.
            asnSnIds.SplitDataExecute((ids) =>
            {
                DB.Delete<AsnSn>().Where(x => ids.Contains(x.Id)).Execute();
            }, 1000);
        }

        /// <summary>
        /// 标签集合查询
        /// </summary>
        /// <param name="asnIds">送货单集合</param>
        /// <returns>标签集合</returns>
        public virtual List<AsnSnData> GetLabelSnBaseDatasByAsnId(List<double> asnIds)
        {
            List<AsnSnData> result = new List<AsnSnData>();
            // Slices asnIds 1000 at a time, in the same way as CheckExistsGroudConfirm. An empty
            // list returns an empty result without querying.
            for (int i = 0; i < Math.Ceiling(asnIds.Count / 1000.0); i++)
            {
                var items = asnIds.Skip(i * 1000).Take(1000);
                // The join condition carries both the serial match (label Sn equals AsnSn.SN) and
                // the AsnId slice filter. A label row appears once for every AsnSn row it matches.
                var query = DB.Query<PackingLabelSn>().Join<AsnSn>((x, y) => x.Sn == y.SN && items.Contains(y.AsnId));
                // Takes the serial and its state from the label, and the detail id from the AsnSn
                // row, into AsnSnData.
                var list = query.Select<AsnSn>((x, y) => new { Sn = x.Sn, SNState = x.SNState, AsnDetailId = y.AsnDetailId }).ToList<AsnSnData>();
                result.AddRange(list);
            }
            return result;
        }

        /// <summary>
        /// 标签集合查询
        /// </summary>
        /// <param name="dtlIds">送货单明细集合</param>
        /// <returns>标签集合</returns>
        public virtual List<LabelCollectData> GetLabelBaseDataExtsByDtlIds(List<double> dtlIds)
        {
            // Label No is matched against AsnSn.SN, and the rows are limited to the given detail
            // lines.
            var query = DB.Query<PackingLabelEx>().Join<AsnSn>((x, y) => x.No == y.SN && dtlIds.Contains(y.AsnDetailId));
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
            });
            //这边需要转下类型，只获取标签的数据，防止SN字段数据被覆盖
            return query.ToList<LabelCollectData>().ToList();
        }


        /// <summary>
        /// Builds one row for each serial of the ASN, carrying the item's code and name and the
        /// unit name.
        /// </summary>
        public virtual IList<AsnSnItemData> GetAsnSnItemDatas(double asnId)
        {
            var query = this.Query();
            // Item is joined through AsnSn.ItemId, and the AsnId filter is applied to the AsnSn
            // side.
            query.Join<Item>((x, y) => x.ItemId == y.Id).Where(p => p.AsnId == asnId);
            // The second join goes from Item to Unit through Item.UnitId, not from AsnSn.
            query.Join<Item, Unit>((y, z) => y.UnitId == z.Id);
            // In the selector, x is AsnSn, y is Item and z is Unit.
            var result = query.Select<Item, Unit>((x, y, z) => new
            {
                Sn = x.SN,
                AsnDetailId = x.AsnDetailId,
                ItemCode = y.Code,
                ItemName = y.Name,
                ItemUnitName = z.Name,
                PackageNo = x.PackageNo,
                Qty = x.Qty
            });
            return result.ToList<AsnSnItemData>();
        }

        /// <summary>
        /// 根据Sn和包号获取批量Sn
        /// </summary>
        /// <param name="noList"></param>
        /// <returns></returns>
        public virtual IList<AsnSnGroudingData> GetAsnSnGroudingDatas(List<string> noList)
        {
            // Rows match when the number equals SN or PackageNo. For each match, the grounding
            // fields (confirmation, quantity, LPN, line number) are projected into
            // AsnSnGroudingData.
            return noList.SplitContains((nos) =>
            {
                var query = Query();
                var query1 = query.Where(x => nos.Contains(x.SN) || nos.Contains(x.PackageNo));
                var result = query1.Select(p => new
                {
                    Sn = p.SN,
                    PackageNo = p.PackageNo,
                    GroudingConfirm = p.GroudingConfirm,
                    Qty = p.Qty,
                    Lpn = p.Lpn,
                    LineNo = p.LineNo
                });
                return result.ToList<AsnSnGroudingData>();
            });
        }

        /// <summary>
        /// Uses the same SN-or-PackageNo match and the same six projected fields as
        /// GetAsnSnGroudingDatas, with an added condition on the header's AsnState.
        /// </summary>
        public virtual IList<AsnSnGroudingData> GetAsnSnGroudingDatasNoFinish(List<string> noList)
        {
            return noList.SplitContains((nos) =>
            {
                var query = Query();
                var query1 = query.Where(x => nos.Contains(x.SN) || nos.Contains(x.PackageNo));
                query1.Where(p => p.Asn.AsnState != AsnState.Grounding);
                var result = query1.Select(p => new
                {
                    Sn = p.SN,
                    PackageNo = p.PackageNo,
                    GroudingConfirm = p.GroudingConfirm,
                    Qty = p.Qty,
                    Lpn = p.Lpn,
                    LineNo = p.LineNo
                });
                return result.ToList<AsnSnGroudingData>();
            });
        }
    }
}

/*
 * Reads and updates AsnDisk records, which are tied to an ASN, an ASN detail line and an LPN,
 * through the query and update builders inherited from BaseDao<AsnDisk>. Lookups filter on LPN,
 * detail id, ASN id and the IsReceive and IsGrounding flags, and several of them split large id or
 * LPN lists into batches before querying. The only write, UpdateReceiveAsnDisks, marks disks
 * received and, unless the receipt is temporary, also grounded at the same location. The methods
 * keep no state of their own, so they can be called in any order.
 */
using CYVIVO.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Inventory;
using CYVIVO.Packages;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Receipt
{
    public class AsnDiskDao : BaseDao<AsnDisk>
    {
        /// <summary>
        /// 获取SubLpn面单数据
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="asnDtlId"></param>
        /// <returns></returns>
        public virtual double GetAsnDiskId(string lpn, double asnDtlId)
        {
            // When no disk matches the LPN and detail pair, FirstOrDefault<double> returns 0.
            return this.Query().Where(p => p.Lpn == lpn && p.AsnDetailId == asnDtlId).Select(p => p.Id).FirstOrDefault<double>();
        }

        public virtual bool CheckDiskNotReceive(string lpn, double asnDetailId)
        {
            var querier = this.Query().Where(p => p.AsnDetailId == asnDetailId && !p.IsReceive);

            // A null or empty lpn skips the LPN condition, so any unreceived disk on the detail
            // line counts.
            if (lpn.IsNotEmpty())
            {
                querier.Where(p => p.Lpn == lpn);
            }

            return querier.Count() > 0;
        }

        /// <summary>
        /// 检查送货单明细行是否全部收完（又细化为子标签）由于在提交时判断时才取到行数据，导致无法在明细行进行判断，所以添加该方法
        /// </summary>
        /// <param name="asnDetailIdList"></param>
        public virtual bool CheckHasAsnDisk(List<double> asnDetailIdList)
        {
            // True when at least one disk exists for any of the given detail lines.
            return this.Query().Where(p => asnDetailIdList.Contains(p.AsnDetailId)).Count() > 0;
        }

        public virtual bool CheckHasAsnDiskByAsnIds(List<double> asnIdList)
        {
            return this.Query().Where(p => asnIdList.Contains(p.AsnId)).Count() > 0;
        }

        /// <summary>
        /// 通过idlist获取asndisk列表
        /// </summary>
        /// <param name="diskIds"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDisk> GetAsnDiskByIds(List<double> diskIds, EagerLoadOptions elo)
        {
            // SplitContains runs the Contains query once for each subset of the ids, so a long
            // list is not sent as one IN clause.
            return diskIds.SplitContains(ids =>
            {
                return this.Query().Where(p => ids.Contains(p.Id)).ToList(elo: elo);
            });
        }

        /// <summary>
        /// 收获-采购
        /// </summary>
        /// <param name="asndtlId"></param>
        /// <param name="isDisk"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDisk> GetAsnDiskListData(double asndtlId, bool isDisk, bool? isGrounding = null, EagerLoadOptions elo = null)
        {
            var query = this.Query()
                .Where(p => p.AsnDetailId == asndtlId)
                .Join<AsnDetail>((a, b) => a.AsnDetailId == b.Id && b.IsEncodingDisk == isDisk);

            // A null isGrounding leaves the grounding flag unfiltered.
            if (isGrounding != null)
            {
                query.Where(p => p.IsGrounding == isGrounding);
            }

            return query.ToList(elo: elo);
        }

        public virtual EntityList<AsnDisk> GetAsnDisk(List<double> asnDetailIdList, EagerLoadOptions elo = null)
        {
            return this.Query().Where(p => asnDetailIdList.Contains(p.AsnDetailId)).ToList(elo: elo);
        }

        public virtual EntityList<AsnDisk> GetAsnDisksByAsnIds(List<double> asnIdList, EagerLoadOptions elo = null)
        {
            EntityList<AsnDisk> asnDiskList = new EntityList<AsnDisk>();
            // Ids are queried in blocks of 1000; for example, 2500 ids give Ceiling(2.5) = 3
            // passes of 1000, 1000 and 500. An empty list runs no pass and returns an empty list.
            for (int i = 0; i < Math.Ceiling(asnIdList.Count / 1000.0); i++)
            {
                var query = this.Query().Where(p => asnIdList.Skip(i * 1000).Take(1000).Contains(p.AsnId));
                asnDiskList.AddRange(query.ToList(elo: elo));
            }
            return asnDiskList;
        }

        public virtual EntityList<AsnDisk> GetNotGroudingAsnDisks(List<string> lpns, EagerLoadOptions elo = null)
        {
            return this.Query().Where(p => lpns.Contains(p.Lpn) && p.IsReceive && !p.IsGrounding).ToList(elo: elo);
        }

        public virtual EntityList<AsnDisk> GetNotGroudingAsnDisksByAsnState(string lpn, EagerLoadOptions elo = null)
        {
            // Disks whose ASN is already in Grounding or Cancel state are excluded even when the
            // disk itself is not grounded.
            return this.Query().Where(p => p.Lpn == lpn && !p.IsGrounding && (p.Asn.AsnState != AsnState.Grounding && p.Asn.AsnState != AsnState.Cancel)).ToList(elo: elo);
        }

        public virtual EntityList<AsnDisk> GetAsnDiskByAsnDtlIdLpns(List<double> asnDtlIds, List<string> lpnList)
        {
            // LPNs are de-duplicated before splitting, so repeated LPNs do not lead to repeated
            // queries.
            return lpnList.Distinct().SplitContains(lpns =>
                                    {
                                        var query = this.Query().Where(p => asnDtlIds.Contains(p.AsnDetailId));
                                        query.Where(p => lpns.Contains(p.Lpn));
                                        return query.ToList();
                                    });

        }

        /// <summary>
        /// 根据Asn和LPN获取送货单明细Id列表
        /// </summary>
        /// <param name="asnId">送货单Id</param>
        /// <param name="lpn">LPN</param>
        /// <returns>送货单明细Id列表</returns>
        public virtual IList<double> GetAsnDtlIdByLpns(double asnId, string lpn)
        {
            var ext = this.Query();
            ext.Where(p => p.AsnId == asnId && p.Lpn == lpn);
            // Distinct is needed because one detail line can hold several disks under the same
            // LPN.
            return ext.Select(p => p.AsnDetailId).Distinct().ToList<double>();
        }

        /// <summary>
        /// 更新AsnDisks非复数字段-收货
        /// </summary>
        /// <param name="diskIds"></param>
        /// <param name="receiveLocId"></param>
        /// <param name="isTemporary"></param>
        /// <returns></returns>
        public virtual int UpdateReceiveAsnDisks(List<double> diskIds, double receiveLocId, bool isTemporary)
        {
            int count = 0;
            // Each block of up to 1000 ids gets its own UPDATE, and count adds up the rows
            // affected across all blocks.
            diskIds.SplitDataExecute(ids =>
            {
                var updateBuilder = DB.Update<AsnDisk>()
                .Set(p => p.IsReceive, true)
                .Set(p => p.ReceiveQty, p => p.Qty)
                .Set(p => p.AdviseStorageLocationId, receiveLocId);

                // A temporary receipt sets only the receive fields. Otherwise the disk is also
                // grounded at receiveLocId, with GroudingLpn copied from Lpn.
                if (!isTemporary)
                {
                    updateBuilder
                    .Set(p => p.IsGrounding, true)
                    .Set(p => p.GroundingStorageLocationId, receiveLocId)
                    .Set(p => p.GroudingLpn, p => p.Lpn);
                }
                count = count + updateBuilder
                    .Where(p => ids.Contains(p.Id))
                    .Execute();
            }, 1000);
            return count;
        }
    }
}

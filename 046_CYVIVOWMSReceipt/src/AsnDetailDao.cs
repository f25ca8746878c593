/*
 * Reads and writes ASN detail lines through the query and update helpers that BaseDao supplies,
 * with no state of its own between calls. Most methods build a query from Query(), add Where or
 * Join conditions, and then materialise it with ToList (taking a PagingInfo and EagerLoadOptions)
 * or with FirstOrDefault. The read methods fall into three groups: existence checks that count
 * matching rows, lookups by id, ASN number, line number or item, and screen lists for receiving,
 * inspection and the supplier portal that add keyword and delivery-date filters. The write methods
 * work directly against the database. They set the frozen flag, delete lines by id, and recompute
 * ActualQty from the AsnSn serial records, which must be read before each line is updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Common.Utils;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Rbac;
using CYVIVO.Resources;
using CYVIVO.Warehouses;
using CYVIVO.Services;
using CYVIVO.CSM;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.WMS.Labels;
using CYVIVO.Core.Common.Models;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Common.Users;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 到货单明细 
    /// </summary>
    /// <description>
    /// 到货单明细用于描述采购收货过程中，到货单明细的各项信息。
    /// </description>
    public class AsnDetailDao : BaseDao<AsnDetail>
    {
        /// <summary>
        /// 根据到货单明细Id检查到货单明细状态
        /// </summary>
        /// <param name="dtlIds"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public virtual bool CheckAsnState(List<double> dtlIds, AsnState state)
        {
            // Returns true when at least one of the given detail ids currently has the requested
            // state. An empty id list matches no row, so the result is false.
            return Query().Where(p => dtlIds.Contains(p.Id) && p.AsnState == state).Count() > 0;
        }

        /// <summary>
        /// 按ASN明细Id（","分隔）取明细的物料Id（去重）
        /// </summary>
        public virtual List<double> GetAsnDetailItemIds(string dtlIds)
        {
            // Tokens are split on commas, empty entries are dropped and the rest are trimmed
            // before double.Parse, so "12, 15,,12" gives [12, 15, 12]. A token that is not a
            // number makes Parse throw.
            var ids = (dtlIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => double.Parse(p.Trim())).ToList();
            if (ids.Count == 0) return new List<double>();
            // The rows are materialised before the projection, so Distinct removes repeated
            // ItemIds in memory. Two lines for the same item yield one id.
            return Query().Where(p => ids.Contains(p.Id)).ToList().Select(p => p.ItemId).Distinct().ToList();
        }

        /// <summary>
        /// 按ASN单号、相关单号、批次、物料、仓库、单据类型、创建日期查询ASN明细
        /// </summary>
        public virtual EntityList<AsnDetail> GetAsnDetails(CYVIVO.WMS.Receipt.Labels.ViewModels.IsAsnGenerationCriteria criteria)
        {
            var q = Query();
            // Each criterion adds a condition only when it is set. An empty AsnNo or a null ItemId
            // leaves that field unrestricted, and text criteria use substring matching.
            if (!string.IsNullOrEmpty(criteria.AsnNo)) q.Where(p => p.Asn.No.Contains(criteria.AsnNo));
            if (!string.IsNullOrEmpty(criteria.OrderNo)) q.Where(p => p.OrderNo.Contains(criteria.OrderNo));
            if (!string.IsNullOrEmpty(criteria.LotCode)) q.Where(p => p.Lot.Contains(criteria.LotCode));
            if (criteria.ItemId.HasValue) q.Where(p => p.ItemId == criteria.ItemId.Value);
            if (criteria.WarehouseId.HasValue) q.Where(p => p.Asn.WarehouseId == criteria.WarehouseId.Value);
            if (criteria.OrderType.HasValue) q.Where(p => p.Asn.OrderType == criteria.OrderType.Value);
            // CreateDate is a range object. Either bound may be missing, and that side of the
            // range then stays open. Both comparisons are inclusive.
            if (criteria.CreateDate != null)
            {
                if (criteria.CreateDate.BeginValue.HasValue) q.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
                if (criteria.CreateDate.EndValue.HasValue) q.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }
            // Sort order and paging come from the caller's criteria, and view properties are
            // eager-loaded for display.
            q.OrderBy(criteria.OrderInfoList);
            return q.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 检查到货单里是否含有冻结数据
        /// </summary>
        /// <param name="asnId"></param>
        /// <returns></returns>
        public virtual bool CheckIsHasFrozen(double asnId)
        {
            // True when any line of the ASN is frozen.
            return Query().Where(p => p.AsnId == asnId && p.IsFrozen).Count() > 0;
        }

        /// <summary>
        /// 检查到货单里是否含有SO单
        /// </summary>
        /// <param name="asnId"></param>
        /// <returns></returns>
        public virtual bool CheckDetailHasSo(double asnId)
        {
            // A line counts as having an SO when its SoNo is not empty. One such line is enough
            // for the whole ASN to return true.
            return Query().Where(p => p.AsnId == asnId && p.SoNo.IsNotEmpty()).Count() > 0;
        }

        /// <summary>
        /// 根据到货ID获取到货单明细
        /// </summary>
        /// <param name="dtlId">到货单详细ID</param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual AsnDetail GetAsnDetail(double dtlId, EagerLoadOptions elo)
        {
            // Returns null when no line has this id. The elo options control which related data is
            // loaded with it.
            return Query().Where(p => p.Id == dtlId).FirstOrDefault(elo);
        }

        /// <summary>
        /// 通过ASN和对应单号获取单身详细
        /// </summary>
        /// <param name="asnId"></param>
        /// <param name="lineNo"></param>
        /// <returns></returns>
        public virtual AsnDetail GetAsnDetailId(double asnId, string lineNo)
        {
            // Pairs the ASN id with the line number, which is only meaningful within one ASN.
            // Returns null when no line matches.
            return Query().Where(p =>  p.AsnId == asnId && p.LineNo == lineNo).FirstOrDefault();
        }


        /// <summary>
        /// Returns every line of the listed ASNs, unpaged.
        /// </summary>
        public virtual EntityList<AsnDetail> GetAsnDetails(List<double> asnIds ,EagerLoadOptions elo)
        {
            var query = Query()
                .Where(p => asnIds.Contains(p.AsnId));

            return query.ToList(default(PagingInfo), elo);
        }

        /// <summary>
        /// 通过送货批次获取到货详细单
        /// </summary>
        /// <param name="sourceKeyList">送货批次</param>
        /// <param name="elo"></param>
        public virtual EntityList<AsnDetail> GetAsnDetailsBySourceKeyList(List<string> sourceKeyList,List<string> sourceNos, EagerLoadOptions elo)
        {
            // A line must meet both lists: its ASN's SourceNo must be in sourceNos, and its own
            // SourceKey must be in sourceKeyList.
            return Query().Join<Asn>((a, b) => a.AsnId == b.Id && sourceNos.Contains(b.SourceNo)).Where(p => sourceKeyList.Contains(p.SourceKey)).ToList(default(PagingInfo), elo);
        }

        /// <summary>
        /// 通过到货单号获取到货单明细
        /// </summary>
        /// <param name="asnNo"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetAsnDetailByAsnNo(string asnNo, EagerLoadOptions elo)
        {
            // Matches the ASN number exactly, not as a substring, and returns all of its lines
            // unpaged.
            return Query().Where(p => p.Asn.No == asnNo).ToList(default(PagingInfo), elo);
        }
        /// <summary>
        /// 获取到货单明细
        /// </summary>
        /// <param name="asnNo">到货单号</param>
        /// <param name="lineNo">到货单行号</param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual AsnDetail GetAsnDetailData(string asnNo, string lineNo, EagerLoadOptions elo)
        {
            // Exact match on ASN number plus line number. Returns null when not found.
            return Query().Where(p => p.Asn.No == asnNo && p.LineNo== lineNo).FirstOrDefault(elo);
        }

        /// <summary>
        /// 获取库存调整单导入对应的到货单明细数据
        /// </summary>
        /// <param name="itemId">料号Id</param>
        /// <param name="itemExtProp">料品属性</param>
        /// <param name="lotCode">Lot编码</param>
        /// <returns></returns>
        public virtual AsnDetail GetAsnDetailForInvAdjustImport(double itemId,string itemExtProp,string lotCode)
        {
            // Several lines can share the same item, extension property and lot, so ordering by
            // CreateDate returns the earliest-created one.
            return Query().Where(p => p.ItemId==itemId&&p.ItemExtProp==itemExtProp&&p.Lot==lotCode).OrderBy(p=>p.CreateDate).FirstOrDefault();
        }

        /// <summary>
        /// 根据料号获取
        /// </summary>
        /// <param name="AsnId"></param>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public virtual AsnDetail GetAsnDetailForItemId(double AsnId, double itemId)
        {
            // Takes the earliest-created line of the given item within this ASN, or null.
            return Query().Where(p => p.ItemId == itemId && p.AsnId == AsnId).OrderBy(p => p.CreateDate).FirstOrDefault();
        }

        /// <summary>
        /// 通过料号+LOTatt04 获取userAtt02
        /// </summary>
        /// <param name="AsnId"></param>
        /// <param name="itemId"></param>
        /// <param name="lotAtt04"></param>
        /// <returns></returns>
        public virtual AsnDetail GetAsnDetailForLotAtt04(double AsnId, double itemId,string lotAtt04)
        {
            // Same as the item lookup, but also requires LotAtt04 to match exactly.
            return Query().Where(p => p.ItemId == itemId && p.AsnId == AsnId && p.LotAtt04 == lotAtt04).OrderBy(p => p.CreateDate).FirstOrDefault();
        }

        /// <summary>
        /// 根据料号属性批次获取到货单明细
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="itemExtProp"></param>
        /// <param name="lotCode"></param>
        /// <returns></returns>
        public virtual AsnDetail InvInspectionGetAsnDetail(double itemId,string itemExtProp,string lotCode)
        {
            // Uses the same filter as GetAsnDetailForInvAdjustImport but without ordering, so when
            // several lines match, the query does not fix which one is returned.
            return Query().Where(p => p.ItemId == itemId && p.ItemExtProp == itemExtProp && p.Lot == lotCode).FirstOrDefault();
        }

        /// <summary>
        ///  根据采购单明细id获取AsnDetail
        /// </summary>
        /// <param name="poDtlIds"> 采购单明细id</param>
        /// <returns></returns>
        /// <description>
        /// 根据采购单明细id获取AsnDetail
        /// </description>
        public virtual List<AsnDetailPoData> GetAsnDetailPoDatas(List<double> poDtlIds)
        {
            // SplitContains is given the full id list, and the callback filters on the ids it
            // passes in.
            return poDtlIds.SplitContains((ids) =>
            {
                // Joins the ASN header only to bring its PrepareState into the projection. The
                // rest of the fields come from the detail line.
                var resultQuery =
                     Query().Join<Asn>((p, a) => p.AsnId == a.Id)
                     .Select<Asn>((p, a) => new
                     {
                         Id = p.Id
                         , PurchaseOrderDetailId = p.PurchaseOrderDetailId
                         , AsnState = p.AsnState
                         , ActualQty = p.ActualQty
                         , ExpectQty = p.ExpectQty
                         , PrepareState = a.PrepareState
                         , IsGift = p.IsGift
                     });
                // PurchaseOrderDetailId is cast to double so that it can be compared with the ids
                // list. The projected rows are mapped onto AsnDetailPoData.
                var result = resultQuery.Where(p => ids.Contains((double)p.PurchaseOrderDetailId)).ToList<AsnDetailPoData>();
                return result.ToList();
            });

        }

        /// <summary>
        /// 根据到货单获取到货单明细
        /// </summary>
        /// <param name="asnId">到货单Id</param>
        /// <param name="asnStates">到货单明细状态</param>
        /// <param name="elo">转换选项</param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetAsnDetailsByState(double asnId, List<AsnState> asnStates, EagerLoadOptions elo)
        {
            // Keeps lines of the ASN whose state is in the list. An empty list matches nothing.
            var query = Query()
                .Where(p => p.AsnId == asnId && asnStates.Contains(p.AsnState));
            return query.ToList(default(PagingInfo), elo);
        }

        /// <summary>
        /// 根据到货单获取到货单明细
        /// </summary>
        /// <param name="asnId">到货单Id</param>
        /// <param name="asnStates">到货单明细状态</param>
        /// <param name="elo">转换选项</param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetAsnDetailsByNotState(double asnId, List<AsnState> asnStates, EagerLoadOptions elo)
        {
            // The complement of GetAsnDetailsByState: it keeps lines whose state is not in the
            // list, so an empty list returns every line of the ASN.
            var query = Query()
                .Where(p => p.AsnId == asnId && !asnStates.Contains(p.AsnState));
            return query.ToList(default(PagingInfo), elo);
        }

        /// <summary>
        /// 根据到货单明细Id列表获取到货单详细
        /// </summary>
        /// <param name="asnDetailIdList">到货单明细ID列表</param>
        /// <param name="elo">数据加载选项</param>
        public virtual EntityList<AsnDetail> GetAsnDetailList(List<double> asnDetailIdList, EagerLoadOptions elo = null)
        {
            // A null or empty list returns an empty EntityList without querying.
            if (asnDetailIdList == null || asnDetailIdList.Count <= 0)
            {
                return new EntityList<AsnDetail>();
            }

            return asnDetailIdList.SplitContains((ids) =>
            {
                return Query().Where(p => ids.Contains(p.Id))
                              .ToList(default(PagingInfo), elo);
            });
        }

        /// <summary>
        /// 根据到货单明细Id列表获取到货单详细
        /// </summary> 
        /// <param name="queryAction">查询条件</param>
        /// <param name="elo">数据加载选项</param>
        public virtual EntityList<AsnDetail> GetAsnDetailList(Action<IEntityQueryer<AsnDetail>> queryAction, EagerLoadOptions elo)
        {
            // The caller adds its own conditions to the queryer. A null action leaves the query
            // unfiltered and returns all lines, unpaged.
            var query = Query();
            //查询条件
            queryAction?.Invoke(query);

            return query.ToList(default(PagingInfo), elo);
        }

        /// <summary>
        /// 根据送货单批次获取送货单明细
        /// </summary>
        /// <param name="asnDetailIdList">送货单明细ID列表</param>
        /// <param name="elo">数据加载选项</param>
        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetailList(List<double> asnDetailIdList, EagerLoadOptions elo = null)
        {
            // A null or empty list returns an empty result without touching the database.
            if (asnDetailIdList == null || asnDetailIdList.Count <= 0)
            {
                return new EntityList<AsnDeliveryDetail>();
            }

            return asnDetailIdList.SplitContains((ids) =>
            {
                // A delivery detail is paired with an ASN detail of the same ASN whose
                // DeliveryLineNo equals the delivery line's LineNo.
                var query = DB.Query<AsnDeliveryDetail>().LeftJoin<AsnDeliveryDetail, AsnDetail>("c", (a, c) => a.AsnId == c.AsnId && a.LineNo == c.DeliveryLineNo);

                // The filter is on the joined ASN detail's Id. Delivery rows with no paired detail
                // therefore cannot satisfy it and are left out.
                return query.Where<AsnDetail>((a, b) => ids.Contains(b.Id))
                              .ToList(default(PagingInfo), null);
            });
        }

        /// <summary>
        /// 获取可收货的到货单明细
        /// </summary>
        public virtual EntityList<AsnDetail> GetReceivingAsnDetails(double warehouseId, string keyword, string deliveryDate, bool isDisk)
        {
            // Only lines whose ASN belongs to this warehouse and is released are considered.
            var db = Query().Join<Asn>((a, b) => a.AsnId == b.Id && b.WarehouseId == warehouseId && b.IsRelease);

            // The !IsFrozen test covers both the audit branch and the delivery branch (IsDelivery
            // with Save state), so frozen lines are not returned. The
            // isDisk branch differs only in leaving out the IsEncodingDisk filter.
            if (isDisk) db = db.Where(p => !p.IsFrozen && (((p.AsnState == AsnState.Audit || p.AsnState == AsnState.PartCollect) && !p.Asn.IsEnableDelivery) || (p.Asn.IsDelivery && p.AsnState == AsnState.Save)));
            else db = db.Where(p => !p.IsFrozen && ((!p.IsEncodingDisk && (p.AsnState == AsnState.Audit || p.AsnState == AsnState.PartCollect) && !p.Asn.IsEnableDelivery) || (p.Asn.IsDelivery && p.AsnState == AsnState.Save)));

            if (keyword.IsNotEmpty())
            {
                List<double> detilIds= new List<double>();
                List<double> itemIds = new List<double>();


                // Removes '%' characters from the keyword before it is used for the label lookup
                // and for the Contains matches below.
                keyword = keyword.Replace("%", "");

                // 根据输入料标条码带出料号Id
                var lowestLabelBaseDataExts = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(keyword);
                // When the keyword resolves to labels, their ItemIds are collected so that
                // scanning a label barcode finds lines of that item.
                if (lowestLabelBaseDataExts.Count > 0)
                {
                    itemIds = lowestLabelBaseDataExts.Select(f => f.ItemId.Value).ToList();
                }

                // A line matches when the keyword appears in its ASN number or item code, or when
                // its item came from the label lookup.
                db.Where(p => p.Asn.No.Contains(keyword) || detilIds.Contains(p.Id) || itemIds.Contains(p.ItemId) || p.Item.Code.Contains(keyword));
            }

            if (!string.IsNullOrEmpty(deliveryDate))
            {
                DateTime date;
                // An unparsable date raises a ValidationException, while an empty string skips the
                // date filter.
                if (!DateTime.TryParse(deliveryDate, out date))
                    throw new ValidationException("日期格式不正确!".L10N());
                // Half-open one-day window. The parsed date is cut to midnight, and rows from that
                // midnight up to, but not including, the next midnight match, so any time on that
                // day counts.
                db.Where<Asn>((a, b) => b.DeliveryDate >= date.Date && b.DeliveryDate < date.Date.AddDays(1));
            }

            // Newest collection first. No PagingInfo is given, so every matching line is returned.
            return db.OrderByDescending(p => p.CollectDate).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取待检验的到货单明细
        /// </summary>
        /// <param name="warehouseId">仓库ID</param>
        /// <param name="keyword">关键字</param>
        /// <param name="deliveryDate">到货日期</param>
        /// <param name="pageNumber">页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="elo">加载选项</param>
        /// <returns>到货明细列表</returns>
        public virtual EntityList<AsnDetail> GetNotInspectionData(double warehouseId, string keyword, string deliveryDate, int pageNumber, int pageSize, EagerLoadOptions elo = null)
        {
            // Only unfrozen lines in the Collect state of ASNs in this warehouse are waiting for
            // inspection.
            var db = Query().Join<Asn>((a, b) => a.AsnId == b.Id && b.WarehouseId == warehouseId).Where(p => !p.IsFrozen && p.AsnState == AsnState.Collect);

            // With a keyword, the customer, shipper, supplier, enterprise and item are
            // left-joined. The keyword is then matched against the ASN number and against the code
            // or name of each joined record.
            if (!string.IsNullOrEmpty(keyword))
                db.LeftJoin<Asn, Customer>("c", (a, c) => a.CustomerId == c.Id)
                  .LeftJoin<Asn, Customer>("s", (x, s) => x.ShipperId == s.Id)
                  .LeftJoin<Asn, Supplier>((c, d) => c.SupplierId == d.Id)
                  .LeftJoin<Asn, Enterprise>((e, f) => e.EnterpriseId == f.Id)
                  .LeftJoin<Item>((g, h) => g.ItemId == h.Id)
                  .Where<Asn, Customer, Customer, Supplier, Enterprise, Item>((a, b, c, s, d, e, f) => (b.No.Contains(keyword)) || (c.Code.Contains(keyword) || c.Name.Contains(keyword)) || (s.Code.Contains(keyword) || s.Name.Contains(keyword)) || (d.Code.Contains(keyword) || d.Name.Contains(keyword)) || (e.Code.Contains(keyword) || e.Name.Contains(keyword)) || (f.Code.Contains(keyword) || f.Name.Contains(keyword)));

            if (!string.IsNullOrEmpty(deliveryDate))
            {
                DateTime date;
                // Same date rule as in GetReceivingAsnDetails: a bad format throws, and a valid
                // date selects that whole day.
                if (!DateTime.TryParse(deliveryDate, out date))
                    throw new ValidationException("日期格式不正确!".L10N());
                db.Where<Asn>((a, b) => b.DeliveryDate >= date.Date && b.DeliveryDate < date.Date.AddDays(1));
            }

            //添加分页条件
            PagingInfo pagingInfo = new PagingInfo()
            {
                PageNumber = pageNumber,
                PageSize = pageSize
            };

            // Paging uses the caller's page number and size, with the most recently collected
            // lines first.
            return db.OrderByDescending(p => p.CollectDate).ToList(pagingInfo, elo);
        }

        /// <summary>
        ///  获取到货单明细最近3月
        /// </summary>
        /// <param name="pagingInfo">分页对象</param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetAsnDetailsLast3Month(PagingInfo pagingInfo, string keyword)
        {
            var db = Query();

            // The window is relative to the moment of the call. A call made on the 20th covers
            // lines created since the 20th three months earlier.
            db.Where(p => p.CreateDate >= DateTime.Now.AddMonths(-3));

            // The keyword is matched as a substring of the ASN number, item code or item name.
            if (keyword.IsNotEmpty())
                db.Where(p => p.Asn.No.Contains(keyword) || p.Item.Code.Contains(keyword) || p.Item.Name.Contains(keyword));

            return db.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        ///  供应商获取收货明细（最近3月）
        /// </summary>
        /// <param name="pagingInfo">分页对象</param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetPtAsnDetailsLast3Month(PagingInfo pagingInfo, string keyword)
        {
            var db = Query();
            // The chain of joins restricts lines to ASNs whose supplier is valid and enabled for
            // the portal, and that is linked through SupplierUser to a user whose EmployeeId is
            // the current identity. A supplier user therefore sees only their own supplier's
            // lines.
            db.Join<Asn>((a, b) => a.AsnId == b.Id)
                .Join<Asn,Supplier>((b, s) => b.SupplierId == s.Id&&s.State==State.Valid && s.IsPortal)
                .Join<Asn,SupplierUser>((b, y) => b.SupplierId == y.SupplierId)
                .Join<SupplierUser,User>((y, z) => y.UserId == z.Id && z.EmployeeId == AppRuntime.IdentityId);
            db.Where(p => p.CreateDate >= DateTime.Now.AddMonths(-3));
            // The upper bound leaves out lines whose CreateDate lies after the current time.
            db.Where(p => p.CreateDate <= DateTime.Now);
            if (keyword.IsNotEmpty())
                db.Where(p => p.Asn.No.Contains(keyword) || p.Item.Code.Contains(keyword));

            return db.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        ///  获取到货单明细
        /// </summary>
        /// <param name="wareHouseId">仓库id</param>
        /// <param name="dtFrom">收货日期起</param>
        /// <param name="dtTo">收货日期止</param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetAsnDetailByCollectDate(double wareHouseId, DateTime? dtFrom = null, DateTime? dtTo = null)
        {
            var db = Query();
            // A null dtFrom or dtTo leaves that side of the range unbounded.
            db.Where(p => p.Asn.WarehouseId == wareHouseId);
            if (dtFrom != null) db.Where(p => p.CollectDate >= dtFrom);
            if (dtTo != null) db.Where(p => p.CollectDate <= dtTo);
            // Both date bounds are inclusive, and the result is unpaged with view properties
            // loaded.
            return db.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取到货明细列表
        /// </summary>
        /// <param name="asnId">到货单id</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetAsnDtlListForIqc(double asnId, string keyword, PagingInfo pagingInfo)
        {
            var db = Query();
            // Lines qualify when they are in Collect or Grounding, have not yet been inspected,
            // are not frozen, and contain the keyword in the ASN number or item code.
            db.Where(p => p.AsnId == asnId && (p.AsnState == AsnState.Collect || p.AsnState == AsnState.Grounding) && p.QuaInspectionState == CYVIVO.WMS.Inspections.QuaInspectionState.NoInspection && !p.IsFrozen
            &&(p.Asn.No.Contains(keyword) || p.Item.Code.Contains(keyword)));

            return db.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据SO单号获取到货单明细
        /// </summary>
        /// <param name="sonos"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetAsnDetailsBySoNo(List<string> sonos)
        {
            return sonos.SplitContains<AsnDetail, string>(nos =>
            {
                var db = Query();
                // The given numbers are compared with each line's OrderNo field.
                db.Where(p => nos.Contains(p.OrderNo));
                return db.ToList();
            });
        }

        /// <summary>
        /// 更新送货单明细是否冻结
        /// </summary>
        /// <param name="asnDtlId">到货单行Id</param>
        /// <param name="isFrozen">是否冻结</param>
        /// <param name="frozenReason">冻结原因</param>
        public virtual void UpdateAsnDetailFrozenData(double asnDtlId, bool isFrozen, string frozenReason)
        {
            // Updates the row directly by id without loading the entity, writing both the flag and
            // the reason, even when the reason is null.
            DB.Update<AsnDetail>().Set(p => p.IsFrozen, isFrozen).Set(p => p.FrozenReason, frozenReason)
                .Where(p => p.Id == asnDtlId).Execute();
        }

        /// <summary>
        /// 当到货单明细通过回写送货单头后，删除送货单明细中重复数据
        /// </summary>
        /// <param name="asnDetailIdList">到货单明细Id列表</param>
        public virtual void DeleteAsnDetailList(List<double> asnDetailIdList)
        {
            // Deletes the rows directly in the database, so AsnDetail entities already loaded in
            // memory are not changed by this call.
            DB.Delete<AsnDetail>().Where(p => asnDetailIdList.Contains(p.Id)).Execute();
        }
        /// <summary>
        /// 根据到货单Id获取行号列表
        /// </summary>
        /// <param name="asnId">送货单Id</param>
        public virtual IList<string> GetLineNoByAsnId(double asnId)
        {
            // Returns the line numbers of every line in the ASN as a list of strings, in no order
            // set by this query.
            return Query().Where(p => p.AsnId == asnId).Select(p => p.LineNo).ToList<string>();
        }

        /// <summary>
        /// 更新到货单实到数量
        /// </summary>
        /// <param name="dtlList"></param>
        public virtual void UpdateAsnDetailActualQty(EntityList<AsnDetail> dtlList)
        {
            //更新送货单实际数量
            var dtlIds = dtlList.Select(p => p.Id).ToList();

            //获取收货序列号
            var asnSns = dtlIds.SplitContains((ids) =>
            {
                // Loads all serial records of the given lines in one pass, so there is no query
                // per line.
                var Sns = DB.Query<AsnSn>().Where(p => ids.Contains(p.AsnDetailId)).ToList(null, null);
                return Sns;
            });
            // Groups the serial records by detail id, so each line's records can be found with a
            // single dictionary lookup.
            var dtlSnDic = asnSns.GroupBy(p => p.AsnDetailId).ToDictionary(p => p.Key, s => s.ToList());

            foreach (var dtl in dtlList)
            {
                // A line with no serial records keeps the starting value 0, so its ActualQty is
                // reset to zero and not left unchanged.
                decimal sumActualQty = 0;
                List<AsnSn> sns;
                if (dtlSnDic.TryGetValue(dtl.Id, out sns))
                {
                    // ActualQty is the sum of the serial quantities. Records of 5 and 3 give 8.
                    sumActualQty = sns.Sum(a => a.Qty);
                }
                // One update statement is issued per line. The dtl objects in dtlList keep their
                // old ActualQty values.
                DB.Update<AsnDetail>()
                                 .Set(p => p.ActualQty, sumActualQty)
                                 .Where(p => p.Id == dtl.Id).Execute();
            }
        }
    }
}

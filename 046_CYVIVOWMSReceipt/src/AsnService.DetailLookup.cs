/*
 * Keeps the quantity counters on ASN delivery rows in step with inspection and palletising, and
 * looks up ASN details and delivery rows. Three allocation methods spread one total over several
 * delivery rows in a fixed order. Each fills a row's remaining room before moving to the next row
 * and saves what it changed: inspection fills pass and fail counts against the received quantity,
 * and grouping fills the grouped count against the pass count. GetNoBillItems filters items for
 * the no-bill screen, and GetAsnDeliveryDetailNoBillViewModels turns either that item page or
 * existing delivery rows into view models, with SetItemModel copying item fields. The remaining
 * methods hand their arguments straight to the ASN detail and delivery detail DAOs.
 */
#region using...

using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.Items.ViewModels;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages;
using CYVIVO.WMS.Receipt.Labels;
using CYVIVO.WMS.Receipt.Labels.ViewModels;

#endregion as

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnService
    {
        /// <summary>
        /// 抽检更新ASN送货序列数据
        /// </summary>
        /// <param name="dtlIdList">ASN序列ID集合</param>
        /// <param name="curPass">良品数量</param>
        /// <param name="curFail">不良品数量</param>
        public virtual void InspUpdateAsnDeliveryDetailData(List<double> dtlIdList, decimal curPass, decimal curFail)
        {
            // An empty id list leaves every row untouched, and a null list throws
            // NullReferenceException on Count.
            if (dtlIdList.Count > 0)
            {
                var asnDeliveryDetail = GetAsnDeliveryDetails(dtlIdList);
                // Sorting by Id fixes the fill order, so the lowest Id gets quantity first; the
                // sorted list holds the same entity objects that are later saved.
                var asnDeliveryDetails = asnDeliveryDetail.OrderBy(p => p.Id).ToList();
                // These running remainders shrink as rows absorb quantity, and whatever no row has
                // room for is simply not recorded.
                decimal equalCurPass = curPass;
                decimal equalCurFail = curFail;
                decimal surQty = default(decimal);
                // Example with ReceiveQty 10 on two rows, curPass 12 and curFail 3: row one takes
                // 10 pass (2 left) and 0 fail, then row two takes 2 pass and 3 fail.
                for (int i = 0; i < asnDeliveryDetails.Count; i++)
                {
                    var asnDeliveryDetailTemp = asnDeliveryDetails[i];
                    // Null counters are treated as zero, and on a row that reaches the save below
                    // these zeros are persisted, GroupQty included, even though this method never
                    // uses GroupQty.
                    if (asnDeliveryDetailTemp.PassQty == null) asnDeliveryDetailTemp.PassQty = 0;
                    if (asnDeliveryDetailTemp.FailQty == null) asnDeliveryDetailTemp.FailQty = 0;
                    if (asnDeliveryDetailTemp.GroupQty == null) asnDeliveryDetailTemp.GroupQty = 0;
                    var noUpdateQty = asnDeliveryDetailTemp.ReceiveQty - asnDeliveryDetailTemp.PassQty - asnDeliveryDetailTemp.FailQty; //未被更新的数量
                    if (noUpdateQty <= 0) continue; //如果未被更新的数量 <= 0 不更新
                    if (equalCurPass <= 0 && equalCurFail <= 0) continue; //如果剩余的合格数，剩余的不合格数都不大于0则不更新了也没数据可用于更新
                    if (noUpdateQty >= equalCurPass) //如果未被更新的数量大于剩余的合格数则更新剩余的合格数
                    {
                        asnDeliveryDetailTemp.PassQty += equalCurPass;
                        equalCurPass = 0;
                    }
                    else
                    {
                        // The row has less room than the remaining pass quantity, so it is filled
                        // up to ReceiveQty and the rest carries on to later rows.
                        surQty = noUpdateQty.Value;//更新量
                        asnDeliveryDetailTemp.PassQty += surQty;
                        equalCurPass -= surQty;
                    }
                    // Room is measured again after the pass update, so fail quantity only takes
                    // what pass left over; a row filled by pass gets 0 here and equalCurFail is
                    // unchanged.
                    noUpdateQty = asnDeliveryDetailTemp.ReceiveQty - asnDeliveryDetailTemp.PassQty - asnDeliveryDetailTemp.FailQty; //未被更新的数量
                    if (noUpdateQty >= equalCurFail) //如果未被更新的数量大于剩余的不合格数则更新剩余的不合格数
                    {
                        asnDeliveryDetailTemp.FailQty += equalCurFail;
                        equalCurFail = 0;
                    }
                    else
                    {
                        // If pass filled the row completely, surQty is 0, so FailQty and
                        // equalCurFail stay as they were.
                        surQty = noUpdateQty.Value;//更新量
                        asnDeliveryDetailTemp.FailQty += surQty;
                        equalCurFail -= surQty;
                    }
                    // Each row is saved one by one, and rows skipped by either continue are not
                    // saved.
                    RepositoryFactory.Save(asnDeliveryDetailTemp);
                }
            }
        }

        /// <summary>
        /// 组托操作时更新送货序列
        /// </summary>
        /// <param name="asnDtl"></param>
        /// <param name="groupQty"></param>
        public virtual void GroupUpdateAsnDeliveryDetailData(AsnDetail asnDtl, decimal groupQty)
        {
            // Only delivery rows tied to this ASN detail id with the same extended property name
            // take part.
            var asnDeliveryDetail = GetAsnDeliveryDetailListByAsnDtlId(asnDtl.Id, asnDtl.ItemExtPropName);
            if (asnDeliveryDetail.Count == 0) return;
            // Here the fill order is LineNo rather than Id, so lower line numbers are grouped
            // first.
            var asnDeliveryDetails = asnDeliveryDetail.OrderBy(p => p.LineNo).ToList();
            decimal equalgroupQty = groupQty;
            decimal surQty = default(decimal);
            for (int i = 0; i < asnDeliveryDetails.Count; i++)
            {
                // Once the whole group quantity has been handed out, no later row is visited or
                // changed.
                if (equalgroupQty <= 0) break;
                // Every row reached before the break takes the ASN detail's warehouse, including
                // rows later skipped because they have no room.
                var asnDeliveryDetailTemp = asnDeliveryDetails[i];
                //关联绑定入库仓库
                asnDeliveryDetailTemp.ToErpWarehouseId = asnDtl.ToErpWarehouseId;
                if (asnDeliveryDetailTemp.PassQty == null) asnDeliveryDetailTemp.PassQty = 0;
                if (asnDeliveryDetailTemp.FailQty == null) asnDeliveryDetailTemp.FailQty = 0;
                if (asnDeliveryDetailTemp.GroupQty == null) asnDeliveryDetailTemp.GroupQty = 0;
                // Only passed quantity can be grouped: for example PassQty 6 and GroupQty 4 leave
                // room 2, and failed quantity is never counted.
                var noUpdateQty = asnDeliveryDetailTemp.PassQty - asnDeliveryDetailTemp.GroupQty; //未被更新的数量
                if (noUpdateQty <= 0) continue; //如果未被更新的数量 <= 0 不更新
                if (noUpdateQty >= equalgroupQty) //如果未被更新的数量大于剩余的合格数则更新剩余的合格数
                {
                    asnDeliveryDetailTemp.GroupQty += equalgroupQty;
                    equalgroupQty = 0;
                }
                else
                {
                    // The row takes its full room, and the rest of the group quantity goes to the
                    // next row by line number.
                    surQty = noUpdateQty.Value;
                    asnDeliveryDetailTemp.GroupQty += surQty;
                    equalgroupQty -= surQty;
                }
            }
            // The unsorted list is saved; it holds the same entities as the sorted copy, so the
            // changes above are kept, and rows that were not touched are saved as well.
            RepositoryFactory.Save(asnDeliveryDetail);
        }

        /// <summary>
        /// 组托时按ASN明细更新ASN送货序列数据
        /// </summary>
        /// <param name="dtlIdList">ASN序列ID集合</param>
        /// <param name="asnDtl">ASN明细</param>
        public virtual void GroupUpdateAsnDeliveryByAsnDetailData(List<double> dtlIdList, AsnDetail asnDtl)
        {
            // Nothing happens for an empty id list.
            if (dtlIdList.Count > 0)
            {
                var asnDeliveryDetail = GetAsnDeliveryDetails(dtlIdList);
                var asnDeliveryDetails = asnDeliveryDetail.OrderBy(p => p.Id).ToList();
                // Keyed by ItemId, this holds how much group quantity each item still has to hand
                // out after its last updated row.
                Dictionary<double, decimal> dic = new Dictionary<double, decimal>();
                decimal equalgroupQty = 0;
                decimal surQty = default(decimal);
                // Example with GroundingQty 8 and two rows of the ASN detail's item, each with
                // PassQty 5 and GroupQty 0: row one takes 5 and stores 3, and row two takes 3 and
                // stores 0.
                for (int i = 0; i < asnDeliveryDetails.Count; i++)
                {
                    var asnDeliveryDetailTemp = asnDeliveryDetails[i];
                    // An item seen for the first time starts from the ASN detail's GroundingQty
                    // only if it is that detail's item; any other item starts at 0 and is skipped
                    // below.
                    if (!dic.ContainsKey(asnDeliveryDetailTemp.ItemId))
                    {
                        if (asnDtl.ItemId == asnDeliveryDetailTemp.ItemId)
                            equalgroupQty = asnDtl.GroundingQty;
                        else
                            equalgroupQty = 0;
                    }
                    else
                        equalgroupQty = dic[asnDeliveryDetailTemp.ItemId];
                    if (asnDeliveryDetailTemp.PassQty == null) asnDeliveryDetailTemp.PassQty = 0;
                    if (asnDeliveryDetailTemp.FailQty == null) asnDeliveryDetailTemp.FailQty = 0;
                    if (asnDeliveryDetailTemp.GroupQty == null) asnDeliveryDetailTemp.GroupQty = 0;
                    var noUpdateQty = asnDeliveryDetailTemp.PassQty - asnDeliveryDetailTemp.GroupQty; //未被更新的数量
                    if (noUpdateQty <= 0) continue; //如果未被更新的数量 <= 0 不更新
                    // A row skipped by this or the check above leaves the dictionary unchanged, so
                    // the item's next row begins from whatever was last stored, or from
                    // GroundingQty if nothing was stored yet.
                    if (equalgroupQty <= 0) continue; //如果剩余的组托数不大于0则不更新
                    if (noUpdateQty >= equalgroupQty) //如果未被更新的数量大于剩余的合格数则更新剩余的合格数
                    {
                        asnDeliveryDetailTemp.GroupQty += equalgroupQty;
                        equalgroupQty = 0;
                    }
                    else
                    {
                        surQty = noUpdateQty.Value;
                        asnDeliveryDetailTemp.GroupQty += surQty;
                        equalgroupQty -= surQty;
                    }
                    // The remainder is recorded after each updated row so the next row of the same
                    // item continues from it.
                    if (!dic.ContainsKey(asnDeliveryDetailTemp.ItemId))
                        dic.Add(asnDeliveryDetailTemp.ItemId, equalgroupQty);
                    else
                        dic[asnDeliveryDetailTemp.ItemId] = equalgroupQty;
                    RepositoryFactory.Save(asnDeliveryDetailTemp);
                }
            }
        }

        /// <summary>
        /// 根据发货通知序列的ID更新ASN送货序列的实际样本破坏数
        /// </summary>
        /// <param name="dtlIdList"></param>
        /// <param name="asnId"></param>
        public virtual void UpdateAsnDeliverySampleDestructQty(List<double> dtlIdList, double asnId)
        {
            if (dtlIdList.Count > 0)
            {
                // The delivery rows come from the id list, while the details whose destroyed
                // samples are summed come from the given ASN id.
                var asnDeliveryDetail = GetAsnDeliveryDetails(dtlIdList);
                var asnDetailList = GetAsnDetails(asnId);
                // Details are grouped by the delivery line number they point to, so several
                // details can feed one delivery row.
                var dict = asnDetailList.GroupBy(p => p.DeliveryLineNo).ToDictionary(p => p.Key, s => s.ToList());
                for (int i = 0; i < asnDeliveryDetail.Count; i++)
                {
                    var asnDeliveryDetailTemp = asnDeliveryDetail[i];
                    // Delivery rows whose LineNo no detail refers to keep their old value and are
                    // not saved.
                    if (dict.TryGetValue(asnDeliveryDetailTemp.LineNo, out var details))
                    {
                        // The total replaces the stored value rather than adding to it, and a null
                        // SampleDestructQty on a detail counts as 0.
                        asnDeliveryDetailTemp.SampleDestructQty = details.Sum(p => p.SampleDestructQty.GetValueOrDefault());
                        RepositoryFactory.Save(asnDeliveryDetailTemp);
                    }
                }
            }
        }

        /// <summary>
        /// 获取不计价物料
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<Item> GetNoBillItems(AsnDeliveryDetailNoBillCriteria criteria)
        {
            // Each Where call below is made on this query only when its criterion field is set.
            var rowManage2 = DB.Query<Item>();
            List<double> ItemIds = new List<double>();
            // An AsnId of 0 or less skips both ASN-based filters.
            if (criteria.AsnId > 0)
            {
                Asn asn = AppRuntime.Service.Resolve<AsnService>().GetAsn(criteria.AsnId);
                if (asn != null)
                {
                    if (asn.OrderType == OrderType.委外订单)
                    {

                        // For this order type the item list is narrowed to the work order BOM
                        // lines whose material type is the component value.
                        ItemIds = asn.WorkOrder.BomList.Where(TempN => TempN.FmaterialType == FMaterialTypeEnum.组件).Select(TempN => TempN.ItemId).ToList();
                        rowManage2.Where(p => ItemIds.Contains(p.Id));
                    }
                }
            }
            // Code and name filters match substrings, not whole values.
            if (!criteria.Code.IsNullOrEmpty()) rowManage2.Where(p => p.Code.Contains(criteria.Code));
            if (!criteria.Name.IsNullOrEmpty()) rowManage2.Where(p => p.Name.Contains(criteria.Name));
            if (criteria.Type != null) rowManage2.Where(p => p.Type == criteria.Type);
            if (criteria.ItemId > 0) rowManage2.Where(p => p.Id == criteria.ItemId);
            if (criteria.ItemManagerId != null) rowManage2.Where(p => p.ItemManagerId == criteria.ItemManagerId);
            // The gift case narrows items to those that appear on the ASN's delivery rows, with
            // duplicates removed.
            if (criteria.AsnId > 0 && criteria.IsGift)
            {
                var asnDetailList = RF.GetById<Asn>(criteria.AsnId).AsnDeliveryDetailList;
                var itemIds = asnDetailList.Select(p => p.ItemId).Distinct().ToList();
                rowManage2.Where(p => itemIds.Contains(p.Id));
            }
            // Sorting and paging come from the criteria, and the returned page keeps the total
            // count that the view model method copies.
            var rowManage11 = rowManage2.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return rowManage11;
        }

        /// <summary>
        /// 获取所有物料，并匹配已收货送货序列的价格
        /// 获取所有物料，并匹配配置包装规则
        /// </summary>
        /// <param name="criteria">条件</param>
        /// <returns>不计价入库单物料集合</returns>
        public virtual EntityList<AsnDeliveryDetailNoBillViewModel> GetAsnDeliveryDetailNoBillViewModels(
            AsnDeliveryDetailNoBillCriteria criteria)
        {
            // The item page is fetched in both branches, and its total count is what the result
            // reports at the end.
            EntityList<Item> rowManage = GetNoBillItems(criteria);
            var rst = new EntityList<AsnDeliveryDetailNoBillViewModel>();
            // With an ItemId the models come from that item's existing no-bill delivery rows;
            // without one they are built from the item page and default package rules.
            if (criteria.ItemId > 0)
            {
                var asnDeathDetails = AppRuntime.Service.Resolve<AsnService>()
                    .GetAsnDeliveryDetailsNoBill(criteria.AsnId, criteria.ItemId, new EagerLoadOptions().LoadWithViewProperty());
                // Rows sharing extended property name, order number and order line become one
                // model, so a group of several rows shows only its first row's values.
                if (asnDeathDetails.Any())
                    asnDeathDetails
                        .GroupBy(a => new{a.ItemExtPropName, a.OrderNo, a.OrderLineNo})
                        .ForEach(item =>
                        {
                            AsnDeliveryDetailNoBillViewModel model = new AsnDeliveryDetailNoBillViewModel();
                            model.ItemCode = item.First().ItemCode;
                            model.ItemName = item.First().ItemName;
                            model.ItemId = item.First().ItemId;
                            model.ItemSpec = item.First().ItemSpecificationModel;
                            model.UnitName = item.First().ItemUnitName;
                            model.Type = item.First().ItemType;
                            model.CreateDate = item.First().CreateDate;
                            model.CreateByName = item.First().CreateByName;
                            model.UpdateDate = item.First().UpdateDate;
                            model.UpdateByName = item.First().UpdateByName;
                            model.ExpectQty = item.First().ExpectQty;
                            model.ItemEnableExtendProperty = item.First().ItemEnableExtendProperty;
                            model.ItemExtPropName = item.First().ItemExtPropName;
                            model.ItemExtProp = item.First().ItemExtProp;
                            model.OrderNo = item.First().OrderNo;
                            model.OrderLineNo = item.First().OrderLineNo;
                            // DeliveryId and LineNo point at the group's first row, so edits go
                            // back to that row.
                            model.DeliveryId = item.First().Id;
                            model.ItemPackageRuleName = item.First().ItemPackRuleName;
                            model.PackageUnitName = item.First().PackageUnitName;
                            model.ItemPackageRuleId = item.First().ItemPackageRuleId;
                            model.ItemPackageRuleDetailId = item.First().ItemPackageRuleDetailId;
                            model.ItemPackQty = item.First().ItemPackQty;
                            model.LineNo = item.First().LineNo;
                            model.Remark = item.First().Remark;
                            rst.Add(model);
                        });
            }
            else
            {
                // Default package rules are fetched in one call for all items on the page instead
                // of one call per item.
                var itemIds = rowManage.Select(f => f.Id).ToList();
                // ToDictionary throws if two returned rules share an ItemId, so at most one
                // default rule per item is expected.
                var packDic = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(itemIds)
                    .ToDictionary(p => p.ItemId, p => p);
                // Master-unit rule details are loaded once for all the distinct default rule ids
                // found.
                var packRuleIds = packDic.Select(a => a.Value.Id).Distinct().ToList();
                var masterDtls =
                    AppRuntime.Service.Resolve<PackageController>().GetMasterUnitItemPackageRuleDetails(packRuleIds);
                rowManage.ForEach(p =>
                {
                    var model = new AsnDeliveryDetailNoBillViewModel();
                    SetItemModel(p, model);
                    // An item without a default rule falls back to the rule name stored on the
                    // item itself.
                    model.ItemPackageRuleName =
                        packDic.ContainsKey(p.Id) ? packDic[p.Id].Name : p.ItemPackRuleName;
                    // The rule id used here follows the same choice, so name, unit and quantity
                    // all describe one rule.
                    var tempPackageRule = masterDtls.Where(t => t.ItemPackageRuleId == (packDic.ContainsKey(p.Id)
                        ? packDic[p.Id].Id
                        : p.ItemPackageRuleId)).ToList();
                    // Only the first matching master-unit detail is used; with no match the unit
                    // is null and the detail id and pack quantity are 0.
                    model.PackageUnitName = tempPackageRule.Count == 0 ? null : tempPackageRule[0].UnitName;
                    // The conditional applies first, so ?? only guards the item's own rule id; an
                    // item with no default rule and no rule of its own gets 0.
                    model.ItemPackageRuleId = packDic.ContainsKey(p.Id) ? packDic[p.Id].Id : p.ItemPackageRuleId ?? 0;
                    model.ItemPackageRuleDetailId = tempPackageRule.Count == 0 ? 0 : tempPackageRule[0].Id;
                    model.ItemPackQty = tempPackageRule.Count == 0 ? 0 : tempPackageRule[0].Qty;
                    rst.Add(model);
                });
            }

            // The count is the item page's total in both branches, even when the models came from
            // grouped delivery rows.
            rst.SetTotalCount(rowManage.TotalCount);
            return rst;
        }

        /// <summary>
        /// 编辑明细界面
        /// </summary>
        /// <param name="criteria">条件</param>
        /// <returns>不计价入库单物料集合</returns>
        public virtual EntityList<AsnDeliveryDetailNoBillViewModel> EditGetAsnDeliveryDetailNoBillCriterias(
            AsnDeliveryDetailNoBillCriteria criteria)
        {
            // The rows are looked up directly by the delivery ids in the criteria, with no paging
            // and no total count set on the result.
            var rowManage = GetAsnDeliveryDetails(criteria.DeliveryIds);
            var rst = new EntityList<AsnDeliveryDetailNoBillViewModel>();
            // Each delivery row gives exactly one model, with the same field mapping as the
            // grouped branch above, so DeliveryId identifies the row being edited.
            rowManage.ForEach(p =>
            {
                var model = new AsnDeliveryDetailNoBillViewModel();
                model.ItemCode = p.ItemCode;
                model.ItemName = p.ItemName;
                model.ItemId = p.ItemId;
                model.ItemSpec = p.ItemSpecificationModel;
                model.UnitName = p.ItemUnitName;
                model.Type = p.ItemType;
                model.CreateDate = p.CreateDate;
                model.CreateByName = p.CreateByName;
                model.UpdateDate = p.UpdateDate;
                model.UpdateByName = p.UpdateByName;
                model.ExpectQty = p.ExpectQty;
                model.ItemEnableExtendProperty = p.ItemEnableExtendProperty;
                model.ItemExtPropName = p.ItemExtPropName;
                model.ItemExtProp = p.ItemExtProp;
                model.OrderNo = p.OrderNo;
                model.OrderLineNo = p.OrderLineNo;
                model.DeliveryId = p.Id;
                model.ItemPackageRuleName = p.ItemPackRuleName;
                model.PackageUnitName = p.PackageUnitName;
                model.ItemPackageRuleId = p.ItemPackageRuleId;
                model.ItemPackageRuleDetailId = p.ItemPackageRuleDetailId;
                model.ItemPackQty = p.ItemPackQty;
                model.LineNo = p.LineNo;
                model.Remark = p.Remark;
                rst.Add(model);
            });
            return rst;
        }

        /// <summary>
        /// Copies only item-level fields; the callers fill in the package rule fields afterwards.
        /// </summary>
        void SetItemModel(Item item, AsnDeliveryDetailNoBillViewModel model, decimal? deliveryQty = null)
        {
            model.ItemCode = item.Code;
            model.ItemName = item.Name;
            model.ItemId = item.Id;
            model.ItemManagerName = item.ItemManagerName;
            model.ItemSpec = item.SpecificationModel;
            model.UnitName = item.UnitName;
            model.Type = item.Type;
            model.CreateDate = item.CreateDate;
            model.CreateByName = item.CreateByName;
            model.UpdateDate = item.UpdateDate;
            model.UpdateByName = item.UpdateByName;
            // The caller shown passes no delivery quantity, so ExpectQty stays null for models
            // built from items.
            model.ExpectQty = deliveryQty;
            model.ItemEnableExtendProperty = item.EnableExtendProperty;
        }

        /// <summary>
        /// 检查发货通知单序列集合状态是否匹配
        /// </summary>
        /// <param name="dtlIds">发货通知单序列ID集合</param>
        /// <param name="state">匹配状态</param>
        /// <returns></returns>
        public virtual bool CheckAsnState(List<double> dtlIds, AsnState state)
        {
            // The DAO decides whether the rows for these detail ids match the given state; this
            // method adds no logic of its own.
            return _asnDetailDao.CheckAsnState(dtlIds, state);
        }

        /// <summary>
        /// 检查ASN是否存在冻结
        /// </summary>
        /// <param name="asnId"></param>
        /// <returns></returns>
        public virtual bool CheckIsHasFrozen(double asnId)
        {
            // Passed straight to the ASN detail DAO, which does the frozen check for the given ASN
            // id.
            return _asnDetailDao.CheckIsHasFrozen(asnId);
        }

        /// <summary>
        /// 检查ASN序列是否存在已下架SO
        /// </summary>
        /// <param name="asnId">ASN Id</param>
        /// <returns>存在或不存在</returns>
        public virtual bool CheckDetailHasSo(double asnId)
        {
            // Passed straight to the ASN detail DAO; the result is true or false for the given ASN
            // id.
            return _asnDetailDao.CheckDetailHasSo(asnId);
        }


        /// <summary>
        /// 获取一条发货通知单序列
        /// </summary>
        /// <param name="dtlId">发货通知单序列ID</param>
        /// <param name="elo">加载关联对象</param>
        /// <returns></returns>
        public virtual AsnDetail GetAsnDetail(double dtlId, EagerLoadOptions elo = null)
        {
            // The optional eager-load options are handed on so the caller chooses which related
            // objects are loaded with the detail.
            return _asnDetailDao.GetAsnDetail(dtlId, elo);
        }

        /// <summary>
        /// 获取发货通知单序列
        /// </summary>
        /// <param name="asnId">发货通知单ID</param>
        /// <param name="lineNo">行号</param>
        /// <returns></returns>
        public virtual AsnDetail GetAsnDetailId(double asnId, string lineNo)
        {
            // Despite its name this returns the detail entity itself, found by ASN id and line
            // number.
            return this._asnDetailDao.GetAsnDetailId(asnId, lineNo);
        }

        /// <summary>
        /// 根据ASN单号获取发货通知单序列集合
        /// </summary>
        /// <param name="asnNo"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetAsnDetailByAsnNo(string asnNo, EagerLoadOptions elo = null)
        {
            // Lookup by ASN number rather than id, with eager loading handed to the DAO.
            return _asnDetailDao.GetAsnDetailByAsnNo(asnNo, elo);
        }

        /// <summary>
        /// 根据ASN单号,行号获取发货通知单序列
        /// </summary>
        /// <param name="asnNo"></param>
        /// <param name="lineNo"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual AsnDetail GetAsnDetailData(string asnNo, string lineNo, EagerLoadOptions elo = null)
        {
            // The ASN number and line number together pick one detail.
            return this._asnDetailDao.GetAsnDetailData(asnNo, lineNo, elo);
        }

        /// <summary>
        /// 查找最接近库存调整单导入序列匹配的ASN序列
        /// </summary>
        /// <param name="itemId">物料ID</param>
        /// <param name="itemExtProp">扩展属性</param>
        /// <param name="lotCode">批次号</param>
        /// <returns></returns>
        public virtual AsnDetail GetAsnDetailForInvAdjustImport(double itemId, string itemExtProp, string lotCode)
        {
            // The DAO chooses the detail that best matches the item, extended property and lot
            // code for an inventory adjustment import.
            return _asnDetailDao.GetAsnDetailForInvAdjustImport(itemId, itemExtProp, lotCode);
        }

        /// <summary>
        /// 目的库位查找最接近待检序列匹配的ASN序列
        /// </summary>
        /// <param name="itemId">物料ID</param>
        /// <param name="itemExtProp">扩展属性</param>
        /// <param name="lotCode">批次号</param>
        /// <returns></returns>
        public virtual AsnDetail InvInspectionGetAsnDetail(double itemId, string itemExtProp, string lotCode)
        {
            // Same matching inputs as the import lookup above, but the DAO's inspection query
            // picks the detail.
            return _asnDetailDao.InvInspectionGetAsnDetail(itemId, itemExtProp, lotCode);
        }

        /// <summary>
        /// 获取发货通知单序列
        /// </summary>
        /// <param name="asnId">发货通知单ID</param>
        /// <param name="elo">加载关联对象</param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetAsnDetails(double asnId, EagerLoadOptions elo = null)
        {
            // The single ASN id is wrapped in a list so the same DAO query serves both
            // GetAsnDetails overloads.
            return _asnDetailDao.GetAsnDetails(new List<double>
            {
                asnId
            }, elo);
        }

        /// <summary>
        /// 根据发货通知单序列sourceKey获取发货通知单序列
        /// </summary>
        /// <param name="sourceKeyList">发货通知单ID</param>
        /// <param name="sourceNos"></param>
        /// <param name="elo">加载关联对象</param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetAsnDetailsBySourceKeyList(List<string> sourceKeyList,List<string> sourceNos,
            EagerLoadOptions elo = null)
        {
            // Both the source key list and the source number list go to the DAO, which matches
            // details against them.
            return _asnDetailDao.GetAsnDetailsBySourceKeyList(sourceKeyList, sourceNos, elo);
        }

        /// <summary>
        /// 获取发货通知单序列
        /// </summary>
        /// <param name="asnIds">发货通知单IDs</param>
        /// <param name="elo">加载关联对象</param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetAsnDetails(List<double> asnIds, EagerLoadOptions elo = null)
        {
            // Returns the details of all listed ASNs in one DAO call.
            return _asnDetailDao.GetAsnDetails(asnIds, elo);
        }

        /// <summary>
        /// 根据ASNids查询发货通知单送货序列
        /// </summary>
        /// <param name="asnIds">发货通知单IDs</param>
        /// <param name="elo">加载关联对象</param>
        /// <returns></returns>
        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetailByAsnIds(List<double> asnIds,EagerLoadOptions elo = null)
        {
            // Works on delivery rows rather than details, through the delivery detail DAO.
            return _asnDeliveryDetailDao.GetAsnDeliveryDetailByAsnIds(asnIds, elo);
        }

        /// <summary>
        /// 根据发货通知单序列sourceKey获取序列
        /// </summary>
        /// <param name="sourceKeyList">发货通知单ID</param>
        /// <param name="sourceNos"></param>
        /// <param name="elo">加载关联对象</param>
        /// <returns></returns>
        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetailBySourceKeyList(List<string> sourceKeyList,
            List<string> sourceNos, EagerLoadOptions elo = null)
        {
            // Matches the detail lookup by source keys and numbers above, but for delivery rows.
            return _asnDeliveryDetailDao.GetAsnDeliveryDetailBySourceKeyList(sourceKeyList, sourceNos, elo);
        }

        /// <summary>
        /// 获取发货通知单序列
        /// </summary>
        /// <param name="asnDetailExtCriteria">发货通知单条件Id</param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetAsnDetails(IsAsnGenerationCriteria asnDetailExtCriteria)
        {
            // The filtering is set by the criteria object and done inside the DAO.
            return _asnDetailDao.GetAsnDetails(asnDetailExtCriteria);
        }

        /// <summary>
        /// 查询已收货条件的明细
        /// </summary>
        /// <param name="asnId"></param>
        /// <param name="asnStates"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetAsnDetailsByState(double asnId, List<AsnState> asnStates, EagerLoadOptions elo = null)
        {
           // Only details of the given ASN whose state is in the list are returned, with eager
           // loading handed to the DAO.
           return _asnDetailDao.GetAsnDetailsByState(asnId, asnStates, elo);
        }

       
    }
}

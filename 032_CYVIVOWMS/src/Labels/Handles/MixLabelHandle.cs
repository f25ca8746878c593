/*
 * Recomputes the summary fields of parent packing boxes after their contents change, working
 * upward through the box tree one level at a time. Execute removes blank and duplicate box
 * numbers. LoadData then reads the mixing setting, the label tree, the children grouped by parent
 * box, SN location data and package rule details. UpdateMixLabels walks from the given boxes to
 * their ancestors and calls UpdateParentMixPackage on each one. That method either copies the
 * shared attributes of the children or clears them as mixed, and it sums their quantities. Changes
 * are held in memory and then written as batched updates, and boxes left without live children are
 * scrapped last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Packages;
using CYVIVO.Packages.Packages.Datas;
using CYVIVO.Services;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Labels.Handles
{
    /// <summary>
    /// 混物料包装
    /// </summary>
    [Service(FallbackType = typeof(MixLabelHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class MixLabelHandle
    {
        /// <summary>
        /// Dependencies are resolved from the service locator when the instance is constructed, not
        /// injected by the caller.
        /// </summary>
        private readonly PackingLabelExDao packingLabelExDao = AppRuntime.Service.Resolve<PackingLabelExDao>();

        private readonly PackingLabelLogService packingLabelLogService =
            AppRuntime.Service.Resolve<PackingLabelLogService>();

        private readonly PackingLabelSnService packingLabelSnService =
            AppRuntime.Service.Resolve<PackingLabelSnService>();

        /// <summary>
        /// 记录已更新最上层的根箱号
        /// </summary>
        private readonly Dictionary<string, double> hasUpdateParentNoDic = new Dictionary<string, double>();

        /// <summary>
        /// 箱报废集合
        /// </summary>
        private readonly List<double> scrappedLabelIds = new List<double>();

        /// <summary>
        /// 是否混物料包装
        /// </summary>
        public bool? IsMixItemPacking { get; set; }

        /// <summary>
        /// 包装记录按子箱号分组
        /// </summary>
        private Dictionary<string, List<LabelCollectData>> packageNoDataDic;

        /// <summary>
        /// 包装记录树
        /// </summary>
        public Dictionary<string, LabelCollectData> LabelTreeDic { get; set; }

        /// <summary>
        /// 规则明细集合
        /// </summary>
        public Dictionary<double, List<ItemPackageRuleDtlData>> ruleDetailDic { get; set; }

        /// <summary>
        /// sn库位字典
        /// </summary>
        public Dictionary<string, LabelSnLocationData> LabelSnDic { get; set; }

        /// <summary>
        /// 混物料箱号
        /// </summary>
        private Dictionary<string, string> _mixDic;

        /// <summary>
        /// 记录更新标签集合
        /// </summary>
        private readonly Dictionary<string, List<LabelCollectData>> updateLabelDic =
            new Dictionary<string, List<LabelCollectData>>();

        /// <summary>
        /// 更新包装标签
        /// </summary>
        /// <param name="labelIds">箱Id集合</param>
        /// <param name="updateAction">更新动作</param>
        /// <param name="operateType">操作类型</param>
        /// <param name="changeDesc">变更描述</param>
        public virtual void UpdatePackingLabels(List<double> labelIds,
            Action<IEntityUpdate<PackingLabelEx>> updateAction,
            OperateType operateType, string changeDesc = null)
        {
            // No log rows are written when the update changed nothing, so an update that is a
            // no-op leaves no history.
            var changedCount = packingLabelExDao.UpdatePackingLabels(labelIds, updateAction);

            if (changedCount > 0)
            {
                packingLabelLogService.InsertPackingLabelLogs(labelIds, operateType, changeDesc);
            }
        }

        /// <summary>
        /// 组装验证混物料属性是否一致
        /// </summary>
        /// <param name="itemDiffPacks">物料不一致数据</param>
        private bool CheckIsAllSame(string curPackNo, List<LabelCollectData> lowLabelList, List<string> itemDiffPacks,
            bool isFromUnBind)
        {
            // Returns true only when the children agree on item, extended property, packing type,
            // lot, sequence flag, rule, and SN location data, plus the lot attributes when no lot
            // is set. As a side effect it adds curPackNo to itemDiffPacks when items differ, and
            // the caller relies on that to clear item fields.
            var firstLabel = lowLabelList.FirstOrDefault();

            // A single non-mixed child always matches itself; this also skips the SN lookup.
            if (lowLabelList.Count == 1 && !firstLabel.IsMixPacking)
            {
                return true;
            }

            //验证包装物料是否都一致
            if (lowLabelList.Any(f => f.ItemId != firstLabel.ItemId))
            {
                // Recorded before any early return, so the caller learns that items differ even
                // when a later check also fails.
                itemDiffPacks.Add(curPackNo);
                // Throws only when the setting is explicitly false and the call does not come from
                // unbinding; a null setting never throws here.
                if (IsMixItemPacking != null && IsMixItemPacking == false && !isFromUnBind)
                    throw new ValidationException("当前配置不允许混物料包装".L10N());
            }

            //验证箱明细是否混装
            if (lowLabelList.Any(p => p.IsMixPacking))
            {
                // One already-mixed child is enough to make the parent mixed, whatever the other
                // children hold.
                return false;
            }

            //验证包装数据的物料作业单位、批次是否一致
            if (lowLabelList.Any(f => f.ItemId != firstLabel.ItemId || f.ItemExtPropName != firstLabel.ItemExtPropName ||
                                      f.PackingTypeId != firstLabel.PackingTypeId || f.Lot != firstLabel.Lot ||
                                      f.IsSequence != firstLabel.IsSequence || f.ItemPackageRuleId != firstLabel.ItemPackageRuleId))
            {
                return false;
            }

            // When a lot is set, equal Lot values are treated as enough, and the individual
            // attributes are compared only for lot-less labels.
            if (firstLabel.Lot.IsNullOrEmpty())
            {
                //如果未启用依照批次分组，则再验证12个批次属性是否一致
                if (lowLabelList.Any(f => f.ProductionDate != firstLabel.ProductionDate ||
                                          f.InvalidDate != firstLabel.InvalidDate ||
                                          f.CollectTime != firstLabel.CollectTime ||
                                          f.ProductBatch != firstLabel.ProductBatch ||
                                          f.LotAtt05 != firstLabel.LotAtt05 || f.LotAtt06 != firstLabel.LotAtt06 ||
                                          f.LotAtt07 != firstLabel.LotAtt07 || f.LotAtt08 != firstLabel.LotAtt08 ||
                                          f.LotAtt09 != firstLabel.LotAtt09 || f.LotAtt10 != firstLabel.LotAtt10 ||
                                          f.LotAtt11 != firstLabel.LotAtt11 || f.LotAtt12 != firstLabel.LotAtt12))
                    return false;
            }

            //验证库存SN的仓库、库位、状态、LPN、货主、项目号、任务号是否一致
            var lowSnDic = lowLabelList.Select(f => f.No).ToDictionary(p => p);
            // A child matches the SN row whose Sn equals the child's No; children without an SN
            // row are not compared. If no row matches, the Any below sees an empty list and the
            // method returns true.
            var lowSnList = LabelSnDic.Where(p => lowSnDic.ContainsKey(p.Key)).Select(p => p.Value).ToList();
            lowSnList.ForEach(f =>
            {
                // A blank Lpn becomes "*" so that null and empty compare equal; this writes into
                // the shared LabelSnDic objects, so later calls and callers see "*".
                if (string.IsNullOrEmpty(f.Lpn)) f.Lpn = "*";
            });
            var firstSn = lowSnList.FirstOrDefault();
            //验证SN的数据是否一致
            if (lowSnList.Any(f =>
                f.WarehouseId != firstSn.WarehouseId || f.StorageLocationId != firstSn.StorageLocationId ||
                f.OnhandState != firstSn.OnhandState || f.Lpn != firstSn.Lpn || f.StorerCode != firstSn.StorerCode ||
                f.ProjectNo != firstSn.ProjectNo || f.TaskNo != firstSn.TaskNo))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 更新批次12属性
        /// </summary>
        /// <param name="parLabel"></param>
        /// <param name="fromLabel"></param>
        private void UpdateLot12Data(LabelCollectData parLabel, LabelCollectData fromLabel = null)
        {
            // Called without fromLabel, this sets every lot field to null, which is how mixed
            // parents lose their lot data.
            parLabel.Lot = fromLabel?.Lot;
            parLabel.LotAtt05 = fromLabel?.LotAtt05;
            parLabel.LotAtt06 = fromLabel?.LotAtt06;
            parLabel.LotAtt07 = fromLabel?.LotAtt07;
            parLabel.LotAtt08 = fromLabel?.LotAtt08;
            parLabel.LotAtt09 = fromLabel?.LotAtt09;
            parLabel.LotAtt10 = fromLabel?.LotAtt10;
            parLabel.LotAtt11 = fromLabel?.LotAtt11;
            parLabel.LotAtt12 = fromLabel?.LotAtt12;
            parLabel.ProductionDate = fromLabel?.ProductionDate;
            parLabel.InvalidDate = fromLabel?.InvalidDate;
            parLabel.CollectTime = fromLabel?.CollectTime;
            parLabel.ProductBatch = fromLabel?.ProductBatch;
        }


        /// <summary>
        /// 更新父级混物料包装
        /// </summary>
        /// <param name="curLabel">上级箱标签</param>
        /// <param name="isFromUnBind">是否来自解绑</param>
        private void UpdateParentMixPackage(LabelCollectData curLabel, bool isFromUnBind)
        {
            // Children come from packageNoDataDic by this box's No; a box with no child group
            // there is scrapped in memory.
            var curPackNo = curLabel.No;
            //获取明细物料
            if (!packageNoDataDic.TryGetValue(curPackNo, out var lowLabelList))
            {
                //如果上级箱下级为空,则箱自动标识报废
                curLabel.IsScrapped = true;
                // Setting IsScrapped in memory matters, because the grandparent is processed one
                // level later and its filter below then leaves this box out of its sums.
                scrappedLabelIds.Add(curLabel.Id);
                return;
            }

            //过滤掉已标识已报废的子箱
            lowLabelList = lowLabelList.Where(p => p.IsScrapped == false).ToList();

            // All children may already be scrapped, for example boxes emptied in the level below,
            // so the parent is scrapped too.
            if (!lowLabelList.Any())
            {
                //如果上级箱下级为空,则箱自动标识报废
                curLabel.IsScrapped = true;
                scrappedLabelIds.Add(curLabel.Id);
                return;
            }

            var firstChildLabel = lowLabelList.FirstOrDefault();

            //获取物料包装规则信息
            ItemPackageRuleDtlData ruledetail = null;

            // ruledetail becomes the rule level just above the child's packing unit. For example,
            // with levels Index 1 piece, 2 inner box and 3 carton, a child packed as inner box
            // (Index 2) gives carton (Index 3). A child at the top level, or one without a rule,
            // leaves ruledetail null.
            if (firstChildLabel.ItemPackageRuleId != null)
            {
                ruleDetailDic.TryGetValue(firstChildLabel.ItemPackageRuleId.Value, out var rulelist);
                var ruledetailTmp =
                    rulelist.FirstOrDefault(f => f.PackageUnitId == firstChildLabel.PackingTypeId);
                ruledetail = rulelist.Where(f => f.Index > ruledetailTmp.Index).OrderBy(f => f.Index).FirstOrDefault();
            }


            var itemDiffPacks = new List<string>();
            //混装数据
            if (lowLabelList.Any(f => f.PackingTypeId != firstChildLabel.PackingTypeId) &&
                IsMixItemPacking != null && IsMixItemPacking == false)
            {
                ruledetail = null; //如果规格不一样，也无法合并
            }

            // When mixing is forbidden, every parent must be the next rule level of its children,
            // so a missing level stops the whole run.
            if (ruledetail == null && IsMixItemPacking != null && IsMixItemPacking == false)
            {
                throw new ValidationException("当前配置不允许混物料包装，需按包装规则层级打包".L10N());
            }

            // May throw when items differ and mixing is forbidden.
            var isAllSame = CheckIsAllSame(curPackNo, lowLabelList, itemDiffPacks, isFromUnBind);

            //判断下级箱包装数据是否都相同
            if (ruledetail == null || !isAllSame)
            {
                // Mixed branch: lot, customer, order, purchase and extended-property values are
                // cleared because the children do not share them.
                UpdateLot12Data(curLabel);
                curLabel.CustomerId = null;
                curLabel.OrderNo = curLabel.PurchaseUnit = null;
                curLabel.PurchaseQty = null;
                curLabel.IsMixPacking = true;
                curLabel.ItemExtProp = curLabel.ItemExtPropName = null;

                // Different items, or no next rule level, leave the box with no item or packing
                // type. The same item with, for example, different lots keeps the item and steps
                // the packing type up one rule level.
                if (itemDiffPacks.Contains(curPackNo) || ruledetail == null)
                {
                    //物料不一致，则包装规格为箱包装规格，并且清空物料信息，因为它为非包装标签
                    curLabel.PackingTypeId = curLabel.ItemId = curLabel.ItemPackageRuleId = null;
                }
                else
                {
                    //存在下级包装规格，则上级包装规格增加
                    curLabel.ItemPackageRuleId = firstChildLabel.ItemPackageRuleId;
                    curLabel.ItemId = firstChildLabel.ItemId;
                    curLabel.PackingTypeId = ruledetail.PackageUnitId;
                }
            }
            else
            {
                // Uniform branch: all children agree, so the first child stands for them all;
                // ruledetail cannot be null here because of the condition above.
                UpdateLot12Data(curLabel, firstChildLabel);
                curLabel.CustomerId = firstChildLabel.CustomerId;
                curLabel.OrderNo = firstChildLabel.OrderNo;
                curLabel.PurchaseUnit = firstChildLabel.PurchaseUnit;
                curLabel.PurchaseQty = firstChildLabel.PurchaseQty;
                curLabel.IsMixPacking = false;
                curLabel.ItemExtProp = firstChildLabel.ItemExtProp;
                curLabel.ItemExtPropName = firstChildLabel.ItemExtPropName;
                curLabel.SourceId = firstChildLabel.SourceId;
                curLabel.SourceData = firstChildLabel.SourceData;

                //由于相同的相同的物料属性包装规则一致，取第一个明细的包装规则即可
                curLabel.ItemPackageRuleId = firstChildLabel.ItemPackageRuleId;
                curLabel.ItemId = firstChildLabel.ItemId;
                curLabel.PackingTypeId = ruledetail.PackageUnitId;
            }

            // Sums cover only non-scrapped direct children, and PackedQty counts those children
            // rather than leaf items. For example, children with Qty 10, 10 and 5 give Qty 25 and
            // PackedQty 3.
            curLabel.Qty = lowLabelList.Sum(t => t.Qty);
            curLabel.SetQty = lowLabelList.Sum(t => t.SetQty);
            curLabel.XPlateQty = lowLabelList.Sum(t => t.XPlateQty);
            curLabel.PackedQty = lowLabelList.Count;

            //将其值赋到对象的包装代码里面
            var curPackSb = JoinLabelUpdateFileds(curLabel);
            // Labels whose new values produce the same key are collected together so that
            // UpdateMixDatas can write them with a single update.
            if (updateLabelDic.ContainsKey(curPackSb.ToString()))
            {
                updateLabelDic[curPackSb.ToString()].Add(curLabel);
            }
            else
            {
                updateLabelDic.Add(curPackSb.ToString(), new List<LabelCollectData>() { curLabel });
            }
        }


        /// <summary>
        /// 拼接标签将要更新字段字符串集合，用于判断将要更新的数据是否相等，用于合并更新
        /// </summary>
        /// <param name="curLabel"></param>
        /// <returns></returns>
        private StringBuilder JoinLabelUpdateFileds(LabelCollectData curLabel)
        {
            // Appends the new values in a fixed order without separators; StringBuilder appends
            // nothing for null and "True" or "False" for bools, so two labels get the same key
            // when these values render identically.
            var curPackSb = new StringBuilder();

            curPackSb.Append(curLabel.CustomerId);
            curPackSb.Append(curLabel.OrderNo);
            curPackSb.Append(curLabel.PurchaseUnit);
            curPackSb.Append(curLabel.PurchaseQty);
            curPackSb.Append(curLabel.IsMixPacking);
            curPackSb.Append(curLabel.ItemExtProp);
            curPackSb.Append(curLabel.SourceData);
            curPackSb.Append(curLabel.SourceId);
            curPackSb.Append(curLabel.Lot);

            curPackSb.Append(curLabel.LotAtt05);
            curPackSb.Append(curLabel.LotAtt06);
            curPackSb.Append(curLabel.LotAtt07);
            curPackSb.Append(curLabel.LotAtt08);
            curPackSb.Append(curLabel.LotAtt09);
            curPackSb.Append(curLabel.LotAtt10);
            curPackSb.Append(curLabel.LotAtt11);
            curPackSb.Append(curLabel.LotAtt12);
            curPackSb.Append(curLabel.ProductionDate);
            curPackSb.Append(curLabel.InvalidDate);
            curPackSb.Append(curLabel.CollectTime);
            curPackSb.Append(curLabel.ProductBatch);

            curPackSb.Append(curLabel.ItemPackageRuleId);
            curPackSb.Append(curLabel.ItemId);
            curPackSb.Append(curLabel.PackingTypeId);

            curPackSb.Append(curLabel.Qty);
            curPackSb.Append(curLabel.SetQty);
            curPackSb.Append(curLabel.XPlateQty);
            curPackSb.Append(curLabel.PackedQty);
            return curPackSb;
        }


        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            // The mixing setting is read at most once per instance and only when the caller has
            // not already set it.
            if (IsMixItemPacking == null)
            {
                IsMixItemPacking = AppRuntime.Service.Resolve<PackingLabelExController>()
                    .GetPackingLabelExIsMixItem();
            }

            if (LabelTreeDic == null)
            {
                // A caller may preset LabelTreeDic; otherwise it is loaded from the box numbers
                // given to Execute and keyed by label No.
                LabelTreeDic = packingLabelExDao.GetPackingLabelDatasTree(_mixDic.Keys.ToList())
                    .ToDictionary(p => p.No);
            }

            // RootId values identify whole trees, so SN location data is fetched for every tree
            // the loaded labels belong to.
            var rootIds = LabelTreeDic.Values.Select(p => p.RootId).Distinct().ToDictionary(p => p);

            //分组好包装箱集合
            packageNoDataDic = LabelTreeDic.Values.Where(p => p.PackageNo.IsNotEmpty())
                .GroupBy(p => p.PackageNo)
                .ToDictionary(p => p.Key, p => p.ToList());

            //SN库位信息
            LabelSnDic = packingLabelSnService.GetLabelSnLocationDatasByRootIds(rootIds.Keys.ToList())
                .ToDictionary(p => p.Sn);

            //包装规则及规则明细
            var packageController = AppRuntime.Service.Resolve<PackageController>();
            // The lifted comparison `> 0` is false for null, which drops labels without a rule
            // before .Value is read.
            var ruleIds = LabelTreeDic.Values.Where(p => p.ItemPackageRuleId > 0).Select(p => p.ItemPackageRuleId.Value)
                .Distinct().ToList();
            var ruleDetailDatas = packageController.GetItemPackageRuleDtlDatas(ruleIds);
            ruleDetailDic = ruleDetailDatas.GroupBy(p => p.ItemPackageRuleId)
                .ToDictionary(p => p.Key, p => p.ToList());
        }

        /// <summary>
        /// 更新上级包装标签
        /// </summary>
        /// <param name="updatePackageNos"></param>
        private void UpdateMixLabels(List<string> updatePackageNos, bool isFromUnBind = false)
        {
            // Works breadth-first: it processes one level of boxes, collects their parents, and
            // recurses on the distinct parents until a level has none. For example, if A and B sit
            // in C and C sits in D, [A,B] leads to [C] and then [D], and recursion stops because D
            // has no PackageNo.
            var parPackNos = new List<string>();
            foreach (var packNo in updatePackageNos)
            {
                var curPackNo = packNo;
                //已更新最上层的根箱号就不再执行任何操作
                if (hasUpdateParentNoDic.ContainsKey(curPackNo))
                {
                    // A box already recomputed is skipped, so shared parents and repeated numbers
                    // are not processed or queued twice.
                    continue;
                }

                LabelTreeDic.TryGetValue(curPackNo, out var curLabel);
                if (hasUpdateParentNoDic.ContainsKey(curPackNo) && curLabel.IsScrapped == false)
                {
                    break;
                }

                // Parents are processed in the call after their level, so they read the children's
                // in-memory values updated in that level.
                UpdateParentMixPackage(curLabel, isFromUnBind);
                //修改完当前层，记录已更新的箱号
                hasUpdateParentNoDic.Add(curPackNo, curLabel.Id);
                //修改完当前层，往外层继续找上级
                if (curLabel.PackageNo.IsNotEmpty())
                {
                    // Parent numbers may repeat here when siblings share a parent; they are made
                    // distinct before recursing.
                    parPackNos.Add(curLabel.PackageNo);
                }
            }

            if (parPackNos.Count > 0)
            {
                // Recursion depth equals the number of levels above the given boxes.
                UpdateMixLabels(parPackNos.Distinct().ToList(), isFromUnBind);
            }
        }


        /// <summary>
        /// 更新混物料更新到包装数据
        /// </summary>
        private void UpdateMixDatas()
        {
            //没有需要更新的项
            if (!(updateLabelDic.Count > 0))
            {
                return;
            }

            // One update is issued per group; the first label supplies the values because every
            // label in the group produced the same key.
            updateLabelDic.ForEach(item =>
            {
                var ids = item.Value.Select(p => p.Id).ToList();
                var curLabel = item.Value.FirstOrDefault();
                // Routed through UpdatePackingLabels so each changed group is logged as
                // OperateType.Changed.
                UpdatePackingLabels(ids, query =>
                {
                    query.Set(p => p.CustomerId, curLabel.CustomerId);
                    query.Set(p => p.OrderNo, curLabel.OrderNo);
                    query.Set(p => p.PurchaseUnit, curLabel.PurchaseUnit);
                    query.Set(p => p.PurchaseQty, curLabel.PurchaseQty);
                    query.Set(p => p.IsMixPacking, curLabel.IsMixPacking);
                    query.Set(p => p.ItemExtProp, curLabel.ItemExtProp);
                    query.Set(p => p.ItemExtPropName, curLabel.ItemExtPropName);
                    query.Set(p => p.SourceData, curLabel.SourceData);
                    query.Set(p => p.SourceId, curLabel.SourceId);

                    query.Set(p => p.Lot, curLabel.Lot);
                    query.Set(p => p.LotAtt05, curLabel.LotAtt05);
                    query.Set(p => p.LotAtt06, curLabel.LotAtt06);
                    query.Set(p => p.LotAtt07, curLabel.LotAtt07);
                    query.Set(p => p.LotAtt08, curLabel.LotAtt08);
                    query.Set(p => p.LotAtt09, curLabel.LotAtt09);
                    query.Set(p => p.LotAtt10, curLabel.LotAtt10);
                    query.Set(p => p.LotAtt11, curLabel.LotAtt11);
                    query.Set(p => p.LotAtt12, curLabel.LotAtt12);
                    query.Set(p => p.ProductionDate, curLabel.ProductionDate);
                    query.Set(p => p.InvalidDate, curLabel.InvalidDate);
                    query.Set(p => p.CollectTime, curLabel.CollectTime);
                    query.Set(p => p.ProductBatch, curLabel.ProductBatch);

                    query.Set(p => p.ItemPackageRuleId, curLabel.ItemPackageRuleId);
                    query.Set(p => p.ItemId, curLabel.ItemId);
                    query.Set(p => p.PackingTypeId, curLabel.PackingTypeId);

                    query.Set(p => p.Qty, curLabel.Qty);
                    query.Set(p => p.SetQty, curLabel.SetQty);
                    query.Set(p => p.XPlateQty, curLabel.XPlateQty);
                    query.Set(p => p.PackedQty, curLabel.PackedQty);
                }, OperateType.Changed);
            });
        }

        /// <summary>
        /// 报废箱
        /// </summary>
        private void ScrapLabels()
        {
            if (!scrappedLabelIds.Any())
            {
                return;
            }

            // Scrapped boxes are detached from their parent and made their own root (RootId set to
            // their own Id); this calls the DAO directly, so no log rows are written.
            packingLabelExDao.UpdatePackingLabels(scrappedLabelIds, query =>
            {
                query.Set(p => p.PackageNo, (string)null);
                query.Set(p => p.RootId, p => p.Id);
                query.Set(p => p.IsScrapped, true);
            });
        }

        #region 对外方法

        /// <summary>
        /// 执行逻辑
        /// </summary>
        /// <param name="mixNos"></param>
        /// <param name="isFromUnBind">是否来自解绑，解绑的子箱物料一定会不一样，所以此参数为true不抛异常</param>
        public void Execute(List<string> mixNos, bool isFromUnBind = false)
        {
            // A null or all-blank list returns before anything is loaded or written.
            if (mixNos == null)
                return;
            //获取混物料箱号
            var mixNoList = mixNos.Where(p => p.IsNotEmpty()).Distinct().ToList();
            if (!mixNoList.Any())
            {
                return;
            }

            // Kept only so LoadData can use the requested numbers as its load keys.
            _mixDic = mixNoList.ToDictionary(p => p);

            LoadData();

            // The requested boxes themselves are recomputed first, followed by their ancestors.
            UpdateMixLabels(mixNoList, isFromUnBind);

            //更新父级数据到数据库
            UpdateMixDatas();

            // Runs after UpdateMixDatas; scrapped boxes never enter updateLabelDic because
            // UpdateParentMixPackage returns before adding them.
            ScrapLabels();
        }

        #endregion
    }
}

/*
 * Works on packing labels (barcodes) in parent–child packing hierarchies. It binds scanned labels
 * under a new parent label one packing level up, and builds display rows for a barcode scanned on
 * the PC binding screen. It also unbinds a label's children, checks whether label numbers exist,
 * and merges labels into a new or existing empty label. Checks throw ValidationException with
 * localized messages. Writes run inside a "WMS" SingleTransactionScope whose Complete is reached
 * only after every step before it succeeds.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Resources;
using CYVIVO.WMS.Labels;
using CYVIVO.Recheck.Common;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Core.Common;
using CYVIVO.Packages;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory;
using System.Data;
using CYVIVO.Common.Prints;
using CYVIVO.Items;
using CYVIVO.EventMessages;
using CYVIVO.Core.Labels;
using Newtonsoft.Json;

namespace CYVIVO.WMS.Common
{
    public partial class PackingLabelExController : DomainController, IPackingLabel
    {

        /// <summary>
        /// 与PC端进行扫描绑定预装箱
        /// </summary>
        public virtual ScanPrintReturnData PcScanBinding(List<string> barCodes)
        {
            // The result is filled only after all checks and writes succeed, and is returned after
            // the transaction is completed.
            var rst = new ScanPrintReturnData();
            // Reads, validation and writes all share this scope, so a ValidationException thrown
            // anywhere below skips Complete.
            using (SingleTransactionScope transaction = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // Every path through the template region below either sets this or throws, so 0 is
                // never returned.
                double templateId = 0; //获取打印模板

                #region 验证
                // The lowest-level base data of all scanned barcodes must share one item, e.g.
                // items 5 and 5 pass while 5 and 7 throw.
                var lowestLabelBaseDatas = Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(barCodes);
                if (lowestLabelBaseDatas.Select(f => f.ItemId.Value).Distinct().Count() > 1)
                {
                    throw new ValidationException("不能混物料包装".L10N());
                }
                // The scanned labels themselves must all sit at one packing type, because a single
                // parent level is computed from the first one.
                var packingLabelExs = Service.Resolve<PackingLabelExService>().GetPackingLabels(barCodes);
                if (packingLabelExs.Select(f => f.PackingTypeId.Value).Distinct().Count() > 1)
                    throw new ValidationException("需要打包的包装不是同一个层级".L10N());
                #endregion

                #region 获取打包条码数据，根据传入的条码
                var lowestLabel = lowestLabelBaseDatas.FirstOrDefault();
                // The item and packing type of the first entries stand for the whole scan, which
                // the two distinct-count checks above make valid.
                var parTypeId = packingLabelExs.FirstOrDefault().PackingTypeId.Value;
                var sortUnites = Service.Resolve<PackageController>().GetSortPackingUnitsByItemId(lowestLabel.ItemId.Value);
                var curUnit = sortUnites.FirstOrDefault(f => f.PackingUnit.Id == parTypeId);
                // The parent level is the first unit, in the order GetSortPackingUnitsByItemId
                // returns, with a SortIndex above the current one. Example: boxes at index 2 among
                // units 1, 2 and 3 give the unit at index 3.
                var parUnit = sortUnites.FirstOrDefault(f => f.SortIndex > curUnit.SortIndex);
                if (parUnit == null) throw new ValidationException("当前包装已经是最高级包装".L10N());
                #endregion

                #region 打印模板
                // The template comes from the rule detail of the parent level when it has one,
                // then from the label default template, else the call fails.
                var rule = Service.Resolve<PackageController>().GetItemPackageRuleDetail(lowestLabel.ItemPackageRuleId.Value, parUnit.PackingUnit.Id);
                if (rule?.PrintTemplateId.HasValue == true)
                    templateId = rule.PrintTemplateId.Value;
                else
                {
                    var defaultTemplate = GetPackingLabelExDefaultTemplate();
                    if (defaultTemplate == null)
                        throw new ValidationException("请配置包装规则明细打印模板或标签默认打印模板".L10N());
                    templateId = defaultTemplate.Id;
                }
                #endregion

                #region 封装绑定信息
                //显示部分
                var firstPacking = packingLabelExs.First();
                // Creates the parent label at the parent unit's level, taking the collect flag,
                // item and package rule from the first scanned label.
                var newPackLabelEx = CreatedPackLabelExData(string.Empty, packingLabelExs, firstPacking.IsCollect, firstPacking.ItemId, firstPacking.ItemPackageRuleId, parUnit.PackingUnit.Id, true);
                //更新绑定包装表
                UpdateBindLabelAssign(packingLabelExs.Select(a => a.No).ToList(), newPackLabelEx);
                //有多个扫描的句柄组，封装子包装到父包装
                if (packingLabelExs.Count > 1)
                    Service.Resolve<UpdateMixLabelService>().UpdatePackMix(new List<string> { newPackLabelEx.No });
                #endregion

                rst.PackageNo = newPackLabelEx.No;
                rst.TemplateId = templateId;
                rst.PackingLabels = new List<PackingLabelEx>();
                // The returned labels are the ones loaded before binding.
                packingLabelExs.ForEach(p => { rst.PackingLabels.Add(p); });
                transaction.Complete();
                return rst;
            }
        }

        /// <summary>
        /// 条码扫描（实际就是物料包装规则明细的加载）-PC
        /// </summary>
        /// <param name="barcode">扫描的条码</param>
        /// <param name="hasScanSns">已扫描的条码</param>
        /// <param name="isPortal">是否门户</param>
        /// <returns></returns>
        public virtual List<PcScanBindData> ScanPackNo(string barcode, List<string> hasScanSns, bool isPortal)
        {
            #region PC
            var packingLabelExService = Service.Resolve<PackingLabelExService>();
            // View properties are loaded because ItemCode, ItemName and the other display fields
            // are copied into the result row below.
            var label = packingLabelExService.GetPackingLabel(barcode, true, new EagerLoadOptions().LoadWithViewProperty());
            // Rejects a barcode for which no label was loaded.
            packingLabelExService.ValidateNullPackingLabel(label, barcode);

            // A label that already has a parent is checked through its topmost ancestor against
            // pile details. A loose label is checked directly, and any pile detail row for it
            // means it is already bound to an LPN.
            if (label.PackageNo.IsNotEmpty() == true)
            {   // 如果是上级包装
                var lowestLabelBase = Service.Resolve<PackingLabelExService>().GetHighestLabelBaseData(barcode);
                Service.Resolve<PileController>().ValidatePileDtlSns(new List<string> { lowestLabelBase.No });
            }
            else
            {
                int pileDtlSnCount = Service.Resolve<PileController>().GetPileDtlCountBySn(barcode);
                if (pileDtlSnCount > 0)
                    throw new ValidationException("条码在垛表中已绑定LPN".L10nFormat(barcode));
            }

            // 没有绑物料，或者没有包装类型，则用第一次扫描的物料包装规则
            var hasValueItem = false;
            // A label lacking an item or packing type borrows rule, item and lot from the first
            // already-scanned barcode. On a first scan it is rejected, so the first-scan branch
            // below always has both values. PackingTypeId stays unset, and hasValueItem tells
            // GetOutLabels the values were borrowed.
            if (label.ItemId == null || label.PackingTypeId == null)
            {
                if (hasScanSns.Count == 0) throw new ValidationException("不能扫描混物料包装或空标签".L10N());
                var lableEx = Service.Resolve<PackingLabelExService>().GetPackingLabel(hasScanSns.First(), false);
                label.ItemPackageRuleId = lableEx.ItemPackageRuleId;
                label.ItemId = lableEx.ItemId;
                label.Lot = lableEx.Lot;
                hasValueItem = true;
            }

            var itemId = label.ItemId.Value;
            var rule = RF.GetById<ItemPackageRule>(label.ItemPackageRuleId, null);
            // The rule must exist and have at least one detail, since levels and quantities come
            // from its details.
            if (rule == null || rule.ItemPackageRuleDetailList.Count == 0) throw new ValidationException("包装规则不存在，请检查包装规则数据".L10N());
#pragma warning disable CS0618 // 类型或成员已过时
            var details = rule.ItemPackageRuleDetailList;
#pragma warning restore CS0618 // 类型或成员已过时
            var sortUnites = Service.Resolve<PackageController>().GetSortPackingUnitsByRuleDtls(details);
            // Holds the unit with the largest SortIndex, used below to reject a label already at
            // the top type.
            var minSortUnit = sortUnites.OrderByDescending(f => f.SortIndex).FirstOrDefault();

            var data = new List<PcScanBindData>();
            var pcScanData = new PcScanBindData
            {
                ItemCode = label.ItemCode,
                ItemName = label.ItemName,
                ItemExtPropName = label.ItemExtPropName,
                ItemSpecificationModel = label.ItemSpecificationModel,
                ItemPackageRuleCode = label.ItemPackageRuleCode,
                ItemUnitName = label.ItemUnitName,
                Lot = label.Lot,
                No = label.No,
                PackingTypeName = label.PackingTypeName,
                Qty = label.Qty,
            };

            var itemstock = Service.Resolve<ItemExtController>().GetItemStockData(itemId);
            LabelSnLocationData locationData = null;
            // Only the SNNoCarrier serial model looks up SN locations. The first location of the
            // barcode's lowest labels that is not OutStorage is kept, and it stays null when there
            // is none or the model differs.
            if (itemstock.SerialModel == SerialModel.SNNoCarrier)
            {
                var lowestLabels = Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(barcode);
                List<LabelSnLocationData> locationDatas = Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(lowestLabels.Select(f => f.No).ToList());
                if (locationDatas.Count > 0)
                    locationData = locationDatas.FirstOrDefault(f => f.SNState != SNState.OutStorage);
            }

            // A first scan starts a new parent: the row reports one package out of LevelQty and
            // the label's quantity out of the parent detail's Qty. Example: parent detail LevelQty
            // 4 and Qty 40 with a scanned box of 10 gives 1/4 and 10/40, not full.
            if (hasScanSns.Count == 0)
            {
                var curUnit = sortUnites.FirstOrDefault(f => f.PackingUnit.Id == label.PackingTypeId.Value);
                var parUnit = sortUnites.FirstOrDefault(f => f.SortIndex > curUnit.SortIndex);
                if (parUnit == null)
                    throw new ValidationException("当前包装已是最高层级，请扫描内包装条码".L10N());

                var parRuleDetail = details.FirstOrDefault(f => f.PackageUnitId == parUnit.PackingUnit.Id);

                // On a first scan the label must not already have a parent.
                if (label.PackageNo.IsNotEmpty() == true)
                    throw new ValidationException("标签不能有上级条码".L10N());

                if (label.PackingTypeId.HasValue && label.PackingTypeId.Value == minSortUnit.PackingUnit.Id)
                    throw new ValidationException("标签不能是包装规则中的最高包装类型".L10N());

                pcScanData.PackQty = 1;
                pcScanData.PackQtyFull = parRuleDetail.LevelQty;
                pcScanData.ProductQty = label.Qty;
                pcScanData.ProductQtyFull = parRuleDetail.Qty;
                // With LevelQty 1, a single scanned label fills the parent at once.
                if (parRuleDetail.LevelQty == 1m) pcScanData.IsFull = true;
                data.Add(pcScanData);
            }
            else
            {
                // Later scans go to GetOutLabels with all the state gathered above, and it fills
                // data.
                GetOutLabels(label, hasScanSns, sortUnites, itemstock, locationData, rule, hasValueItem, isPortal, pcScanData, data);
            }

            return data;
            #endregion
        }

        /// <summary>
        /// 检查包装条码逆向
        /// </summary>
        /// <param name="packingLabelList"></param>
        public virtual void PcbCheckWhReturn(EntityList<PackingLabelEx> packingLabelList)
        {

        }

        /// <summary>
        /// PCB与普通物料逆向
        /// </summary>
        /// <param name="no">有效包装条码档</param>
        /// <returns></returns>
        public virtual List<LabelEagerData> UnBindingLowerPackingLableData(string no)
        {
            var packingLabelService = Service.Resolve<PackingLabelExService>();
            // A null result is reported as a label that is missing or scrapped.
            var pl = packingLabelService.GetPackingLabel(no, false);
            if (pl == null)
                throw new ValidationException("条码[{0}]不存在或已作废".L10nFormat(no));

            // Runs on the single label before the children are loaded and before the transaction
            // opens.
            PcbCheckWhReturn(new EntityList<PackingLabelEx> { pl });

            // The children are found by parent number, and a label without children is rejected.
            var bindInfo = Service.Resolve<PackingLabelExService>().GetLabelEagerDataByParentNos(no);
            if (bindInfo.Count == 0)
                throw new ValidationException("条码[{0}]不存在下级条码".L10nFormat(no));

            using (SingleTransactionScope transaction = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // Only child entries with a non-empty PackageNo are unbound. The returned bindInfo
                // is the list read before unbinding, so it still shows the old bindings.
                var packingLabelNos = bindInfo.Where(p => !p.PackageNo.IsNullOrEmpty()).Select(p => p.No).ToList();
                packingLabelService.UnBindingPackingLabels(packingLabelNos, null, true, true);
                transaction.Complete();
            }
            return bindInfo;
        }

        /// <summary>
        /// 当前条码数组中是否存在已有的条码
        /// </summary>
        public virtual bool CheckIsExistSn(List<string> noList)
        {
            int result = 0;
            // Each call of the delegate adds its own count, with 1000 passed as the size argument,
            // so the total covers every group of numbers SplitDataExecute passes in. Any match at
            // all makes the result true.
            noList.SplitDataExecute(nos =>
            {
                result += Query<PackingLabelEx>().Where(p => nos.Contains(p.No)).Count();
            }, 1000);
            return result > 0;
        }

        #region PCB/普通物料包装条码 合并
        /// <summary>
        /// 条码合并
        /// </summary>
        /// <param name="newLabelNo">新包装</param>
        /// <param name="isSequence">是否按批次顺序向条码中依次填入包装数量</param>
        /// <param name="state">状态</param>
        /// <param name="itemPackageRuleId">物料包装规则ID</param>
        /// <param name="packingTypeId">包装类型ID</param>
        /// <param name="noList">条码集合</param>
        /// <returns></returns>
        public virtual string PackingLabelMergeData(string newLabelNo, bool isSequence, string state, double itemPackageRuleId, double packingTypeId, List<string> noList)
        {
            // The count comparison below treats any number without a loaded label as not found.
            EntityList<PackingLabelEx> packingLabelList = Service.Resolve<PackingLabelExService>().GetPackingLabels(noList);

            if (noList.Count == 0) throw new ValidationException("未存在扫描明细".L10N());

            if (noList.Count != packingLabelList.Count)
                throw new ValidationException("未找到条码数据".L10N());

            // The message lists every scrapped number, joined by commas.
            if (packingLabelList.Any(p => p.IsScrapped))
                throw new ValidationException("条码{0}已经作废不能进行操作".L10nFormat(string.Join(",", packingLabelList.Where(p => p.IsScrapped).Select(p => p.No).ToList())));

            // Only labels without children can be merged.
            int result = Service.Resolve<PackingLabelExService>().CheckHasSonCount(noList);
            if (result > 0) throw new ValidationException("扫描记录中有存在下级包装".L10N());

            PackingLabelEx detail = packingLabelList.FirstOrDefault();
            // All labels must share the first label's PackageNo, which also holds when none of
            // them has a parent.
            if (detail != null && packingLabelList.Any(p => p.PackageNo != detail.PackageNo))
                throw new ValidationException("扫描记录中存在不同的上级包装号".L10N());

            var packLabelIds = packingLabelList.Select(p => p.Id).ToList();
            var packingLabelSns = Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatasByLabelIds(packLabelIds);
            // Labels with no SN records pass; otherwise every SN must be InStorage or OutStorage.
            if (packingLabelSns.Count > 0 && packingLabelSns.Any(p => p.SNState != SNState.InStorage && p.SNState != SNState.OutStorage))
                throw new ValidationException("扫描记录中存在序列状态不是入库或出库状态的标签".L10N());

            PackingLabelEx newPackingLabel = new PackingLabelEx();
            // An empty number or "*" means a new label is created inside the transaction. Any
            // other number must name an existing label with zero quantity, unless that label is
            // mix packing.
            if (newLabelNo.IsNotEmpty() && newLabelNo != "*")
            {
                newPackingLabel = Service.Resolve<PackingLabelExService>().GetPackingLabel(newLabelNo, false);
                if (newPackingLabel == null)
                    throw new ValidationException("新标签:[{0}]不存在或已作废".L10nFormat(newLabelNo));

                if (!newPackingLabel.IsMixPacking && newPackingLabel.Qty != 0)
                    throw new ValidationException("新标签:[{0}]必须是空标签".L10nFormat(newLabelNo));
            }

            List<string> packingNos = new List<string>();
            // Since all labels share one parent, checking the topmost ancestor of the first label
            // covers the whole set. Without a parent, the scanned numbers themselves are checked
            // against pile details.
            if (detail.PackageNo.IsNotEmpty())
            {
                var labelEntity = Service.Resolve<PackingLabelExService>().GetHighestLabelBaseData(detail.No);
                packingNos.Add(labelEntity.No);
            }
            else //没有上级的情况
            {
                packingNos.AddRange(noList); //添加扫描的包装条码
            }
            if (packingNos.Any())
            { //验证垛表是否绑定
                Service.Resolve<PileController>().ValidatePileDtlSns(packingNos);
            }

            // Runs after all the checks above and before any write.
            ValidLabelMergeData(packingLabelList);

            using (SingleTransactionScope transaction = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                if (newLabelNo.IsNullOrEmpty() || newLabelNo == "*")
                { //没有新条码时,创建新条码档
                    var itemPackageRuleDetail = new ItemPackageRuleDetail();
                    // 获取当前物料的规则明细
#pragma warning disable CS0618 // 类型或成员已过时
                    var itemPackageRule = RF.GetById<ItemPackageRule>(itemPackageRuleId);
#pragma warning restore CS0618 // 类型或成员已过时
                    // A missing rule, or one without details, leaves the blank detail created
                    // above in place. A null result comes only from a rule lacking a detail for
                    // packingTypeId.
                    if (itemPackageRule != null && itemPackageRule.ItemPackageRuleDetailList.Count > 0)
                        itemPackageRuleDetail = itemPackageRule.ItemPackageRuleDetailList.FirstOrDefault(p => p.PackageUnitId == packingTypeId);

                    if (itemPackageRuleDetail == null)
                        throw new ValidationException("物料包装规则明细不正确".L10N());

                    // The generated number also replaces newLabelNo, so the merge update and the
                    // return value use it.
                    newPackingLabel.No = GetLabelNo(itemPackageRuleDetail);
                    newLabelNo = newPackingLabel.No;
                }

                // Only the first SN record, possibly null, is passed on to the merge.
                var packingLabelSn = packingLabelSns.FirstOrDefault();
                CreateLabelMergeData(newPackingLabel, packingLabelList, isSequence, packingLabelSn);
                // Runs after CreateLabelMergeData inside the same transaction, using the final
                // label number.
                MergeUpdateSetQty(newLabelNo, packingLabelList);
                transaction.Complete();
            }
            return newLabelNo;
        }

        /// <summary>
        /// 合并包装数量
        /// </summary>
        /// <param name="newLabelNo">新包装条码</param>
        /// <param name="packingLabelList">合并之前的条码列表</param>
        public virtual void MergeUpdateSetQty(string newLabelNo, EntityList<PackingLabelEx> packingLabelList)
        {

        }

        /// <summary>
        /// 验证合并数据
        /// </summary>
        /// <param name="labels">待合并条码</param>
        public virtual void ValidLabelMergeData(EntityList<PackingLabelEx> labels)
        {

        }

        #endregion

    }
}

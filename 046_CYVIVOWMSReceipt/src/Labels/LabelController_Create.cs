/*
 * Maintains packing labels after they are generated: records prints, scraps, unbinds and deletes
 * labels once bindings, pile links and serial states pass the checks, and resolves print
 * templates. It also derives lot expiry dates from shelf life, creates empty mixed-packing labels
 * from a number rule, and reads labels and label serial rows in chunks of ids or numbers. Most
 * write operations run their checks first and then change data inside a DbAccesserFactory
 * transaction scope, some on the "master" connection.
 */
namespace CYVIVO.WMS.Receipt.Labels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.Common.Configs;
    using CYVIVO.Common.NumberRules;
    using CYVIVO.Common.Prints;
    using CYVIVO.Core.Common;
    using CYVIVO.Core.Common.Controllers;
    using CYVIVO.Core.Enums;
    using CYVIVO.Data;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Inventory.Piles;
    using CYVIVO.Packages;
    using CYVIVO.WMS.Common;
    using CYVIVO.WMS.Labels;
    using CYVIVO.WMS.Receipt.Labels.Configs;
    using CYVIVO.WMS.Receipt.Labels.ViewModels;

    /// <summary>
    /// 标签控制器
    /// </summary>
    public partial class LabelController
    {
        /// <summary>
        /// 打印标签
        /// </summary>
        /// <param name="labelList"></param>
        public virtual void LabelPrint(EntityList<PackingLabelEx> labelList)
        {
            // An empty list is rejected before the scope opens.
            if (labelList.Count == 0) throw new ValidationException("标签条码为0不能进行打印".L10N());
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                // One timestamp is shared by all labels of the call.
                var now = DateTime.Now;
                var ids = labelList.Select(f => f.Id).ToList();

                AppRuntime.Service.Resolve<PackingLabelExService>().UpdatePackingLabels(ids, (query) =>
                {
                    // PrintTimes is raised from its stored value, so reprints add up: a label
                    // printed twice has PrintTimes 2.
                    query.Set(p => p.PrintTimes, p => p.PrintTimes + 1).Set(p => p.IsPrinted, true)
                        .Set(p => p.PrintDate, now);
                }, OperateType.Print);

                scope.Complete();
            }
        }

        /// <summary>
        /// 打印标签
        /// </summary>
        /// <param name="labelIdList"></param>
        public virtual void LabelPrint(List<double> labelIdList)
        {
            // Same update as the entity overload, taking the ids directly.
            if (labelIdList.Count == 0) throw new ValidationException("标签条码为0不能进行打印".L10N());
            using (var scope = DbAccesserFactory.TransactionScope())
            {
                var now = DateTime.Now;

                AppRuntime.Service.Resolve<PackingLabelExService>().UpdatePackingLabels(labelIdList, (query) =>
                {
                    query.Set(p => p.PrintTimes, p => p.PrintTimes + 1);
                    query.Set(p => p.IsPrinted, true);
                    query.Set(p => p.PrintDate, now);
                }, OperateType.Print);

                scope.Complete();
            }
        }

        /// <summary>
        /// 作废标签
        /// </summary>
        /// <param name="idList"></param>
        public virtual void LabelScrap(List<double> idList)
        {
            List<LabelBaseData> datas = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(idList);
            // All checks run before any change; a label still inside a parent must be unbound
            // first.
            if (datas.Any(p => p.PackageNo.IsNotEmpty())) throw new ValidationException("作废的条码有上级条码，请先解除绑定".L10N());

            var labelNos = datas.Select(p => p.No).ToList();

            // Labels bound to an LPN in a pile cannot be scrapped.
            var dtl = AppRuntime.Service.Resolve<PileController>().GetPileDtlSnsBySn(labelNos);
            if (dtl.Any())
                throw new ValidationException("作废的条码[{0}]在垛表中已绑定LPN".L10nFormat(String.Join(",", dtl)));

            // Nor can labels that are still parents of non-scrapped labels; the message lists
            // every requested number, not only the parents.
            var haveSonCount = AppRuntime.Service.Resolve<PackingLabelExService>().CheckHasSonCount(labelNos);
            if (haveSonCount > 0)
                throw new ValidationException("要作废的条码[{0}],不能作为上级条码被其他非作废的条码绑定!".L10nFormat(String.Join(",", labelNos)));

            var sequenceIdList = datas.Where(p => p.IsSequence).Select(p => p.Id).ToList();
            var snDatas = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatasByLabelIds(sequenceIdList);
            // Serial labels can be scrapped only when none of their serial rows is in Receive,
            // Allocate, Create or WaitReturn state.
            if (snDatas.Any(p => p.SNState == SNState.Receive || p.SNState == SNState.Allocate || p.SNState == SNState.Create || p.SNState == SNState.WaitReturn))
                throw new ValidationException("要作废的条码[{0}]是序列号的,序列状态不能是入库、分配、创建、待退状态的".L10nFormat(String.Join(",", snDatas.Select(p => p.Sn).Distinct().ToList())));

            using (var scope = DbAccesserFactory.TransactionScope("master"))
            {
                AppRuntime.Service.Resolve<PackingLabelExService>().UpdatePackingLabels(idList, query => { query.Set(a => a.IsScrapped, true); }, OperateType.LabelScrap);
                scope.Complete();
            }
        }

        /// <summary>
        /// 从标签解除绑定
        /// </summary>
        /// <param name="idList"></param>
        public virtual void LabelUnBinding(List<double> idList, bool isPt = false)
        {
            var service = AppRuntime.Service.Resolve<PackingLabelExService>();
            var trees = service.GetPackingLabelDatasTree(idList);
            if (isPt)
            {
                //标签解绑判定采购收货的
                var ids = trees.Where(p => p.AsnNo.IsNotEmpty() && p.SourceId > 0).Select(p => p.SourceId.Value).Distinct().ToList();
                // For the purchase-side unbind, ASN details the labels point to are checked with
                // CheckAsnState against Save, and a true result blocks the unbind.
                var check = AppRuntime.Service.Resolve<AsnService>().CheckAsnState(ids, AsnState.Save);
                if (check)
                    throw new ValidationException("标签有ASN明细，但明细不是保存状态！".L10N());
            }

            // ToDictionary throws on duplicate ids.
            var dic = idList.ToDictionary(p => p);
            // Only the numbers of the requested labels are unbound; the whole tree list is passed
            // along with them.
            var labelNos = trees.Where(p => dic.ContainsKey(p.Id)).Select(p => p.No).Distinct()
                .ToList();

            using (var scope = DbAccesserFactory.TransactionScope("master"))
            {
                service.UnBindingPackingLabels(labelNos, trees, true, true);
                scope.Complete();
            }
        }

        /// <summary>
        /// 获取打印模板
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<PrintTemplate> GetPrintTemplates(string qualifiedName)
        {
            var result = new EntityList<PrintTemplate>();
            // Templates come from the label-number configuration for AsnDetail; only enabled ones
            // of the given entity type are returned, and an unset rule yields an empty list.
            var configValue = ConfigService.GetConfig(new LabelNoConfig(), typeof(AsnDetail));
            if (configValue.LabelNoRule != null && configValue.LabelNoRule.TemplateList.Count > 0)
            {
                foreach (var item in configValue.LabelNoRule.TemplateList)
                {
                    if (item.Template.EntityType == qualifiedName && item.Template.State == State.Enabled)
                        result.Add(item.Template);
                }
            }

            return result;
        }

        /// <summary>
        /// 获取打印模板
        /// </summary>
        /// <returns></returns>
        public virtual PrintTemplate GetPrintTemplate(ItemPackageRuleDetail itemPackageRuleDetail)
        {
            if (itemPackageRuleDetail != null && itemPackageRuleDetail.PrintTemplateId != null)
            {
                // The template is reloaded by id to check its state; a disabled one blocks
                // printing. Without a rule detail or a template id an exception is thrown instead
                // of returning null.
                var pr = RF.GetById<PrintTemplate>(itemPackageRuleDetail.PrintTemplateId.Value);

                if (pr.State == State.Disabled) throw new ValidationException("打印模板禁用不能进行打印操作!".L10N());
                return itemPackageRuleDetail.PrintTemplate;
            }

            throw new ValidationException("物料包装规则明细未维护打印模板,请维护后再进行打印操作!".L10N());
        }

        /// <summary>
        /// 获取激活的模板
        /// </summary>
        /// <param name="entityType">类型</param>
        /// <param name="info">分页信息</param>
        /// <param name="keyword">关键词</param>
        /// <returns></returns>
        public virtual EntityList<PrintTemplate> GetPrintTemplatesByType(string entityType, PagingInfo info = null, string keyword = "")
        {
            var query = Query<PrintTemplate>()
                .Where(p => p.State == State.Enabled)
                .Where(p => p.EntityType.Contains(entityType));

            if (keyword.IsNotEmpty()) query.Where(p => p.FileName.Contains(keyword));
            // Enabled templates whose EntityType contains the given type, paged by info.
            return query.ToList(info);
        }

        /// <summary>
        /// 获取实效日期
        /// </summary>
        /// <param name="asnDtl"></param>
        /// <returns></returns>
        public virtual DateTime? GetLotInvalidDate(AsnDetail asnDtl)
        {
            // Priority: an explicit LotAtt02, else LotAtt01, CollectDate or CreateDate plus
            // ShelfLife days, e.g. ShelfLife 30 gives the production date plus 30 days. Any
            // exception is caught and leaves the result null.
            DateTime? invalidateDate = null;
            try
            {
                if (asnDtl != null)
                {
                    var mdlItem = GetItemStockData(asnDtl.ItemId);
                    if (asnDtl.LotAtt02.HasValue)
                    {
                        invalidateDate = asnDtl.LotAtt02;
                    }
                    else if (asnDtl.LotAtt01.HasValue)
                    {
                        invalidateDate = GetShelfLifeDate(mdlItem, asnDtl.LotAtt01.Value);
                    }
                    else if (asnDtl.CollectDate.HasValue)
                    {
                        invalidateDate = GetShelfLifeDate(mdlItem, asnDtl.CollectDate.Value);
                    }
                    else
                    {
                        invalidateDate = GetShelfLifeDate(mdlItem, asnDtl.CreateDate);
                    }
                }
            }
            catch { }

            return invalidateDate;
        }

        /// <summary>
        /// First stock data row of the item with view properties, null if none.
        /// </summary>
        public virtual ItemStockData GetItemStockData(double itemId)
        {
            return this.Query<ItemStockData>()
                .Where(p => p.ItemId == itemId)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual DateTime? GetShelfLifeDate(ItemStockData itemStockdata, DateTime date)
        {
            DateTime? result = null;
            if (itemStockdata != null)
            {
                // ShelfLife is cast to int, so a fraction is dropped: 30.9 gives 30 days.
                result = date.AddDays((int)itemStockdata.ShelfLife.Value);
            }

            return result;
        }

        /// <summary>
        /// Rejects a missing or a disabled template.
        /// </summary>
        public virtual void ValidateTemplate(PrintTemplate template)
        {
            if (template == null)
            {
                throw new ValidationException("模板不存在!".L10N());
            }

            if (template.State == State.Disabled)
            {
                throw new ValidationException("当前模板已被禁用,请重新选择!".L10N());
            }
        }

        /// <summary>
        /// 删除标签-用于打印
        /// </summary>
        /// <param name="idList"></param>
        public virtual void LabelDelete(List<double> idList)
        {
            List<LabelBaseData> labels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(idList);

            //启用ERP序列号
            IEnumerable<double?> itemIds = labels.Where(t => !t.IsScrapped).Select(t => t.ItemId);
            // Any non-scrapped label of an item under ERP serial management blocks the whole
            // delete.
            bool hasSnManage = DB.Query<ItemStockData>()
                .Where(t => itemIds.Contains(t.ItemId))
                .Where(t => t.IsSnManage == true)
                .Count() > 0;
            if (hasSnManage)
            {
                throw new ValidationException("物料在ERP启用序列号管理，不允许删除序列号".L10N());
            }

            // A label still inside a parent must be unbound first.
            if (labels.Any(p => p.PackageNo.IsNotEmpty())) throw new ValidationException("删除的条码有上级条码，请先解除绑定".L10N());

            // Labels created by user id 1 cannot be deleted.
            if (labels.Any(t => t.CreateBy == 1)) throw new ValidationException("删除的条码存在系统管理员创建，无法删除".L10N());

            var labelNos = labels.Select(p => p.No).ToList();
            // Labels that are still parents of non-scrapped labels cannot be deleted.
            var haveSonCount = AppRuntime.Service.Resolve<PackingLabelExService>().CheckHasSonCount(labelNos);
            if (haveSonCount > 0)
                throw new ValidationException("要删除的条码[{0}],不能作为上级条码被其他非作废的条码绑定!".L10nFormat(String.Join(",", labelNos)));

            var sequenceIdList = labels.Where(p => p.IsSequence).Select(p => p.Id).ToList();
            var snDatas = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatasByLabelIds(sequenceIdList);
            // Serial labels can be deleted only when every serial row is in Shipment state.
            if (snDatas.Any(p => p.SNState != SNState.Shipment))
                throw new ValidationException("要删除的条码[{0}]是序列号的,序列状态必须为出库".L10nFormat(String.Join(",", snDatas.Select(p => p.Sn).Distinct().ToList())));

            using (var scope = DbAccesserFactory.TransactionScope("master"))
            {
                AppRuntime.Service.Resolve<PackingLabelExService>().DeletePackingLabels(idList);
                scope.Complete();
            }
        }

        /// <summary>
        /// 生成混合包装标签
        /// </summary>
        /// <param name="model"></param>
        /// <param name="supplierId">供应商id，如果有，就生成</param>
        /// <returns></returns>
        public virtual MixPackingPrintData GenerationMixPackingLabel(MixPackingLabelViewModel model, double? supplierId = null)
        {
            // Errors do not propagate: the message goes into ErrMsg, and since Complete is not
            // reached the scope keeps nothing.
            MixPackingPrintData result = new MixPackingPrintData();
            try
            {
                // A number rule and a positive quantity are required.
                if (!model.NumberRuleId.HasValue || model.Qty <= 0) throw new ValidationException("数据不完整".L10N());

                using (var scope = DbAccesserFactory.TransactionScope())
                {
                    var packingLabels = new EntityList<PackingLabelEx>();

                    // Qty numbers are produced by the chosen number rule.
                    var snCount = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(model.NumberRuleId.Value, model.Qty).ToList();
                    if (snCount.Count() != snCount.Distinct().Count())
                        throw new ValidationException("当前编码规则生成的条码有重复，请检查所选的编码规则");

                    // BeginSn and EndSn are the first and last numbers in string order; they are
                    // set before the existence check, so a failed result still carries them.
                    result.BeginSn = snCount.OrderBy(p => p).FirstOrDefault();
                    result.EndSn = snCount.OrderBy(p => p).LastOrDefault();
                    result.SnList = snCount;

                    // A count above 0 of already existing labels rejects the batch.
                    var notExist = AppRuntime.Service.Resolve<PackingLabelExService>().CheckLabelExists(snCount);
                    if (notExist > 0) throw new ValidationException("当前编码规则生成的条码已存在，请检查所选的编码规则");

                    var batchIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<PackingLabelEx>(snCount.Count);
                    var i = 0;

                    foreach (var t in snCount)
                    {
                        var packingLabel = new PackingLabelEx();
                        packingLabel.Id = batchIds[i];
                        i++;
                        packingLabel.RootId = packingLabel.Id;
                        packingLabel.No = t;
                        // Empty labels: Qty 0, SourceType "EmptyPack", no item or ASN, supplier
                        // only when given.
                        packingLabel.Qty = 0;

                        packingLabel.GenerateDate = DateTime.Now;
                        packingLabel.IsPrinted = false;
                        packingLabel.PrintTimes = 0;
                        packingLabel.IsScrapped = false;
                        packingLabel.PrintDate = null;
                        packingLabel.SupplierId = supplierId;
                        packingLabel.SourceType = "EmptyPack";
                        packingLabel.GenerateLotFlag = model.GenerateLotFlag;
                        packingLabels.Add(packingLabel);
                    }

                    AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(packingLabels, OperateType.Receive);

                    scope.Complete();
                }
            }
            catch (Exception ex)
            {
                result.ErrMsg = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 根据编码取得标签
        /// </summary>
        /// <param name="noList"></param>
        public virtual EntityList<PackingLabelEx> GetPackingLabelExByNos(List<string> noList)
        {
            // Numbers are queried in chunks and the results joined into one list.
            return noList.SplitContains<PackingLabelEx, string>(nos =>
            {
                return Query<PackingLabelEx>()
                    .Where(s => nos.Contains(s.No))
                    .ToList();
            });
        }

        /// <summary>
        /// 根据最外层的Id取得标签
        /// </summary>
        /// <param name="rootIdList"></param>
        public virtual EntityList<PackingLabelEx> GetRootPackingLabelExs(List<double> rootIdList)
        {
            return rootIdList.SplitContains<PackingLabelEx, double>(ids =>
            {
                // Only root labels (Id equals RootId) whose PortalSourceId is in the list.
                return Query<PackingLabelEx>()
                    .Where(s => ids.Contains((double)s.PortalSourceId) && s.Id == s.RootId)
                    .ToList();
            });
        }

        /// <summary>
        /// 物流标签全部删除
        /// </summary>
        /// <param name="idList">物流标签ID的List</param>
        public virtual void LabelDeleteAll(List<double> idList)
        {
            // Per chunk of 1000 ids: serial check, ASN line check, then deletes of labels, their
            // PackingLabelSn rows and AsnSn rows by label number.
            DataProcessEx.SplitDataExecute(idList, ids =>
            {
                EntityList<PackingLabelEx> packs = Query<PackingLabelEx>().Where(p => ids.Contains(p.Id)).ToList();
                IEnumerable<double?> itemIds = packs.Select(t => t.ItemId).Distinct();
                var query = Query<ItemStockData>()
                    .Where(t => itemIds.Contains(t.ItemId))
                    .Where(t => t.IsSnManage == true);
                bool hasSnManage = query.Count() > 0;
                AppRuntime.Logger.Info($"标签打印删除所有标签：query={query.ToString()}hasSnManage={hasSnManage.ToString()}");
                if (hasSnManage)
                {
                    throw new ValidationException("物料在ERP启用序列号管理，不允许删除序列号".L10N());
                }
                PackingLabelEx label = packs.FirstOrDefault();
                List<string> lableNos = packs.Select(p => p.No).ToList();
                // The ASN and line checks use the first label of the chunk.
                Asn asn = Query<Asn>().Where(p => p.No == label.AsnNo).FirstOrDefault();
                // With delivery details on, a received quantity on the delivery line blocks the
                // delete; otherwise the ASN detail must be in Save or Audit state and its
                // ActualQty is reset to 0.
                if (asn.IsEnableDelivery)
                {
                    AsnDeliveryDetail asnDeliveryDetail = asn.AsnDeliveryDetailList.Where(p => p.LineNo == label.DeliveryLineNo).FirstOrDefault();
                    if (asnDeliveryDetail.ReceiveQty > 0) throw new ValidationException("该ASN单据启用送货明细且该行送货明细已收数量大于0，标签不允许删除！".L10N());
                }
                else
                {
                    AsnDetail asnDetail = asn.AsnDetailList.Where(p => p.LineNo == label.SourceData).FirstOrDefault();
                    if (asnDetail.AsnState != AsnState.Save && asnDetail.AsnState != AsnState.Audit) throw new ValidationException("该ASN单据该行收货明细不是保存或审核状态，标签不允许删除！".L10N());

                    DB.Update<AsnDetail>().Set(p => p.ActualQty, 0).Where(p => p.LineNo == label.SourceData && p.AsnId == asn.Id).Execute();
                }

                DB.Delete<PackingLabelEx>().Where(p => ids.Contains(p.Id)).Execute();
                DB.Delete<PackingLabelSn>().Where(p => ids.Contains(p.PackingLabelId)).Execute();
                DB.Delete<AsnSn>().Where(p => lableNos.Contains(p.SN)).Execute();
            }, 1000);
        }

        /// <summary>
        ///  清空箱关系，箱标签作废
        /// </summary>
        /// <param name="idList"></param>
        public virtual void LabelDeleteAllBox(List<double> idList)
        {
            DataProcessEx.SplitDataExecute(idList, ids =>
            {
                // Every label under the given roots, grouped by packing-type name.
                var dic = Query<PackingLabelEx>().Where(p => ids.Contains(p.RootId)).ToList(options: new EagerLoadOptions().LoadWithViewProperty()).GroupBy(p => p.PackingTypeName).ToDictionary(p => p.Key, p => p.ToList());

                // Inner labels are found by their packing-type name. A chunk without any has no
                // inner labels to unbind.
                List<PackingLabelEx> inList;
                if (!dic.TryGetValue("主单位", out inList)) inList = new List<PackingLabelEx>();
                var inlabels = inList.Select(p => p.Id).ToList();

                //解除关系
                if (inlabels.Count > 0) LabelUnBinding(inlabels);


                var innos = inList.Select(p => p.No).ToList();

                DataProcessEx.SplitDataExecute(innos, nos =>
                {
                    // Serial rows of the unbound inner labels lose their package number.
                    DB.Update<AsnSn>().Set(p => p.PackageNo, "").Where(p => nos.Contains(p.SN)).Execute();
                }, 1000);


                // Only the labels whose own id was given are deleted; the inner labels stay,
                // unbound.
                DB.Delete<PackingLabelEx>().Where(p => ids.Contains(p.Id)).Execute();
            }, 1000);
        }

        /// <summary>
        /// 检查asn单，如果没有就拦截掉
        /// </summary>
        /// <param name="asnNo"></param>
        /// <param name="labelAsnNo"></param>
        public void ValidateAsnNo(string asnNo, string labelAsnNo, bool hasOutStorageSn, bool hasSnManage)
        {
            //检查asn单，如果没有就拦截掉
            var asn = Query<Asn>().Where(p => p.No == asnNo).FirstOrDefault();
            // An unknown ASN number is rejected first.
            if (asn == null)
            {
                throw new ValidationException("扫描标签对应ASN单:[{0}]不存在！".L10nFormat(asnNo));
            }
            // Purchase ASNs get their own message for a label of another ASN.
            if (asn.OrderType == OrderType.Purchase && asnNo != labelAsnNo)
            {
                throw new ValidationException("扫描标签不属于该采购入库单!".L10N());
            }
            // Any remaining mismatch between the ASN and the label's ASN throws; hasSnManage only
            // picks the message.
            if (asnNo != labelAsnNo)
            {
                if (!hasSnManage)
                {
                    throw new ValidationException("物料不是序列号管理物料，扫描的标签不属于ASN单【{0}】创建的，不允许扫描".L10nFormat(asnNo));
                }
                if (hasSnManage)
                {
                    throw new ValidationException("物料启用ERP序列号管理，扫描序列号不关联ASN单【{0}】，请使用【序列号收货】功能收货".L10nFormat(asnNo));
                }
            }

        }


        public virtual EntityList<PackingLabelEx> GetLabelsById(List<double> ids, EagerLoadOptions elo)
        {
            // Ids go 1000 at a time and the results are appended in chunk order.
            EntityList<PackingLabelEx> labels = new EntityList<PackingLabelEx>();
            DataProcessEx.SplitDataExecute(ids, list =>
            {
                labels.AddRange(Query<PackingLabelEx>().Where(p => list.Contains(p.Id)).ToList(options: elo));
            }, 1000);
            return labels;
        }

        public virtual EntityList<PackingLabelSn> GetPackingLabels(List<string> labelNos, EagerLoadOptions elo)
        {
            EntityList<PackingLabelSn> labelSns = new EntityList<PackingLabelSn>();
            DataProcessEx.SplitDataExecute(labelNos, list =>
            {
                // Serial rows of non-scrapped labels whose number is in the list.
                labelSns.AddRange(Query<PackingLabelSn>()
                .Join<PackingLabelEx>((x, y) => (x.PackingLabelId == y.Id && list.Contains(y.No) && !y.IsScrapped))
                .ToList(options: elo)
                );
            }, 1000);
            return labelSns;
        }

        public virtual EntityList<PackingLabelSn> GetLabelSnsByCode(List<string> labelNos, EagerLoadOptions elo)
        {
            EntityList<PackingLabelSn> labelSns = new EntityList<PackingLabelSn>();
            DataProcessEx.SplitDataExecute(labelNos, list =>
            {
                // Also matches labels whose PackageNo is in the list, so serial rows of inner
                // labels under the given boxes are returned as well.
                labelSns.AddRange(Query<PackingLabelSn>()
                    .Join<PackingLabelEx>((x, y) => (x.PackingLabelId == y.Id && (list.Contains(y.No) || list.Contains(y.PackageNo)) && !y.IsScrapped))
                    .ToList(options: elo));
            }, 1000);
            return labelSns;
        }
    }
}

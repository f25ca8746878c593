/*
 * Handles teardown and rework of production designs and their volume segments. It reverts a
 * super-to-big split, deletes work-order details, volume segments or whole designs, and clones
 * chosen segments into a new reproduction design. Reads go through Query and
 * VolumeNoSortieController. Writes go through RepositoryFactory.Save with a PersistenceStatus, or
 * directly through DB.Delete, DB.Update and raw SQL. Most writes run inside an "MES" transaction
 * scope that is completed only as its last step, so an exception inside a scope skips Complete.
 * Two read helpers return a contract's sale-order line numbers and a summary ProductionVolume
 * built from items and work orders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common.InvOrg;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Items.Items.Enums;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.ProductionVolumes.Enums;
using CYVIVO.MES.WorkOrders;
using CYVIVO.SO.SaleOrders;

namespace CYVIVO.MES.ProductionDesigns
{
    public partial class ProductionDesignController : DomainController
    {
        /// <summary>
        /// 超转大：恢复原卷号段并删除由其生成的卷号段
        /// </summary>
        /// <param name="prodVolumeId">生产卷号段ID</param>
        public virtual void CancelSuperToBig(double prodVolumeId)
        {
            // Looks up the segments that share the selected segment's old volume; an empty result
            // means the selection no longer exists, and nothing is written.
            var sameOldVolumes = AppRuntime.Service.Resolve<VolumeNoSortieController>().GetSameOldVolumeProductionVolumes(prodVolumeId);
            if (!sameOldVolumes.Any())
                throw new ValidationException("数据异常：找不到选择的数据，请刷新再试。".L10N());

            // The first segment's OldVolumeId is used, falling back to 0 when it is null.
            double oldVolumeId = sameOldVolumes.FirstOrDefault()?.OldVolumeId ?? 0;
            // Table and column names come from the entity metadata, so the hand-written SQL below
            // follows the ProductionVolume mapping.
            var meta = ((RepositoryBase)RepositoryFactory.Find<ProductionVolume>()).EntityMeta;
            string tableName = meta.TableMeta.TableName;
            string phantomColumn = meta.Property(PhantomEntityExtension.IS_PHANTOMProperty).ColumnMeta?.ColumnName;
            string invOrgColumn = meta.Property(InvOrgIdExtension.INV_ORG_IDProperty).ColumnMeta?.ColumnName;
            string idColumn = meta.Property(Entity.IdProperty).ColumnMeta.ColumnName;

            using (var tran = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // Clears the phantom flag on the original volume row, limited to the current
                // inventory org; with oldVolumeId 12 and InvOrg 3 the filter reads "id = (12) AND
                // inv_org = 3".
                string sql = string.Format("UPDATE {0} SET {1} = 0 WHERE {2} = ({3}) AND {4} = {5}",
                    tableName, phantomColumn, idColumn, oldVolumeId, invOrgColumn, AppRuntime.InvOrg);
                // A separate accessor on the same "MES" database runs the raw update inside the
                // open scope.
                using (var dba = DbAccesserFactory.Create("MES"))
                {
                    dba.ExecuteNonQuery(sql);
                }
                // Deletes every segment generated from that old volume, which includes the one the
                // user selected.
                DB.Delete<ProductionVolume>().Where(p => p.OldVolumeId == oldVolumeId).Execute();
                tran.Complete();
            }
        }

        /// <summary>
        /// 批量删除确认工单时生成的工单详细
        /// </summary>
        /// <param name="productionWorkOrderDtlIds">工单详细ID集合</param>
        public virtual void DeleteProductionWorkOrderDtls(List<double> productionWorkOrderDtlIds)
        {
            // Reloads the details by id so that only ids still present are deleted; ids with no
            // row are dropped here.
            var dtls = productionWorkOrderDtlIds.SplitContains<ProductionWorkOrderDtl, double>(splitIds =>
                Query<ProductionWorkOrderDtl>().Where(p => splitIds.Contains(p.Id)).ToList((PagingInfo)null, (EagerLoadOptions)null));
            // An empty or fully stale id list leaves this method without any delete.
            if (dtls.Count > 0)
            {
                var dtlIds = dtls.Select(p => p.Id);
                // Deletes run through SplitDataExecute with 1000 as the split size. This method
                // opens no transaction scope of its own.
                dtlIds.SplitDataExecute(ids =>
                {
                    DB.Delete<ProductionWorkOrderDtl>().Where(x => ids.Contains(x.Id)).Execute();
                }, 1000);
            }
        }

        /// <summary>
        /// 批量删除卷号段，已关联工单的不可删除
        /// </summary>
        /// <param name="prodVolumeIds">生产卷号段ID集合</param>
        public virtual void DeleteProductionVolume(List<double> prodVolumeIds)
        {
            // Loads the requested segments together with their ProductionWorkOrderDtlList, which
            // the loop checks.
            var volumes = AppRuntime.Service.Resolve<VolumeNoSortieController>().GetProductionVolumes(prodVolumeIds);
            foreach (var volume in volumes)
            {
                // A single segment with linked work-order details aborts the whole batch before
                // anything is saved.
                if (volume.ProductionWorkOrderDtlList.Count != 0)
                {
                    throw new ValidationException("卷号段【{0}】已关联工单,不可删除".L10nFormat(volume.VolumeNo));
                }
                // Marking Deleted lets the single Save call below issue all the deletes in one
                // transaction.
                volume.PersistenceStatus = PersistenceStatus.Deleted;
            }
            using (var tran = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(volumes);
                tran.Complete();
            }
        }

        /// <summary>
        /// 重产：以选择的卷号段生成新的生产设计及卷号段
        /// </summary>
        /// <param name="prodVolumeIds">生产卷号段ID集合</param>
        public virtual void Reproduction(List<double> prodVolumeIds)
        {
            var volumes = AppRuntime.Service.Resolve<VolumeNoSortieController>().GetProductionVolumes(prodVolumeIds);
            // Duplicate ids are counted once, so for ids [5,5,7] exactly two segments must be
            // found.
            if (volumes.Count != prodVolumeIds.Distinct().Count())
                throw new ValidationException("卷号段信息数据异常，查不到相关数据[ID:{0}]。".L10nFormat(string.Join(",", prodVolumeIds)));
            // Each source segment must come from a production note.
            if (volumes.Any(p => !p.ProductionNoteId.HasValue))
                throw new ValidationException("选择的卷号段存在通知单信息为空的数据，不符合重产要求。".L10N());
            // All source segments must share one grass-volume type; two or more distinct types
            // fail.
            if (volumes.GroupBy(p => p.GrassVolumeType).Count() > 1)
                throw new ValidationException("选择的卷号段存草卷类型不一致，不符合重产要求。".L10N());

            // Header fields of the new design are copied from the first segment's design only.
            var oldProdDesign = volumes.FirstOrDefault().ProductionDesign;
            var newProdDesign = new ProductionDesign
            {
                DesignNo = AppRuntime.Service.Resolve<CommonController>().GetNo<ProductionDesign>("生产设计".L10N()),
                ContractNo = oldProdDesign.ContractNo,
                AuditState = ProductionAuditState.ToAudit,
                Version = "重产",
                IsReproduction = ProductionType.Reproduction,
                CustomerShortName = oldProdDesign.CustomerShortName,
                DomesticForeignTrade = oldProdDesign.DomesticForeignTrade,
                ProductionDesignState = ProductionDesignState.New
            };
            // The Id is generated before saving so the cloned segments can point at it.
            newProdDesign.GenerateId();

            var newProductionVolumes = new EntityList<ProductionVolume>();
            volumes.ForEach(oldProdVolume =>
            {
                var newProdVolume = new ProductionVolume();
                // After cloning, the copy is moved to the new design and detached from its note,
                // and the old note number, contract line and volume number are kept in the Raw
                // fields.
                newProdVolume.Clone(oldProdVolume);
                newProdVolume.ProductionDesignId = newProdDesign.Id;
                newProdVolume.ProductionNoteId = null;
                newProdVolume.RawProductionNoteNo = oldProdVolume.ProductionNoteNo;
                newProdVolume.RawRowNum = oldProdVolume.ContractLineNo;
                newProdVolume.RawVolumeNo = oldProdVolume.VolumeNo;
                // Each new segment starts in the None state.
                newProdVolume.VolumeState = ProductionVolumeState.None;
                newProductionVolumes.Add(newProdVolume);
            });

            using (var tran = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // The design is saved before its segments so that their ProductionDesignId already
                // has a saved row.
                RepositoryFactory.Save(newProdDesign);
                RepositoryFactory.Save(newProductionVolumes);
                tran.Complete();
            }
        }

        /// <summary>
        /// 根据销售合同号获取销售合同行号集合
        /// </summary>
        /// <param name="contractNo">销售合同号</param>
        /// <returns>行号集合</returns>
        public virtual string[] GetContractLineNos(string contractNo)
        {
            // Collects line numbers of the contract's detail rows whose item MrpPerson starts with
            // "A".
            IList<string> lineNos = Query<SaleOrderDetail>()
                .Where(p => p.SaleOrder.Code == contractNo && p.Item.MrpPerson.StartsWith("A"))
                .Select(p => p.LineNo)
                .ToList<string>((PagingInfo)null);
            // When nothing matches, a single placeholder entry is returned, so the array is never
            // empty.
            if (!lineNos.Any()) lineNos.Add("无行号数据");
            return lineNos.ToArray();
        }

        /// <summary>
        /// 获取生产卷号段信息
        /// </summary>
        /// <param name="productionVolumeId">生产卷号段ID</param>
        /// <param name="itemCodes">物料代码集合</param>
        /// <param name="woIds">工单ID集合</param>
        /// <returns>生产卷号段信息</returns>
        public virtual ProductionVolume GetProductionVolumeInfo(double productionVolumeId, List<string> itemCodes, List<double> woIds)
        {
            // Subtracted from every BOM loss rate before display: LossRate 5.456 becomes 3.456,
            // rounded to 3.46, shown as "3.46%".
            int lossRateOffset = 2;
            var result = new ProductionVolume();
            var items = Query<Item>().Where(p => itemCodes.Contains(p.Code)).ToList((PagingInfo)null, new EagerLoadOptions().LoadWithViewProperty());
            var workOrders = Query<WorkOrder>().Where(p => woIds.Contains(p.Id)).ToList((PagingInfo)null, new EagerLoadOptions().LoadWithViewProperty());
            var workOrderBoms = Query<WorkOrderBom>().Where(p => woIds.Contains(p.WorkOrderId)).ToList((PagingInfo)null, new EagerLoadOptions().LoadWithViewProperty());

            // Consumption text is built per work order, deduplicated, then joined across work
            // orders.
            string consumption = "";
            foreach (var wo in workOrders)
            {
                string woConsumption = "";
                var boms = workOrderBoms.Where(p => p.WorkOrderId == wo.Id).ToList();
                foreach (var bom in boms)
                {
                    string itemGroupCode = bom.ItemGroupCodeView;
                    // Only BOM lines in these three item groups contribute to the consumption
                    // text.
                    if (itemGroupCode == "S000003" || itemGroupCode == "S000006" || itemGroupCode == "S000008")
                    {
                        string lossRate = "";
                        if (bom.LossRate.HasValue)
                        {
                            try
                            {
                                // A conversion failure is rethrown as a validation message naming
                                // the work order.
                                lossRate = Convert.ToString(Math.Round(Convert.ToDouble(bom.LossRate.Value - lossRateOffset), 2)) + "%";
                            }
                            catch (Exception ex)
                            {
                                throw new ValidationException("工单【{0}】的工单Bom的【损耗率】转换失败：{1}".L10nFormat(wo.No, ex.Message));
                            }
                        }
                        // Each entry is the specification model, five spaces and the loss rate.
                        // The rate part stays empty when the BOM has no LossRate.
                        if (woConsumption.IsNullOrEmpty())
                        {
                            woConsumption = bom.Item.SpecificationModel + "     " + lossRate;
                        }
                        else
                        {
                            woConsumption = woConsumption + "," + bom.Item.SpecificationModel + "     " + lossRate;
                        }
                    }
                }
                // Removes repeats within one work order. A work order with no qualifying BOM lines
                // yields one empty entry.
                var woConsumptions = woConsumption.Split(',').Distinct().ToList();
                if (consumption == "")
                {
                    consumption = string.Join(",", woConsumptions);
                }
                else
                {
                    consumption = consumption + "," + string.Join(",", woConsumptions);
                }
            }

            // A second Distinct removes entries repeated across work orders.
            var consumptions = consumption.Split(',').Distinct().ToList();
            // When a maximum-area product is found for the segment, it replaces the first item as
            // the source of the spec fields.
            var maxAreaItem = AppRuntime.Service.Resolve<LawnProdNoteController>().GetMaxAreaProduction(productionVolumeId);
            // With no matching items the result is returned with default values only.
            if (items.Any())
            {
                var item = items.FirstOrDefault();
                if (maxAreaItem != null) item = maxAreaItem;
                result.StitchRate = item.StitchRate;
                result.Gauge = item.Gauge;
                result.WalkNeedle = item.WalkNeedle;
                result.WeavingType = item.WeavingType;
                result.BaseClothType = item.BaseClothType;
                result.ShortBackAdheWay = item.ShortBackAdheWay;
                result.BackAdheWay = item.BackAdheWay;
                result.BaseCloth = item.BaseCloth;
                result.SilkWeight = item.GramWeight;
                result.PulloutGrade = item.PulloutGrade;
                // Silk names, yarn cost and lawn models are aggregated over all work orders and
                // items, not only the chosen item.
                result.SilkName = string.Join(",", workOrders.Select(p => p.SilkName).Distinct().ToList());
                result.TheoryYarnCost = workOrders.Sum(p => p.TheoryYarnCost);
                result.Consumption = string.Join(",", consumptions);
                result.LawnModel = string.Join(",", items.Select(p => p.SpecificationModel).Distinct().ToList());
                result.ProductType = item.ProductType;
                result.Model = item.SpecificationModel;
                // Each item is compared with the chosen item's values on seven fields. Any
                // difference throws, naming both item codes and the differing fields. WalkNeedle,
                // WeavingType and GramWeight are not compared.
                if (items.Count > 1)
                {
                    foreach (var other in items)
                    {
                        var diffFields = new List<string>();
                        if (other.StitchRate != result.StitchRate) diffFields.Add("织距");
                        if (other.Gauge != result.Gauge) diffFields.Add("行距");
                        if (other.BaseClothType != result.BaseClothType) diffFields.Add("底布类型");
                        if (other.ShortBackAdheWay != result.ShortBackAdheWay) diffFields.Add("背胶分类");
                        if (other.BackAdheWay != result.BackAdheWay) diffFields.Add("背胶方式");
                        if (other.BaseCloth != result.BaseCloth) diffFields.Add("底布");
                        if (other.PulloutGrade != result.PulloutGrade) diffFields.Add("拔脱力等级");
                        if (diffFields.Count > 0)
                            throw new ValidationException("获取的工单的产品[{0}]、[{1}]：以下字段[{2}]的信息不一致".L10nFormat(item.Code, other.Code, string.Join("、", diffFields)));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 批量删除生产设计数据，同时删除其卷号段及工单详细
        /// </summary>
        /// <param name="ids">生产设计ID集合</param>
        public virtual void DeleteProductionDesign(List<double> ids)
        {
            using (var tran = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                ids.SplitDataExecute(splitIds =>
                {
                    // UpdateDate is set on all requested designs first, inside the same scope, so
                    // a later validation failure leaves it uncommitted.
                    DB.Update<ProductionDesign>().Where(p => splitIds.Contains(p.Id)).Set(p => p.UpdateDate, DateTime.Now).Execute();
                }, 1000);

                // Any requested design not in New state aborts the whole delete.
                var notNewDesigns = ids.SplitContains<ProductionDesign, double>(splitIds =>
                    Query<ProductionDesign>()
                        .Where(p => splitIds.Contains(p.Id) && p.ProductionDesignState != ProductionDesignState.New)
                        .Select(p => p.DesignNo)
                        .ToList((PagingInfo)null, (EagerLoadOptions)null));
                if (notNewDesigns.Any())
                {
                    var designNos = notNewDesigns.Select(p => p.DesignNo);
                    throw new ValidationException("生产设计[{0}]不是[新建]状态，不能删除。".L10nFormat(string.Join(",", designNos)));
                }

                // Deletes cascade from children to parents: work-order details, then segments,
                // then designs.
                var volumes = ids.SplitContains<ProductionVolume, double>(splitIds =>
                    Query<ProductionVolume>().Where(p => splitIds.Contains(p.ProductionDesignId)).ToList((PagingInfo)null, (EagerLoadOptions)null));
                if (volumes.Count > 0)
                {
                    var volumeIds = volumes.Select(p => p.Id).ToList();
                    var dtls = volumeIds.SplitContains<ProductionWorkOrderDtl, double>(splitVolumeIds =>
                        Query<ProductionWorkOrderDtl>().Where(p => splitVolumeIds.Contains(p.ProductionVolumeId)).ToList((PagingInfo)null, (EagerLoadOptions)null));
                    if (dtls.Count > 0)
                    {
                        // Detail ids are deduplicated before the deletes run.
                        var dtlIds = dtls.Select(p => p.Id).Distinct().ToList();
                        dtlIds.SplitDataExecute(splitIds =>
                        {
                            DB.Delete<ProductionWorkOrderDtl>().Where(p => splitIds.Contains(p.Id)).Execute();
                        }, 1000);
                    }
                    volumeIds.SplitDataExecute(splitIds =>
                    {
                        DB.Delete<ProductionVolume>().Where(p => splitIds.Contains(p.Id)).Execute();
                    }, 1000);
                }

                // Designs are deleted last, once nothing in these tables refers to them.
                ids.SplitDataExecute(splitIds =>
                {
                    DB.Delete<ProductionDesign>().Where(p => splitIds.Contains(p.Id)).Execute();
                }, 1000);
                tran.Complete();
            }
        }
    }
}

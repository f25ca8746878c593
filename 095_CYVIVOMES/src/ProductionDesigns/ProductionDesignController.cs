/*
 * Partial controller for production designs that saves a batch of production volumes and offers
 * read queries for volumes, attachments and designs. Saving first checks widths. It then rebuilds
 * each linked work order's yarn summary from its BOM and writes it straight to the work order
 * rows. Next it derives each volume's production length, cost area, volume type and joint type,
 * and copies the work order summaries back onto the volumes. All volumes are then persisted in one
 * repository save. The remaining methods are filtered queries that use view-property eager
 * loading.
 */
using System;
using System.Collections.Generic;
using static System.Convert;
using System.Linq;
using static System.Math;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain.Validation;
using CYVIVO.Items.Items.Enums;
using Enums = CYVIVO.MES.ProductionVolumes.Enums;
using CYVIVO.MES.TufDissStandards;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;
using CYVIVO.Diagnostics;
using CYVIVO.EMS.Equipments;
using CYVIVO.Equipments;
using CYVIVO.Items;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.Warehouses;


namespace CYVIVO.MES.ProductionDesigns
{
    public partial class ProductionDesignController : DomainController
    {

        /// <summary>
        /// Reads and writes across several steps in a fixed order. Work order rows are updated
        /// before the loop that reads them back, so each volume picks up the freshly computed silk
        /// name, theory yarn cost and consumption.
        /// </summary>
        public virtual void SaveProductionVolume(EntityList<ProductionVolume> datas)
        {
            // A null or empty batch returns without touching anything, so the later FirstOrDefault
            // call always has an item.
            if (datas == null || datas.Count <= 0) return;
            //单卷生产，不需要关联工单明细
            #region [更新卷号段前需先检验幅宽]
            if (datas.Any(p => p.Width <= 0)) throw new ValidationException("卷号段的幅宽应该大于零".L10N());
            foreach (var item in datas)
            {
                decimal volumeWidth = item.Width;//卷号段幅宽
                var woList = item.ProductionWorkOrderDtlList;//工单明细
                // Example: detail widths 2 and 1.5 sum to 3.5, which is allowed for a volume width
                // of 4. Details of 2.5 and 2 sum to 4.5 and are rejected.
                decimal woDtlSumWidth = woList.Sum(m => m.Width);//工单明细幅宽和
                if (woDtlSumWidth > volumeWidth)
                {
                    throw new ValidationException("工单明细幅宽和不能大于卷号段幅宽".L10N());
                }
            }
            #endregion

            //1:更新"草丝名称"
            var woListDiff = datas.SelectMany(p => p.ProductionWorkOrderDtlList.Select(x => x.WorkOrder)).Distinct().ToList();//取工单不同的工单列表
            // Product and work order ids are collected as distinct lists so products and BOM lines
            // are each loaded in one query, not once per work order.
            List<double> productIdList = woListDiff.Select(p => p.ProductId).Distinct().ToList();
            var productList = Query<Items.Item>().Where(p => productIdList.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty());
            List<double> workOrderIdList = woListDiff.Select(p => p.Id).Distinct().ToList();//不同的工单ID
            var woBomList = Query<WorkOrderBom>().Where(p => workOrderIdList.Contains(p.WorkOrderId)).ToList(new EagerLoadOptions().LoadWithViewProperty());//工单Bom
            // Only BOM lines whose item group code is in this list count toward the silk name,
            // required quantity, cost detail and consumption.
            List<string> groupList = new List<string>() { "S000003", "S000006", "S000008" };//需筛选
            foreach (var wo in woListDiff)
            {
                string volumeValue = "";
                string specMode = "";
                decimal sumReqQty = 0;
                string yarnCostDetail = "";
                // The product is looked up in the preloaded list. A work order whose product id
                // was not found stops the whole save with a validation error.
                var product = productList.Where(p => p.Id == wo.ProductId).FirstOrDefault();//工单产品的产品主数据
                if (product == null) throw new ValidationException("没有找到Id【{0}】的物料".L10nFormat(wo.ProductId));
                var weaveWay = product.WeavingWay;//编织方式
                var groupNames = "";//物料组名称
                var woBomWhere = woBomList.Where(p => p.WorkOrderId == wo.Id).ToList();
                foreach (var bom in woBomWhere)
                {
                    var groupCode = bom.ItemGroupCodeView;
                    if (groupList.Contains(groupCode))//是草丝
                    {
                        // Each matching BOM item name is prefixed with the star, so items A and B
                        // give "☆A☆B".
                        groupNames += "☆" + bom.ItemName;//物料名称
                        sumReqQty += bom.RequireQty;//单可用量含损耗
                        if (yarnCostDetail.IsNullOrEmpty())
                        {
                            // Quantities are joined with "/", so required quantities 1.5 and 2
                            // give "1.5/2".
                            yarnCostDetail = Convert.ToDouble(bom.RequireQty).ToString();
                        }
                        else
                        {
                            yarnCostDetail += "/" + Convert.ToDouble(bom.RequireQty).ToString();
                        }
                        var lossRate = "";
                        if (bom.LossRate != null)
                        {
                            try
                            {
                                // The stored loss rate minus 2 is rounded to two decimals with "%"
                                // appended, so 5.256 becomes "3.26%". Any conversion error is
                                // rethrown as a validation error naming the work order.
                                lossRate = Convert.ToString(Round(Convert.ToDouble(bom.LossRate - 2), 2)) + "%";
                            }
                            catch (Exception ex)
                            {
                                throw new ValidationException("工单【{0}】的工单Bom的【损耗率】转换失败：{1}".L10nFormat(wo.No, ex.Message));
                            }
                        }

                        if (specMode.IsNullOrEmpty())
                        {
                            // Entries have the form "spec     rate" and are joined with commas.
                            // The continue skips the append for the first entry only.
                            specMode = bom.SpecificationModel + "     " + lossRate;
                            continue;
                        }
                        specMode += "," + bom.SpecificationModel + "     " + lossRate;
                    }
                }
                // Splitting on commas and taking Distinct drops repeated spec/rate pairs before
                // they are stored as consumption.
                var consumptions = specMode.Split(',').Distinct().ToList();

                //SILK_NAME = 编织方式 + 物料组名称
                volumeValue = "{0}{1}".FormatArgs(weaveWay, groupNames);
                // The silk name is the weaving way followed by the starred item names.
                if (volumeValue.IsNullOrEmpty())
                    throw new ValidationException("更新工单【{0}】的【草丝名称】失败：不能为空，请检查工单的产品的【编织方式】和工单Bom的物料组".L10nFormat(wo.No));

                //理论用量
                DB.Update<WorkOrder>().Where(p => p.Id == wo.Id).Set(p => p.SilkName, volumeValue).Set(p => p.TheoryYarnCost, sumReqQty)
                    .Set(p => p.Consumption, String.Join(",", consumptions)).Set(p => p.TheoryYarnCostDetail, yarnCostDetail).Execute();
            }

            // The customer short name is taken from the first volume's design, so the batch is
            // treated as belonging to one design.
            var productDesign = datas.FirstOrDefault().ProductionDesign;
            var customerShortName = productDesign.CustomerShortName;
            #region 更新产能       
            foreach (ProductionVolume obj in datas)
            {
                // A gauge of exactly "3/16" sets is52Mm to Is. A model of "CYP", or one containing
                // "Greenland", sets isPara.
                YesNo is52Mm = obj.Gauge == "3/16" ? YesNo.Is : YesNo.No;
                YesNo isPara = YesNo.No;

                if (!obj.LawnModel.IsNullOrEmpty())
                {
                    if (obj.LawnModel == "CYP" || obj.LawnModel.Contains("Greenland"))
                    {
                        isPara = YesNo.Is;
                    }
                }
                if (obj.CutType == CutType.Neat)
                {
                    // For neat cuts, the standard is first looked up with the customer short name
                    // and then retried with string.Empty in its place. If both lookups return
                    // null, TheoryCost becomes 0.
                    TufDissStandard tufDissStandard = GetTufDissStandard(is52Mm, isPara, obj, customerShortName);
                    if (tufDissStandard == null)
                    {
                        tufDissStandard = GetTufDissStandard(is52Mm, isPara, obj, string.Empty);
                    }
                    if (tufDissStandard != null)
                    {
                        obj.TheoryCost = tufDissStandard.TufQty;
                    }
                    else
                    {
                        obj.TheoryCost = 0;
                    }
                }

                // The larger of SingleCost and TheoryCost is used, e.g. 2.5 and 3 give 3.
                decimal singleCost = obj.SingleCost > obj.TheoryCost ? obj.SingleCost : obj.TheoryCost;//取最大
                decimal cacMax = singleCost;// 根据业务需要将两个近似值合并后的结果进行比较，取最大值

                // 旧系统“生产长”取值逻辑
                if (obj.SuperToBig == YesNo.Is)
                {
                    // Length is rounded up to a whole multiple of OldSupLong before cacMax is
                    // added. For example, VolumeLong 95 with OldSupLong 20 gives ceil(4.75)=5, so
                    // 5×20+3 = 103 when cacMax is 3. An OldSupLong of zero makes the decimal
                    // division throw.
                    obj.ProductionVolumeLong = (decimal)(Ceiling(obj.VolumeLong / Convert.ToDecimal(obj.OldSupLong)) * Convert.ToDecimal(obj.OldSupLong) + cacMax);
                }
                else
                {
                    // Cost area below is cacMax times Width, e.g. 3 × 4 = 12.
                    obj.ProductionVolumeLong = obj.VolumeLong + cacMax;
                }

                // 成本面积
                obj.CostArea = cacMax * obj.Width;

                //草卷类型赋值
                if (!obj.ContractLineNo.IsNullOrWhiteSpace())
                {
                    // The volume type is looked up only when a contract line number is present. A
                    // null result keeps the existing GrassVolumeType.
                    var grassVolumeType = AppRuntime.Service.Resolve<VolumeNoSortieController>().GetGrassVolumeType(obj.ProductionDesign?.ContractNo, obj.ContractLineNo);
                    if (grassVolumeType != null)
                        obj.GrassVolumeType = grassVolumeType.Value;
                }
                // 如果是超市草，不能合并卷号
                if (obj.GrassVolumeType == GrassVolumeType.Market && !obj.MergeVolumeNo.IsNullOrWhiteSpace())
                {
                    // After this check, a missing ProductionWidth defaults to Width. For
                    // single-volume and group-case types, production quantity and number are
                    // copied from box quantity and planned volume number.
                    throw new ValidationException("【{0}】草卷类型为超市草，不能合并卷号".L10nFormat(obj.VolumeNo));
                }

                //生产表观幅宽:如果没有输表观幅宽，则等于卷账面幅宽
                if (obj.ProductionWidth == null) obj.ProductionWidth = obj.Width;

                // 如果是单箱单卷，那么生产卷数量等于箱数量
                if (obj.GrassVolumeType == GrassVolumeType.SingleVolume || obj.GrassVolumeType == GrassVolumeType.GroupCase)
                {
                    // 生产卷数=箱数
                    obj.ProductionVolumeQty = obj.BoxQty;
                    // 生产卷号=计划卷号
                    obj.ProductionVolumeNo = obj.VolumeNo;
                }
            }
            #endregion
            #region 更新明细类型
            foreach (var item in datas)
            {
                // Unmerged volumes are Common. A merged volume whose production width is at least
                // its book width, including the defaulted case where they are equal, is
                // HeadAndTail. Otherwise it is Width.
                if (item.MergeVolumeNo.IsNullOrWhiteSpace())
                {
                    item.SubJointType = Enums.SubJointType.Common;
                }
                else
                {
                    if (item.ProductionWidth >= item.Width) item.SubJointType = Enums.SubJointType.HeadAndTail;
                    else item.SubJointType = Enums.SubJointType.Width;
                }
            }
            #endregion
            foreach (ProductionVolume plan in datas)
            {
                #region 草丝名称：先取编织方式，编织方式为空时取工单物料组名称

                var woIds = plan.ProductionWorkOrderDtlList.Select(p => p.WorkOrderId).Distinct().ToList();
                // The work order rows updated above are re-queried here, so each volume reflects
                // their new values.
                var woSqlQuery = Query<WorkOrder>().Where(p => woIds.Contains(p.Id)).Select(p => new { SILK_NAME = p.SilkName, THEORY_YARN_COST = p.TheoryYarnCost, CONSUMPTION = p.Consumption }).ToList();
                plan.SilkName = String.Join(",", woSqlQuery.Select(p => p.SilkName).Distinct().ToList());//草丝名称
                // Theory yarn cost is the sum over the volume's distinct work orders, while silk
                // names are joined distinct with commas.
                plan.TheoryYarnCost = woSqlQuery.Sum(p => p.TheoryYarnCost);//理论成本:加总
                var consumptions = String.Join(",", woSqlQuery.Select(p => p.Consumption).Distinct().ToList());
                // Consumption strings from several work orders are joined, split again and
                // deduplicated, so a pair shared by two work orders appears once.
                var splitP = consumptions.Split(',').Distinct().ToList();
                plan.Consumption = String.Join(",", splitP);//用量:需排除重复
                #endregion
                #region [更新成功右击保存后的理论用量]
                // The volume's product type and model are only replaced when a machine production
                // record is returned for it.
                var maxAreaProduction = AppRuntime.Service.Resolve<LawnProdNoteController>().GetMaxAreaProduction(plan.Id);//草机生产记录最大生产面积的机台为准
                if (maxAreaProduction != null)
                {
                    var lawnModel = plan.LawnModel;
                    // Details are gathered from the whole batch and then filtered by this volume's
                    // id. The lawn model becomes the distinct non-empty specification models of
                    // those work orders, joined with commas.
                    List<ProductionWorkOrderDtl> wodList = datas.SelectMany(p => p.ProductionWorkOrderDtlList).ToList();
                    if (wodList != null && wodList.Count > 0)
                    {
                        var woDtls = wodList.Where(p => p.ProductionVolumeId == plan.Id).ToList();
                        if (woDtls.Count > 0)
                        {
                            var workOrderId = woDtls.Select(p => p.WorkOrderId).Distinct().ToList();
                            if (workOrderId.Count > 0)
                            {
                                var workOrders = Query<WorkOrder>().Where(p => workOrderId.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty());
                                List<string> specList = workOrders.Select(p => p.SpecificationModel).Distinct().Where(p => !p.IsNullOrEmpty()).ToList();
                                lawnModel = String.Join(",", specList);
                                plan.LawnModel = lawnModel;
                            }
                        }
                    }

                    //更新草机型号、品名为草机生产记录最大的
                    DB.Update<ProductionVolume>().Set(p => p.ProductType, maxAreaProduction.ProductType).Set(p => p.Model, maxAreaProduction.SpecificationModel).
                        Where(p => p.Id == plan.Id).Execute();
                    // The entity is updated with the same values written to the database, so the
                    // final save does not write back the earlier product type and model.
                    plan.ProductType = maxAreaProduction.ProductType;
                    plan.Model = maxAreaProduction.SpecificationModel;
                }
                #endregion
            }
            // One save call persists every volume changed in the loops above, including LawnModel,
            // TheoryCost and SubJointType.
            RepositoryFactory.Save(datas);
        }
        /// <summary>
        /// 获取生产方案单卷的分页数据
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="sortInfo"></param>
        /// <returns></returns>
        public virtual EntityList<ProductionVolume> GetProductionVolume(double Id, string Prefix, string ProductType, PagingInfo pagingInfo
            , IList<OrderInfo> sortInfo)
        {
            // With caller-supplied sort entries, those drive ordering. Without any, the query uses
            // the MergeVolumeNo and VolumeNo ordering below.
            if (sortInfo.Any())
            {
                var qr = Query<ProductionVolume>().Where(p => p.ProductionDesignId == Id);
                if (Prefix != "")
                {
                    qr.Where(p => p.Prefix.Contains("%" + Prefix + "%"));
                }
                if (ProductType != "")
                {
                    qr.Where(p => p.ProductType.Contains("%" + ProductType + "%"));
                }
                return qr.OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            }
            else
            {
                var qr = Query<ProductionVolume>().Where(p => p.ProductionDesignId == Id);
                if (Prefix != "")
                {
                    qr.Where(p => p.Prefix.Contains("%" + Prefix + "%"));
                }
                if (ProductType != "")
                {
                    qr.Where(p => p.ProductType.Contains("%" + ProductType + "%"));
                }
                var pd = qr.OrderBy(p => p.MergeVolumeNo).OrderBy(p => p.VolumeNo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
                return pd;
            }
        }


        /// <summary>
        /// 获取生产方案单卷的数据
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public virtual EntityList<ProductionVolume> GetProductionVolume(double Id)
        {
            // Returns every volume of the design without paging or explicit ordering.
            return Query<ProductionVolume>().Where(p => p.ProductionDesignId == Id).ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取生产方案附件的分页数据
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="sortInfo"></param>
        /// <returns></returns>
        public virtual EntityList<ProductionDesignAttachment> GetProductionDesignAttachment(double Id, PagingInfo pagingInfo, IList<OrderInfo> sortInfo)
        {
            // Returns a page of the design's attachments, ordered as the caller specifies.
            return Query<ProductionDesignAttachment>().Where(p => p.ProductionDesignId == Id).OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 根据单据号获取生产方案数据
        /// </summary>
        /// <param name="designNo">单据号</param>
        /// <returns></returns>
        public virtual ProductionDesign GetProductionDesignByDesignNo(string designNo)
        {
            // Returns the first design with this number, or null when none matches.
            var productionDesign = Query<ProductionDesign>().Where(m => m.DesignNo == designNo).FirstOrDefault();
            return productionDesign;
        }
        /// <summary>
        /// 根据合同编号获取生产方案数据
        /// </summary>
        /// <param name="ContractNo">合同编号</param>
        /// <returns></returns>
        public virtual ProductionDesign GetProductionDesignByContractNo(string ContractNo)
        {
            // Returns the first design with this contract number, or null. When several designs
            // share a contract number, only one is returned.
            var productionDesign = Query<ProductionDesign>().Where(m => m.ContractNo == ContractNo).FirstOrDefault();
            return productionDesign;
        }
    }
}

/*
 * Builds one lawn-factory production note from a selection of production volume segments and saves
 * it, with its linked records, in a single MES transaction. CreateLawnProdNote first validates
 * every volume and checks that the selection is uniform and not yet created. It then fills the
 * note header from the design, the latest delivery plan, the sale order, and the work orders and
 * their BOMs, writing yarn-cost figures back to each work order. It resets class-level members and
 * calls the per-volume overload for each volume; the lists it reads back afterwards start empty
 * here, so planning dates, machine and special-contract data depend on what that pass adds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.ProductionDesigns.Configs;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.ProductionVolumes.Enums;
using CYVIVO.MES.SilkWorkOrders.Enum;
using CYVIVO.MES.SpecialContracts;
using CYVIVO.MES.UpShangTypes;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;
using CYVIVO.SO.SaleOrders;
using CYVIVO.WMS.Shipment.DeliveryPlans;
using CYVIVO.Resources;
using CYVIVO.Resources.WipResources;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.Items.ProductBoms;
using CYVIVO.MES.WorkOrders.Models;
using CYVIVO.Common;
using CYVIVO.Common.Employees;
using CYVIVO.Items.Items.Enums;
using CYVIVO.MES.ProductionDesigns;

namespace CYVIVO.MES.ProductionDesigns
{
    public partial class ProductionDesignController : DomainController
    {
        /// <summary>
        /// 生成草坪
        /// </summary>
        public virtual void CreateLawnProdNote(ProductionDesign design, EntityList<ProductionVolume> volumes)
        {
            // The employee is only used for the Biller name; the null-conditional leaves Biller
            // null if no employee matches the current identity.
            var employee = RF.GetById<Employee>(AppRuntime.IdentityId);
            // Starts as No and can only change to Yes inside the loop; it is never reset.
            YesNo styrofoam = YesNo.No;
            foreach (var item in volumes)
            {
                // The checks run per volume in list order and the first missing field throws,
                // naming that volume number, so nothing has been saved yet when validation fails.
                if (item.ProductionWorkOrderDtlList.Count == 0)
                {
                    throw new ValidationException("卷号段【{0}】尚未关联工单,只有获取工单之后的卷号段才能创建生产通知单".L10nFormat(item.VolumeNo));
                }
                if (item.StitchRate.IsNullOrEmpty())
                {
                    throw new ValidationException("卷号段【{0}】的【织距】不能为空".L10nFormat(item.VolumeNo));
                }
                if (item.Gauge.IsNullOrEmpty())
                {
                    throw new ValidationException("卷号段【{0}】的【行距】不能为空".L10nFormat(item.VolumeNo));
                }
                if (item.WeavingType.IsNullOrEmpty())
                {
                    throw new ValidationException("卷号段【{0}】的【编织标识】不能为空".L10nFormat(item.VolumeNo));
                }
                if (item.BaseClothType.IsNullOrEmpty())
                {
                    throw new ValidationException("卷号段【{0}】的【底布类型】不能为空".L10nFormat(item.VolumeNo));
                }
                if (item.ShortBackAdheWay.IsNullOrEmpty())
                {
                    throw new ValidationException("卷号段【{0}】的【背胶分类】不能为空".L10nFormat(item.VolumeNo));
                }
                if (item.BackAdheWay.IsNullOrEmpty())
                {
                    throw new ValidationException("卷号段【{0}】的【背胶方式】不能为空".L10nFormat(item.VolumeNo));
                }
                if (item.BaseCloth.IsNullOrEmpty())
                {
                    throw new ValidationException("卷号段【{0}】的【底布克重】不能为空".L10nFormat(item.VolumeNo));
                }
                if (item.SilkWeight.IsNullOrEmpty())
                {
                    throw new ValidationException("卷号段【{0}】的【草丝克重】不能为空".L10nFormat(item.VolumeNo));
                }
                if (item.PulloutGrade.IsNullOrEmpty())
                {
                    throw new ValidationException("卷号段【{0}】的【拔脱力等级】不能为空".L10nFormat(item.VolumeNo));
                }
                if (item.SilkName.IsNullOrEmpty())
                {
                    throw new ValidationException("卷号段【{0}】的【草丝名称】不能为空".L10nFormat(item.VolumeNo));
                }
                // A single volume whose BackAdheWay contains "发泡" is enough to mark the whole note
                // as Styrofoam.
                if (item.BackAdheWay.Contains("发泡"))
                    styrofoam = YesNo.Yes;
            }

            var firstVolume = volumes.FirstOrDefault();

            // An empty selection passes the validation loop untouched, so this null check is what
            // rejects it.
            if (firstVolume == null)
                throw new ValidationException("所选卷号段存在空数据".L10N());
        
            var grassVolumeType = firstVolume.GrassVolumeType;
            // Every volume must share the first volume's GrassVolumeType, and the next check does
            // the same for CutType, because all of them are merged into one note.
            if (volumes.Any(p => p.GrassVolumeType != grassVolumeType))
                throw new ValidationException("所选卷号段的【草卷类型】不一致，无法合并创建通知单".L10N());
       
            var cuttingType= firstVolume.CutType;
            if (volumes.Any(p => p .CutType != cuttingType))
                throw new ValidationException("所选卷号段的【裁切类型】不一致，无法合并创建通知单".L10N());

            // The types are already known to be equal, so these All checks test the shared type:
            // Pattern passes, Bulk, BulkRoll and Roll pass, and any other type is rejected below.
            var iscreate = false;

            //A: 都是图案草 B: 都是大货（卷草） 不允许A 和 B 组合在一起创建通知单
            if (volumes.All(p => p.GrassVolumeType == GrassVolumeType.Pattern))
                iscreate = true;
            else if (volumes.All(p => p.GrassVolumeType == GrassVolumeType.Bulk || p.GrassVolumeType == GrassVolumeType.BulkRoll || p.GrassVolumeType == GrassVolumeType.Roll))
                iscreate = true;

            if (!iscreate)
                throw new ValidationException("图案草与大货不允许合并生成通知单".L10N());

            // Re-running on volumes already in the Created state is rejected before any number is
            // taken or any work order is updated.
            if (volumes.Any(x => x.VolumeState == ProductionVolumeState.Created))
                throw new ValidationException("已创建生产通知单的卷号段不能重复创建");

            var lawnprodNoteCtrl = AppRuntime.Service.Resolve<LawnProdNoteController>();
            // Asks for one number; only no[0] is used as the note number.
            var no = lawnprodNoteCtrl.GetNo(1);
            nodeVolumes = new EntityList<ProductNoteVolume>();
            //New生产通知列表
            var prodNodes = new EntityList<ProductionNote>();
            //新草坪生产通知列表
            lawnProdNotes = new EntityList<LawnWOProdNote>();
            // The config must carry a UnitId, since it is read with .Value below.
            var config = GetBillGenConfig();
            var now = RepositoryFactory.Find<ProductionNote>().GetDbTime();
            // prodNode and the list fields set around it are class members, not locals, so they
            // stay visible to the per-volume overload called later.
            prodNode = new CYVIVO.MES.ProductionNotes.ProductionNote();
            prodNode.GenerateId();
            prodNode.IsSampleOrderNew = YesNo.No;
            prodNode.IsMesh = YesNo.No;
            prodNode.No = no[0];
            prodNode.NoteType = ProdNoteType.LawnFactory;
            prodNode.GrassVolumeType = grassVolumeType;
            prodNode.CutType = cuttingType;
            prodNode.ProductionType = design.IsReproduction;
            prodNode.ContractNo = design.ContractNo;
            prodNode.State = ProdNoteState.New;
            prodNode.ScheduleState = ScheduleState.New;
            prodNode.SubmitState = ProdNoteSubmitState.New;
            prodNode.ResignState = ResignState.No;
            prodNode.IsPatternGrass = false;
            prodNode.IsInventory = false;
            prodNode.Biller = employee?.Name;
            prodNode.Styrofoam = styrofoam;

            // True only when every volume is Pattern; mixed selections were already rejected
            // above.
            if (volumes.All(p=> p.GrassVolumeType== GrassVolumeType.Pattern))
                prodNode.IsPatternGrass = true;

            // 合同默认交货日期
            contractNo = design.ContractNo;
            if (!design.ContractNo.IsNullOrEmpty())
            {
                // When several delivery plans exist for the contract, the most recently updated
                // one supplies the delivery date; with none, DeliveryDate is left as is.
                var deliveryPlan = Query<DeliveryPlan>().Where(p => p.SaleOrder.Code == design.ContractNo)
                    .OrderByDescending(p => p.UpdateDate).FirstOrDefault();
                if (deliveryPlan != null)
                {
                    prodNode.DeliveryDate = deliveryPlan.PlanDeliveryDate;
                }
            }
            
            // Quantity and box count are plain sums over all selected volumes, e.g. areas 120 and
            // 80 give Qty 200.
            prodNode.Qty = volumes.Select(p => p.Area).Sum();
            prodNode.UnitId = config.UnitId.Value;//单位

            prodNode.BoxQty = volumes.Select(p => p.BoxQty).Sum();

            prodNode.CustShortName = design.CustomerShortName;
            prodNode.Version = design.Version.ToString();

            // Volumes that share a work order contribute it only once, so its BOM cost is not
            // counted twice.
            var workOrders = volumes.SelectMany(p=> p.ProductionWorkOrderDtlList.Select(x => x.WorkOrder))
                                    .Distinct().ToList();

            #region 基础成本
            // cost accumulates the matching BOM RequireQty over all work orders and cost2 their
            // PlanQty; the note cost is their ratio.
            decimal cost = 0;
            decimal cost2 = 0;
            //标准成本 取工单
            foreach (var Work in workOrders)
            {
                string silkname = "";
                decimal sum = 0.0m;
                string silkmodel = "";
                string iCode = Work.Product.Code;
                var ent = Query<CYVIVO.Items.Item>().Where(p => p.Code == iCode).FirstOrDefault();
                string silk = ent.WeavingWay;
                string material = "";
                IEnumerable<WorkOrderBom> wob = Query<WorkOrderBom>().Where(p => p.WorkOrderId == Work.Id && p.IsDelete == false).ToList();
                foreach (var workOrder in wob)
                {
                    var type = workOrder.Item.ItemGroup.Code;
                    // Only BOM lines whose item group code is one of these three values count
                    // toward material name, sum and detail.
                    if (type == "S000003" || type == "S000006" || type == "S000008")
                    {
                        material += "☆" + workOrder.Item.Name;
                        sum += workOrder.RequireQty;

                        if (silkmodel == "")
                        {
                            // Converting to double before ToString drops trailing decimal zeros,
                            // so quantities 1.50 and 2 give the detail "1.5/2" and a sum of 3.5.
                            silkmodel = Convert.ToDouble(workOrder.RequireQty).ToString();
                        }
                        else
                        {
                            silkmodel += "/" + Convert.ToDouble(workOrder.RequireQty).ToString();
                        }
                    }
                }
                // The silk name is the item's weaving way followed by each counted material name
                // prefixed with "☆".
                silkname = silk + material;
                cost += sum;
                cost2 += Work.PlanQty;

                // Written straight to the database for this work order, ahead of the transaction
                // scope at the end of the method.
                DB.Update<WorkOrder>()
                    .Where(p => p.Id == Work.Id)
                    .Set(p => p.SilkName, silkname)
                    .Set(p => p.TheoryYarnCost, sum)
                    .Set(p => p.TheoryYarnCostDetail, silkmodel)
                    .Execute();
            }
            // The note cost is only set when both totals are positive, e.g. a BOM total of 3.5
            // over a PlanQty total of 10 gives 0.35.
            if (cost > 0 && cost2 > 0)
                prodNode.Cost =Math.Round(cost / cost2,2);
            #endregion

            //前工序拔起力
            try
            {
                // Builds one "grade backing-method" text per distinct product, removes duplicate
                // texts and joins them with "/".
                var pulloutGrade = workOrders.Select(p => p.Product).Distinct().Select(p => p.PulloutGrade + " " + p.BackAdheWay).Distinct();

                string value = string.Join("/", pulloutGrade);
                prodNode.Pullout = value;
            }
            catch
            {
                // The fallback joins the same texts without removing duplicate strings.
                prodNode.Pullout = string.Join("/", workOrders.Select(p => p.Product).Distinct().Select(p => (p.PulloutGrade + " " + p.BackAdheWay)));
            }

            workOrderNos = workOrders.Select(p => p.No).Distinct().ToList();
           

            // The note is flagged as having a special contract if any scheduling row with process
            // value 1 for these work-order numbers has one.
            var list =
                Query<SchedulingBase>().Where(
                        p => p.Process == (SchedulingProcess)1 && workOrderNos.Contains(p.OrderNo) && p.HasSpclContract == SpclContractEnum.Has).ToList();
            if (list != null && list.Count > 0)
            {
                prodNode.HasSpclContract = SpclContractEnum.Has;
            }
            prodNode.Salesman = "";
            prodNode.RegionManager = "";


            var workids = workOrders.Select(p => p.Id).Distinct().ToList();
            var boms = AppRuntime.Service.Resolve<WorkOrderBomController>().GetWorkOrderBomDetailInfos(workids);

            // BOM details are reduced to one entry per specification and loss-rate pair.
            var boms1 = IEnumerableExtension.DistinctBy(boms, p => new { p.SpecificationModel, p.LossRate });
            // Each entry becomes "spec X%", where X is LossRate minus 2 rounded to two places,
            // e.g. a LossRate of 5 gives "spec 3%"; entries are joined with "/".
            prodNode.SilkCost =  string.Join("/",boms1.Select(p=> (p.SpecificationModel + (" " + Convert.ToString(Math.Round(Convert.ToDouble((p.LossRate-2)),2))+"%"))));
            // Label and special requirements are copied only when a sale order with the design's
            // contract number exists.
            var sale = Query<CYVIVO.SO.SaleOrders.SaleOrder>().Where(p => p.Code == design.ContractNo).FirstOrDefault();
            if(sale!=null)
            {
                prodNode.LabelRequirement = sale.LabelRemark;
                prodNode.SpecialRequirement = sale.NoteRemark;
            }

            LawnModels = volumes.Select(p => p.LawnModel).Distinct().ToList();
            // The note is marked sport ("是") if any distinct lawn model of the volumes has a
            // SportSlikModel row in state Zero, otherwise "否".
            var sport_model = Query<SportSlikModel>().Where(p => LawnModels.Contains(p.SlikModel) && p.State == ModelState.Zero).ToList();
            if (sport_model != null && sport_model.Count>0)
            {
                prodNode.IsSport = "是";
            }
            else
            {
                prodNode.IsSport = "否";
            }

            prodNodes.Add(prodNode);
            ProductType = "";

            // The line counter restarts at 1 before the per-volume pass, so line numbers follow
            // the Prefix then StartBoxNum order used on the next line.
            lineNo = 1;
            volumes.OrderBy(p => p.Prefix).ThenBy(p => p.StartBoxNum).ToList().ForEach(CreateLawnProdNote);

            // ProductType was reset to empty before the per-volume pass, so a shang type is only
            // looked up if that pass set it.
            if (ProductType != "")
            {
                var Shang = Query<UpShangType>().Where(p => p.ProductType == ProductType).FirstOrDefault();
                if (Shang != null)
                {
                    prodNode.ShangType = Shang.ShangType;
                }
            }


            // The lawn work orders are taken from the lawn notes gathered in the per-volume pass,
            // not from the volumes' own work orders above.
            var wids = lawnProdNotes.Select(p => p.LawnWorkOrderId).Distinct().ToList();
            var aworkOrders = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrderList(wids);
            var awqrkOrderNos = aworkOrders.Select(p => p.No).Distinct().ToList();

            // A machine is assigned only when GetSchedulingMachine returns one; otherwise
            // MachineId is left unset.
            var machine = GetSchedulingMachine(awqrkOrderNos);
            if (machine != null)
            {
                foreach (var item in prodNodes)
                {
                    item.MachineId = machine.Id;
                }
            }

            // Fetches scheduling rows for the lawn work-order numbers with process value 1 and a
            // special contract, querying through SplitContains with the numbers it passes to the
            // lambda.
            var datalist = awqrkOrderNos.SplitContains(p=> Query<SchedulingBase>().Where(xp => xp.Process == (SchedulingProcess)1 && p.Contains(xp.OrderNo) && xp.HasSpclContract == SpclContractEnum.Has).ToList());

            if (datalist != null)
            {
                if (datalist.Count > 0)
                {
                    var lists = datalist.Select(p => p.OverProductionNo).Distinct().ToList();
                    string value = string.Join(",", lists);
                    foreach (var item in prodNodes)
                    {
                        // When such rows exist, the plan window spans their earliest start and
                        // latest end, the sort index is their minimum, and their distinct
                        // over-production numbers are joined with commas.
                        try
                        {
                            item.PlanBeginDate = Convert.ToDateTime(datalist.Min(p => p.StartPlanDate));
                            item.PlanEndDate = Convert.ToDateTime(datalist.Max(p => p.EndPlanDate));
                            item.OverProductionNo = value;
                            item.SortIndex = datalist.Min(p => p.SortIndex);
                            item.IsTop = false;
                        }
                        catch
                        {
                            // If reading the scheduling values throws, the window falls back to
                            // the lawn work orders' earliest begin and latest end, with an empty
                            // over-production number.
                            var planBeginDate = aworkOrders.Min(p => p.PlanBeginDate);
                            var planEndDate = aworkOrders.Max(p => p.PlanEndDate);
                            item.PlanBeginDate = planBeginDate;
                            item.PlanEndDate = planEndDate;
                            item.OverProductionNo = "";
                            item.SortIndex = 0;
                            item.IsTop = false;
                        }
                    }
                }
                else
                {
                    // Without scheduling rows, one work order supplies its own dates, and several
                    // span the earliest begin and latest end, e.g. begins on days 3 and 5 with
                    // ends on days 10 and 8 give days 3 to 10; with none, the dates are left
                    // unset.
                    if (aworkOrders.Count == 1)
                    {
                        var awork = aworkOrders.FirstOrDefault();
                        if (awork != null)
                        {
                            foreach (var item in prodNodes)
                            {
                                item.PlanBeginDate = awork.PlanBeginDate;
                                item.PlanEndDate = awork.PlanEndDate;
                                item.OverProductionNo = "";
                                item.SortIndex = 0;
                                item.IsTop = false;
                            }
                        }
                    }
                    else if (aworkOrders.Count > 1)
                    {
                        var planBeginDate = aworkOrders.Min(p => p.PlanBeginDate);
                        var planEndDate = aworkOrders.Max(p => p.PlanEndDate);
                        foreach (var item in prodNodes)
                        {
                            item.PlanBeginDate = planBeginDate;
                            item.PlanEndDate = planEndDate;
                            item.OverProductionNo = "";
                            item.SortIndex = 0;
                            item.IsTop = false;
                        }
                    }
                }
            }
            else
            {
                // The same work-order fallback applies when no scheduling list is returned at all.
                if (aworkOrders.Count == 1)
                {
                    var awork = aworkOrders.FirstOrDefault();
                    if (awork != null)
                    {
                        foreach (var item in prodNodes)
                        {
                            item.PlanBeginDate = awork.PlanBeginDate;
                            item.PlanEndDate = awork.PlanEndDate;
                            item.OverProductionNo = "";
                            item.SortIndex = 0;
                            item.IsTop = false;
                        }
                    }
                }
                else if (aworkOrders.Count > 1)
                {
                    var planBeginDate = aworkOrders.Min(p => p.PlanBeginDate);
                    var planEndDate = aworkOrders.Max(p => p.PlanEndDate);
                    foreach (var item in prodNodes)
                    {
                        item.PlanBeginDate = planBeginDate;
                        item.PlanEndDate = planEndDate;
                        item.OverProductionNo = "";
                        item.SortIndex = 0;
                        item.IsTop = false;
                    }
                }
            }

            // The notes, note volumes, lawn notes and the volumes themselves are saved in one MES
            // transaction; Complete runs only after all four saves, so an exception in any save
            // leaves none of them committed.
            using (var transScope = DbAccesserFactory.TransactionScope("MES"))
            {
                RepositoryFactory.Save(prodNodes);
                RepositoryFactory.Save(nodeVolumes);
                RepositoryFactory.Save(lawnProdNotes);
                RepositoryFactory.Save(volumes);
                transScope.Complete();
            }
        }

    }
}

/*
 * Changes the production quantity of a scheduling record in SAP first, and only after SAP answers
 * "Y" stores the new quantities locally, updates the linked work order's plan quantity, uploads
 * the figures to OA and raises an Andon quantity-change record when the matching config defines
 * one. UpdateOrderQty does this for grass-silk schedulings with dissipation data, and ChangeQty
 * does it for any scheduling inside a "MES" transaction scope. The remaining methods map between
 * process primary names, scheduling process values and Process entities, and load scheduling lists
 * by lot, by id or by type name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionSchedulings.Configs;
using CYVIVO.MES.ProductionSchedulings.GrassSilks.Datas;
using CYVIVO.MES.ProductionSchedulings.ViewModels;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Rbac;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech;
using CYVIVO.Tech.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Core.Interfases.Datas;
using CYVIVO.EventMessages.MES.Andons;
using CYVIVO.EventMessages.MES;
using CYVIVO.Services;
using CYVIVO.EventMessages.APS.ProductOrders;
using CYVIVO.Diagnostics;
using CYVIVO.Items;

namespace CYVIVO.MES.ProductionSchedulings
{
    public partial class SchedulingController : DomainController
    {
        /// <summary>
        /// 各工艺修改调整投产数量
        /// </summary>
        /// <param name="disspationData"></param>
        /// <returns></returns>
        public virtual bool UpdateOrderQty(DisspationData disspationData)
        {
            // Starts with the grass-silk numbering config; it is swapped below for
            // supermarket-grass and tufting records before the Andon check reads it.
            SchedulingNoConfigValue configFeedback = ConfigService.GetConfig(new SchedulingNoConfig(), typeof(GrasssilkScheduling));
            var grasssilkScheduling = this.Query<GrasssilkScheduling>().Where(p => p.No == disspationData.No).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // Captures the grass-silk usage before any change, so the Andon record created at the
            // end can carry the old value.
            var beforeQty = grasssilkScheduling.GrassSilkQty;
            // When a quantity update is pending and a positive new silk usage is stored, the
            // submitted usage must match it. For example, NewSilkQty 120 with a submitted 100
            // throws. NewSilkQty 0 skips the check.
            if (grasssilkScheduling.IsUpdateQty && grasssilkScheduling.NewSilkQty > 0 && grasssilkScheduling.NewSilkQty != disspationData.GrassSilkQty)
            {
                throw new ValidationException("草丝用量与新草丝用量必须一致!".L10N());
            }
            var interfaseProductOrder = Resolve<IInterfaseProductOrder>();
            // SAP receives ReductionQty rather than Qty, with the work order's plan dates
            // formatted as yyyyMMdd. Nothing is written locally until this call succeeds, so a SAP
            // rejection leaves the record unchanged.
            SapBaseReturn sapBaseReturn = interfaseProductOrder.UpdateOrderQty(grasssilkScheduling.OrderNo, disspationData.ReductionQty, grasssilkScheduling.WorkOrder.PlanBeginDate.ToString("yyyyMMdd"), grasssilkScheduling.WorkOrder.PlanEndDate.ToString("yyyyMMdd"));
            // Only the first returned detail decides the outcome. A null return or an empty detail
            // list is treated as a failure.
            if (sapBaseReturn != null && sapBaseReturn.DETAILS.Count() > 0)
            {
                var sapModel = sapBaseReturn.DETAILS.FirstOrDefault();
                // The result flag is upper-cased before the comparison, so both "y" and "Y" count
                // as success.
                if (sapModel.RES.ToUpper() == "Y")
                {
                    // Applies the submitted quantities and clears the pending-update state, so the
                    // consistency check above does not fire again for this record.
                    grasssilkScheduling.Qty = disspationData.Qty;
                    grasssilkScheduling.IsUpdateQty = false;
                    grasssilkScheduling.GrassSilkQty = disspationData.GrassSilkQty;
                    grasssilkScheduling.NewSilkQty = 0;
                    grasssilkScheduling.DissipationQty = disspationData.DissipationQty;
                    RepositoryFactory.Save(grasssilkScheduling);
                    // Writes ReductionQty, the same value sent to SAP, straight into the work
                    // order's PlanQty with an update statement, without loading the work order
                    // entity.
                    var workOrder = DB.Update<WorkOrder>().Set(p => p.PlanQty, disspationData.ReductionQty).Where(p => p.Id == grasssilkScheduling.WorkOrderId);
                    workOrder.Execute();
                    List<UpSchedulingData> upSchedulingDatas = new List<UpSchedulingData>();
                    UpSchedulingData upSchedulingData = new UpSchedulingData();
                    upSchedulingData.WorkOrderNo = grasssilkScheduling.OrderNo;
                    // The OA upload carries the dissipation quantity just saved. Plan dates use
                    // the yyyy-MM-dd format, and an empty string is sent when a date is null.
                    upSchedulingData.CSFHSL = grasssilkScheduling.DissipationQty;
                    upSchedulingData.ID = disspationData.No;
                    upSchedulingData.SL = grasssilkScheduling.Qty;
                    upSchedulingData.PlanBeginDate = grasssilkScheduling.StartPlanDate != null ? grasssilkScheduling.StartPlanDate.Value.ToString("yyyy-MM-dd") : "";
                    upSchedulingData.PlanEndDate = grasssilkScheduling.EndPlanDate != null ? grasssilkScheduling.EndPlanDate.Value.ToString("yyyy-MM-dd") : "";
                    // The flag is true only when the scheduling's process primary name is Bcd5.
                    upSchedulingData.ISBCP = grasssilkScheduling.MesProcess.PrimaryName == ProcessNameEnum.Bcd5;
                    upSchedulingDatas.Add(upSchedulingData);
                    var upLoadInterfaseOA = Resolve<IUpLoadInterfaseOA>();
                    OABaseReturn OaModel = upLoadInterfaseOA.UpDissipationQty(upSchedulingDatas);

                    // Supermarket-grass and tufting records read their own numbering config. Every
                    // other process keeps the grass-silk config loaded at the start.
                    if (grasssilkScheduling.Process == SchedulingProcess.SupermarketGrass)
                    {
                        configFeedback = ConfigService.GetConfig(new SchedulingNoConfig(), typeof(SupermarketGrassScheduling));
                    }
                    else if (grasssilkScheduling.Process == SchedulingProcess.Tufting)
                    {
                        //修改为Scheduling类型，因为草坪下有2个工作中心绑定，一个为簇绒，一个为铲花(2个工作中心都为簇绒工艺)
                        configFeedback = ConfigService.GetConfig(new SchedulingNoConfig(), typeof(Scheduling));
                    }

                    if (configFeedback != null && configFeedback.QuantityChange != null)
                    {
                        // The Andon record is created only when the config exists and defines a
                        // quantity-change setting. It receives the usage captured before the
                        // change.
                        Resolve<IAndonManage>().CreateAndonManageInScheduling(new List<double>() { grasssilkScheduling.Id }, configFeedback.QuantityChangeId, beforeQty);
                    }
                }
                else
                {
                    throw new ValidationException("SAP生产订单数量修改失败，{0}".L10nFormat(sapModel.MSG));
                }
            }
            else
            {
                throw new ValidationException("SAP生产订单数量修改失败".L10N());
            }
            return true;
        }

        public virtual bool ChangeQty(ChangeQtyViewModel changeQty)
        {
            SchedulingNoConfigValue configFeedback = ConfigService.GetConfig(new SchedulingNoConfig(), typeof(GrasssilkScheduling));
            using (SingleTransactionScope dbTransaction = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // Loads the record as SchedulingBase, so this path works for any scheduling type.
                // Its previous Qty is captured but not passed on below.
                var scheduling = this.Query<SchedulingBase>().Where(p => p.Id == changeQty.SchedulingId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                var beforeQty = scheduling.Qty;
                var interfaseProductOrder = Resolve<IInterfaseProductOrder>();
                // The SAP call comes first inside the transaction. When it fails, the code throws
                // before any local save, and Complete is never reached.
                SapBaseReturn sapBaseReturn = interfaseProductOrder.UpdateOrderQty(scheduling.OrderNo, changeQty.ChangedQty, scheduling.WorkOrder.PlanBeginDate.ToString("yyyyMMdd"), scheduling.WorkOrder.PlanEndDate.ToString("yyyyMMdd"));
                if (sapBaseReturn != null && sapBaseReturn.DETAILS.Count() > 0)
                {
                    var sapModel = sapBaseReturn.DETAILS.FirstOrDefault();
                    if (sapModel.RES.ToUpper() == "Y")
                    {
                        // Here the work order's PlanQty is set to the same changed quantity that
                        // was sent to SAP.
                        scheduling.Qty = changeQty.ChangedQty;
                        RepositoryFactory.Save(scheduling);
                        var workOrder = DB.Update<WorkOrder>().Set(p => p.PlanQty, scheduling.Qty).Where(p => p.Id == scheduling.WorkOrderId);
                        workOrder.Execute();
                        List<UpSchedulingData> upSchedulingDatas = new List<UpSchedulingData>();
                        UpSchedulingData upSchedulingData = new UpSchedulingData();
                        upSchedulingData.WorkOrderNo = scheduling.OrderNo;
                        // No dissipation quantity applies on this path, so the OA upload sends 0
                        // for it.
                        upSchedulingData.CSFHSL = 0;
                        upSchedulingData.ID = scheduling.No;
                        upSchedulingData.SL = scheduling.Qty;
                        upSchedulingData.PlanBeginDate = scheduling.StartPlanDate != null ? scheduling.StartPlanDate.Value.ToString("yyyy-MM-dd") : "";
                        upSchedulingData.PlanEndDate = scheduling.EndPlanDate != null ? scheduling.EndPlanDate.Value.ToString("yyyy-MM-dd") : "";
                        upSchedulingData.ISBCP = scheduling.MesProcess.PrimaryName == ProcessNameEnum.Bcd5;
                        upSchedulingDatas.Add(upSchedulingData);
                        var upLoadInterfaseOA = Resolve<IUpLoadInterfaseOA>();
                        OABaseReturn OaModel = upLoadInterfaseOA.UpDissipationQty(upSchedulingDatas);

                        if (scheduling.Process == SchedulingProcess.SupermarketGrass)
                        {
                            configFeedback = ConfigService.GetConfig(new SchedulingNoConfig(), typeof(SupermarketGrassScheduling));
                        }
                        else if (scheduling.Process == SchedulingProcess.Tufting)
                        {
                            //修改为Scheduling类型，因为草坪下有2个工作中心绑定，一个为簇绒，一个为铲花(2个工作中心都为簇绒工艺)
                            configFeedback = ConfigService.GetConfig(new SchedulingNoConfig(), typeof(Scheduling));
                        }

                        if (configFeedback != null && configFeedback.QuantityChange != null)
                        {
                            // Unlike UpdateOrderQty, this path passes 0 as the previous quantity
                            // to the Andon record.
                            Resolve<IAndonManage>().CreateAndonManageInScheduling(new List<double>() { scheduling.Id }, configFeedback.QuantityChangeId, 0);
                        }
                    }
                    else
                    {
                        throw new ValidationException("SAP生产订单数量修改失败，{0}".L10nFormat(sapModel.MSG));
                    }
                }
                else
                {
                    throw new ValidationException("SAP生产订单数量修改失败".L10N());
                }

                // This line is reached only when no exception was thrown, so the scope is disposed
                // without Complete on every failure branch above.
                dbTransaction.Complete();
                return true;
            }


        }

        public virtual EntityList<GrasssilkScheduling> GetGrasssilkSchedulingByLot(double itemId, string lot, PagingInfo pagingInfo)
        {
            // Matches the item, the GrassSilk process and the exact lot string. Results are paged
            // through pagingInfo and loaded with view properties.
            var queryable = this.Query<GrasssilkScheduling>().Where(p => p.ItemId == itemId && p.Process == SchedulingProcess.GrassSilk && p.GrassSilkLot == lot);
            return queryable.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 生产排产源数据生析为排产Model数据
        /// </summary>
        public virtual SchedulingProcess GetSchedulingProcess(Process process)
        {
            // GrassSilk is the fallback for any primary name not listed below, as well as for the
            // four names that map to it explicitly.
            SchedulingProcess schedulingProcess = SchedulingProcess.GrassSilk;
            switch (process.PrimaryName)
            {
                // Several primary names share one value. For example, Jingchuan, Zhanghua and
                // Chanhua all give Tufting, so that information is lost on the way back.
                case ProcessNameEnum.Twist: schedulingProcess = SchedulingProcess.Twisting; break;//加捻
                case ProcessNameEnum.Jingchuan: schedulingProcess = SchedulingProcess.Tufting; break;//簇绒
                case ProcessNameEnum.Zhanghua: schedulingProcess = SchedulingProcess.Tufting; break;//丈花
                case ProcessNameEnum.Chanhua: schedulingProcess = SchedulingProcess.Tufting; break;//铲花
                case ProcessNameEnum.SpinningRing: schedulingProcess = SchedulingProcess.RingSpinning; break;//环锭纺
                case ProcessNameEnum.SuperMarket: schedulingProcess = SchedulingProcess.SupermarketGrass; break;//成品草
                case ProcessNameEnum.YiJia: schedulingProcess = SchedulingProcess.Masterbatch; break;//一加机
                case ProcessNameEnum.ErJia: schedulingProcess = SchedulingProcess.ColorMasterbatch; break;//二加机
                case ProcessNameEnum.BottomModified: schedulingProcess = SchedulingProcess.PRTBottom; break;//底喷PRT
                case ProcessNameEnum.Additive: schedulingProcess = SchedulingProcess.PlasticDistributor; break;//塑化剂
                case ProcessNameEnum.Granulation: schedulingProcess = SchedulingProcess.Granulation; break;//造粒
                case ProcessNameEnum.GluedWat: schedulingProcess = SchedulingProcess.AdhesiveBacking; break;//胶背布
                case ProcessNameEnum.PreMaterial: schedulingProcess = SchedulingProcess.PMaterial; break;//拌料
                case ProcessNameEnum.ProMixing: schedulingProcess = SchedulingProcess.MixingMaterials; break;//混合料
                case ProcessNameEnum.Coloring: schedulingProcess = SchedulingProcess.ColorPaste; break;//color 浆
                case ProcessNameEnum.HeatTreatment: schedulingProcess = SchedulingProcess.KDK; break;//KDK热处理
                case ProcessNameEnum.Bcd3://Wilton织机(纺纱)
                case ProcessNameEnum.Bcd4://高速织机(纺纱)
                case ProcessNameEnum.Weave://织机
                case ProcessNameEnum.Bcd5://公共工序
                    schedulingProcess = SchedulingProcess.GrassSilk; break;//丙纶下线
            }
            return schedulingProcess;
        }

        public virtual Process GetProcessBySchedulingProcess(SchedulingProcess schedulingProcess, Dictionary<string, Process> processDic)
        {
            var process = default(Process);

            switch (schedulingProcess)
            {
                // KDK is looked up under a fixed dictionary key instead of its label. The
                // dictionary indexer throws if that key is absent.
                case SchedulingProcess.KDK: process = processDic["KDK热处理"]; break;
                default:
                    // Other values are looked up by their label text. When the label is missing
                    // from the dictionary, the method returns null instead of throwing.
                    if (processDic.ContainsKey(schedulingProcess.ToLabel()))
                        process = processDic[schedulingProcess.ToLabel()];

                    break;
            }
            return process;
        }

        public virtual Process GetProcess(Item item, WipResource resource, Dictionary<string, Process> processDic)
        {
            var process = default(Process);

            // The item's MRP controller code selects a fixed dictionary key. B02 and B03 share the
            // same key, and a matching code whose key is absent makes the indexer throw.
            switch (item.MrpPerson)
            {
                case "B01":
                    process = processDic["QS"];
                    break;
                case "B02":
                case "B03":
                    process = processDic["LS"];
                    break;
                case "B04":
                    process = processDic["HD"];
                    break;
                case "B07":
                    process = processDic["KDKBZ"];
                    break;
                case "B06":
                    process = processDic["KDKRCL"];
                    break;
            }

            // When no code matched, the process comes from the process line bound to the
            // resource's Id. With no resource, or with no bound line, a validation error naming
            // the item code is raised.
            if (process == null && resource != null)
            {
                // Only the first process line found for the resource is used, even if several are
                // bound to it.
                var processLine = this.Query<ProcessLine>().Where(x => x.LineId == resource.Id).FirstOrDefault();
                if (processLine != null)
                {
                    process = processLine.Process;
                }
                else
                    throw new ValidationException("排产数据中产品编码[{0}]对应的MRP控制者有误，请检查数据".L10nFormat(item.Code));
            }
            else if (process == null)
            {
                throw new ValidationException("排产数据中产品编码[{0}]对应的MRP控制者有误，请检查数据".L10nFormat(item.Code));
            }
            return process;
        }

        public virtual EntityList<T> GetSchedulingByEntityListProcess<T>(EntityList datas,string typeName) where T:SchedulingBase
        {
            var entityList = new EntityList<T>();
            // The type name chooses which concrete list type datas is cast to with as. datas must
            // really be that list type, because as yields null otherwise.
            switch (typeName)
            {
                case "TwistingScheduling": entityList.AddRange((datas as EntityList<TwistingScheduling>)); break;//TwistingScheduling
                case "Scheduling": entityList.AddRange((datas as EntityList<Scheduling>)); break;//Scheduling
                case "SupermarketGrassScheduling": entityList.AddRange((datas as EntityList<SupermarketGrassScheduling>)); break;//SupermarketGrassScheduling
                case "KDKScheduling": entityList.AddRange((datas as EntityList<KDKScheduling>)); break;//KDKScheduling
                case "GrasssilkScheduling": entityList.AddRange((datas as EntityList<GrasssilkScheduling>)); break;//GrasssilkScheduling
                case "AdhesiveBacking": entityList.AddRange((datas as EntityList<AdhesiveBacking>)); break;//AdhesiveBacking
                case "ColorMasterbatch": entityList.AddRange((datas as EntityList<ColorMasterbatch>)); break;//ColorMasterbatch
                case "PlasticDistributor": entityList.AddRange((datas as EntityList<PlasticDistributor>)); break;//PlasticDistributor
                case "ColorPaste": entityList.AddRange((datas as EntityList<ColorPaste>)); break;//ColorPaste
                case "MixingMaterials": entityList.AddRange((datas as EntityList<MixingMaterials>)); break;//MixingMaterials
                case "PMaterial": entityList.AddRange((datas as EntityList<PMaterial>)); break;//PMaterial
                case "PRTBottom": entityList.AddRange((datas as EntityList<PRTBottom>)); break;//PRTBottom
                case "Masterbatch": entityList.AddRange((datas as EntityList<Masterbatch>)); break;//Masterbatch
                case "Granulation": entityList.AddRange((datas as EntityList<Granulation>)); break;//Granulation
                case "UnifiedMasterbatch": entityList.AddRange((datas as EntityList<UnifiedMasterbatch>)); break;//统一母粒
                // Any unlisted type name falls back to treating datas as a list of SchedulingBase.
                default:entityList.AddRange((datas as EntityList<SchedulingBase>)); break;
            }
            return entityList;
        }

        public virtual EntityList<SchedulingBase> GetSchedulingByIds(List<double> schedulingIdList,EagerLoadOptions elo)
        {
            // The id list goes to SplitContains together with a query that loads SchedulingBase
            // rows whose Id is in the given ids, using the caller's eager-load options.
            return schedulingIdList.SplitContains((ids) => this.Query<SchedulingBase>().Where(p => (ids).Contains(p.Id)).ToList(elo));
        }
    }
}

/*
 * Adjusts scheduling quantities for dissipation amounts and links the affected schedulings to a
 * production order. One method enlarges an existing merge-increment order through the production
 * order interface, and the other obtains a new order number. After a "Y" reply, both methods write
 * the dissipation amount and a recomputed Qty onto each listed scheduling with direct DB.Update
 * statements keyed by scheduling number. They then create associated plans and upload one row per
 * scheduling through IUpLoadInterfaseOA. A reply other than "Y" raises ValidationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionSchedulings.GrassSilks.Datas;
using CYVIVO.Common.Utils;
using CYVIVO.Services;
using CYVIVO.EventMessages.MES;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.MES.ProductionSchedulings.Twistings;
using CYVIVO.EventMessages.APS.ProductOrders;
using CYVIVO.Core.Interfases.Datas;
using CYVIVO.MES.ProductionSchedulings.Configs;
using CYVIVO.Common.Configs;
 
namespace CYVIVO.MES.ProductionSchedulings
{
    public partial class SchedulingController : DomainController
    {  
        /// <summary>
        /// Merges the listed schedulings into the order of the scheduling named by the first
        /// entry's MergeIncrementNo. The list must be non-empty, because First() throws on an empty
        /// list.
        /// </summary>
        public virtual bool UpdateMergeIncrementDisspationQty(List<DisspationData> disspationDatas)
        {
            var nos = disspationDatas.Select(p => p.No).ToList();
            // Adds the merge target's number so that the single query loads it together with the
            // schedulings being merged.
            nos.Add(disspationDatas.First().MergeIncrementNo);

            var schedulings = Query<SchedulingBase>().Where(p => nos.Contains(p.No)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // The first loaded scheduling with a MergeIncreaseTaskId value is the target, and its
            // order, work order, bill state and twisting number are copied onto the others.
            var msch = schedulings.FirstOrDefault(p => p.MergeIncreaseTaskId.HasValue);
            EntityList<AssociatedPlan> associatedPlans = new EntityList<AssociatedPlan>(); //关联计划

            // The new order quantity is the target's OrderQty plus every ReductionQty, for example
            // 1000 + 50 + 30 = 1080.
            var accutalQty = msch.OrderQty + disspationDatas.Sum(p => p.ReductionQty);
            var sapResult = Service.Resolve<IInterfaseProductOrder>().UpdateOrderQty(msch.OrderNo, accutalQty, msch.WorkOrder.PlanBeginDate.ToString("yyyyMMdd"), msch.WorkOrder.PlanEndDate.ToString("yyyyMMdd"));
            if (sapResult != null && sapResult.DETAILS.Count() > 0)
            {
                var result = sapResult.DETAILS.FirstOrDefault();
                // Only the first reply detail decides the outcome, and ToUpper makes the "Y" check
                // case-insensitive.
                if (result.RES.ToUpper() == "Y")
                {
                    foreach (var item in disspationDatas)
                    {
                        // Qty is recomputed in the database as GrassSilkQty plus the new
                        // dissipation amount, for example 200 + 15 = 215, and the row is flagged
                        // as combined and dissipated.
                        DB.Update<SchedulingBase>()
                            .Set(p => p.DissipationQty, item.DissipationQty)
                            .Set(p => p.Qty, p => p.GrassSilkQty + item.DissipationQty)
                            .Set(p => p.OrderNo, msch.OrderNo)
                            .Set(p => p.CombinedBatch, true)
                            .Set(p => p.WorkOrderId, msch.WorkOrderId)
                            .Set(p => p.BillState, msch.BillState)
                            .Set(p => p.TwistingNo, msch.TwistingNo)
                            .Set(p => p.IsDisspation, true)
                            .Where(p => p.No == item.No).Execute();
                    }
                    // The target's quantities are left as they are, and it only gets its combined
                    // and dissipation flags, set here only when CombinedBatch is still false.
                    if (!msch.CombinedBatch)
                    {
                        DB.Update<SchedulingBase>().Set(p => p.CombinedBatch, true).Set(p => p.IsDisspation, true).Where(p => p.Id == msch.Id).Execute();
                    }  

                    // CreateAssociatedPlanN fills associatedPlans, which is then written in one
                    // batch insert.
                    CreateAssociatedPlanN(schedulings, associatedPlans, msch.OrderNo, msch);
                    RepositoryFactory.BatchInsert<AssociatedPlan>(associatedPlans);

                    // The schedulings are reloaded after the updates so that the uploaded rows
                    // carry the values just written.
                    var upSchedulings = GetSchedulingByNo(schedulings.Select(p => p.No).ToList());

                    //更新OA系统 
                    var mchschu = upSchedulings.FirstOrDefault();
                    var upSchedulingDatas = new List<UpSchedulingData>(); 
                    foreach (var item in upSchedulings)
                    {
                        // ISBCP takes the same value for every row, based on the first reloaded
                        // scheduling's primary process name.
                        var upSchedulingData = new UpSchedulingData()
                        {
                            WorkOrderNo = item.OrderNo,
                            CSFHSL = item.DissipationQty,
                            ID = item.No,
                            SL = item.GrassSilkQty + item.DissipationQty,
                            ISBCP = mchschu.MesProcess.PrimaryName == ProcessNameEnum.GRASSSILK  
                        };
                        upSchedulingDatas.Add(upSchedulingData);
                    }
                    var resul = Service.Resolve<IUpLoadInterfaseOA>().UpDissipationQty(upSchedulingDatas); 
                }
                else
                {
                    throw new ValidationException("SAP生产订单数量修改失败，{0}".L10nFormat( result.MSG));
                }
            }
            else
            {
                throw new ValidationException("SAP生产订单数量修改失败".L10N());
            }
            return true;
        }
        /// <summary>
        /// Creates a production order covering the listed schedulings and stamps its number on
        /// them. The first loaded scheduling supplies the order type, plant, item and machine for
        /// the request.
        /// </summary>
        public virtual bool UpdateDisspationQty(List<DisspationData> disspationDatas)     
        {
            var grasssilkConfig = ConfigService.GetConfig(new SchedulingNoConfig(), typeof(GrasssilkScheduling));
            var twistConfig = ConfigService.GetConfig(new TwistingConfig(), typeof(TwistingScheduling)); 
            string workOrderNo = "";
            string orderNo = "";
            var schedulings = GetSchedulingByNo(disspationDatas.Select(p => p.No).ToList());
            var msch = schedulings.FirstOrDefault();

            // Twisting validation runs only when the twisting config enables generation and the
            // first scheduling's primary process is grass-silk.
            if (twistConfig != null && twistConfig.IsGenerateTwisting && msch.MesProcess.PrimaryName == ProcessNameEnum.GRASSSILK)
                ValidateGrasssilkSchedulingTwisting(schedulings);

            var sapResult = new SapBaseReturn(); 
            //创建生产订单
            var requestorder = new CreateOrderData();
            requestorder.WORKORDERTYPE = msch.SapOrderType;
            // The request spans from the earliest start date to the latest end date, and a date is
            // sent as an empty string when no scheduling has one.
            requestorder.PLANENDDATE = schedulings.Max(p => p.EndPlanDate).HasValue ? schedulings.Max(p => p.EndPlanDate).Value.ToString("yyyy-MM-dd") : "";
            requestorder.PLANBEGINDATE = schedulings.Min(p => p.StartPlanDate).HasValue ? schedulings.Min(p => p.StartPlanDate).Value.ToString("yyyy-MM-dd") : "";
            requestorder.PLANT = msch.FactoryCode; 
            // The quantity is all dissipation amounts plus all grass-silk quantities, rounded to
            // three decimals, so 12.3456 + 100 gives 112.346.
            requestorder.BASICQTY = Math.Round(disspationDatas.Sum(p => p.DissipationQty) + schedulings.Sum(t => t.GrassSilkQty), 3);
            requestorder.MACHINENO = msch.WipResource?.Code;
            requestorder.MRPCONTROLLER = msch.Item.MrpPerson;
            requestorder.PRODUCTCODE = msch.ItemCode;
            requestorder.SOURCEID = msch.No;
            // Sample schedulings are marked through the goods recipient text.
            requestorder.GOODSRECIPIENT = msch.IsSample.GetValueOrDefault() == YesNo.YES ? "样品" : "";

            //MRP责任人为B02 且外部编码为S000001 且型号中包含 Greenland 时调用接口创建生产订单
            if (msch.Item.MrpPerson == "B02"&& msch.Item.ExternalCode== "S000001"&&!msch.Item.SpecificationModel.IsNullOrEmpty() && msch.Item.SpecificationModel.Contains("Greenland"))
            {
                // This branch is checked first, so a B02 item with external code S000001 and a
                // matching model goes to the interface even when its process is grass-silk.
                sapResult = Service.Resolve<IInterfaseProductOrder>().CreateOrder(requestorder);
            }
            else if(msch.Item.MrpPerson == "B02" && msch.Process== SchedulingProcess.GrassSilk)
            {
                // No external order is created here, and a timestamp to the second becomes the
                // order number inside a locally built "Y" reply.
                var requestNo = DateTime.Now.ToString("yyyyMMddHHmmss");
                sapResult.RES = "Y";
                sapResult.DETAILS.Add(new DETAILSItem { RES = "Y", WORKORDERNO = requestNo});
            }
            else
            {
                sapResult = Service.Resolve<IInterfaseProductOrder>().CreateOrder(requestorder);
            }




            // A missing reply or one without details returns false, and nothing has been written
            // at that point.
            if (sapResult != null && sapResult.DETAILS.Any())
            {
                var result = sapResult.DETAILS.FirstOrDefault();
                // The order number is read before RES is checked, but it is only used on the
                // success path.
                orderNo = result.WORKORDERNO;
                workOrderNo = result.WORKORDERNO;
                if (result.RES.ToUpper() == "Y")
                {
                    //MES生产排票扣损订单回传OA
                    var upSchedulingDatas = new List<UpSchedulingData>(); 
                    // CombinedBatch is true only when more than one entry is processed together.
                    var mrege = disspationDatas.Count() > 1;
                    foreach (var item in disspationDatas)
                    {
                        // The loaded scheduling supplies the dates and the GrassSilkQty for the
                        // uploaded row.
                        var scheduling = schedulings.FirstOrDefault(p => p.No == item.No);
                        DB.Update<SchedulingBase>()
                                .Set(p => p.DissipationQty, item.DissipationQty)
                                .Set(p => p.Qty, p => p.GrassSilkQty + item.DissipationQty)
                                .Set(p => p.IsDisspation, true)
                                .Set(p => p.OrderNo, orderNo)
                                .Set(p => p.CombinedBatch, mrege)
                                 .Where(p => p.No == item.No).Execute();

                        // SL repeats the Qty formula written just above, using the in-memory
                        // GrassSilkQty.
                        var upSchedulingData = new UpSchedulingData()
                        {
                            WorkOrderNo = workOrderNo,
                            CSFHSL = item.DissipationQty,
                            ID = item.No,
                            PlanBeginDate = scheduling.StartPlanDate.HasValue ? scheduling.StartPlanDate.Value.ToString("yyyy-MM-dd") : "",
                            PlanEndDate = scheduling.EndPlanDate.HasValue ? scheduling.EndPlanDate.Value.ToString("yyyy-MM-dd") : "", 
                            SL = scheduling.GrassSilkQty + item.DissipationQty,
                            ISBCP = msch.MesProcess.PrimaryName == ProcessNameEnum.GRASSSILK  
                        };
                        upSchedulingDatas.Add(upSchedulingData);
                    }  

                    // Twisting plans are created only when generation is enabled, the first
                    // scheduling is grass-silk and at least one scheduling has a TwistingItemId
                    // above zero. Otherwise the process of the first scheduling selects KDK or
                    // grass-silk plans.
                    if (twistConfig != null && twistConfig.IsGenerateTwisting && msch.MesProcess.PrimaryName == ProcessNameEnum.GRASSSILK 
                        &&schedulings.Where(p=>p.TwistingItemId>0).Count()>0)
                    {//通过草纱排票创建并股排票
                        CreateAssociatedPlan(schedulings, workOrderNo, SchedulingProcess.Twisting, false);
                    }else if(msch.Process == SchedulingProcess.KDK)
                    {//通过开袋块排票创建草纱排票
                        CreateAssociatedPlanNotTwisting(schedulings, workOrderNo, SchedulingProcess.KDK);
                    }
                    else
                    {//通过并股排票创建草纱排票
                        CreateAssociatedPlanNotTwisting(schedulings, workOrderNo, SchedulingProcess.GrassSilk);
                    }
                    var resul = Service.Resolve<IUpLoadInterfaseOA>().UpDissipationQty(upSchedulingDatas);
                }
                else
                {
                    // The exception message carries the text of the first reply detail.
                    throw new ValidationException("生产订单创建接口失败，SAP返回:{0}".L10nFormat( sapResult.DETAILS.FirstOrDefault().MSG));
                }
            } 
            else
            {
                return false;
            }
            return true;
        }
    }
}

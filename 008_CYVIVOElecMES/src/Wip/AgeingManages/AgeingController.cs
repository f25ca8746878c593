/*
 * Handles the ageing stage of work-in-progress tracking. When a product finishes a process, the
 * base class computes the next process first; each collected defect is then saved and linked to
 * the photos of the product's latest ageing record at the same resource, process and station. The
 * API method checks a product barcode before it is put on ageing equipment. It looks at the
 * product's existing ageing records, whether the equipment is occupied, the work order's state and
 * pause flag, and the dispatch task's remaining reportable quantity. For ageing processes it also
 * requires a configured duration. It then returns a summary card, and it writes no records itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Barcodes;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Release;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.ApiModels;
using CYVIVO.MES.WIP.Moves;
using CYVIVO.MES.WIP.Products;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Tech.Processs;
using CYVIVO.Core.Enums;
using CYVIVO.Elec.MES.Wip.AgeingManages;
using WipProcessType = CYVIVO.Tech.Processs.ProcessType;

namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
	public partial class AgeingController : WipController
	{
        /// <summary>
        /// 完成取得下个工序前进行处理
        /// </summary>
        protected override void ComputeNextProcessFinish(WipProductProcess wipProductProcess, CYVIVO.MES.WIP.Runtime.product product, IList<CollectBarcode> barcodes, CollectData collectData, Workcell workcell)
        {
            // The base processing runs before defects are added, so defects are recorded only
            // after the base step has completed without throwing.
            base.ComputeNextProcessFinish(wipProductProcess, product, barcodes, collectData, workcell);

            // The same workcell and collected data used by the base step are passed on, so defects
            // and photos carry that station, process and resource.
            AddDefects(wipProductProcess, product, collectData,workcell);
        }
        /// <summary>
        /// 创建不良品
        /// </summary>
        private void AddDefects(WipProductProcess wipProductProcess, CYVIVO.MES.WIP.Runtime.product product, CollectData collectData, Workcell workcell)
        {
            //2019/5/22 增加参数，判断当前工序是否会签工序
            var isMisjudgment = product.Routing.Current.InInning; //如果当前工序还是会签工序，则是误判（因为最后还是要回去返工）
            // One defect row is written per collected defect, and with an empty defect list
            // nothing is saved. IsMisjudgment is the same for every defect in one call, because it
            // is read once from the current routing step.
            foreach (var item in collectData.Defects)
            {
                var defectInfo = new WipProductDefect()
                {
                    DefectId = item.DefectId,
                    Location = item.Location,
                    NgQty = item.Qty.ConvertTo<decimal>(),
                    Remark = item.Remark,
                    Result = collectData.Result,

                    StationId = workcell.StationId,
                    ProcessId = workcell.ProcessId,
                    ResourceId = workcell.ResourceId,
                    ShiftId = wipProductProcess.ShiftId,
                    //产线上到12工序才会有不良信息，且为第一次经过此工序
                    IsMisjudgment = isMisjudgment,
                    VersionId = wipProductProcess.VersionId
                };
                // The defect is saved before its photos are created because its Id is copied into
                // each photo's DefectId below.
                RepositoryFactory.Save(defectInfo);

                //老化页面的照片
                var record = Query<AgeingRecord>().Where(p => p.WipResourceId == workcell.ResourceId
                                                              && p.ProcessId == workcell.ProcessId
                                                              && p.StationId == workcell.StationId
                                                              && p.Sn == wipProductProcess.Barcode).OrderByDescending(p=>p.CreateDate).FirstOrDefault(); //从最新一条老化记录的照片里面去取，而不是从所有的老化记录照片里去取


                // The latest-record lookup runs once per defect, so every defect gets its own copy
                // of the photos. For example, 2 defects and a record with 3 attachments produce 6
                // photo rows. With no matching record, the defect is saved without photos.
                if (record != null)
                {
                    foreach (var attachment in record.Attachments)
                    {
                        var photo = new WipProductProcessPhoto();
                        photo.Url = attachment.FilePath;
                        // Every copied ageing photo is flagged as NG and tied to this specific
                        // defect.
                        photo.IsNg = true;
                        photo.DefectId = defectInfo.Id;
                        photo.ProcessId = record.ProcessId; //ageing上架后产品切换到了上架工序，且诊断不良品需要工序，因此产品上架使用的工序进行记录。
                        RepositoryFactory.Save(photo);
                    }
                }
            }
        }
		#region 接口

        /// <summary>
        /// 在上架页面扫描产品
        /// </summary>
        [ApiService("老化上架-扫描产品条码")]
        [return: ApiReturn("上架明细 CardProductInfo")]
        public virtual CardProductInfo ScanProductSn([ApiParameter("采集查询信息")] WipQueryInfo wipInfo, [ApiParameter("产品条码")] string productSn)
        {
            // Every query and validation below runs inside the scope returned by
            // DataAuths.LoadAll(), which is disposed when the method returns or throws.
            using (DataAuths.LoadAll())
            {
                //卡片所有特征值
                CardProductInfo cardProductInfo = new CardProductInfo();
                // The card starts with IsNeedRepair false and is only filled in and returned after
                // all checks pass. Any failed check throws a ValidationException instead.
                cardProductInfo.IsNeedRepair = false; //有【老化】工序的机种，必会有【修理】工序，所以这里【IsNeedRepair】就赋默认值false
                //采集查询条件验证
                AppRuntime.Service.Resolve<MoveController>().ValidateWipQueryInfo(wipInfo);
                // The workcell is built here but is not used later in this method.
                var workcell = new Workcell { EmployeeId = wipInfo.EmployeeId, ResourceId = wipInfo.ResourceId, ProcessId = wipInfo.ProcessId, StationId = wipInfo.StationId };

                if (productSn.IsNullOrWhiteSpace()) throw new ValidationException("产品条码【{0}】不能为空！".L10nFormat(productSn));
                var records = Query<AgeingRecord>().Where(p => p.Sn == productSn).ToList();//没有取得的记录
                // Any unfinished record for this barcode blocks a new rack-up, whatever its
                // equipment.
                var isUp = records.Where(p => p.IsFinish == false).Count() > 0;//如果有上的，那肯定不可以继续上架
                if (isUp) throw new ValidationException("产品【{0}】已上架！".L10nFormat(productSn));
                // Together with the check above, this means a product can be racked again only if
                // it has no records, or if every record it has is finished with the result
                // UnQualified.
                var recordsSuccess = records.Where(p => (p.IsFinish && p.Result != RecordState.UnQualified)).Count(); //老化结果为合格的记录
                if (recordsSuccess > 0)
                    throw new ValidationException("产品【{0}】已经下架,老化结果为【合格】,不允许再上架".L10nFormat(productSn));


                //验证条码
                var equipAccount = AppRuntime.Service.Resolve<EquipAccountController>().GetEquipAccountsByCode(wipInfo.Sn);
                // wipInfo.Sn is looked up as an equipment account code, while productSn is the
                // product barcode.
                if (equipAccount == null) throw new ValidationException("设备【{0}】不存在！".L10nFormat(wipInfo.Sn));
                // One piece of equipment may hold at most one unfinished ageing record, so a
                // second product is refused until the first is taken down.
                var count = Query<AgeingRecord>().Where(p=>p.EquipAccountId == equipAccount.Id && p.IsFinish == false).Count();
                if (count > 0)
                {
                    throw new ValidationException("设备【{0}】已存在未下架的产品,不允许继续上架".L10nFormat(equipAccount.Code));
                }

                //验证条码
                var sn = AppRuntime.Service.Resolve<BarcodeController>().GetBarcode(productSn);
                if (sn == null) throw new ValidationException("条码【{0}】不存在！".L10nFormat(productSn));
                var workOrder = RF.GetById<WorkOrder>(sn.WorkOrderId);
                if (workOrder == null) throw new ValidationException("条码【{0}】的工单不存在！".L10nFormat(productSn));
                // Only work orders in the 执行 or 结单 state pass this check.
                if (workOrder.State != CYVIVO.Core.WorkOrders.WorkOrderState.执行 && workOrder.State != CYVIVO.Core.WorkOrders.WorkOrderState.结单) throw new ValidationException("工单状态为【{0}】，禁止上架！".L10nFormat(workOrder.State.ToLabel()));
                if (workOrder.IsPause == YesNo.是) throw new ValidationException("工单已暂停生产，禁止上架！".L10N());

                var taskCanReport = AppRuntime.Service.Resolve<IDispatch>().GetDispatchTaskCanReportQty(workOrder.No, wipInfo.ProcessId); //当前调度任务单的可报工数量
                var totalQty =
                    Query<AgeingRecord>().Where(p => p.WorkOrderId == workOrder.Id && p.IsFinish == false).Select(p => p.Qty).ToList<decimal>().Sum(); //工单下所有未下架的记录的数量
                // Quantity already on racks for this work order is subtracted from what the
                // dispatch task can still report. For example, 100 reportable minus 95 racked
                // leaves 5, which is allowed. Minus 100 racked leaves 0, which is rejected.
                var minusQty = taskCanReport - totalQty;
                if (minusQty <= 0) throw new ValidationException("当前标签所属工单任务单可报工数量为[{0}]，不允许上架！".L10nFormat(minusQty));

                //添加老化信息
                var ageingProIds = Query<WorkOrderRoutingProcess>()
                    .Where(p => p.WorkOrderId == sn.WorkOrderId && p.ProcessType == WipProcessType.Ageing).Select(p => p.ProcessId)
                    .ToList<double>();
                //工单工艺路线是否包含老化工序
                if (ageingProIds.Contains(wipInfo.ProcessId))
                {
                    var item = Query<Item>().Where(p => p.Id == sn.ProductId).FirstOrDefault();
                    if (item == null) throw new ValidationException("物料【{0}】不存在!".L10nFormat(sn.ProductCode));
                    DurationSalesArea? area = null;
                    // A sale area other than 国内 or 国外 leaves area null before the duration lookup.
                    if(item.SaleArea==SaleAreaType.国内)
                        area = DurationSalesArea.国内;
                    else if(item.SaleArea==SaleAreaType.国外)
                        area = DurationSalesArea.国外;

                    // Only rows for this process with a positive duration, for the item's model or
                    // for no model, and for the matching sales area are loaded.
                    var durations = Query<ProcessDuration>().Where(p=>p.ProcessId==wipInfo.ProcessId && p.Durations > 0
                        && (p.ProductModelId == null || p.ProductModelId == item.ModelId)
                        && (p.DurationSalesArea==area)
                        ).ToList();
                    // A model-specific duration takes precedence over a generic one. If rows exist
                    // for both the item's model and for a null model, the model row is chosen.
                    var vali = durations.FirstOrDefault(p => p.ProductModelId == item.ModelId);
                    if(vali==null)
                        vali = durations.FirstOrDefault(p => p.ProductModelId == null);
                    // If neither a model-specific nor a generic duration exists, the rack-up is
                    // refused, and the message names the work order number.
                    if (vali == null)
                    {
                        throw new ValidationException("工单【{0}】对应的工序未维护有效加工时长,禁止上架".L10nFormat(sn.WONo));
                    }
                    if (vali.Durations == 0)
                    {
                        throw new ValidationException("工单【{0}】对应的工序未维护有效加工时长,禁止上架".L10nFormat(sn.WONo));
                    }
                }
                cardProductInfo.ProductSn = sn.Sn;
                cardProductInfo.WoNo = workOrder.No;
                cardProductInfo.ProductCode = workOrder.Product?.Code;
                cardProductInfo.ProductName = workOrder.Product?.Name;
                // This is the same value as minusQty, so it is always greater than zero on the
                // returned card.
                cardProductInfo.CanReportQty = taskCanReport - totalQty;
                return cardProductInfo;
            }
        }
		#endregion
	}
}

/*
 * Handles ageing placement on a piece of equipment. ScanWorkOrderNo checks a scanned work order,
 * the equipment and any required ageing duration, then returns how much of the order can still be
 * placed. AgeingCollect pushes one serial-numbered product through the shared Validate and Collect
 * pipeline, as qualified or as bad with defects. SaveAgeingRecord and NoSnSaveAgeingRecord fill an
 * AgeingRecord for the serial and work-order cases, deriving its end time from the record's ageing
 * duration.
 */
using CYVIVO.Domain.Validation;
namespace CYVIVO.Elec.MES.Wip.AgeingManages;

using Common;
using Defects;
using Equipments;
using CYVIVO.EventMessages.Release;
using Items;
using CYVIVO.Api;
using CYVIVO.Barcodes;
using CYVIVO.Core.Barcodes;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Elec.MES.Wip.Configs;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.ApiModels;
using CYVIVO.MES.WIP.Moves;
using CYVIVO.MES.WIP.Products;
using CYVIVO.MES.WipResources;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages;
using CYVIVO.Tech.Processs;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.DataAuth;
using Item = CYVIVO.Items.Item;
using SaleAreaType = CYVIVO.Items.Items.SaleAreaType;
using WorkOrderState = CYVIVO.Core.WorkOrders.WorkOrderState;



public partial class AgeingController : WipController
{
    /// <summary>
    /// Checks run in a fixed order and each failure throws a ValidationException: work order, then
    /// equipment, then remaining quantity, then ageing duration.
    /// </summary>
    [ApiService("老化上架-无序列号采集-扫描工单号")]
    [ApiReturn("上架明细 CardProductInfo")]
    public virtual CardProductInfo ScanWorkOrderNo([ApiParameter("采集查询信息")] WipQueryInfo wipInfo, [ApiParameter("工单号")] string woNo)
    {

        // Every query below runs inside this data-authorisation scope, which is disposed when the
        // method returns or throws.
        using (DataAuths.LoadAll())
        {
    
            var cardProductInfo = new CardProductInfo();
            // This path never marks the result as needing repair.
            cardProductInfo.IsNeedRepair = false;
            Service.Resolve<MoveController>().ValidateWipQueryInfo(wipInfo);
            var workcell = new Workcell
            {
                EmployeeId = wipInfo.EmployeeId,
                ResourceId = wipInfo.ResourceId,
                ProcessId = wipInfo.ProcessId,
                StationId = wipInfo.StationId
            };
    
            if (woNo.IsNullOrWhiteSpace())
                throw new ValidationException("工单号【{0}】不能为空！".L10nFormat(woNo));
    
            var wo = Query<WorkOrder>().Where(p => p.No == woNo).FirstOrDefault();
            if (wo is null)
                throw new ValidationException("工单【{0}】不存在！".L10nFormat(woNo));
            // Only orders in the Start or Complete state may be placed.
            if (wo.State != WorkOrderState.Start && wo.State != WorkOrderState.Complete)
                throw new ValidationException("工单状态为【{0}】，禁止上架！".L10nFormat(wo.State.ToLabel()!));
            if (wo.IsPause == YesNo.Yes)
                throw new ValidationException("工单已暂停生产，禁止上架！".L10N());
    
            // The Sn field of the query info is looked up as an equipment code, not a product
            // serial.
            var equip = Service.Resolve<EquipAccountController>().GetEquipAccountsByCode(wipInfo.Sn);
            if (equip is null)
                throw new ValidationException("设备【{0}】不存在！".L10nFormat(wipInfo.Sn));
    
            // One unfinished ageing record on this equipment is enough to block a new placement.
            var recordQty = Query<AgeingRecord>().Where(p => p.EquipAccountId == equip.Id && p.IsFinish == false).Count();
            if (recordQty > 0)
                throw new ValidationException("设备【{0}】已存在未下架的产品,不允许继续上架".L10nFormat(equip.Code));
    
            // The dispatch task's reportable quantity for this order and process is the upper
            // bound for placement.
            var canDispatchQty = Service.Resolve<IDispatch>().GetDispatchTaskCanReportQty(wo.No, wipInfo.ProcessId);

              var recordQty1 = Query<AgeingRecord>().Where(p => p.WorkOrderId == wo.Id && !p.IsFinish).Select(p => p.Qty)
                              .ToList().Sum();

            // Quantity already placed on this order but not finished is subtracted; for example
            // 100 reportable minus 30 still ageing leaves 70, while 100 minus 100 leaves 0 and is
            // rejected.
            var canReportQty = canDispatchQty - recordQty1;
            if (canReportQty <= 0)
                throw new ValidationException("当前标签所属工单任务单可报工数量为[{0}]，不允许上架！".L10nFormat(canReportQty));

            // The duration check below applies only when the current process is listed as an
            // ageing process in this order's routing.
            List<double?> aleadySubmitProcessIds = Query<WorkOrderRoutingProcess>().Where(p => p.WorkOrderId == wo.Id && p.ProcessType == ProcessType.AgingProcess).Select(p => p.ProcessId).ToList();

            if (aleadySubmitProcessIds.Contains(wipInfo.ProcessId))
            {
                var item = Query<Item>().Where(p => p.Id == wo.ProductId).FirstOrDefault();
                if (item is null)
                    throw new ValidationException("物料【{0}】不存在!".L10nFormat(wo.ProductCode));

                // A sale area other than Domestic or Export leaves area null, and that null is
                // passed into the duration filter.
                DurationSalesArea? area = null;
                if (item.SaleArea == SaleAreaType.Domestic)
                    area = DurationSalesArea.Domestic;
                else if (item.SaleArea == SaleAreaType.Export)
                    area = DurationSalesArea.Export;

                // Rows must have a positive duration and either match the item's model or apply to
                // any model.
                var durations = Query<ProcessDuration>().Where(p => p.ProcessId == wipInfo.ProcessId && p.Durations > 0 &&
                           (p.ProductModelId == null || p.ProductModelId == item.ModelId) && p.DurationSalesArea == area).ToList();

                // A model-specific duration wins over a generic one. If both a row for this model
                // and a row with no model exist, the model row is used.
                var processDuration = durations.FirstOrDefault(p => p.ProductModelId.HasValue);
                if (processDuration is null) 
                    processDuration = durations.FirstOrDefault(p => !p.ProductModelId.HasValue);

                if (processDuration is null)
                {
                    throw new ValidationException("工单【{0}】对应的工序未维护有效加工时长,禁止上架".L10nFormat(woNo));
                }
                else if (processDuration.Durations == 0)
                {
                    throw new ValidationException("工单【{0}】对应的工序未维护有效加工时长,禁止上架".L10nFormat(woNo));
                }
     
            }

        
            // Product fields use null-conditional access, so a missing Product yields null code
            // and name instead of throwing.
            cardProductInfo.WoNo = wo.No;
            cardProductInfo.ProductCode = wo.Product?.Code;
            cardProductInfo.ProductName = wo.Product?.Name;
            // This repeats the subtraction above, so Qty and CanReportQty both equal the positive
            // remaining quantity.
            cardProductInfo.Qty = canDispatchQty - recordQty1;
            cardProductInfo.CanReportQty = cardProductInfo.Qty;
            return cardProductInfo;
        }
           

    }

    /// <summary>
    /// Returns the product resolved by Validate. The collection itself goes through Collect with a
    /// single serial.
    /// </summary>
    private ProductInfo AgeingCollect(Workcell workcell, string productSn, bool isNeedRepair, EntityList<Defect> defects, WipProductProcessState state)
    {
        var barcode = new CollectBarcode
        {
            Code = productSn,
            Type = BarcodeType.Sn
        };
        var product = Validate(barcode, workcell);
        var wipResourceWorkOrder = GetWipResourceWorkOrder(workcell);
        // The resource's current work order is switched whenever it is missing or differs from the
        // product's order, so Collect runs against the product's own order.
        if (wipResourceWorkOrder == null || wipResourceWorkOrder.WorkOrderId != product.WorkOrderId)
            ChangeWipResourceWorkOrder(product.WorkOrderId, workcell);
        var collectData = new CollectData
        {
            Result = isNeedRepair ? ResultType.Bad : ResultType.Qualified,
            State = state,
            CollectBarcode = new CollectBarcode { Code = productSn, Type = BarcodeType.Sn }
        };

        if (isNeedRepair)
        {
            // Repair overrides the caller's state with Work.
            collectData.State =  WipProductProcessState.Work;
            // Repair without any defect is rejected; each defect is added with quantity 1.
            if (!defects.Any()) throw new ValidationException("数据异常,需要维修时缺陷代码不能为空".L10N());
            defects.ForEach(defect =>
            {
                collectData.Defects.Add(new DefectData
                {
                    DefectId = defect.Id,
                    DefectName = defect.Description,
                    CategoryId = defect.DefectCategoryId,
                    CategoryName = defect.DefectCategory?.Description,
                    Qty = 1
                });
            });
        }

        Collect(new string[] { productSn }, collectData, workcell);

        return product;
    }

    private Defect GetAgeingDefect()
    {
        // Throws when the config or its Defect is absent, so callers always receive a non-null
        // defect.
        var config = ConfigService.GetConfig(new AgeingDefectConfig());
        if (config == null || config.Defect == null)
            throw new ValidationException("未配置老化维修默认缺陷，请配置".L10N());

        return config.Defect;
    }

    /// <summary>
    /// Only assigns fields on the given record and does not persist it here. AgingDuration must
    /// already be set and sn.WorkOrderId must have a value, otherwise .Value throws
    /// InvalidOperationException.
    /// </summary>
    private void SaveAgeingRecord(Workcell workcell, double equipId, CardProductInfo cardProduct, Barcode sn, AgeingRecord record, DateTime beginTime, decimal qty)
    {
        record.WipResourceId = workcell.ResourceId;
        record.ProcessId = workcell.ProcessId;
        record.StationId = workcell.StationId;
        record.OperateById = workcell.EmployeeId;
        record.EquipAccountId = equipId;
        record.IsFinish = false;
        record.CardSn = cardProduct.CardSn;
        record.Sn = cardProduct.ProductSn;
        record.WorkOrderId = sn.WorkOrderId.Value;
        record.ItemId = sn.ProductId;
        record.BeginTime = beginTime;
        // Duration is in hours; a begin time of 08:00 with duration 4 gives an end time of 12:00.
        record.EndTime = record.BeginTime.Add(TimeSpan.FromHours((double)record.AgingDuration.Value));
        record.ExecutionStatus = ExecutionStatus.Execute;
        record.Qty = qty;
        record.IsNoSn = false;
    }

    /// <summary>
    /// Same field mapping as SaveAgeingRecord, but order and item come from the work order and
    /// IsNoSn is set to true. AgingDuration must already be set.
    /// </summary>
    private void NoSnSaveAgeingRecord(Workcell workcell, double equipId, CardProductInfo cardProduct, WorkOrder wo, AgeingRecord record, DateTime beginTime, decimal qty)
    {
        record.WipResourceId = workcell.ResourceId;
        record.ProcessId = workcell.ProcessId;
        record.StationId = workcell.StationId;
        record.OperateById = workcell.EmployeeId;
        record.EquipAccountId = equipId;
        record.IsFinish = false;
        record.CardSn = cardProduct.CardSn;
        record.Sn = cardProduct.ProductSn;
        record.WorkOrderId = wo.Id;
        record.ItemId = wo.ProductId;
        record.BeginTime = beginTime;
        record.EndTime = record.BeginTime.Add(TimeSpan.FromHours((double)record.AgingDuration.Value));
        record.ExecutionStatus = ExecutionStatus.Execute;
        record.Qty = qty;
        record.IsNoSn = true;
    }
}

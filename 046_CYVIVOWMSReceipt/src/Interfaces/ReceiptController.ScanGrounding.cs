/*
 * Handles scan-driven putaway. ScanGrouding checks a scanned label against its putaway task and
 * claims the task for the current user, saving it as executing. It returns the label, its
 * lowest-level labels, serial records, serials still at the receiving location, and quantities
 * already confirmed per label and location. ScanSubmitGroundingTask checks the target location and
 * LPN, submits through ScanSubmitTask, optionally unbinds child labels from parent packages that
 * were not scanned, and uploads to the ERP when that is enabled. IsEntityLoc throws unless a
 * location code is a physical location of the given warehouse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.DataSync;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.Labels;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.Packages;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class ReceiptController : DomainController
    {
        /// <summary>
        /// Runs in this order: checks the label, resolves its lowest-level labels, resolves and
        /// checks the task, checks serial numbers for serial-managed items, then claims the task
        /// and builds the location data. Every rule that fails throws a ValidationException, so the
        /// result is only returned when all checks pass.
        /// </summary>
        [ApiService("扫描上架：扫描条码")]
        [return: ApiReturn("返回：PickScanSnReturn")]
        public virtual PickScanSnReturn ScanGrouding([ApiParameter("仓库Id")] double warehouseId,
            [ApiParameter("条码")] string sn,
            [ApiParameter("按RID")]bool isRid,
            [ApiParameter("任务")]double? taskId,
            [ApiParameter("是否需要获取任务")]bool isGetTask, [ApiParameter("自动解绑")]bool isAutoUnBind)
        {
            var result = new PickScanSnReturn();
            //先校验扫描的条码
            var label = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(sn, false,
                new EagerLoadOptions(true, new string[0]).LoadWithViewProperty());
            //标签不存在
            if (label == null)
                throw new ValidationException("标签不存在或已作废".L10N());
            // The label is set on the result first. Mixed packs are always rejected. A label that
            // sits inside a parent package is rejected when the scan is not by RID and auto-unbind
            // is off.
            result.packingLabel = label;
            //看是否启用自动解绑
            if (!isRid && label.PackageNo.IsNotEmpty() && !isAutoUnBind)
                throw new ValidationException("未启用自动解绑，扫描的标签不能存在上级包装".L10N());
            //混包不允许
            if (label.IsMixPacking)
                throw new ValidationException("扫描的包装不能是混包".L10N());

            // This is the same service type resolved for the label lookup above.
            var labelSnService = AppRuntime.Service.Resolve<PackingLabelExService>();
             
            List<LabelEagerData> lowPackingLabels = new List<LabelEagerData>();
            // Without auto-unbind, the lowest labels under the scanned one are used. With
            // auto-unbind, a min package gives just its inner label and a packing gives its lowest
            // labels. Any other unit type leaves the list empty.
            if (!isAutoUnBind)
                lowPackingLabels = labelSnService.GetLowestLabelEagerDatas(sn);
            else
            {
                if (label.PackageUnitType == PackageUnitType.MinPackage)
                {
                    lowPackingLabels.Add(labelSnService.GetInnerLabelEagerData(sn));
                }
                else if (label.PackageUnitType == PackageUnitType.Packing)
                {
                    lowPackingLabels = labelSnService.GetLowestLabelEagerDatas(sn);
                }
            }
            var lowLabel = lowPackingLabels.FirstOrDefault();
            if (lowLabel != null)
            {
                // All lowest labels must share one ASN number and source id. For example, two
                // labels with the same AsnNo but source ids 10 and 11 are rejected. An empty list
                // skips this check.
                if (lowPackingLabels.Any(p => p.AsnNo != lowLabel.AsnNo || p.SourceId != lowLabel.SourceId))
                    throw new ValidationException("扫描标签的最下级的ASN单号和行号要一致".L10N());
            }

            #region 查询之后校验
            TaskManagement task = null;
            // An explicit taskId takes priority. Otherwise isGetTask must be true, and the task is
            // looked up from the first lowest label's AsnNo and SourceData. That label must exist.
            if (taskId.HasValue)
                task = RF.GetById<TaskManagement>(taskId.Value);
            else if (isGetTask)
            {
                if (lowLabel == null)
                    throw new ValidationException("扫描标签:[{0}]没有最下级包装".L10nFormat(sn));
                task = AppRuntime.Service.Resolve<TaskController>().GetTaskManagement(lowLabel.AsnNo, lowLabel.SourceData);
            }
            else
                throw new ValidationException("参数TaskId没有值，IsGetTask必须为true");

            if (task == null)
            {
                throw new ValidationException("没有找到任务!".L10N());
            }
            if (task.FromWarehouseId != warehouseId)
            {
                throw new ValidationException("任务:[{0}]不属于当前仓库".L10nFormat(task.No));
            }

            // Tasks that carry a second bill detail number (a palletised LPN) are refused here and
            // must use standard putaway.
            if (task.SecondBillDtlNo.IsNotEmpty())
            {
                throw new ValidationException("码盘LPN:[{0}]需要用标准上架".L10nFormat(task.SecondBillDtlNo));
            }
            // cusItem may be null; the ?. checks then treat the item as not serial-managed, and
            // the serial block is skipped.
            var cusItem = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(task.ItemId.Value);

            if (cusItem?.IsSerialNumber==true)
            {
                // Serial records are fetched by label number. Every record must be in stock, in
                // the current warehouse, not yet putaway-confirmed for the task's bill, and in
                // qualified state. An empty set also fails.
                var labelIdList = lowPackingLabels.Select(p => p.No).Distinct().ToList();
                //需要验证序列号状态表序列号存在
                var snLabelList =
                   AppRuntime.Service.Resolve<PackingLabelSnService>().GetPackingLabelSns(labelIdList,
                        new EagerLoadOptions(true, new string[0]).LoadWithViewProperty());
                //标签下的序列号状态必须为入库状态
                if (snLabelList.Count == 0 || snLabelList.Any(p => p.SNState != SNState.在库))
                    throw new ValidationException("扫描标签:[{0}]的最下级包装在序列号状态表不存在或不是入库状态".L10nFormat(sn));
                //标签下的序列号仓库必须和当前仓库一致
                if (snLabelList.Any(f => f.WarehouseId != warehouseId))
                    throw new ValidationException("扫描标签:[{0}]的最下级包装在序列号状态表仓库与当前登录仓库不一致".L10nFormat(sn));
                //检查是否已经上架了
                //标签下的序列号如果已经上架确认的不允许操作
                bool isExists = AppRuntime.Service.Resolve<AsnService>()
                    .CheckExistsGroudConfirm(
                        snLabelList.Select(p => p.Sn).Distinct().ToList(),
                        task.BillId);
                if (isExists)
                    throw new ValidationException("扫描标签:[{0}]的最下级包装在收货序列号页签已上架确认".L10nFormat(sn));

                if (snLabelList.Any(f => f.OnhandState != OnhandState.合格))
                    throw new ValidationException("扫描标签:[{0}]的库存状态不是合格状态".L10nFormat(sn));

                result.IsSerialNumber = true;
                
                // Only the barcode-management serial model sets IsLocation on the result.
                if (cusItem.SerialModel == SerialModel.条码管理)
                {
                    result.IsLocation = true;
                }

                result.packingLabelSnChildren.AddRange(snLabelList);
            }
            // The task is accepted if it is new, already executing under the current user, or
            // pending with the current user in its operator list. Any other state falls through to
            // the exception below.
            if (task.State == TaskState.新建 || (task.State == TaskState.执行中 && task.GetById == AppRuntime.IdentityId) || (task.State == TaskState.待执行 && task.OperatorList.FirstOrDefault(f => f.EmployeeId == AppRuntime.IdentityId) != null))
            {
                result.task = task;
                // Claims the task by setting the user, state and start time, and saves it before
                // the detail lookup and second serial check that follow.
                task.GetById = AppRuntime.IdentityId;
                task.State = TaskState.执行中;
                task.BeginDate = DateTime.Now;
                RepositoryFactory.Save(task);
                var asnDetail = RF.GetById<AsnDetail>(task.BillDtlId, new EagerLoadOptions(true, new string[0]).LoadWithViewProperty());
                if (asnDetail == null)
                    throw new ValidationException("找不到任务的收货明细[明细Id:{0},库存组织:{1}]".L10nFormat(task.BillDtlId, AppRuntime.InvOrg));
                // AsnSns lists the detail's serials that are not yet confirmed and whose current
                // storage location still equals the detail's receiving location.
                var asnSns = AppRuntime.Service.Resolve<AsnService>().GetAsnSn(task.BillDtlId);
                var labelLocations =
                    AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(
                        asnSns.Where(p => !p.GroudingConfirm).Select(f => f.SN).ToList());
                var sns = labelLocations
                    .Where(p => p.StorageLocationId == asnDetail.ReceiveStorageLocationId).Select(p => p.Sn);
                result.AsnSns = new List<string>();
                result.AsnSns.AddRange(sns);
                // The serial state is checked again, here by label Id instead of label number.
                // This check only throws for serial-managed items.
                var labelIds = lowPackingLabels.Select(p => p.Id).Distinct().ToList();
                //需要验证序列号状态表序列号存在
                var snLabelList =
                   AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatasByLabelIds(labelIds);
                if ((snLabelList.Count == 0 || snLabelList.Any(p => p.SNState != SNState.在库)) && cusItem?.IsSerialNumber == true)
                    throw new ValidationException("扫描标签:[{0}]的最下级包装在序列号状态表不存在或不是入库状态".L10nFormat(sn));
                result.LabelsLocations = new List<LabelsLocation>();
                var haveGroudingConfirmLables = asnSns.Where(p => p.GroudingConfirm).Select(p => p.SN)
                    .ToList();
                var haveGroudingConfirmLabelDatas = AppRuntime.Service.Resolve<PackingLabelExService>()
                    .GetLabelBaseDataExts(haveGroudingConfirmLables);
                // For each confirmed serial's label, its parent label is looked up. Lot is then
                // overwritten with that parent's own PackageNo, meaning the next level up.
                var parNos = haveGroudingConfirmLabelDatas.Select(p => p.PackageNo).ToList();
                var pargLoabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(parNos);
                haveGroudingConfirmLabelDatas.ForEach(p =>
                {
                    p.Lot = pargLoabels.FirstOrDefault(f => f.No == p.PackageNo)?.PackageNo;
                });
                // The display label is the first non-empty of: the next level up, the parent
                // package, or the serial label itself. The location is the confirmed putaway
                // location code from the ASN serial.
                var haveGroudingConfirmLabels = haveGroudingConfirmLabelDatas
                    .Select(p => new
                    {
                        Label = p.Lot.IsNotEmpty() ? p.Lot : (!String.IsNullOrEmpty(p.PackageNo) ? p.PackageNo : p.No),
                        asnSn = asnSns.FirstOrDefault(e => e.SN == p.No)?.GroudingStorageLocationCode,
                        p.Qty,
                    });
                // Rows are grouped by label and location and Qty is summed. For example, two
                // confirmed serials of qty 1 in box B at location A give one row: B, A, 2.
                var add = haveGroudingConfirmLabels.GroupBy(p => new { p.Label, p.asnSn }).Select(p => new LabelsLocation
                {
                    Label = p.Key.Label,
                    Location = p.Key.asnSn,
                    Qty = p.Sum(e => e.Qty)
                }).ToList();
                result.LabelsLocations.AddRange(add);


                result.packingLabelChildren = lowPackingLabels;
            }
            else
            {
                throw new ValidationException("任务状态不正确!".L10N());
            }
            #endregion

            return result;
        }

        /// <summary>
        /// Input checks and pile validation run before ScanSubmitTask. Unbinding and the ERP upload
        /// run only after the submit returns.
        /// </summary>
        [ApiService("扫描上架：确认上架")]
        public virtual void ScanSubmitGroundingTask([ApiParameter("上架信息")] ScanSubmitTaskData data,
            [ApiParameter("自动解绑")] bool isAutoUnBind)
        {
            var pileService = AppRuntime.Service.Resolve<PileController>();

            if (data == null)
                throw new ValidationException("提交信息为空".L10N());
            //校验
            if (data.ToLocCode.IsNullOrEmpty())
                throw new ValidationException("目标库位不能为空".L10N());
            if (data.ToLpn.IsNullOrEmpty())
                throw new ValidationException("目标Lpn不能为空".L10N());

            // The target LPN is validated as pile data before anything is submitted.
            pileService.ValidatePileData(data.ToLpn);
            ScanSubmitTask(data);
            if (isAutoUnBind)
            {
                // Collects the RIDs from all serial relations. It keeps labels that have a
                // non-empty parent package and a positive packing type, and whose parent was not
                // itself among the scanned labels.
                var snNos = data.SnRelation.SelectMany(p => p.RIDs).Distinct().ToList();
                var scanNos = data.ScanLabels;
                var labelExs = this.Query<PackingLabelEx>().Where(w => snNos.Contains(w.No) && w.PackageNo != "" && w.PackageNo != null && w.PackingTypeId > 0 && !scanNos.Contains(w.PackageNo))
                    .ToList();
                // Groups label ids by parent PackageId so each parent gets one unbind call. For
                // example, labels 5 and 6 under parent 100 lead to a single call with 5 and 6.
                Dictionary<double, List<double>> labelExDic = new Dictionary<double, List<double>>();
                labelExs.ForEach(p =>
                {
                    var key = p.PackageId;
                    if (labelExDic.ContainsKey(key))
                        labelExDic[key].Add(p.Id);
                    else
                        labelExDic.Add(key, new List<double> { p.Id });
                });
                foreach (var key in labelExDic.Keys)
                {
                    AppRuntime.Service.Resolve<ILabel>().LabelUnBinding(labelExDic[key], false);
                }    
            }
            // The ERP upload runs only when the upload setting is on.
            if (AppRuntime.Service.Resolve<IErpUpload>().GetErpIsUpLoad())
            {
                ScanUploadErpTask(data);
            }
        }


        /// <summary>
        /// Has no return value. It throws unless a location with this code exists in the warehouse
        /// with the physical library type.
        /// </summary>
        public virtual void IsEntityLoc(double warehouseId, string locCode)
        {
            var cs = Query<StorageLocation>().Where(p => p.Code == locCode && p.WarehouseId == warehouseId&& p.LibraryType == LibraryType.物理库位).FirstOrDefault();
            if (cs == null)
                throw new ValidationException("当前上架库位【{0}】不为该仓库下的实体库位！".L10nFormat(locCode));
        }
    }

}

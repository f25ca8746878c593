/*
 * Three put-away endpoints that check scanned packing labels and ASN tasks and return data for the
 * put-away screens. GetGroundingPackingLabelSnList checks one scanned label against an ASN line's
 * item, lot and package rule, expands it into its lowest-level labels, and checks those against
 * the ASN's serial tab and their SN state. GetScanGroundingTaskData builds one open inbound task
 * view for a given ASN line and item. ScanLabelByMixPackGrouding maps a top-level mixed label to
 * every open inbound task the current user may work on. Each method resolves its services from
 * AppRuntime.Service per call, and they share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.WMS.Common;
using CYVIVO.Api;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;
using CYVIVO.MES;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.Packages;
using CYVIVO.PO;
using CYVIVO.Rbac;
using CYVIVO.Services;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment;
using System.Data;
using Newtonsoft.Json;
using CYVIVO.Core.Labels;
using SNState = CYVIVO.WMS.Common.SNState;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 收货接口控制器
    /// </summary>
    public partial class ReceiptController : DomainController
    {
        #region 收货接口

        /// <summary>
        /// 扫描ASN行后，获取扫描上架的SN列表
        /// </summary>
        /// <param name="asnDetailId"></param>
        /// <param name="no">标签编码</param>
        /// <param name="itemCode">物料编码</param>
        /// <param name="itemPackageRuleId">物料包装规则id</param>
        /// <param name="lot">批次</param>
        /// <param name="isAutoUnBind">上架时，是否允许自动解绑</param>
        /// <returns></returns>
        [ApiService("扫描上架:逐件扫-序列号")]
        [ApiReturn("扫描上架:获取序列号列表。参数类型：List<PackingLabelSnData> ")]
        public virtual List<PackingLabelSnData> GetGroundingPackingLabelSnList([ApiParameter("ASN明细Id")] double asnDetailId, [ApiParameter("条码")] string no, [ApiParameter("物料编码")] string itemCode, [ApiParameter("物料包装规则Id")] double itemPackageRuleId, [ApiParameter("批次")] string lot, [ApiParameter("自动解绑")] bool isAutoUnBind)
        {
            //获取到物料包装规则
            var itemPackageRule = RF.GetById<ItemPackageRule>(itemPackageRuleId);
            // The rule must exist, have details, and have at least one IsSequence detail;
            // otherwise the call fails before the label is read.
            if (itemPackageRule == null) throw new ValidationException("物料编码:{0}未维护物料包装规则".L10nFormat(itemCode));//维护
            if (itemPackageRule.ItemPackageRuleDetailList.Count == 0) throw new ValidationException("物料编码:{0}未维护物料包装规则明细".L10nFormat(itemCode));//维护
            var itemPackageRuleDetail = itemPackageRule.ItemPackageRuleDetailList.FirstOrDefault(p => p.IsSequence);
            if (itemPackageRuleDetail == null) throw new ValidationException("物料编码:{0}未维护物料包装规则明细的是否序列数据".L10nFormat(itemCode));//维护
            //查询物料主数据表
            var item = AppRuntime.Service.Resolve<ItemController>().GetItem(itemCode);//维护

            // Result list, filled by the branches below and returned as is; it ends up with one
            // entry for the scanned label itself, or one per child label that qualifies.
            var lableSnList = new List<PackingLabelSnData>();

            //获取新条码
            var label = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(no, elo: new EagerLoadOptions().LoadWithViewProperty());
            // GetPackingLabel loads view properties, so label fields such as PackingTypeName are
            // available for the fallback entry below.
            if (label == null)
            {
                throw new ValidationException("条码:{0}不存在".L10nFormat(no));
            }
            //检测包装标签是否作废
            if (label.IsScrapped) throw new ValidationException("条码:{0}已经报废！".L10nFormat(label.No));
            //检测标签是否是绑定条码,序列号和批次以及物料包装规则一致检查
            if (!(label.PackageNo.IsNullOrEmpty()) && !isAutoUnBind) throw new ValidationException("未启用自动解绑，不允许存在上级条码。条码:{0}有上级条码:{1}!".L10nFormat(label.No, label.PackageNo));//存在绑定条码
            // Plain string comparison, so a null lot and an empty lot count as different and fail
            // here.
            if (label.ItemCode != itemCode) throw new ValidationException("条码:{0}与当前ASN明细的物料编码:{1}不一致".L10nFormat(label.No, itemCode));//包装标签的物料编码与提交参数的物料编码一致检查
            if (label.Lot != lot) throw new ValidationException("条码:{0}与当前ASN明细的批次:{1}不一致".L10nFormat(label.No, lot));  //包装标签的批次与提交参数的批次一致检查
            //标签的物料包装规则跟前端传到后端的物料包装规则不一致
            if (label.ItemPackageRuleId != itemPackageRuleId) throw new ValidationException("条码:{0}与当前ASN明细的物料包装规则不一致！".L10nFormat(label.No));
            //查询标签下面的序列条码数量
            List<string> packLabelCodeList = new List<string>();
            // Without auto-unbind the label is always expanded to its distinct lowest-level label
            // codes. With auto-unbind, type t keeps just the scanned code, type m is expanded, and
            // any other type leaves the list empty, which leads to the single-entry fallback.
            if (!isAutoUnBind)
            {
                packLabelCodeList = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(label.No).Select(p => p.No).Distinct().ToList();
            }
            else
            {
                if (label.PackageUnitType == PackageUnitType.t) //如果是非序列数据,保存序列号
                {
                    packLabelCodeList.Add(label.No);
                }
                else if (label.PackageUnitType == PackageUnitType.m)
                {
                    packLabelCodeList = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(label.No).Select(p => p.No).Distinct().ToList();
                }
            }
            //查询序列条码数量,如果没有查询到序列条码.
            var opts = new EagerLoadOptions();
            // PackingType is eager-loaded because the child entries read p.PackingType.Name.
            opts.LoadWith(PackingLabel.PackingTypeProperty);
            // If no codes were collected or none of them were found, the scanned label is returned
            // as the only entry, using label.PackingTypeId.Value, and the ASN and SN-state checks
            // are skipped.
            var packLabelBaseList = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabels(packLabelCodeList, opts); //没有查询到子类数据
            //说明没有获取到明细数据
            if (packLabelCodeList.Count == 0 || packLabelBaseList.Count == 0)
            {
                //添加扫描的条码
                lableSnList.Add(
                    CreatedPackingLabeSnData(no,
                    label.No,
                    itemCode,
                    item.UnitName,
                    lot,
                    itemPackageRuleId,
                    label.PackingTypeId.Value,
                    label.PackingTypeName,
                    label.Qty,
                    true));
            }
            else
            {
                //包装标签的序列号状态判断
                packLabelBaseList.ForEach(p =>
                {
                    // Non-sequence children must match a rule detail whose PackageUnitId equals
                    // their PackingTypeId and that is marked IsSequence, else the whole call
                    // fails. Sequence children are added only when a location view row exists and
                    // are otherwise left out without error. Example: three sequence children, one
                    // without location data, give two entries, while the checks below still count
                    // all three codes.
                    if (!p.IsSequence)
                    {
                        //查找序列号单位
                        var snRuleDetail = itemPackageRule.ItemPackageRuleDetailList.FirstOrDefault(q => q.PackageUnitId == p.PackingTypeId && q.IsSequence);

                        //添加扫描的条码
                        if (snRuleDetail == null)
                            throw new ValidationException("序列号:{0}的物料包装规则层级不正确!".L10nFormat(p.No));
                        // Each entry carries the scanned code together with the child's own lot,
                        // package rule and packing type, not the values passed in.
                        lableSnList.Add(
                            CreatedPackingLabeSnData(no,
                                p.No,
                                itemCode,
                                item.UnitName,
                                p.Lot,
                                p.ItemPackageRuleId.Value,
                                p.PackingTypeId.Value,
                                p.PackingType.Name,
                                p.Qty,
                                true));
                    }
                    else
                    {
                        //查询序列号实时库存
                        var labelSnLocationData = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationViewDataByLabelId(p.Id);
                        // The location-backed entry also gets the storage location id and code
                        // from the view row.
                        if (labelSnLocationData != null)
                        {
                            //添加扫描的条码
                            lableSnList.Add(
                                CreatedPackingLabeSnData(no,
                                    p.No,
                                    itemCode,
                                    item.UnitName,
                                    p.Lot,
                                    p.ItemPackageRuleId.Value,
                                    p.PackingTypeId.Value,
                                    p.PackingType.Name,
                                    p.Qty,
                                    true,
                                    labelSnLocationData.StorageLocationId,
                                    labelSnLocationData.LocationCode));
                        }
                    }
                });

                //业务检查
                //合法性检查:序列号条码中的所有序列号必须在ASN相应行的序列号页签中存在
                int count = AppRuntime.Service.Resolve<AsnService>().GetAsnSnCount(packLabelCodeList, asnDetailId);
                // The ASN count is compared with the number of distinct child codes. Example: 5
                // codes of which 4 are on the ASN line gives 4 != 5 and throws, so no partial list
                // is returned.
                if (count != packLabelCodeList.Count)
                {
                    throw new ValidationException("并非所有条码都在ASN序列号页签中存在!".L10N());
                }
                //状态检查:序列号条码中的所有序列号的应该状态都是入库,
                var snList = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(packLabelCodeList, null);
                // Every SN must be in state 入库; if no SN rows come back, Any is false and the
                // check passes.
                if (snList.Any(p => p.SNState != SNState.入库))
                {
                    throw new ValidationException("检测到序列号状态不是入库的条码!".L10N());
                }
            }

            // Returned only after both checks pass, or directly when the fallback branch was
            // taken.
            return lableSnList;

        }

        /// <summary>
        /// 扫描库位，获取库位任务清单
        /// </summary>
        /// <param name="warehouseId"> 仓库Id</param>
        /// <param name="billId">ASN主档Id</param>
        /// <param name="billDtlId">ASN明细Id</param>
        /// <param name="itemId">物料ID</param>
        /// <returns>ReceiptASNData</returns>
        [ApiService("扫描上架：获取新上架任务")]
        [ApiReturn("返回待上架任务集合：GroundingTaskData")]
        public virtual GroundingTaskData GetScanGroundingTaskData([ApiParameter("仓库Id")] double warehouseId,
            [ApiParameter("单据Id")] double billId,
            [ApiParameter("明细Id")] double billDtlId,
            [ApiParameter("物料Id")] double itemId)
        {
            // Only inbound tasks for this warehouse, bill, line and item are taken, excluding 已完成
            // and 已取消; the first of them is used.
            var taskController = AppRuntime.Service.Resolve<TaskController>();
            //获取出入库任务表内单据行任务
            var data = taskController.GetTaskManagements(OperationType.入库, warehouseId, p => p.Where(f => f.BillId == billId && f.BillDtlId == billDtlId && f.ItemId == itemId && f.State != TaskState.已完成 && f.State != TaskState.已取消));
            var includeProperties = new EagerLoadOptions();
            includeProperties.LoadWithViewProperty();
            var entity = data.FirstOrDefault();
            // With no open task there is nothing to show, so validation fails.
            if (entity == null)
                throw new ValidationException("未找到新任务数据".L10N());

            // ASN header and line are loaded with view properties and then read without null
            // checks.
            var asn = RF.GetById<Asn>(entity.BillId, new EagerLoadOptions().LoadWithViewProperty());
            var asnDtl = RF.GetById<AsnDetail>(entity.BillDtlId, new EagerLoadOptions().LoadWithViewProperty());
            var getTargetTaskData = new GroundingTaskData();

            getTargetTaskData.AsnNo = asn.No;
            getTargetTaskData.TaskId = entity.Id;
            getTargetTaskData.TaskNo = entity.No;
            getTargetTaskData.OrderType = asn.OrderType.ToLabel();
            getTargetTaskData.Lot = asnDtl.Lot;
            getTargetTaskData.State = entity.State.ToLabel();
            getTargetTaskData.StorerCode = entity.StorerCode;
            getTargetTaskData.ProjectNo = entity.ProjectNo;
            getTargetTaskData.ExtensionProperty = entity.ItemExtPropName;
            getTargetTaskData.BillId = entity.BillId;
            getTargetTaskData.BillDtlId = entity.BillDtlId;
            getTargetTaskData.BillNo = entity.BillNo;
            // ReleaseDate.Value throws if the task has no release date; the value is formatted as
            // month, day, hour and minute.
            getTargetTaskData.ReleaseDate = entity.ReleaseDate.Value.ToString(DateTimeFormat.MMddHHmm);
            // A task without an item gets ItemId 0 in the output, but the item load below still
            // uses the nullable id.
            getTargetTaskData.ItemId = entity.ItemId ?? 0;

            var item = RF.GetById<Item>(entity.ItemId, new EagerLoadOptions().LoadWithViewProperty());
            getTargetTaskData.ItemCode = item.Code;
            getTargetTaskData.ItemName = item.Name;
            getTargetTaskData.SpecificationModel = item.SpecificationModel;
            getTargetTaskData.UnitCode = item.UnitName;
            getTargetTaskData.PackRuleCode = asnDtl.ItemPackageRuleCode;
            getTargetTaskData.PackRuleName = asnDtl.ItemPackageRuleName;
            getTargetTaskData.Qty = entity.Qty;
            getTargetTaskData.FromLocCode = entity.SuggestFromLocCode;
            getTargetTaskData.FromLpn = entity.SuggestFromLpn;
            getTargetTaskData.ToLocCode = entity.SuggestToLocCode;
            getTargetTaskData.ToLpn = entity.SuggestToLpn;
            getTargetTaskData.Level = (int)entity.Level;
            getTargetTaskData.LevelLabel = entity.Level.ToLabel();
            getTargetTaskData.RelevantParty = GetRelevantParty(asn);
            getTargetTaskData.SupplierId = asn.SupplierId;
            getTargetTaskData.ItemPackageRuleId = asnDtl.ItemPackageRuleId;
            getTargetTaskData.ItemExtProp = entity.ItemExtProp;
            getTargetTaskData.ItemExtPropName = entity.ItemExtPropName;
            // The three checks run in order and later ones overwrite earlier ones, so enterprise
            // wins over customer, and customer over supplier. Example: SupplierId 5 and CustomerId
            // 7 give Type 1. If none is set, Type keeps its default.
            if (asn.SupplierId.HasValue && asn.SupplierId.Value > 0)
            {
                getTargetTaskData.Type = 0;
            }
            if (asn.CustomerId.HasValue && asn.CustomerId.Value > 0)
            {
                getTargetTaskData.Type = 1;
            }
            if (asn.EnterpriseId.HasValue && asn.EnterpriseId.Value > 0)
            {
                getTargetTaskData.Type = 2;
            }
            // Batch and serial flags come from the item's stock settings; a null IsBatch is
            // treated as false.
            if (entity.ItemId.HasValue)
            {
                var stockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(entity.ItemId.Value);
                if (stockData != null)
                {
                    if (stockData.IsBatch.HasValue && stockData.IsBatch.Value)
                    {
                        getTargetTaskData.IsBatch = true;
                    }
                    else
                    {
                        getTargetTaskData.IsBatch = false;
                    }
                    // Serial items need a sequence rule detail for the line's package rule. Its
                    // Qty becomes SerialQty, and a missing detail stops the request. IsLocation is
                    // set only for serial model 逐件.
                    if (stockData.IsSerialNumber.HasValue && stockData.IsSerialNumber.Value)
                    {
                        var rule = AppRuntime.Service.Resolve<PackageController>().GetSeqItemPackageRuleDetail(new List<double>() { asnDtl.ItemPackageRuleId }).FirstOrDefault();
                        if (rule != null)
                        {
                            getTargetTaskData.IsSerialNumber = true;
                            getTargetTaskData.SerialQty = rule.Qty;
                            if (stockData.SerialModel == SerialModel.逐件)
                            {
                                getTargetTaskData.IsLocation = true;
                            }
                        }
                        else
                        {
                            throw new ValidationException("请维护物料【{0}】的序列号数量".L10nFormat(item.Code));
                        }
                    }
                }
            }

            // The built view is returned to the caller.
            return getTargetTaskData;
        }

        /// <summary>
        /// 混包上架,扫描条码获取任务清单
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <param name="sn">标签编码</param>
        /// <returns></returns>
        [ApiService("混包上架：扫描标签获取任务清单")]
        [ApiReturn("返回：List<GroundingTaskData>")]
        public virtual List<GroundingTaskData> ScanLabelByMixPackGrouding([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("条码")] string sn)
        {
            //获取标签
            var labelBaseData = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseData(sn, false);
            // The label must exist and be unscrapped, and its PackageNo must equal string.Empty,
            // so a null PackageNo is also rejected. Its lowest-level labels then give the sets of
            // ASN numbers and ASN line numbers to match.
            if (labelBaseData == null) throw new ValidationException("标签:[{0}]不存在或已作废".L10nFormat(sn));
            //标签不允许存在上级条码
            if (labelBaseData.PackageNo != string.Empty) throw new ValidationException("混包上架标签:[{0}]不允许存在上级".L10nFormat(sn));
            //获取所有序列条码
            var labelBaseDataExtList = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(sn);
            //获取序列条码关联的ASN单据编码
            var asnNoList = labelBaseDataExtList.Select(p => p.AsnNo).Distinct().ToList();
            //获取序列条码对应的ASN单据编码对应的ASN明细行编码列表
            var asnDtlLineNos = labelBaseDataExtList.Where(p => asnNoList.Contains(p.AsnNo)).Select(p => p.SourceData).Distinct().ToList();
            // One output entry is added per selected task, in the sort order applied below.
            var datas = new List<GroundingTaskData>();

            // Bill numbers and line numbers are matched as two separate sets, so a task qualifies
            // when its BillNo is in one set and its BillDtlNo is in the other.
            var taskController = AppRuntime.Service.Resolve<TaskController>();
            //获取出入库任务表内分配库位任务
            var data = taskController.GetTaskManagements(OperationType.入库, warehouseId, p =>
            {
                p.Where(q => asnNoList.Contains(q.BillNo) && asnDtlLineNos.Contains(q.BillDtlNo) && q.SecondBillDtlNo == string.Empty);
                // Allowed states are 生成, 已分配, and 进行中 only when the task was taken by the current
                // identity.
                p.Where(q => q.State == TaskState.生成 || q.State == TaskState.已分配 || (q.State == TaskState.进行中 && q.GetById == AppRuntime.IdentityId));
            });
            // Tasks that are not 已分配 pass straight through; 已分配 tasks are kept only when the
            // current identity is one of their operators. Example: A 生成, B assigned to me, C
            // assigned to someone else gives A and B.
            var tasks = new List<TaskManagement>();
            tasks.AddRange(data.Where(p => p.State != TaskState.已分配).ToList());
            var toAssignIds = data.Where(p => p.State == TaskState.已分配).Select(p => p.Id).ToList(); //已分配
            if (toAssignIds.Count > 0)
            {
                var opers = AppRuntime.Service.Resolve<TaskController>().GetOperators(toAssignIds, AppRuntime.IdentityId);
                if (opers.Count > 0)
                {
                    var effectTaskIds = opers.Select(p => p.TaskManagementId).ToList();
                    tasks.AddRange(data.Where(p => effectTaskIds.Contains(p.Id)).ToList());
                }
            }

            // ItemId.Value throws for any selected task that has no item. Stock settings are
            // fetched once for all distinct items and keyed by ItemId for the lookups in the loop.
            var itemIds = tasks.Select(p => (p.ItemId.Value)).Distinct().ToList();
            var itemStocDataDic = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds).ToDictionary(p => p.ItemId);
            // Sort is by Level, then State, then ReleaseDate, each descending, and this order
            // becomes the order of the returned list.
            tasks
                .OrderByDescending(p => p.Level)
                .ThenByDescending(p => p.State)
                .ThenByDescending(p => p.ReleaseDate).ForEach(e =>
                {
                    var getTargetTaskData = new GroundingTaskData();

                    // AsnNo and BillNo both take the task's bill number, which the filter matched
                    // against the label's ASN numbers.
                    getTargetTaskData.AsnNo = e.BillNo;
                    getTargetTaskData.TaskId = e.Id;
                    getTargetTaskData.TaskNo = e.No;
                    getTargetTaskData.BillId = e.BillId;
                    getTargetTaskData.BillDtlId = e.BillDtlId;
                    getTargetTaskData.BillDtlLineNo = e.BillDtlNo;
                    getTargetTaskData.BillNo = e.BillNo;
                    getTargetTaskData.ItemId = e.ItemId ?? 0;
                    // Item code and name come from the task's Item navigation property, not from a
                    // separate item load.
                    getTargetTaskData.ItemCode = e.Item.Code;
                    getTargetTaskData.ItemName = e.Item.Name;
                    getTargetTaskData.UnitCode = e.ItemUnitName;
                    getTargetTaskData.ItemExtPropName = e.ItemExtPropName;
                    getTargetTaskData.Qty = e.Qty;
                    getTargetTaskData.ToLocCode = e.SuggestToLocCode;
                    getTargetTaskData.Level = (int)e.Level;
                    getTargetTaskData.LevelLabel = e.Level.ToLabel();
                    getTargetTaskData.FromLocCode = e.SuggestFromLocCode;
                    getTargetTaskData.FromLpn = e.SuggestFromLpn;
                    if (e.ItemId.HasValue)
                    {
                        ItemStockData itemStocData;
                        // An item missing from the dictionary leaves itemStocData null, so the
                        // flags keep their defaults.
                        itemStocDataDic.TryGetValue((double)e.ItemId.Value, out itemStocData);
                        if (itemStocData != null)
                        {
                            if (itemStocData.IsBatch.HasValue && itemStocData.IsBatch.Value)
                            {
                                getTargetTaskData.IsBatch = true;
                            }
                            else
                            {
                                getTargetTaskData.IsBatch = false;
                            }

                            // Unlike the single-task endpoint, no sequence rule is checked and
                            // SerialQty is not set here.
                            if (itemStocData.IsSerialNumber.HasValue && itemStocData.IsSerialNumber.Value)
                            {
                                getTargetTaskData.IsSerialNumber = true;
                                if (itemStocData.SerialModel == SerialModel.逐件)
                                {
                                    getTargetTaskData.IsLocation = true;
                                }
                            }
                        }
                    }
                    datas.Add(getTargetTaskData);
                });
            // An empty list is returned when no task qualifies, without an error.
            return datas;
        }
        #endregion

    }
}

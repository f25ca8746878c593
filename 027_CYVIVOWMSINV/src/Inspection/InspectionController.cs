/*
 * Serves the standard inspection (报检) API for one warehouse. GetInvInspectionDatas pages available
 * lot/LPN onhand stock through GetLotLpnOnhandForInspection and turns each row into client data,
 * dropping rows that fail the IQC rules. GetInvInspScanNoDatas checks a scanned top-level label
 * and expands it into its lowest piece labels with serial numbers and location codes. SubmmitData
 * re-checks that label set on the server against the onhand row before calling
 * CreateInvInspection. Every helper service is resolved from AppRuntime.Service inside each call,
 * so the methods share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.CSM.Common;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Inspections;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.WorkFlow;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.Common.Enums;
using CYVIVO.Recheck.Common.ItemRecheck;
using CYVIVO.EventMessages;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Recheck.Common;
using LocationState = CYVIVO.Domain.State;

namespace CYVIVO.WMS.INV.Inspection
{
    /// <summary>
    /// 标准报检管理
    /// </summary>
    public partial class InspectionController : DomainController, IIqcRecheck
    {
        #region  标准报检
        /// <summary>
        /// 获取操作类型
        /// </summary>
        /// <returns>返回操作类型集合：List<BaseType></returns>
        [ApiService("标准报检：获取操作类型")]
        [return: ApiReturn("返回操作类型集合：List<BaseType>")]
        public virtual List<BaseType> GetInspectionTypes()
        {
            // The int values here are what clients send back as the type argument of
            // GetInvInspectionDatas and GetReasonDatas.
            var list = new List<BaseType>();
            list.Add(new BaseType { Value = (int)InspectionType.Iqc, Name = InspectionType.Iqc.ToLabel() });
            list.Add(new BaseType { Value = (int)InspectionType.Qc, Name = InspectionType.Qc.ToLabel() });
            return list;
        }

        /// <summary>
        /// 获取待报检的数据
        /// </summary>
        /// <param name="warehouseId">仓库ID</param>
        /// <param name="keyword">关键查询</param>
        /// <param name="type">操作类型</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        /// <returns>返回待库存移动数据集合：List<InvInspectionData></returns>
        [ApiService("标准报检：获取待报检的数据")]
        [return: ApiReturn("返回待库存移动数据集合：List<InvInspectionData>")]
        public virtual List<InvInspectionData> GetInvInspectionDatas([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("关键查询")] KeyWordData keyword, [ApiParameter("操作类型")] int type, [ApiParameter("页号")] int pageNumber, [ApiParameter("页码")] int pageSize)
        {
            var datas = new List<InvInspectionData>();

            var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();

            // Paging happens in the query before the IQC filter below, so a page can hold fewer
            // than pageSize rows after filtering.
            var onhands = GetLotLpnOnhandForInspection(warehouseId, keyword, pageNumber, pageSize);
            // An empty page is reported as an error instead of an empty list.
            if (onhands.Count == 0) { throw new ValidationException("没有查询到可用库存!".L10N()); }

            var itemIds = onhands.Select(p => p.ItemId).Distinct().ToList();
            // Stock settings are loaded in one batch for the distinct items and keyed by ItemId,
            // so the loop below does no per-row lookups.
            var itemStockDatas = itemExtController.GetItemStockData(itemIds).ToDictionary(p => p.ItemId);

            InvInspectionData data;
            ItemStockData itemStockData;
            foreach (var onhand in onhands)
            {
                if (type == (int)InspectionType.Iqc)
                {
                    itemStockData = itemStockDatas.GetValue(onhand.ItemId);
                    ItemRecheckProgram itemRecheck = itemStockData.ItemRecheckProgram;
                    // With no recheck program the limit stays 0, so for IQC any row whose recheck
                    // count (LotAtt05) is above 0 is skipped.
                    decimal maxRecheckCount = 0;
                    if (itemRecheck != null)
                    {
                        maxRecheckCount = itemRecheck.MaxRecheckCount;
                    }
                    // For IQC, a row is dropped if it is on the default lot, if LotAtt02 is later
                    // than now plus EarlyWarnPeriod days, or if its recheck count is over the
                    // limit. Example: with a period of 30, a date 45 days ahead is dropped and one
                    // 20 days ahead is kept. A null LotAtt02 never compares greater, so it is
                    // kept, and a null period means the date is compared with now.
                    if (onhand.LotCode == "LotDefault" || onhand.LotAtt02 > DateTime.Now.AddDays((double)(itemStockData.EarlyWarnPeriod ?? 0)) || (onhand.LotAtt05 ?? 0) > maxRecheckCount) { continue; }
                }

                data = new InvInspectionData();
                data.LotLpnOnhandId = onhand.Id;
                data.LocationId = onhand.StorageLocationId;
                data.LocationCode = onhand.StorageLocationCode;
                data.Lpn = onhand.Lpn;
                data.StorerCode = onhand.StorerCode;
                data.ItemCode = onhand.ItemCode;
                data.ItemName = onhand.ItemName;
                data.ProjectNo = onhand.ProjectNo;
                data.ItemSpecificationModel = onhand.ItemSpecificationModel;
                data.ItemUnitName = onhand.UnitName;
                data.TaskNo = onhand.TaskNo;
                data.LotCode = onhand.LotCode;
                data.AvailableQty = onhand.AvailableQty;
                // State is sent as its display label, not as the enum value.
                data.State = onhand.State.ToLabel();
                data.IsLocation = false;
                // A null LotAtt02 leaves LostDate null.
                data.LostDate = onhand.LotAtt02?.ToString(DateTimeFormat.YYYMMdd2);
                data.ReCheckCount = onhand.LotAtt05;  //复检次数
                data.ExtensionProperty = onhand.ItemExtPropName;
                // An item with no stock settings, or with IsSerialNumber unset, is reported as
                // non-serial. IsLocation becomes true only for the placeholder serial model.
                if (itemStockDatas.ContainsKey(onhand.ItemId) && itemStockDatas[onhand.ItemId].IsSerialNumber.HasValue)
                {
                    if (itemStockDatas[onhand.ItemId].SerialModel == SerialModel.Placeholder)
                    {
                        data.IsLocation = true;
                    }
                    data.IsSerialNumber = (bool)itemStockDatas[onhand.ItemId].IsSerialNumber;
                }
                else
                {
                    data.IsSerialNumber = false;
                }
                datas.Add(data);
            }
            // This differs from the earlier error: stock was found, but every row failed the IQC
            // filter.
            if (datas.Count == 0) { throw new ValidationException("所属条件，查无数据！"); }
            return datas;
        }

        /// <summary>
        /// 查询标准报检的在库库存信息
        /// </summary>
        /// <param name="warehouseId">仓库id</param>
        /// <param name="keywords">查询参数</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        /// <returns>返回在库库存集合</returns>
        private EntityList<LotLpnOnhand> GetLotLpnOnhandForInspection(double warehouseId, KeywordDatas keywords, int pageNumber, int pageSize)
        {
            // Only stock in this warehouse with a positive available quantity that is not locked
            // can be inspected.
            var query = this.Query<LotLpnOnhand>()
                       .Where(p => p.WarehouseId == warehouseId
                                   && p.AvailableQty > 0
                                   && p.State != OnhandState.Lock);
            if (!string.IsNullOrEmpty(keywords.LocationCode))
            {
                // The location keyword matches code or name, and only on normal, unfrozen
                // locations.
                query.Join<StorageLocation>((a, b) => a.StorageLocationId == b.Id && b.State == LocationState.Normal && b.IsFrozen == false && (b.Code.Contains(keywords.LocationCode) || b.Name.Contains(keywords.LocationCode)));
            }
            if (!string.IsNullOrEmpty(keywords.LpnCode))
            {
                query.Where(p1 => p1.Lpn.Contains(keywords.LpnCode));
            }
            if (!string.IsNullOrEmpty(keywords.StorerCode))
            {
                query.Where(p1 => p1.StorerCode.Contains(keywords.StorerCode));
            }
            if (!string.IsNullOrEmpty(keywords.ProjectNo))
            {
                query.Where(p1 => p1.ProjectNo.Contains(keywords.ProjectNo));
            }
            if (!string.IsNullOrEmpty(keywords.ItemCode))
            {
                // The item keyword matches the item's code or name.
                query.Join<Item>((a, i) => a.ItemId == i.Id && (i.Code.Contains(keywords.ItemCode) || i.Name.Contains(keywords.ItemCode)));
            }
            if (!string.IsNullOrEmpty(keywords.LotCode))
            {
                query.Where(p1 => p1.LotCode.Contains(keywords.LotCode));
            }
            if (keywords.OnhandState.HasValue)
            {
                // The state filter compares the enum's int value with the keyword's int.
                query.Where(p1 => (int)p1.State == keywords.OnhandState.Value);
            }
            if (keywords.ItemExtProp.IsNotEmpty())
            {
                query.Where(p1 => p1.ItemExtProp == keywords.ItemExtProp);
            }
            // Results are ordered by item, and view properties are eager-loaded because the
            // mapping reads location, item and unit names.
            return query.OrderBy(p => p.Item)
                       .ToList(new PagingInfo { PageNumber = pageNumber, PageSize = pageSize }, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 扫描标签
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="scanNo">标签条码</param>
        /// <returns>返回待库存数据集合：PackinglabelSnData</returns>
        [ApiService("标准报检：扫描标签")]
        [return: ApiReturn("返回待库存数据集合：PackinglabelSnData")]
        public virtual PackinglabelSnData GetInvInspScanNoDatas([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("标签条码")] string scanNo)
        {
            var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var labelBaseData = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseData(scanNo);
            // A null result covers both a label that does not exist and one that has been
            // scrapped.
            if (labelBaseData == null)
            {
                throw new ValidationException("扫描条码:[{0}]不存在或已作废".L10nFormat(scanNo));
            }
            // Only top-level labels can be scanned; a label packed inside another package is
            // rejected.
            if (labelBaseData.PackageNo.IsNotEmpty())
            {
                throw new ValidationException("扫描条码:[{0}]存在上级条码:[{1}]".L10nFormat(scanNo, labelBaseData.PackageNo));
            }
            // The scanned label is expanded to its lowest-level labels. The item is taken from the
            // first of them.
            var labelEagerDatas = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelEagerDatas(scanNo);
            var itemId = labelEagerDatas.FirstOrDefault().ItemId.Value;
            var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemId);
            // Serial state records are fetched for all lowest label numbers. They are used both by
            // the checks below and by the output.
            var labelSns = packingLabelSnService.GetLabelSnLocationDatas(labelEagerDatas.Select(p => p.No).Distinct().ToList());
            // The scrap, state, warehouse and assignment checks run only for serial-managed items.
            // Non-serial labels go straight to output.
            if (itemStockData != null && itemStockData.IsSerialNumber == true)//序列号
            {
                if (labelEagerDatas.Any(p => p.IsScrapped == true))
                {
                    throw new ValidationException("扫描条码:[{0}]最下级条码存在已作废条码".L10nFormat(scanNo));
                }
                if (!labelSns.Any())
                {
                    throw new ValidationException("扫描条码:[{0}]最下级条码不存在序列号状态表中".L10nFormat(scanNo));
                }
                if (labelSns.Any(p => p.SNState != SNState.InStock))
                {
                    throw new ValidationException("扫描条码:[{0}]最下级条码不是入库状态".L10nFormat(scanNo));
                }
                // Every serial record must have a location, and that location must belong to the
                // current warehouse. One location query runs per record.
                if (
                    labelSns.Any(
                        p =>
                            p.StorageLocationId == null ||
                            this.Query<StorageLocation>().Where(fk => fk.Id == p.StorageLocationId).Any(fk => fk.WarehouseId != warehouseId)))
                {
                    throw new ValidationException("扫描条码:[{0}]最下级条码不是当前登录仓库的".L10nFormat(scanNo));
                }
                // In placeholder serial mode, a label with an existing packing assignment cannot
                // be inspected.
                if (itemStockData.SerialModel == SerialModel.Placeholder)
                {
                    var assign = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingAssign(scanNo);
                    if (assign != null)
                    {
                        throw new ValidationException("扫描条码:[{0}]存在包装分配表".L10nFormat(scanNo));
                    }
                }
            }
            var scanSnData = new PackinglabelSnData();
            scanSnData.ScanSn = scanNo;
            // Locations are resolved in one batch. The call is skipped when no record has a
            // location id above 0.
            var locIds = labelSns.Where(p => p.StorageLocationId > 0).Select(p => p.StorageLocationId.Value).Distinct().ToList();
            var locDic = new Dictionary<double, EntityBaseData>();
            if (locIds.Any())
            {
                locDic = AppRuntime.Service.Resolve<WarehouseController>().GetLocationBaseDataDic(locIds);
            }
            #region 赋值

            labelEagerDatas.ForEach(p =>
            {
                double snQty = 0;
                bool isLocation = false;
                // Only piece labels produce output; other lowest-level label types are ignored.
                if (p.LabelType == (int)LabelTypes.Piece)
                {
                    snQty = (double)p.Qty;
                    // If serial records exist but none match this piece, the piece is left out. If
                    // there are no records at all, every piece is added with an empty serial list
                    // and IsLocation false.
                    if (labelSns.Any())
                    {
                        var onlySns = labelSns.Where(f => f.Sn == p.No).ToList();
                        if (onlySns.Any())
                        {
                            isLocation = true;
                            var labelSnDatas = new List<SnDataBase>();
                            foreach (var labelSn in onlySns)
                            {
                                var locData = new EntityBaseData();
                                // A record without a location keeps the empty EntityBaseData, so
                                // its LocationCode stays at that object's default.
                                if (labelSn.StorageLocationId > 0)
                                {
                                    locData = locDic.GetValue(labelSn.StorageLocationId.Value);
                                }
                                var snData = new SnDataBase
                                {
                                    Sn = labelSn.Sn,
                                    LocationCode = locData.Code,
                                    SerialNumber = labelSn.SerialNumber
                                };
                                labelSnDatas.Add(snData);
                            }
                            scanSnData.SnDatas.Add(new ApiSnData(p.No, labelSnDatas, isLocation, snQty, itemId, itemStockData.IsSerialNumber == true));
                        }
                    }
                    else
                    {
                        scanSnData.SnDatas.Add(new ApiSnData(p.No, new List<SnDataBase>(), isLocation, snQty, itemId, itemStockData.IsSerialNumber == true));
                    }
                }
            });
            #endregion
            return scanSnData;
        }

        /// <summary>
        /// 获取报检原因
        /// </summary>
        /// <param name="type">报检类型</param>
        /// <returns>返回报检原因集合：List<ReasonData></returns>
        [ApiService("标准报检：获取报检原因")]
        [return: ApiReturn("返回报检原因集合：List<ReasonData>")]
        public virtual List<ReasonData> GetReasonDatas(int type)
        {
            // Any type other than Qc, including Iqc and unknown values, maps to the QcRecheck
            // reasons.
            ReasonType reasonType = ReasonType.QcRecheck;
            if (type == (int)InspectionType.Qc)
            {
                reasonType = ReasonType.QiRecheck;
            }
            return AppRuntime.Service.Resolve<ReasonController>().GetReasonDatas(reasonType);
        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="data">提交数据</param>
        /// <returns>执行成功返回true</returns>
        [ApiService("标准报检：提交")]
        [return: ApiReturn("执行成功返回true")]
        public virtual bool SubmmitData(InspectionData data)
        {
            var onhand = RF.GetById<LotLpnOnhand>(data.LotLpnOnhandId);
            if (onhand == null)
            {
                throw new ValidationException("当前库存不存在[Id={0}]".L10nFormat(data.LotLpnOnhandId));
            }
            // The requested quantity may equal the available quantity but not exceed it.
            if (onhand.AvailableQty < data.Qty)
            {
                throw new ValidationException("当前操作数[{0}]不能大于库存的可用数[{1}]".L10nFormat(data.Qty, onhand.AvailableQty));
            }
            var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(onhand.ItemId);
            var labels = new EntityList<PackingLabelEx>();
            // Label checks run only when the client sends serial data. Otherwise an empty label
            // list goes to CreateInvInspection.
            if (data.SnDatas.Count > 0)
            {
                var snList = new List<string>();
                // The lowest-level serials are flattened from every top label and de-duplicated,
                // so counts below compare unique labels.
                data.SnDatas.Select(p => p.SnDataBases).ForEach(p =>
                {
                    snList.AddRange(p.Select(f => f.Sn));
                });
                snList = snList.Distinct().ToList();
                var labelTempList = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabelsBySnState(snList, SNState.InStock);
                // Only labels in stock are returned, so a shorter list means some serial is
                // scrapped or not in stock. Example: 3 serials sent but 2 found causes a
                // rejection.
                if (labelTempList.Count != snList.Count)
                {
                    throw new ValidationException("存在作废或不是入库状态的底层标签!".L10N());
                }
                // The summed label quantities must match the request exactly. Example: labels of
                // 5, 5 and 10 allow only Qty 20.
                if (labelTempList.Sum(p => p.Qty) != data.Qty)
                {
                    throw new ValidationException("所有最下级条码的累加数量:[{0}]不等于报检数量:[{1}]".L10nFormat(labelTempList.Sum(p => p.Qty), data.Qty));
                }
                var topLabelList = data.SnDatas.Select(p => p.TopSn).Distinct().ToList();
                // The top labels must still have no parent package. A label may have been packed
                // since it was scanned.
                int count = AppRuntime.Service.Resolve<PackingLabelExService>().CheckHasPackageNoCount(topLabelList);
                if (count > 0)
                {
                    throw new ValidationException("扫描的条码存在上级条码不为空".L10N());
                }
                var labDatas = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(topLabelList);
                // The server expands the top labels again and compares only the count with the
                // client's unique serial list.
                if (labDatas.Count != snList.Count)
                {
                    throw new ValidationException("扫描条码的最下级条码清单不等于前端提交的最下级条码清单".L10N());
                }
                // The packing-assignment check runs only for serial items in placeholder mode, as
                // in the scan step.
                if (itemStockData != null && itemStockData.IsSerialNumber == true && itemStockData.SerialModel == SerialModel.Placeholder)
                {
                    //判断该标签是否在包装分配表中，如果在就不能报检
                    var packingAssignController = AppRuntime.Service.Resolve<PackingLabelAssignController>();
                    var packingLabelAssigns = packingAssignController.GetPackingLabelAssigns(topLabelList);
                    if (packingLabelAssigns.Any())
                    {
                        throw new ValidationException("扫描记录在包装分配表存在".L10N());
                    }
                }
                // Only labels that passed every check are passed on to create the inspection.
                labels.AddRange(labelTempList);
            }
            CreateInvInspection(data, onhand, labels);
            // Failures surface only as ValidationException, so a normal return is always true.
            return true;
        }
        #endregion
    }
}

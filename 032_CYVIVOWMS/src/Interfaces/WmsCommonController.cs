/*
 * Turns a code scanned on a handheld into an AutoScanData or a list of LpnData. It does this by
 * probing, in a fixed order, storage locations, LPN on-hand stock, packing labels and items, and
 * in the inventory variants also projects, customers, task numbers and lots. The first match wins
 * and sets a numeric Type code that tells the client which kind of code it was. GetLabelData
 * builds the label result and then calls SetLabelSnData, which overlays location and stock fields
 * from the label's serial record. GetScanNoDatas validates a top-level label and the lowest-level
 * labels under it, then pairs each lowest label with its serial location. Every collaborator is
 * resolved from AppRuntime.Service at the moment it is needed.
 */
using CYVIVO.Api;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.WMS.Labels;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Util;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.Instances;
using System.Diagnostics;
using CYVIVO.Logging;

namespace CYVIVO.WMS.Interfaces
{
    public partial class WmsCommonController : DomainController
    {
        /// <summary>
        /// 设置序列号信息
        /// </summary>
        /// <param name="label">标签</param>
        /// <param name="data">数据</param>
        private void SetLabelSnData(PackingLabelEx label, AutoScanData data)
        {
            // Only sequenced labels get a serial-location overlay. For other labels, LocCode, Lpn,
            // WarehouseCode, StorerCode, ProjectNo, TaskNo and OnhandState stay at their defaults.
            if (label.IsSequence)
            {
                // The lookup is by label Id. A null result leaves data untouched, so a sequenced
                // label without a record is still returned, just without location or stock fields.
                LabelSnLocationViewData labelSnViewData = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationViewDataByLabelId(label.Id);

                if (labelSnViewData != null)
                {
                    // These assignments overwrite any values already in data, so the serial
                    // record's location and stock values take precedence over anything set
                    // earlier.
                    data.LocCode = labelSnViewData.LocationCode;
                    data.Lpn = labelSnViewData.Lpn;
                    data.WarehouseCode = labelSnViewData.WarehouseCode;
                    data.StorerCode = labelSnViewData.StorerCode;
                    data.ProjectNo = labelSnViewData.ProjectNo;
                    data.TaskNo = labelSnViewData.TaskNo;
                    // The enum is converted with ToLabel before it is stored, so OnhandState does
                    // not carry the raw enum value.
                    data.OnhandState = labelSnViewData.OnhandState.ToLabel();
                }
            }
        }

        /// <summary>
        /// 设置标签数据
        /// </summary>
        /// <param name="label">标签</param>
        /// <returns></returns>
        private AutoScanData GetLabelData(PackingLabelEx label)
        {
            // A new object is built each time, and callers replace their own instance with it.
            // Anything a caller set on its previous data object is therefore not carried over.
            AutoScanData data = new AutoScanData();

            // The scrapped check runs before any field is copied, so a scrapped label raises an
            // error instead of producing partial data.
            if (label.IsScrapped) throw new ValidationException("标签已报废".L10N());

            // Code holds the label's item code, not the scanned label number. For example,
            // scanning label L001 for item A100 returns Code "A100" and ItemCode "A100".
            data.Code = label.ItemCode;
            data.ItemId = label.ItemId;
            data.ItemCode = label.ItemCode;
            data.ItemName = label.ItemName;
            data.ItemExtPropName = label.ItemExtPropName;
            data.ItemExtProp = label.ItemExtProp;
            data.ItemSpecificationModel = label.ItemSpecificationModel;
            // Only the manager is null-guarded; label.Item itself is dereferenced directly.
            data.ItemManager = label.Item.ItemManager?.Name;
            // Type 2 marks a label result in every scan method of this controller.
            data.Type = 2;
            data.LotCode = label.Lot;
            data.ProductionDate = label.ProductionDate;
            data.InvalidDate = label.InvalidDate;
            data.CollectTime = label.CollectTime;
            data.ProductBatch = label.ProductBatch;
            data.LotAtt05 = label.LotAtt05;
            data.LotAtt06 = label.LotAtt06;
            data.LotAtt07 = label.LotAtt07;
            data.LotAtt08 = label.LotAtt08;
            data.LotAtt09 = label.LotAtt09;
            data.LotAtt10 = label.LotAtt10;
            data.LotAtt11 = label.LotAtt11;
            data.LotAtt12 = label.LotAtt12;
            data.IsMix = label.IsMixPacking;
            data.Qty = label.Qty;

            // This call must come after the copies above because it may overwrite location and
            // stock fields with serial values.
            SetLabelSnData(label, data);

            return data;
        }

        /// <summary>
        /// 扫描定位:LPN/库位/物料/标签
        /// </summary>
        /// <param name="warehouseId">仓库ID</param>
        /// <param name="keyWord">扫描编码</param>
        /// <param name="isLiku">校验立库（true:可上架立库库位 false:不可上架立库库位 ）</param>
        /// <param name="isEntityLoc">卡控实体库位 true:校验实体库位(source隔离，Detection质检扫库位只能为实体库位)</param>
        [ApiService("扫描识别:LPN/库位/物料/标签")]
        [return: ApiReturn("返回扫描识别信息：AutoScanData")]
        public virtual AutoScanData GetAutoScanForInv([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("扫描识别")] string keyWord, [ApiParameter("是否校验立库库位")] bool isLiku, [ApiParameter("是否卡控实体库位")] bool isEntityLoc)
        {
            // totalSw spans the whole call and is read in the finally block. sw is restarted for
            // each lookup stage so each stage is timed on its own.
            Stopwatch totalSw = Stopwatch.StartNew(); // 总计时
            Stopwatch sw = Stopwatch.StartNew();

            try
            {
                // Calling Start on a Stopwatch that is already running has no effect, so the
                // timings still begin at creation.
                totalSw.Start();
                AutoScanData data = new AutoScanData();

                sw.Start();
                // The location lookup runs first. A keyword that is both a location code and an
                // LPN or label code always resolves as a location (Type 0).
                StorageLocation loc = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocation(warehouseId, keyWord);
                if (loc != null)
                {
                    // The checks run in order, so a location that is both disabled and frozen
                    // reports the disabled message.
                    if (loc.State == State.DisEnable) throw new ValidationException("库位已禁用".L10N());
                    if (loc.IsFrozen) throw new ValidationException("库位已冻结".L10N());
                    // With isLiku true, a location that forbids manual grounding is rejected. With
                    // isLiku false, that flag is not checked at all.
                    if (isLiku)
                    {
                        if (!loc.IsAllowManualGrounding) throw new ValidationException("库区不允许人工上架".L10N()); //需求47582 存储类型立库也可以上架
                    }
                    //卡控实体库位 isEntityLoc =true (目前 source隔离，Detection质检)扫库位时只能扫描 实体库位
                    if (isEntityLoc && loc.LibraryType != LibraryType.Physics) throw new ValidationException("扫描库位必须为实体库位".L10N());

                    // This check applies whatever isEntityLoc is. Virtual locations are always
                    // rejected, while isEntityLoc additionally rejects every type other than
                    // Physics.
                    if (loc.LibraryType == LibraryType.Virtual) throw new ValidationException("扫描库位必须为实体库位！".L10N());

                    // For a location hit, Id carries the location Id and LocId stays unset; this
                    // differs from the LPN branch, which fills LocId.
                    data.Id = loc.Id;
                    data.Code = keyWord;
                    data.LocCode = keyWord;
                    data.Type = 0;
                    return data;
                }
                // A stage's timing is logged only when that stage finds nothing, because a match
                // returns before reaching the log line.
                sw.Stop();
                LogManager.Logger.Info($"查询库位：{keyWord}，耗时：{sw.ElapsedMilliseconds} ms");

                sw.Restart();
                // The LPN lookup is limited to warehouseId. It eager-loads location and area so
                // that IsAllowManualGrounding and the location code can be read from the rows
                // directly.
                EntityList<LotLpnOnhand> lpnOnhadList = AppRuntime.Service.Resolve<InvOnhandController>().GetLotOnhandForAutoScan(warehouseId, e => e.Where(p => p.Lpn == keyWord),
                                        new EagerLoadOptions()
                                            .LoadWith(BaseOnhand.StorageLocationProperty).LoadWith(BaseOnhand.StorageAreaProperty));
                if (lpnOnhadList.Count > 0)
                {
                    // The check passes if at least one on-hand row allows manual grounding. The
                    // location below is always taken from the first row of the list.
                    if (!lpnOnhadList.Any(f => f.IsAllowManualGrounding)) throw new ValidationException("查询到LPN的库存，但库存库位不允许人工上架".L10N());
                    data.LocCode = lpnOnhadList.FirstOrDefault().StorageLocationCode;
                    data.LocId = lpnOnhadList.FirstOrDefault().StorageLocationId;
                    data.Code = keyWord;
                    data.Lpn = keyWord;
                    // Type 1 marks an LPN hit; its location comes from the stock row rather than
                    // from the keyword.
                    data.Type = 1;

                    return data;
                }
                sw.Stop();
                LogManager.Logger.Info($"查询Lpn：{keyWord}，耗时：{sw.ElapsedMilliseconds} ms");

                sw.Restart();
                // If a label is found, GetLabelData throws for a scrapped one. The scan then ends
                // with an error instead of falling through to the item lookup.
                PackingLabelEx label = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(keyWord, true, new EagerLoadOptions().LoadWithViewProperty());
                if (label != null)
                {
                    data = GetLabelData(label);
                    sw.Stop();
                    LogManager.Logger.Info($"查询标签：{keyWord}，耗时：{sw.ElapsedMilliseconds} ms");
                    return data;
                }

                // Items are matched by exact code through a one-element list. Only name, manager
                // and model are returned, with no quantity or lot fields.
                Item item = AppRuntime.Service.Resolve<ItemController>().GetItems(new List<string>() { keyWord }, new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
                if (item != null)
                {
                    data.Code = keyWord;
                    data.ItemCode = keyWord;
                    data.ItemName = item.Name;
                    data.ItemManager = item.ItemManagerName; //事业负责人
                    data.ItemSpecificationModel = item.SpecificationModel; //型号
                    data.Type = 3;

                    return data;
                }

                // Only projects whose State converts to integer 1 match. A project in any other
                // state falls through to the customer lookup.
                ProjectMaintain projectMaintain = Query<ProjectMaintain>().Where(p => p.Code == keyWord && (int)p.State == 1).FirstOrDefault();
                if (projectMaintain != null)
                {
                    data.Code = keyWord;
                    data.ProjectNo = keyWord;
                    data.Type = 4;

                    return data;
                }

                // Only customers of type OrdinaryCustomer are matched by the scanned code.
                var customer = AppRuntime.Service.Resolve<CustomerController>().GetCustomer(CustomerType.OrdinaryCustomer, keyWord).FirstOrDefault();
                if (customer != null)
                {
                    data.Code = keyWord;
                    data.StorerCode = keyWord;
                    data.Type = 5;

                    return data;
                }

                // Task numbers and lots (below) match on Code alone, with no state filter.
                TaskNoMaintain taskNo = Query<TaskNoMaintain>().Where(p => p.Code == keyWord).FirstOrDefault();
                if (taskNo != null)
                {
                    data.Code = keyWord;
                    data.TaskNo = keyWord;
                    data.Type = 6;

                    return data;
                }

                var lot = Query<Lot>().Where(p => p.Code == keyWord).FirstOrDefault();
                if (lot != null)
                {
                    data.Code = keyWord;
                    data.LotCode = keyWord;
                    data.Type = 7;

                    return data;
                }

                // This is reached only when all eight lookups miss. Unlike the other messages,
                // this text is not passed through L10N.
                throw new ValidationException("扫描的序列号/库位不存在或序列号已作废!");
            }
            finally
            {
                // The finally block runs on every return and on exceptions, so the total time is
                // logged once for each call.
                totalSw.Stop();
                LogManager.Logger.Info($"上架标签：{keyWord}，耗时：{totalSw.ElapsedMilliseconds} ms");
            }
        }

        /// <summary>
        /// 扫描定位:LPN/库位/物料/标签，过账优化后由 GetAutoScanForInv 单独复制出来，扫描标签时另外校验序列号的库位和入库状态
        /// </summary>
        /// <param name="warehouseId">仓库ID</param>
        /// <param name="keyWord">扫描编码</param>
        /// <param name="isLiku">校验立库（true:可上架立库库位 false:不可上架立库库位 ）</param>
        /// <param name="isEntityLoc">卡控实体库位 true:校验实体库位(source隔离，Detection质检扫库位只能为实体库位)</param>
        [ApiService("扫描识别:LPN/库位/物料/标签")]
        [return: ApiReturn("返回扫描识别信息：AutoScanData")]
        public virtual AutoScanData GetAutoScanForInvTwoTransfer([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("扫描识别")] string keyWord, [ApiParameter("是否校验立库库位")] bool isLiku, [ApiParameter("是否卡控实体库位")] bool isEntityLoc)
        {
            try
            {
                // The lookup order and Type codes match GetAutoScanForInv, but nothing is timed or
                // logged. Only the label branch adds checks.
                AutoScanData data = new AutoScanData();

                // The location checks are the same as in GetAutoScanForInv, so the first failing
                // check decides the message.
                StorageLocation loc = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocation(warehouseId, keyWord);
                if (loc != null)
                {
                    if (loc.State == State.DisEnable) throw new ValidationException("库位已禁用".L10N());
                    if (loc.IsFrozen) throw new ValidationException("库位已冻结".L10N());
                    if (isLiku)
                    {
                        if (!loc.IsAllowManualGrounding) throw new ValidationException("库区不允许人工上架".L10N()); //需求47582 存储类型立库也可以上架
                    }
                    //卡控实体库位 isEntityLoc =true (目前 source隔离，Detection质检)扫库位时只能扫描 实体库位
                    if (isEntityLoc && loc.LibraryType != LibraryType.Physics)
                        throw new ValidationException("扫描库位必须为实体库位".L10N());

                    if (loc.LibraryType == LibraryType.Virtual) throw new ValidationException("扫描库位必须为实体库位！".L10N());

                    data.Id = loc.Id;
                    data.Code = keyWord;
                    data.LocCode = keyWord;
                    data.Type = 0;
                    return data;
                }
                //20250701需求：提高接收效率 扫描lpn/标签时，直接按照入库逻辑判断
                EntityList<LotLpnOnhand> lpnOnhadList = AppRuntime.Service.Resolve<InvOnhandController>().GetLotOnhandForAutoScan(warehouseId, e => e.Where(p => p.Lpn == keyWord),
                                            new EagerLoadOptions()
                                                .LoadWith(BaseOnhand.StorageLocationProperty).LoadWith(BaseOnhand.StorageAreaProperty));
                if (lpnOnhadList.Count > 0)
                {
                    if (!lpnOnhadList.Any(f => f.IsAllowManualGrounding)) throw new ValidationException("查询到LPN的库存，但库存库位不允许人工上架".L10N());
                    data.LocCode = lpnOnhadList.FirstOrDefault().StorageLocationCode;
                    data.LocId = lpnOnhadList.FirstOrDefault().StorageLocationId;
                    data.Code = keyWord;
                    data.Lpn = keyWord;
                    data.Type = 1;

                    return data;
                }

                // The serial service is resolved before the label lookup so it is ready for the
                // serial-record check in the label branch.
                var labelSnServices = AppRuntime.Service.Resolve<PackingLabelSnService>();

                PackingLabelEx label = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(keyWord, true, new EagerLoadOptions().LoadWithViewProperty());
                if (label != null)
                {
                    // data already holds the label result, but the checks below can still throw
                    // and discard it.
                    data = GetLabelData(label);

                    //20250731需求：提高接收效率--按标签号取序列号及其库位，校验库位与入库状态
                    EagerLoadOptions labelSnService = new EagerLoadOptions();
                    // The serial's storage location is eager-loaded so its LibraryType can be read
                    // in the virtual-location check without a further query.
                    labelSnService.LoadWith(PackingLabelSn.StorageLocationProperty);
                    // The serial record is fetched here by label No. SetLabelSnData, called inside
                    // GetLabelData, looks up by label Id instead.
                    PackingLabelSn packingLabelSns = labelSnServices.GetPackingLabelSn(label.No, labelSnService);
                    // A label with no serial record skips both checks below and is returned as
                    // built.
                    if (packingLabelSns == null) return data;

                    // Because of the null-conditional, a serial record without a location passes
                    // this check and goes on to the state check.
                    if (packingLabelSns.StorageLocation?.LibraryType == LibraryType.Virtual)
                        throw new ValidationException("禁止扫描虚拟库位的标签！".L10N());

                    // A label with a serial record is accepted only when that record is in the InStorage state.
                    if (packingLabelSns.SNState != CYVIVO.WMS.Common.SNState.InStorage )
                    {
                        throw new ValidationException("标签状态不是入库状态！".L10N());
                    }

                    return data;
                }

                // From here on, the lookups and results are the same as in GetAutoScanForInv,
                // including the project State filter and the customer type.
                Item item = AppRuntime.Service.Resolve<ItemController>().GetItems(new List<string>() { keyWord }, new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
                if (item != null)
                {
                    data.Code = keyWord;
                    data.ItemCode = keyWord;
                    data.ItemName = item.Name;
                    data.ItemManager = item.ItemManagerName; //事业负责人
                    data.ItemSpecificationModel = item.SpecificationModel; //型号
                    data.Type = 3;

                    return data;
                }

                ProjectMaintain projectMaintain = Query<ProjectMaintain>().Where(p => p.Code == keyWord && (int)p.State == 1).FirstOrDefault();
                if (projectMaintain != null)
                {
                    data.Code = keyWord;
                    data.ProjectNo = keyWord;
                    data.Type = 4;

                    return data;
                }

                var customer = AppRuntime.Service.Resolve<CustomerController>().GetCustomer(CustomerType.OrdinaryCustomer, keyWord).FirstOrDefault();
                if (customer != null)
                {
                    data.Code = keyWord;
                    data.StorerCode = keyWord;
                    data.Type = 5;

                    return data;
                }

                TaskNoMaintain taskNo = Query<TaskNoMaintain>().Where(p => p.Code == keyWord).FirstOrDefault();
                if (taskNo != null)
                {
                    data.Code = keyWord;
                    data.TaskNo = keyWord;
                    data.Type = 6;

                    return data;
                }

                var lot = Query<Lot>().Where(p => p.Code == keyWord).FirstOrDefault();
                if (lot != null)
                {
                    data.Code = keyWord;
                    data.LotCode = keyWord;
                    data.Type = 7;

                    return data;
                }

                // This is reached only when no lookup matches; the message is the same as in
                // GetAutoScanForInv.
                throw new ValidationException("扫描的序列号/库位不存在或序列号已作废!");
            }
            finally
            {

            }
        }

        /// <summary>
        /// 扫描定位:LPN/库位/物料/标签
        /// </summary>
        /// <param name="scanNo">扫描编码</param>
        [ApiService("扫描识别:LPN/库位/物料/标签")]
        [return: ApiReturn("返回扫描识别信息：AutoScanData")]
        public virtual AutoScanData GetAutoScanField([ApiParameter("扫描识别")] string scanNo)
        {
            // There is no warehouse parameter, so locations and LPN stock are found by code across
            // warehouses. Only Types 0 to 3 are recognised here.
            AutoScanData data = new AutoScanData();

            // If several locations share the code, the first one in the list is used.
            EntityList<StorageLocation> locList = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocations(new List<string>() { scanNo });

            if (locList.Any())
            {
                // Fields are set before the checks, but a failing check throws, so a partly filled
                // object is never returned.
                data.Code = scanNo;
                data.LocCode = scanNo;
                data.Type = 0;
                StorageLocation loc = locList.First();
                // Frozen and disabled share one message. Manual grounding is always required here,
                // not switched by a flag as in GetAutoScanForInv.
                if (loc.IsFrozen || loc.State == State.DisEnable) throw new ValidationException("库位已禁用或已冻结".L10N());
                if (!loc.IsAllowManualGrounding) throw new ValidationException("库位不允许人工上架".L10N());
                if (loc.LibraryType == LibraryType.Virtual) throw new ValidationException("出库必须扫描实体库位".L10N());
                // IsLiKu and IsTempLoc are copied so the client knows whether the location is
                // automated storage or temporary.
                data.IsLiKu = locList.First().IsAutomatedStorage;
                data.IsTempLoc = locList.First().IsTemporary;
                return data;
            }

            // Unlike the other scan methods, an LPN hit here returns no location, only Code and
            // Lpn.
            EntityList<LotLpnOnhand> lpnOnhadList = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnHands(new List<string>() { scanNo });

            if (lpnOnhadList.Count > 0)
            {
                if (!lpnOnhadList.Any(f => f.IsAllowManualGrounding)) throw new ValidationException("查询到LPN的库存，但库存库位不允许人工上架".L10N());
                data.Code = scanNo;
                data.Lpn = scanNo;
                data.Type = 1;

                return data;
            }

            PackingLabelEx label = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(scanNo, true, new EagerLoadOptions().LoadWithViewProperty());
            if (label != null)
            {
                // The label fields are copied inline rather than through GetLabelData. This path
                // adds ItemUnitName but leaves out ItemExtProp, ItemSpecificationModel and
                // ItemManager.
                if (label.IsScrapped) throw new ValidationException("标签已报废".L10N());
                data.Code = label.ItemCode;
                data.ItemId = label.ItemId;
                data.ItemCode = label.ItemCode;
                data.ItemName = label.ItemName;
                data.ItemUnitName = label.ItemUnitName;
                data.ItemExtPropName = label.ItemExtPropName;
                data.Type = 2;
                data.LotCode = label.Lot;
                data.ProductionDate = label.ProductionDate;
                data.InvalidDate = label.InvalidDate;
                data.CollectTime = label.CollectTime;
                data.ProductBatch = label.ProductBatch;
                data.LotAtt05 = label.LotAtt05;
                data.LotAtt06 = label.LotAtt06;
                data.LotAtt07 = label.LotAtt07;
                data.LotAtt08 = label.LotAtt08;
                data.LotAtt09 = label.LotAtt09;
                data.LotAtt10 = label.LotAtt10;
                data.LotAtt11 = label.LotAtt11;
                data.LotAtt12 = label.LotAtt12;
                data.IsMix = label.IsMixPacking;
                data.Qty = label.Qty;
                // The serial overlay behaves as in GetLabelData: it applies only to sequenced
                // labels and may overwrite location fields.
                SetLabelSnData(label, data);
                return data;
            }

            // The item lookup passes no eager-load options and returns only the code with Type 3.
            Item item = AppRuntime.Service.Resolve<ItemController>().GetItems(new List<string>() { scanNo }).FirstOrDefault();
            if (item != null)
            {
                data.Code = scanNo;
                data.ItemCode = scanNo;
                data.Type = 3;

                return data;
            }

            // Projects, customers, task numbers and lots are not tried here, so such codes end
            // with this error.
            throw new ValidationException("扫描的序列号/库位不存在，或序列号已作废!");
        }

        /// <summary>
        /// 扫描标签
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <param name="scanNo">扫描标签</param>
        [ApiService("扫描标签:标签条码")]
        [return: ApiReturn("返回标签列表：List<LpnData>")]
        public virtual List<LpnData> GetScanNoDatas([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("扫描标签")] string scanNo)
        {
            // The serial service is resolved once and used for the batch serial-location query
            // below.
            PackingLabelSnService labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            List<LpnData> datas = new List<LpnData>();

            //校验扫描标签
            LabelBaseData scanLabel = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseData(scanNo, false);
            // scanNo must be an existing, top-level, non-mixed label. A label packed inside
            // another has a non-empty PackageNo and is rejected with the parent's number, so
            // scanning an inner box reports its outer carton.
            if (scanLabel == null) throw new ValidationException("标签:[{0}]不存在或已作废".L10nFormat(scanNo));
            if (scanLabel.PackageNo.IsNotEmpty()) throw new ValidationException("标签:[{0}]存在上级条码:[{1}]".L10nFormat(scanNo, scanLabel.PackageNo));
            if (scanLabel.IsMixPacking) throw new ValidationException("标签:[{0}]为混包标签,无法操作".L10nFormat(scanLabel.No));

            //校验标签的最底层条码
            List<LabelEagerData> lowestLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelEagerDatas(scanNo);
            // The lowest labels are the bottom-level codes beneath scanNo. A single scrapped one
            // rejects the whole scan.
            if (lowestLabels.Any(p => p.IsScrapped)) throw new ValidationException("扫描标签:[{0}]的最底层条码存在已作废条码".L10nFormat(scanNo));

            // Distinct numbers let all serial rows be fetched in one batch call.
            List<string> labelNos = lowestLabels.Select(p => p.No).Distinct().ToList();
            List<LabelSnLocationData> labelSns = labelSnService.GetLabelSnLocationDatas(labelNos);

            //检查条码的序列号状态
            double itemId = lowestLabels.FirstOrDefault().ItemId.Value;
            // The item is read from the first lowest label only, so all lowest labels are treated
            // as that item. Its ItemId must have a value, or Value throws.
            var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemId);
            // The serial checks run only when stock data exists and IsSerialNumber is true. A null
            // itemStockData skips all of them.
            if (itemStockData?.IsSerialNumber == true)
            {
                //校验序列号表
                if (!labelSns.Any()) throw new ValidationException("扫描标签:[{0}]的最底层条码不存在序列号状态表".L10nFormat(scanNo));
                // Every serial row must be InStorage and belong to warehouseId. For example, ten
                // rows with one row in another warehouse reject the whole label.
                if (labelSns.Any(p => p.SNState != SNState.InStorage)) throw new ValidationException("扫描标签:[{0}]的最底层条码不是入库状态".L10nFormat(scanNo));
                if (labelSns.Any(p => p.WarehouseId != warehouseId)) throw new ValidationException("扫描标签:[{0}]的最底层条码不是当前登录仓库的".L10nFormat(scanNo));
                // The Full serial model adds two more gates: the label must have no packing
                // assignment, and it must pass ValidWhReturnInspData.
                if(itemStockData.SerialModel == SerialModel.Full)
                {
                    // Any assignment count above zero rejects the label.
                    int packingAssignCount = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingAssignCount(scanNo);
                    if (packingAssignCount > 0) 
                        throw new ValidationException("扫描标签:[{0}]存在包装分配表".L10nFormat(scanNo));
                
                    //检查入库检验信息 20250130 根据需求47449 在同类型标签时，及时性扫描出库可以进行出库 采购入库已创建、入库检验未创建，且序列号模块为及时性扫描时仓库出入库需要扫描条码；并且外部检验系统入库检验单未生成前，此批次条码出库都需要进行拦截。
                    ValidWhReturnInspData(new List<string>() { scanNo });
                }
            }

            //校验完成取出库位ID,查询库位基础数据
            List<double> locIds = labelSns.Where(p => p.StorageLocationId > 0).Select(p => p.StorageLocationId.Value).Distinct().ToList();
            // The dictionary starts empty so the TryGetValue calls below still work when no serial
            // row has a location.
            Dictionary<double, EntityBaseData> locDic  = new Dictionary<double, EntityBaseData>();
            // Only positive location ids are kept, and a null id fails the greater-than test. The
            // batch location query is skipped when none remain.
            if (locIds.Any())
            {
                locDic = AppRuntime.Service.Resolve<WarehouseController>().GetLocationBaseDataDic(locIds);
            }

            // One LpnData is produced for each lowest label, in lowestLabels order. A label with
            // no serial row still appears, with LocId 0 and empty location, LPN and stock fields.
            lowestLabels.ForEach(p =>
            {
                // Serial rows join to labels where Sn equals the label No. If several rows match,
                // the first one is used.
                LabelSnLocationData labelSn = labelSns.FirstOrDefault(t => t.Sn == p.No);

                EntityBaseData location = null;
                // If a location id is missing from the dictionary, location stays null. LocCode is
                // then null while LocId still carries the id.
                if (labelSn?.StorageLocationId > 0) locDic.TryGetValue(labelSn.StorageLocationId.Value, out location);

                datas.Add(new LpnData()
                {
                    Id = p.Id,
                    AsnNo = p.AsnNo,
                    ScanNo = scanNo,
                    ItemId = p.ItemId ?? 0,
                    ItemCode = p.ItemCode,
                    ItemName = p.ItemName,
                    ItemExtProp = p.ItemExtProp,
                    ItemExtPropName = p.ItemExtPropName,
                    ItemUnit = p.ItemUnitName,
                    No = p.No,
                    SpecificationModel = p.ItemSpecificationModel,//增加型号显示
                    Lot = p.Lot,//批次号
                    IsSequence = p.IsSequence,
                    IsLocation = itemStockData?.IsSerialNumber == true && itemStockData.SerialModel == SerialModel.Full, //按照根据需求49037 只序列号物料才展示 //根据需求49416 仅仅分段采集带序列号物料强制扫描库位
                    LocCode = location?.Code,
                    LocId = labelSn?.StorageLocationId ?? 0,
                    Lpn = labelSn?.Lpn,//外部箱号
                    OnhandState = (int?)labelSn?.OnhandState,//质量状态(单独显示出来避免标签质量状态和序列号质量状态不一致问题)
                    Qty = p.Qty,
                    StorerCode = labelSn?.StorerCode,
                    ProjectNo = labelSn?.ProjectNo,
                    TaskNo = labelSn?.TaskNo                    
                });
            });

            // An empty list is possible only when no lowest labels were returned for scanNo.
            return datas;
        }

        /// <summary>
        /// 获取仓库配置项
        /// </summary>
        /// <param name="warehouseId">仓库ID</param>
        [ApiService("获取仓库配置项")]
        [return: ApiReturn("仓库配置项")]
        public virtual WareHouseExt GetWarehouseExt(double warehouseId)
        {
            // This delegates straight to WareHouseExtController, so the warehouse-id handling and
            // the null result are whatever that controller returns.
            return AppRuntime.Service.Resolve<WareHouseExtController>().GetWareHouseExt(warehouseId);
        }

        /// <summary>
        /// C05：退库/出库 检查入库检验信息
        /// </summary>
        /// <param name="pkgNos"></param>
        public virtual void ValidWhReturnInspData(List<string> pkgNos) { }

        /// <summary>
        /// 获取流程任务详情
        /// </summary>
        /// <param name="OrderNo">单号</param>
        /// <param name="OrderType">单据类型</param>
        /// <returns>二维数组</returns>
        [ApiService("获取流程任务详情")]
        [return: ApiReturn("获取流程任务详情")]
        public virtual List<List<ProcessLableData>> GetProcessDetailLable(string OrderNo, OrderType OrderType)
        {
            // This delegates to the private dispatcher, which chooses the source by order type.
            var detailList = GetProcessDetailByOrderType(OrderNo, OrderType);
            return detailList;
        }

        /// <summary>
        /// Only OrderType.Adjust produces details. Every other type returns an empty outer list,
        /// never null.
        /// </summary>
        private List<List<ProcessLableData>> GetProcessDetailByOrderType(string OrderNo, OrderType OrderType)
        {
            List<List<ProcessLableData>> detailList = new List<List<ProcessLableData>>();
            if (OrderType==OrderType.Adjust)
            {
                detailList = GetProcessDetailByAdjust(OrderNo);
            }
            return detailList;
        }

        private List<List<ProcessLableData>> GetProcessDetailByAdjust(string OrderNo)
        {
            // The IProcessOrderDetail implementation is resolved from the service container on
            // each call.
            var iProcessOrderDetail = AppRuntime.Service.Resolve<IProcessOrderDetail>(); //注入接口
            // The nested lists are passed back unchanged, so their shape is set by
            // GetOrderDetailByAdjust.
            var detailList = iProcessOrderDetail.GetOrderDetailByAdjust(OrderNo);
            return detailList;
        }



    }
}

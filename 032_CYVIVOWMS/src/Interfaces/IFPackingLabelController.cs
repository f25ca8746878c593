/*
 * Serves the handheld-scanner API for packing labels. Its endpoints read a scanned label and
 * return its item, packaging level, stock and assignment data; bind inner labels into outer ones,
 * in normal or mixed mode, and unbind them; merge, split and generate labels; and turn labels into
 * Bluetooth printer command text. No instance state is kept: each call resolves its services and
 * controllers from AppRuntime.Service, checks the label (scrapped, mixed, empty, parent, LPN or
 * pile binding), copies fields into a transfer object, or hands the change to
 * PackingLabelExService or PackingLabelExController. The empty virtual hooks
 * ValidReturnInspLabels, ValidRedCard, ValidMergeLabel and ValidSplitLabel are called at fixed
 * points in the checks, so a derived controller can add rules there. The print methods replace
 * {Token} placeholders in a template string, turn each LF into CRLF, and join one block per label
 * with CRLF.
 */
using CYVIVO.Api;
using CYVIVO.Commom.Enums;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Sort;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Enums;
using CYVIVO.CSM;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.MES.WorkOrders;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources;
using CYVIVO.Util;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Warehouses;
using CYVIVO.WMS.BtCmdPrints;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Configs;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.WMS.Labels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.Interfaces
{
    /// <summary>
    /// 包装条码接口
    /// </summary>
    public partial class IFPackingLabelController : DomainController
    {
        #region PDA扫描包装条码接口

        /// <summary>
        /// 接口：扫描条码：获取包装数据- 
        /// </summary>
        /// <param name="no">包装条码</param>
        /// <returns>包装数据:PackingLabelData</returns>
        [ApiService("扫描条码：获取条码数据")]
        [ApiReturn("返回条码数据:PackingLabelData")]
        public virtual PackingLabelData GetLabelData([ApiParameter("包装条码")]string no)
        {
            // Reads a label for display with no packaging-level checks. The label is fetched once
            // with the view-property eager-load option, and the display names copied below
            // (ItemCode, PackingTypeName, ItemExtPropName, ItemUnitName) are read from that
            // returned object instead of from separate lookups.
            PackingLabelExService packingLabelExService = AppRuntime.Service.Resolve<PackingLabelExService>();
            PackingLabelData data = new PackingLabelData();
            PackingLabelEx packingLabel = packingLabelExService.GetPackingLabel(no, true,new EagerLoadOptions().LoadWithViewProperty());
            if (packingLabel != null)
            {
                // The scrapped check comes before any field is copied, so a scrapped label makes
                // the call throw and never returns a partly filled object.
                if(packingLabel.IsScrapped)
                {
                    throw new ValidationException("包装条码:{0}已作废".L10nFormat(no));
                }

                data.Id = packingLabel.Id;
                data.No = packingLabel.No;
                // ItemId, PackingTypeId and ItemPackageRuleId are read with .Value. A label
                // without an item, packing type or package rule therefore throws
                // InvalidOperationException here, not a ValidationException.
                data.ItemId = packingLabel.ItemId.Value;
                data.ItemCode = packingLabel.ItemCode;
                data.PackingTypeId = packingLabel.PackingTypeId.Value;
                data.PackingTypeName = packingLabel.PackingTypeName;
                data.Qty = packingLabel.Qty;

                data.Lot = packingLabel.Lot;
                data.ItemPackageRuleId = packingLabel.ItemPackageRuleId.Value;
                data.ItemExtProp = packingLabel.ItemExtProp;
                data.ItemExtPropName = packingLabel.ItemExtPropName;

                // The lot attributes map to fixed slots: CollectTime goes to CollectDate,
                // ProductionDate to LotAtt01, InvalidDate to LotAtt02 and ProductBatch to
                // LotAtt04. The same mapping is used in reverse in SetLabelLotData, where
                // CollectTime comes from LotAtt03.
                data.CollectDate = packingLabel.CollectTime;
                data.LotAtt01 = packingLabel.ProductionDate;
                data.LotAtt02 = packingLabel.InvalidDate;
                data.LotAtt04 = packingLabel.ProductBatch;
                data.LotAtt05 = packingLabel.LotAtt05;
                data.LotAtt06 = packingLabel.LotAtt06;
                data.LotAtt07 = packingLabel.LotAtt07;
                data.LotAtt08 = packingLabel.LotAtt08;
                data.LotAtt09 = packingLabel.LotAtt09;
                data.LotAtt10 = packingLabel.LotAtt10;
                data.LotAtt11 = packingLabel.LotAtt11;
                data.LotAtt12 = packingLabel.LotAtt12;
                data.ItemUnitName = packingLabel.ItemUnitName;
                data.CustomerId = packingLabel.CustomerId;
                data.SupplierId = packingLabel.SupplierId;
            }
            else
            {
                // A missing number throws, so callers of this endpoint never receive an empty
                // PackingLabelData.
                throw new ValidationException("包装条码:{0}不存在".L10nFormat(no));
            }

            return data;
        }
        
        /// <summary>
        /// 获取可以自动解绑时的状态数据
        /// </summary>
        /// <param name="label"></param>
        /// <returns></returns>
        private SnByOnhandData GetConfirmPackState(PackingLabelEx label, bool? isAutoUnPack = null)
        {
            // Returns null when the label has no lowest-level labels, or when those labels have no
            // SN location rows. Callers must handle null: GetLabelMergeData checks for it, and the
            // inner and outer scan methods store it as is.
            SnByOnhandData data = null;
            PackingLabelExService labelExServicce = AppRuntime.Service.Resolve<PackingLabelExService>();
            string no = string.Empty;

            // Only an explicit false for isAutoUnPack, on a label that has a parent, makes the
            // parent number the one to expand. For example, label A inside B with
            // isAutoUnPack=false reads the lowest labels under B, while null or true reads those
            // under A.
            if (isAutoUnPack != null && !isAutoUnPack.Value)
            {
                if (label.PackageNo.IsNotEmpty())
                {
                    no = label.PackageNo;
                }
                else
                {
                    no = label.No;
                }
            }
            else
            {
                no = label.No;
            }

            // The lowest-level labels under the chosen number are the source of the SN stock
            // state, because stock rows are looked up per lowest label.
            List<LabelBaseDataExt> labels = labelExServicce.GetLowestLabelBaseDataExts(no);
            if (labels.Any())
            {
                // Duplicate numbers are removed before the SN lookup so each lowest label is
                // requested once.
                List<string> lowLabelNos = labels.Select(p => p.No).Distinct().ToList();
                PackingLabelSnService packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
                List<LabelSnLocationData> snLocInfo = packingLabelSnService.GetLabelSnLocationDatas(lowLabelNos);
                if (snLocInfo.Any())
                {
                    // With a nullable id, the lifted comparison "> 0" is false for null, so only
                    // rows with a real location id go into the location-code lookup.
                    List<double> locIds = snLocInfo.Where(p => p.StorageLocationId > 0).Select(p => p.StorageLocationId.Value)
                        .Distinct()
                        .ToList();
                    // The dictionary starts empty, so the TryGetValue below still works when no
                    // row has a location and the warehouse lookup is skipped.
                    Dictionary<double, EntityBaseData> locDataDic = new Dictionary<double, EntityBaseData>();
                    if (locIds.Any())
                    {
                        locDataDic = AppRuntime.Service.Resolve<WarehouseController>().GetLocationBaseDataDic(locIds);
                    }
                    // A single representative row is chosen: the first row that has a location, or
                    // else the first row. The returned state is that one row's data, not a merge
                    // of every SN under the label.
                    LabelSnLocationData snData = snLocInfo.FirstOrDefault(p => p.StorageLocationId != null);
                    if (snData == null) snData = snLocInfo.FirstOrDefault();
                    data = new SnByOnhandData();
                    // GetValueOrDefault turns a missing warehouse or location into 0, which
                    // callers receive as "no location".
                    data.WarehouseId = snData.WarehouseId.GetValueOrDefault();
                    data.LocId = snData.StorageLocationId.GetValueOrDefault();
                    EntityBaseData baseData;
                    // LocCode is filled only when the row has a location id and that id was found
                    // by the warehouse lookup; otherwise it keeps its default.
                    if (snData.StorageLocationId != null && locDataDic.TryGetValue(snData.StorageLocationId.Value,out baseData))
                    {
                        data.LocCode = baseData.Code;
                    }
                    data.Lpn = snData.Lpn;
                    data.OnhandState = snData.OnhandState;
                    data.StorerCode = snData.StorerCode;
                    data.ProjectNo = snData.ProjectNo;
                    data.TaskNo = snData.TaskNo;
                }
            }

            return data;
        }

        /// <summary>
        /// 验证检验给退标签
        /// </summary>
        /// <param name="labels"></param>
        public virtual void ValidReturnInspLabels(EntityList<PackingLabelEx> labels)
        {
        }

        /// <summary>
        /// Writes SN stock fields into the object it is given. It does this only for sequence
        /// labels; for other labels it leaves the object unchanged. It returns nothing, so the
        /// caller's SnOnhandData is the target.
        /// </summary>
        private void SetSnOnhandData(SnOnhandData snOnhandData,PackingLabelEx packingLabel)
        {
            PackingLabelSnService packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            if (packingLabel.IsSequence)
            {
                LabelSnLocationData snInfo = packingLabelSnService.GetLabelSnLocationDataByLabelId(packingLabel.Id);
                // The null check comes before the field reads, so a sequence label with no SN row
                // gives a ValidationException instead of a NullReferenceException.
                packingLabelSnService.ValidateLabelSnNotNull(snInfo, packingLabel.No);
                snOnhandData.StorerCode = snInfo.StorerCode;
                snOnhandData.ProjectNo = snInfo.ProjectNo;
                snOnhandData.TaskNo = snInfo.TaskNo;
                // The state is sent twice: as its integer value and as its display label via
                // ToLabel.
                snOnhandData.OnhandState = (int)snInfo.OnhandState;
                snOnhandData.OnhandStateLabel = snInfo.OnhandState.ToLabel();
            }

        }

        /// <summary>
        /// 接口：扫描条码：获取包装绑定数据- 
        /// </summary>
        /// <param name="no">包装条码</param>
        /// <param name="isReqPackageNo">是否需要上级包装</param>
        /// <returns>包装数据:PackingLabelData</returns>
        [ApiService("扫描包装条码：获取包装绑定数据")]
        [ApiReturn("返回包装数据:PackingLabelData")]
        public virtual PackingLabelData GetPackingLabelData([ApiParameter("包装条码")]string no, [ApiParameter("是否需要上级包装")] bool isReqPackageNo = false)
        {
            // Same lookup as GetLabelData, with two differences. Labels that already have a parent
            // are rejected, so only top-level labels can be bound. Item code and unit name come
            // from the Item entity, and SN stock data and, on request, a proposed parent package
            // are added.
            PackingLabelExService packingLabelExService = AppRuntime.Service.Resolve<PackingLabelExService>();
            PackingLabelData data = new PackingLabelData();
            PackingLabelEx packingLabel = packingLabelExService.GetPackingLabel(no, true, new EagerLoadOptions().LoadWithViewProperty());
            if (packingLabel != null)
            {
                if (packingLabel.IsScrapped)
                {
                    throw new ValidationException("包装条码:{0}已作废".L10nFormat(no));
                }

                // A non-empty PackageNo means the label is already inside another package; it is
                // rejected before any data is copied.
                if (packingLabel.PackageNo.IsNotEmpty())
                {
                    throw new ValidationException("包装条码:{0}有上级条码".L10nFormat(no));
                }

                data.Id = packingLabel.Id;
                data.No = packingLabel.No;
                data.ItemId = packingLabel.ItemId.Value;

                // The item is loaded by id, and its Code and Unit are used instead of the label's
                // own copies. Unit is read null-safely, so an item with no unit gives a null unit
                // name.
                Item item = RF.GetById<Item>(packingLabel.ItemId, null);

                data.ItemCode = item.Code;
                data.PackingTypeId = packingLabel.PackingTypeId.Value;
                data.PackingTypeName = packingLabel.PackingTypeName;
                data.Qty = packingLabel.Qty;

                data.Lot = packingLabel.Lot;
                data.ItemPackageRuleId = packingLabel.ItemPackageRuleId.Value;
                data.ItemExtProp = packingLabel.ItemExtProp;
                data.CollectDate = packingLabel.CollectTime;
                data.LotAtt01 = packingLabel.ProductionDate;
                data.LotAtt02 = packingLabel.InvalidDate;
                data.LotAtt04 = packingLabel.ProductBatch;
                data.LotAtt05 = packingLabel.LotAtt05;
                data.LotAtt06 = packingLabel.LotAtt06;
                data.LotAtt07 = packingLabel.LotAtt07;
                data.LotAtt08 = packingLabel.LotAtt08;
                data.LotAtt09 = packingLabel.LotAtt09;
                data.LotAtt10 = packingLabel.LotAtt10;
                data.LotAtt11 = packingLabel.LotAtt11;
                data.LotAtt12 = packingLabel.LotAtt12;
                data.ItemUnitName = item.Unit?.Name;
                data.CustomerId = packingLabel.CustomerId;
                data.SupplierId = packingLabel.SupplierId;

                // Fills stock fields only for sequence labels; see SetSnOnhandData.
                SetSnOnhandData(data.SnOnhandData, packingLabel);

                // When requested, the private GetPackageNoData overload builds the package level
                // above this label. It throws when the label's level has no detail in the rule or
                // is already the top level.
                if(isReqPackageNo)
                {
                    PackageNoData packageNoData = new PackageNoData();
                    data.PackageNoData = GetPackageNoData(packageNoData, packingLabel);
                }
            }
            else
            { 
                throw new ValidationException("包装条码:{0}不存在".L10nFormat(no));
            }

            return data;
        }

        /// <summary>
        /// 接口：扫描条码：获取内包数据- 
        /// </summary>
        /// <param name="no">包装条码</param>
        /// <param name="isHavePackageNo">是否有外包条码</param>
        /// <param name="isAutoUnPack">是否自动解绑</param>
        /// <returns>包装数据:InPackageNoData</returns>
        [ApiService("扫描内包条码：获取内包数据")]
        [ApiReturn("返回内包数据:InPackageNoData")]
        public virtual InPackageNoData GetInPackingLabelData([ApiParameter("内包")]string no, [ApiParameter("是否有外包条码")] bool isHavePackageNo, [ApiParameter("是否自动解绑")]bool isAutoUnPack)
        {
            // Handles a scanned inner label before binding. The label must exist, must not be
            // mixed or empty, must not be the rule's highest packing level, may have a parent only
            // in auto-unpack mode, and must not be on a pile. The result carries stock state, the
            // rule's levels and any open assignment.
            InPackageNoData data = new InPackageNoData();
            PackingLabelAssignController packingLabelAssignController = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            PackingLabelExService packingLabelExService = AppRuntime.Service.Resolve<PackingLabelExService>();
            EagerLoadOptions eagerLoadOptions = new EagerLoadOptions().LoadWithViewProperty();
            PackingLabelEx packingLabel = packingLabelExService.GetPackingLabel(no, true, eagerLoadOptions);
            // Throws for a missing label, so the property reads below can assume a non-null label.
            packingLabelExService.ValidateNullPackingLabel(packingLabel, no);
            if(packingLabel.IsMixPacking)
                throw new ValidationException("标签:[{0}]已混包".L10nFormat(no));
            // A label with no item or no package rule counts as empty and cannot be bound.
            if (!packingLabel.IsMixPacking && (!packingLabel.ItemId.HasValue || !packingLabel.ItemPackageRuleId.HasValue))
                throw new ValidationException("空标签:[{0}]不能进行操作".L10nFormat(no));

            // The rule is loaded by the id checked above; if it is missing or has no details, the
            // top-level check and the level list are both skipped.
            ItemPackageRule itemPackageRule= RF.GetById<ItemPackageRule>(packingLabel.ItemPackageRuleId, null);
            if(itemPackageRule != null && itemPackageRule.ItemPackageRuleDetailList.Count>0)
            {
                var itemPackRuleDtls = itemPackageRule.ItemPackageRuleDetailList;
                // The rule details are turned into packing units with a SortIndex; the unit with
                // the largest SortIndex is treated as the highest level. For example, with units
                // piece, box and carton sorted 1, 2, 3, a carton label is rejected as an inner
                // package.
                List<PackingUnitSortData> packingUnitSortDatas = AppRuntime.Service.Resolve<PackageController>().
                    GetSortPackingUnitsByRuleDtls(itemPackRuleDtls);
                var maxPackUnit = packingUnitSortDatas.OrderByDescending(f => f.SortIndex).FirstOrDefault();
                if(packingLabel.PackingTypeId.HasValue && packingLabel.PackingTypeId.Value == maxPackUnit.PackingUnit.Id)
                    throw new ValidationException("标签:[{0}]不能是包装规则中的最高包装类型".L10nFormat(no));
            }

            // In auto-unpack mode a label that already has a parent is accepted, because the
            // binding may detach it first. Otherwise a parent is an error.
            if (!isAutoUnPack && packingLabel.PackageNo.IsNotEmpty())
                throw new ValidationException("标签:[{0}]不能有上级条码".L10nFormat(no));

            // A pile-detail row for this number means it is already bound to an LPN on a pile,
            // which blocks repacking.
            int count = AppRuntime.Service.Resolve<PileController>().GetPileDtlCountBySn(no);
            if (count > 0) throw new ValidationException("标签:[{0}]在垛表中已绑定LPN".L10nFormat(no));
            // Extension point: the base hook does nothing, and a derived controller can reject
            // return-inspection labels here.
            ValidReturnInspLabels(new EntityList<PackingLabelEx> { packingLabel});

            //增加自动绑定时的条件
            SnByOnhandData snInfo = GetConfirmPackState(packingLabel, isAutoUnPack);

            data.Id = packingLabel.Id;
            data.PackageNo = packingLabel.PackageNo;
            data.No = packingLabel.No;
            data.ItemId = packingLabel.ItemId.GetValueOrDefault();
            data.ItemCode = packingLabel.ItemCode;
            data.ItemName = packingLabel.ItemName;
            data.ItemPackageRuleId = packingLabel.ItemPackageRuleId.GetValueOrDefault();
            data.PackingTypeId = packingLabel.PackingTypeId.GetValueOrDefault();
            data.PackingTypeName = packingLabel.PackingTypeName;
            data.Lot = packingLabel.Lot;
            data.Qty = packingLabel.Qty;
            data.ItemUnitName = packingLabel.ItemUnitName;
            // Unlike GetLabelData, ItemExtProp here carries the display name (ItemExtPropName),
            // not the raw property value.
            data.ItemExtProp = packingLabel.ItemExtPropName;
            data.LotAtt01 = packingLabel.ProductionDate;
            data.LotAtt02 = packingLabel.InvalidDate;
            data.CollectDate = packingLabel.CollectTime;
            data.LotAtt04 = packingLabel.ProductBatch;
            data.LotAtt05 = packingLabel.LotAtt05;
            data.LotAtt06 = packingLabel.LotAtt06;
            data.LotAtt07 = packingLabel.LotAtt07;
            data.LotAtt08 = packingLabel.LotAtt08;
            data.LotAtt09 = packingLabel.LotAtt09;
            data.LotAtt10 = packingLabel.LotAtt10;
            data.LotAtt11 = packingLabel.LotAtt11;
            data.LotAtt12 = packingLabel.LotAtt12;
            data.SnOnhandData = snInfo;
            // The rule's levels, ordered by GetIndex, are added only when the caller has no outer
            // package yet, so the client can choose the level to pack into.
            if (!isHavePackageNo && itemPackageRule != null && itemPackageRule.ItemPackageRuleDetailList.Count > 0)
            {
                itemPackageRule.ItemPackageRuleDetailList.OrderBy(f=>f.GetIndex()).ForEach(q =>
                {
                    data.ItemPkgRulDtls.Add(new ItemPkgRuleDtlData
                    {
                        ItemPkgRuleDetailId = q.Id,
                        PackageUnitId=q.PackageUnitId,
                        PackageUnitCode=q.PackageUnit.Code,
                        PackageUnitName=q.PackageUnitName,
                        PackageUnitType=q.PackageUnitType.ToLabel(),
                        PackageQty=q.LevelQty,
                        Qty=q.Qty,
                        Index = q.GetIndex()
                    });
                });
            }

            // Assignment state is reported in two cases. If any lowest SN is in Assign state, the
            // highest assignment's order and state are returned as they are. Otherwise, if any
            // lowest SN is InStorage, they are returned only while that assignment is still
            // Assigning.
            int count1 = AppRuntime.Service.Resolve<PackingLabelExService>().CheckLowestCountBySnState(packingLabel.No, SNState.Assign);
            if (count1 > 0)
            {
                PackingLabelAssign packingLabelAssign =packingLabelAssignController.GetHigestLabelAssign(packingLabel.No);
                if (packingLabelAssign != null)
                {
                    data.OrderNo = packingLabelAssign.OrderNo;
                    data.PackageState = packingLabelAssign.PackageState;
                }

            }
            else
            {
                int count2 = AppRuntime.Service.Resolve<PackingLabelExService>().CheckLowestCountBySnState(packingLabel.No, SNState.InStorage);
                if (count2 > 0)
                {
                    PackingLabelAssign packingLabelAssign = packingLabelAssignController.GetHigestLabelAssign(packingLabel.No);
                    if (packingLabelAssign != null && packingLabelAssign.PackageState == PackageState.Assigning)
                    {
                        data.OrderNo = packingLabelAssign.OrderNo;
                        data.PackageState = packingLabelAssign.PackageState;
                    }
                }
            }

            return data;
        } 
        
        /// <summary>
        /// 接口：扫描外包条码：获取外包数据- 
        /// </summary>
        /// <param name="outPackNo">包装条码</param>
        /// <returns>包装数据:OutPackageNoData</returns>
        [ApiService("扫描外包条码：获取外包数据")]
        [ApiReturn("返回外包数据:OutPackageNoData")]
        public virtual OutPackageNoData GetOutPackingLabelData([ApiParameter("外包")]string outPackNo)
        {
            // Handles a scanned outer label. It must exist, not be mixed, not be the rule's lowest
            // level, and not be LPN-bound. The result wraps the label's own data as an
            // InPackageNoData, plus its rule levels and the number of children already inside it.
            OutPackageNoData data = new OutPackageNoData();
            PackingLabelExController packingLabelExController = AppRuntime.Service.Resolve<PackingLabelExController>();
            PackingLabelAssignController packingLabelAssignController = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            PackingLabelExService packingLabelExService = AppRuntime.Service.Resolve<PackingLabelExService>();
            // No eager-load options are passed here, unlike the inner-label scan.
            PackingLabelEx packingLabel = packingLabelExService.GetPackingLabel(outPackNo, false,null);
            packingLabelExService.ValidateNullPackingLabel(packingLabel, outPackNo);
            if (packingLabel.IsMixPacking)
                throw new ValidationException("外包标签:[{0}]已混包".L10nFormat(outPackNo));

            ItemPackageRule itemPackageRule = RF.GetById<ItemPackageRule>(packingLabel.ItemPackageRuleId, null);

            if (itemPackageRule != null && itemPackageRule.ItemPackageRuleDetailList.Count > 0)
            {
                // The lowest level is the detail with the smallest Qty. For example, with details
                // of Qty 1, 10 and 100, an outer label whose packing type is the Qty-1 unit is
                // rejected, since nothing can be packed into it. The detail is non-null here
                // because the list was checked to be non-empty.
                ItemPackageRuleDetail itemPackageRuleDetail = itemPackageRule.ItemPackageRuleDetailList
                    .FirstOrDefault(q => q.Qty== itemPackageRule.ItemPackageRuleDetailList.Min(t=>t.Qty));

                if (packingLabel.PackingTypeId.HasValue && packingLabel.PackingTypeId.Value == itemPackageRuleDetail.PackageUnitId)
                    throw new ValidationException("标签:[{0}]不能是包装规则中的最低级包装类型".L10nFormat(outPackNo));
            }

            packingLabelExController.ValidateLabelIsBindLpn(packingLabel, outPackNo);
            ValidReturnInspLabels(new EntityList<PackingLabelEx> { packingLabel });
            // Called without the auto-unpack flag, so the stock state comes from the lowest labels
            // under this outer label's own number.
            SnByOnhandData snInfo = GetConfirmPackState(packingLabel);

            data.InPackageNoData = new InPackageNoData();
            data.InPackageNoData.Id = packingLabel.Id;
            data.InPackageNoData.PackageNo = packingLabel.PackageNo;
            data.InPackageNoData.No = packingLabel.No;
            data.InPackageNoData.ItemId = packingLabel.ItemId.GetValueOrDefault();
            data.InPackageNoData.ItemCode = packingLabel.ItemCode;
            data.InPackageNoData.ItemName = packingLabel.ItemName;
            data.InPackageNoData.ItemPackageRuleId = packingLabel.ItemPackageRuleId.GetValueOrDefault();
            data.InPackageNoData.PackingTypeId = packingLabel.PackingTypeId.GetValueOrDefault();
            data.InPackageNoData.PackingTypeName = packingLabel.PackingTypeName;
            data.InPackageNoData.Lot = packingLabel.Lot;
            data.InPackageNoData.Qty = packingLabel.Qty;
            data.InPackageNoData.ItemUnitName = packingLabel.ItemUnitName;
            data.InPackageNoData.ItemExtProp = packingLabel.ItemExtPropName;

            data.InPackageNoData.LotAtt01 = packingLabel.ProductionDate;
            data.InPackageNoData.LotAtt02 = packingLabel.InvalidDate;
            data.InPackageNoData.CollectDate = packingLabel.CollectTime;
            data.InPackageNoData.LotAtt04 = packingLabel.ProductBatch;
            data.InPackageNoData.LotAtt05 = packingLabel.LotAtt05;
            data.InPackageNoData.LotAtt06 = packingLabel.LotAtt06;
            data.InPackageNoData.LotAtt07 = packingLabel.LotAtt07;
            data.InPackageNoData.LotAtt08 = packingLabel.LotAtt08;
            data.InPackageNoData.LotAtt09 = packingLabel.LotAtt09;
            data.InPackageNoData.LotAtt10 = packingLabel.LotAtt10;
            data.InPackageNoData.LotAtt11 = packingLabel.LotAtt11;
            data.InPackageNoData.LotAtt12 = packingLabel.LotAtt12;
            data.InPackageNoData.SnOnhandData = snInfo;

            // Unlike the inner scan, the rule levels are added here whenever the rule has details,
            // with no flag controlling it.
            if (itemPackageRule != null && itemPackageRule.ItemPackageRuleDetailList.Count > 0)
            {
                itemPackageRule.ItemPackageRuleDetailList.OrderBy(f => f.GetIndex()).ForEach(q =>
                {
                    data.InPackageNoData.ItemPkgRulDtls.Add(new ItemPkgRuleDtlData
                    {
                        ItemPkgRuleDetailId = q.Id,
                        PackageUnitId = q.PackageUnitId,
                        PackageUnitCode = q.PackageUnit.Code,
                        PackageUnitName = q.PackageUnitName,
                        PackageUnitType = q.PackageUnitType.ToLabel(),
                        PackageQty = q.LevelQty,
                        Qty = q.Qty,
                        Index = q.GetIndex()
                    });
                });
            }

            // LowLevelCount is the number of labels already bound directly or below this outer
            // number, as counted by CheckHasSonCount.
            data.LowLevelCount = AppRuntime.Service.Resolve<PackingLabelExService>().CheckHasSonCount(outPackNo);
            // Same assignment rule as the inner scan: Assign state reports any assignment, and
            // InStorage reports it only while still Assigning.
            int count1 = AppRuntime.Service.Resolve<PackingLabelExService>().CheckLowestCountBySnState(packingLabel.No, SNState.Assign);
            if (count1 > 0)
            {
                PackingLabelAssign packingLabelAssign = packingLabelAssignController.GetHigestLabelAssign(packingLabel.No);
                if (packingLabelAssign != null)
                {
                    data.InPackageNoData.OrderNo = packingLabelAssign.OrderNo;
                    data.InPackageNoData.PackageState = packingLabelAssign.PackageState;
                }
            }
            else
            {
                int count2 = AppRuntime.Service.Resolve<PackingLabelExService>().CheckLowestCountBySnState(packingLabel.No, SNState.InStorage);
                if (count2 > 0)
                {
                    PackingLabelAssign packingLabelAssign = packingLabelAssignController.GetHigestLabelAssign(packingLabel.No);
                    if (packingLabelAssign != null && packingLabelAssign.PackageState == PackageState.Assigning)
                    {
                        data.InPackageNoData.OrderNo = packingLabelAssign.OrderNo;
                        data.InPackageNoData.PackageState = packingLabelAssign.PackageState;
                    }
                }
            }
            return data;

        }

        /// <summary>
        /// 接口：扫描上级包装条码：获取上级包装数据- 
        /// </summary>
        /// <param name="packageNo">上级包装</param>
        /// <param name="no">条码</param>
        /// <returns>包装数据:PackageNoData</returns>
        [ApiService("扫描上级包装：获取上级包装数据")]
        [ApiReturn("返回包装数据:PackageNoData")]
        public virtual PackageNoData GetPackageNoData([ApiParameter("上级包装")] string packageNo, [ApiParameter("条码")]string no)
        {
            // Returns data for a scanned parent package in relation to a scanned child. It also
            // computes how much quantity the parent already holds (HasQty) and how much more it
            // can take (CanQty) under the package rule.
            PackingLabelExService packingLabelExService = AppRuntime.Service.Resolve<PackingLabelExService>();
            PackingLabelSnService packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            PackageNoData packageNoData = new PackageNoData();
            packageNoData.PackageNo = packageNo;
            // A label cannot become its own parent, so equal numbers are rejected before any
            // lookup.
            if (packageNo == no)
                throw new ValidationException("上级条码不能跟条码一样".L10N());

            List<string> nos = new List<string> { packageNo, no };
            // Both numbers are fetched in one call; an empty result means neither exists.
            EntityList<PackingLabelEx> packingLabels = packingLabelExService.GetPackingLabels(nos, new EagerLoadOptions().LoadWithViewProperty());
            if(packingLabels.Count == 0)
                throw new ValidationException("条码不存在或已作废".L10N());

            // The parent's own label is preferred. When the parent number does not exist yet, for
            // example a new "*" or preprinted package, the child's item, rule and lot data are
            // used as the template for the parent.
            PackingLabelEx packageNoLabel = packingLabels.FirstOrDefault(a => a.No == packageNo);
            PackingLabelEx packingLabel;
            if (packageNoLabel != null)
            {
                packingLabel = packageNoLabel;
            }
            else
            {
                packingLabel = packingLabels.FirstOrDefault(a => a.No == no);
            }
            // A scrapped template label is rejected even though the other number may be valid.
            if (packingLabel.IsScrapped)
            {
                throw new ValidationException("条码:[{0}]已作废".L10nFormat(packingLabel.No));
            }

            packageNoData.ItemId = packingLabel.ItemId;
            packageNoData.ItemCode = packingLabel.ItemCode;
            packageNoData.ItemName = packingLabel.ItemName;
            packageNoData.ItemPackageRuleId = packingLabel.ItemPackageRuleId;

            ItemPackageRuleDetail itemPackageRuleDetail = null;
            // The rule detail must match the template label's packing type. If there is no
            // matching detail, the scanned level does not belong to the rule and the call throws.
            if (packingLabel.ItemPackageRuleId != null) 
            {
                ItemPackageRule itemPackageRule = RF.GetById<ItemPackageRule>(packingLabel.ItemPackageRuleId, null);
                if (itemPackageRule != null && itemPackageRule.ItemPackageRuleDetailList.Count > 0)
                    itemPackageRuleDetail = itemPackageRule.ItemPackageRuleDetailList.FirstOrDefault(p => p.PackageUnitId == packingLabel.PackingTypeId);

                if (itemPackageRuleDetail == null)
                    throw new ValidationException("扫描条码{0}包装层级不对".L10nFormat(packageNo));

                packageNoData.PackingTypeId = packingLabel.PackingTypeId.Value;
                packageNoData.PackingTypeName = packingLabel.PackingTypeName;
            }
            packageNoData.Lot = packingLabel.Lot;
            packageNoData.ItemExtProp = packingLabel.ItemExtProp;
            packageNoData.CollectDate = packingLabel.CollectTime;
            packageNoData.LotAtt01 = packingLabel.ProductionDate;
            packageNoData.LotAtt02 = packingLabel.InvalidDate;
            packageNoData.LotAtt04 = packingLabel.ProductBatch;
            packageNoData.LotAtt05 = packingLabel.LotAtt05;
            packageNoData.LotAtt06 = packingLabel.LotAtt06;
            packageNoData.LotAtt07 = packingLabel.LotAtt07;
            packageNoData.LotAtt08 = packingLabel.LotAtt08;
            packageNoData.LotAtt09 = packingLabel.LotAtt09;
            packageNoData.LotAtt10 = packingLabel.LotAtt10;
            packageNoData.LotAtt11 = packingLabel.LotAtt11;
            packageNoData.LotAtt12 = packingLabel.LotAtt12;
            packageNoData.CustomerId = packingLabel.CustomerId;
            packageNoData.SupplierId = packingLabel.SupplierId;
            // HasQty is the sum over labels already under the parent, and CanQty is the detail's
            // capacity minus that sum. For example, with capacity 100 and children of 30 and 40,
            // HasQty is 70 and CanQty is 30.
            List<LabelBaseData> labelBaseDatas = packingLabelExService.GetLabelBaseDatasByParentNo(packageNo);
            if (labelBaseDatas.Count > 0) 
            {
                packageNoData.HasQty = labelBaseDatas.Sum(p => p.Qty);
                if(itemPackageRuleDetail != null)
                    packageNoData.CanQty = itemPackageRuleDetail.Qty - packageNoData.HasQty;
            }
            else 
            {
                // With no children yet, a parent label of quantity 0 can take the full detail
                // capacity. Otherwise CanQty falls back to the label's own quantity.
                packageNoData.HasQty = 0;
                if (packingLabel.Qty == 0 && itemPackageRuleDetail != null)
                    packageNoData.CanQty = itemPackageRuleDetail.Qty;
                else
                    packageNoData.CanQty = packingLabel.Qty;
            }
            packageNoData.ItemUnitName = packingLabel.ItemUnitName;
            if (packingLabel.ItemPackageRuleId != null)
            {
                // The next level up in the rule is looked up for display. Null-conditional reads
                // leave both fields null when there is no next level. PackingTypeId.Value throws
                // if the label has a rule but no packing type.
                ItemPackageRuleDetail nextItemPackageRuleDetail = AppRuntime.Service.Resolve<PackageController>().GetNextItemPackageRuleDetailData(packingLabel.ItemPackageRuleId.Value, packingLabel.PackingTypeId.Value);
                packageNoData.NextPackingTypeId = nextItemPackageRuleDetail?.PackageUnitId;
                packageNoData.NextPackingTypeName = nextItemPackageRuleDetail?.PackageUnit?.Name;
            }

            // Sequence labels also carry their SN stock fields, read the same way as in
            // SetSnOnhandData.
            if (packingLabel.IsSequence)
            {
                LabelSnLocationData snInfo = packingLabelSnService.GetLabelSnLocationDataByLabelId(packingLabel.Id);
                packingLabelSnService.ValidateLabelSnNotNull(snInfo, packingLabel.No);
                packageNoData.SnOnhandData.StorerCode = snInfo.StorerCode;
                packageNoData.SnOnhandData.ProjectNo = snInfo.ProjectNo;
                packageNoData.SnOnhandData.TaskNo = snInfo.TaskNo;
                packageNoData.SnOnhandData.OnhandState = (int)snInfo.OnhandState;
                packageNoData.SnOnhandData.OnhandStateLabel = snInfo.OnhandState.ToLabel();
            }
            return packageNoData;

        }

        /// <summary>
        /// Fills a parent-package proposal for an existing label. It sets item data from the Item
        /// entity and the package type and capacity from a rule detail. HasQty is set to 0 because
        /// the proposed parent holds nothing yet.
        /// </summary>
        private PackageNoData GetPackageNoData(PackageNoData packageNoData, PackingLabelEx packingLabel)
        {
            PackingLabelSnService packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            if (packingLabel.ItemId != null)
            {
                packageNoData.ItemId = packingLabel.ItemId.Value;
                // Item code, name and unit come from the Item entity, loaded with view properties,
                // not from the label.
                Item item = RF.GetById<Item>(packingLabel.ItemId, new EagerLoadOptions().LoadWithViewProperty());

                packageNoData.ItemCode = item.Code;
                packageNoData.ItemName = item.Name;
                packageNoData.ItemUnitName = item.UnitName;
            }

            if (packingLabel.ItemPackageRuleId != null)
            {
                packageNoData.ItemPackageRuleId = packingLabel.ItemPackageRuleId.Value;
                // The detail returned for the label's rule and packing type becomes the proposed
                // parent's type and capacity. A null result means the label's level is not in the
                // rule.
                ItemPackageRuleDetail itemPackageRuleDetail = AppRuntime.Service.Resolve<PackageController>().GetItemPackageRuleDetailData(packingLabel.ItemPackageRuleId.Value, packingLabel.PackingTypeId.Value);
                if (itemPackageRuleDetail == null)
                    throw new ValidationException("物料包装层级不正确!".L10N());

                // A detail with Id 0 is taken to mean the label is already at the top level, so no
                // parent level can be offered.
                if (itemPackageRuleDetail.Id == 0)
                    throw new ValidationException("条码:{0}包装层级已经是最上级!".L10nFormat(packingLabel.No));

                packageNoData.PackingTypeId = itemPackageRuleDetail.PackageUnitId;
                packageNoData.PackingTypeName = itemPackageRuleDetail.PackageUnit.Name;
                packageNoData.CanQty = itemPackageRuleDetail.Qty;
            }
            packageNoData.Lot = packingLabel.Lot;
            packageNoData.ItemExtProp = packingLabel.ItemExtProp;
            packageNoData.CollectDate = packingLabel.CollectTime;
            packageNoData.LotAtt01 = packingLabel.ProductionDate;
            packageNoData.LotAtt02 = packingLabel.InvalidDate;
            packageNoData.LotAtt04 = packingLabel.ProductBatch;
            packageNoData.LotAtt05 = packingLabel.LotAtt05;
            packageNoData.LotAtt06 = packingLabel.LotAtt06;
            packageNoData.LotAtt07 = packingLabel.LotAtt07;
            packageNoData.LotAtt08 = packingLabel.LotAtt08;
            packageNoData.LotAtt09 = packingLabel.LotAtt09;
            packageNoData.LotAtt10 = packingLabel.LotAtt10;
            packageNoData.LotAtt11 = packingLabel.LotAtt11;
            packageNoData.LotAtt12 = packingLabel.LotAtt12;
            packageNoData.HasQty = 0;
            packageNoData.CustomerId = packingLabel.CustomerId;
            packageNoData.SupplierId = packingLabel.SupplierId;
            // Sequence labels add their SN stock fields, as in the public GetPackageNoData.
            if (packingLabel.IsSequence)
            {
                LabelSnLocationData snInfo = packingLabelSnService.GetLabelSnLocationDataByLabelId(packingLabel.Id);
                packingLabelSnService.ValidateLabelSnNotNull(snInfo, packingLabel.No);
                packageNoData.SnOnhandData.StorerCode = snInfo.StorerCode;
                packageNoData.SnOnhandData.ProjectNo = snInfo.ProjectNo;
                packageNoData.SnOnhandData.TaskNo = snInfo.TaskNo;
                packageNoData.SnOnhandData.OnhandState = (int)snInfo.OnhandState;
                packageNoData.SnOnhandData.OnhandStateLabel = snInfo.OnhandState.ToLabel();
            }

            return packageNoData;

        }

        /// <summary>
        /// 接口：确认提交数据- 
        /// </summary>
        /// <returns>实体列表</returns>
        [ApiService("确认提交数据")]
        [ApiReturn("返回包装数据:PackageNoData")]
        public virtual PackageNoData SubmitPackingLabels([ApiParameter("确认提交数据")] SubmitPackingLabelData data)
        {
            // Thin API wrapper; all the work is in SubmitPackingLabelData.
            PackageNoData packageNo = SubmitPackingLabelData(data);
            return packageNo;
        }

        private PackageNoData SubmitPackingLabelData(SubmitPackingLabelData data)
        {
            // Binds the scanned inner labels (NoList) into PackageNo and reports the resulting
            // package with its remaining capacity.
            PackingLabelExService packingLabelExService = AppRuntime.Service.Resolve<PackingLabelExService>();
            PackageNoData result = new PackageNoData();
            // An empty PackageNo or "*" skips the existence check and is passed on to the binding
            // as is. Any other number must already exist as a usable label.
            if (data.PackageNo.IsNotEmpty() && data.PackageNo != "*")
            {
                if (packingLabelExService.CheckLabelExists(data.PackageNo) == 0)
                    throw new ValidationException("条码[{0}]不存在或不可用".L10nFormat(data.PackageNo));
            }

            // The actual binding, including any auto-unpack of labels that already have parents,
            // is done by BindingPackingLabels.
            LabelCollectData labelCollect = packingLabelExService.BindingPackingLabels(data.NoList, data.PackageNo, data.IsAutoUnPack);

            // When the binding returns null, the method returns an empty PackageNoData instead of
            // throwing.
            if (labelCollect != null)
            {
                result.PackageNo = labelCollect.No;
                result.ItemId = labelCollect.ItemId;
                result.HasQty = labelCollect.Qty;
                if (labelCollect.ItemId.HasValue)
                {
                    Item item = RF.GetById<Item>(labelCollect.ItemId, new EagerLoadOptions().LoadWithViewProperty());
                    result.ItemCode = item.Code;
                    result.ItemName = item.Name;
                    result.ItemUnitName = item.UnitName;
                }

                result.ItemPackageRuleId = labelCollect.ItemPackageRuleId;
                if (labelCollect.ItemPackageRuleId.HasValue)
                {
                    result.PackingTypeId = labelCollect.PackingTypeId.Value;
                    result.Lot = labelCollect.Lot;

                    // CanQty is the detail capacity minus the bound quantity. For example, with
                    // capacity 50 after binding 20, CanQty is 30. A missing detail throws instead
                    // of returning a wrong capacity.
                    ItemPackageRuleDetail itemPackageRuleDetail = AppRuntime.Service.Resolve<PackageController>().GetItemPackageRuleDetail(labelCollect.ItemPackageRuleId.Value, labelCollect.PackingTypeId.Value);
                    if (itemPackageRuleDetail == null)
                        throw new ValidationException("物料包装规则明细不正确".L10N());

                    result.CanQty = itemPackageRuleDetail.Qty - result.HasQty;
                    result.PackingTypeName = itemPackageRuleDetail.PackageUnit.Name;
                }
            }

            return result;
        }

        /// <summary>
        /// 接口：扫描包装条码：获取包装解绑数据- 
        /// </summary>
        /// <param name="no">包装条码</param>
        /// <param name="isReqPackageNo">是否需要上级包装</param>
        /// <returns>包装数据:PackingLabelData</returns>
        [ApiService("扫描包装条码：获取包装解绑数据")]
        [ApiReturn("返回包装数据:PackingLabelData")]
        public virtual PackingLabelData GetUnBindingData([ApiParameter("包装条码")]string no, [ApiParameter("是否需要上级包装")] bool isReqPackageNo = false)
        {
            // Reads a child label for unbinding. The label must have a parent
            // (GetPackingLabelHasParent), must not be scrapped and must not be LPN-bound. On
            // request, the parent's data is built by GetPackageNoLabelData.
            PackingLabelExController packingLabelExController = AppRuntime.Service.Resolve<PackingLabelExController>();
            PackingLabelData data = new PackingLabelData();
            PackingLabelEx packingLabel = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabelHasParent(no, true, new EagerLoadOptions().LoadWithViewProperty());
            // Null covers both a missing number and a label with no parent, which is why the error
            // text names both.
            if (packingLabel != null)
            {
                if (packingLabel.IsScrapped)
                    throw new ValidationException("包装条码已作废".L10N());
                packingLabelExController.ValidateLabelIsBindLpn(packingLabel, no);
                data.Id = packingLabel.Id;
                data.No = packingLabel.No;
                data.PackageNo = packingLabel.PackageNo;
                data.ItemId = packingLabel.ItemId.Value;

                Item item = RF.GetById<Item>(packingLabel.ItemId, null);

                data.ItemCode = item.Code;
                data.PackingTypeId = packingLabel.PackingTypeId.Value;
                data.PackingTypeName = packingLabel.PackingTypeName;
                data.Qty = packingLabel.Qty;
                data.Lot = packingLabel.Lot;
                // Unlike GetPackingLabelData, Unit is read without a null check here.
                data.ItemUnitName = item.Unit.Name;
                SetSnOnhandData(data.SnOnhandData, packingLabel);

                if (isReqPackageNo)
                {
                    PackageNoData packageNoData = new PackageNoData();

                    // The parent is loaded by the child's PackageNo; a missing parent row throws
                    // before the parent data is built.
                    PackingLabelEx highLabel = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(packingLabel.PackageNo,false,null);
                    if (highLabel == null)
                        throw new ValidationException("上级包装{0}不存在".L10nFormat(packingLabel.PackageNo));
                    data.PackageNoData = GetPackageNoLabelData(packageNoData, highLabel);
                }
            }
            else
            {
                throw new ValidationException("包装条码:{0}不存在或不存在上级条码".L10nFormat(no));
            }

            return data;
        }

        /// <summary>
        /// 接口：确认提交数据- 
        /// </summary>
        /// <returns>实体列表</returns>
        [ApiService("确认提交解绑数据")]
        [ApiReturn("返回包装数据:PackageNoData")]
        public virtual PackageNoData SubmitUnBindingData([ApiParameter("确认提交数据")] SubmitPackingLabelData data)
        {
            // Thin API wrapper around SubmitUnBinding.
            PackageNoData packageNo = SubmitUnBinding(data);
            return packageNo;
        }

        private PackageNoData SubmitUnBinding(SubmitPackingLabelData data)
        {
            // Reads the label named by InPackageNo before unbinding it. The returned PackageNo and
            // fields are therefore the values stored before the unbind call.
            PackingLabelExService packingLabelExService = AppRuntime.Service.Resolve<PackingLabelExService>();
            PackageNoData result = new PackageNoData();
            // A missing label leaves the result empty, but the unbind call below still runs with
            // that number.
            PackingLabelEx highPackingLabel = packingLabelExService.GetPackingLabel(data.InPackageNo, false, new EagerLoadOptions().LoadWithViewProperty());
            if (highPackingLabel != null)
            {
                result.PackageNo = highPackingLabel.PackageNo;
                result.ItemId = highPackingLabel.ItemId;
                result.ItemCode = highPackingLabel.ItemCode;
                result.ItemName = highPackingLabel.ItemName;
                result.ItemPackageRuleId = highPackingLabel.ItemPackageRuleId;
                result.ItemUnitName = highPackingLabel.ItemUnitName;
                if (highPackingLabel.ItemPackageRuleId.HasValue)
                {
                    result.PackingTypeId = highPackingLabel.PackingTypeId.Value;
                    result.PackingTypeName = highPackingLabel.PackingTypeName;
                }

                result.Lot = highPackingLabel.Lot;
                result.Qty = highPackingLabel.Qty;
            }

            // Unbinds exactly one label, the scanned inner number.
            packingLabelExService.UnBindingPackingLabels(new List<string> { data.InPackageNo }, null, true,true);
            return result;
        }

        /// <summary>
        /// 接口：批量解绑下级数据 
        /// </summary>
        /// <param name="outNo">包装条码</param>
        /// <returns> 包装数据:PackingLabelData</returns>
        [ApiService("批量解绑下级数据")]
        public virtual List<LabelEagerData> UnBindingLowerData([ApiParameter("外包条码")]string outNo)
        {
            // Delegates the whole unbinding of an outer label's children to
            // PackingLabelExController and returns its rows unchanged.
            PackingLabelExController packingLabelExController = AppRuntime.Service.Resolve<PackingLabelExController>();
            List<LabelEagerData> packingLabelEagerDatas = packingLabelExController.UnBindingLowerPackingLableData(outNo);
            return packingLabelEagerDatas;
        }

        /// <summary>
        /// 接口：扫描包装：包装查询- 
        /// </summary>
        /// <param name="no">包装条码</param>
        /// <returns>包装数据:PackingLabelQueryData</returns>
        [ApiService("扫描包装：包装查询")]
        [ApiReturn("返回包装数据:PackingLabelQueryData")]
        public virtual PackingLabelQueryData GetPackingLabelQueryData([ApiParameter("包装条码")]string no)
        {
            // Read-only query of a label and its children. It does not check scrapped, mixed or
            // LPN state, and it throws only when the label is missing.
            PackingLabelExService packingLabelExService = AppRuntime.Service.Resolve<PackingLabelExService>();
            PackingLabelQueryData data = new PackingLabelQueryData();
            PackingLabelEx packingLabel = packingLabelExService.GetPackingLabel(no, false, new EagerLoadOptions().LoadWithViewProperty());
            if (packingLabel != null)
            {
                data.Id = packingLabel.Id;
                data.No = packingLabel.No;
                data.ItemId = packingLabel.ItemId;
                data.ItemCode = packingLabel.ItemCode;
                data.ItemName = packingLabel.ItemName;
                data.Lot = packingLabel.Lot;
                data.ItemPackageRuleId = packingLabel.ItemPackageRuleId;
                data.PackingTypeId = packingLabel.PackingTypeId;
                data.PackingTypeName = packingLabel.PackingTypeName;
                data.ItemUnitName = packingLabel.ItemUnitName;
                data.Qty = packingLabel.Qty;

                // PackageQty is the number of child rows returned for this label, not a sum of
                // their quantities.
                List<LabelEagerData> labelEagerDatas = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelEagerDataByParentNos(packingLabel.No);
                data.PackageQty = labelEagerDatas.Count;
                data.PackageNo = packingLabel.PackageNo;
                List<LowerPackingLabelData> lowerLabelList = new List<LowerPackingLabelData>();
                if (labelEagerDatas.Count > 0)
                {
                    labelEagerDatas.ForEach(p =>
                    {
                        LowerPackingLabelData lowerPackingLabelData = new LowerPackingLabelData();
                        lowerPackingLabelData.Id = p.Id;
                        lowerPackingLabelData.No = p.No;
                        lowerPackingLabelData.ItemCode = p.ItemCode;
                        lowerPackingLabelData.Lot = p.Lot;
                        lowerPackingLabelData.Qty = p.Qty;
                        lowerPackingLabelData.PackingTypeName = p.PackingTypeName;
                        // Each child row takes the parent's unit name, not a value from the child.
                        lowerPackingLabelData.ItemUnitName = data.ItemUnitName;
                        lowerPackingLabelData.ItemName = p.ItemName;
                        lowerLabelList.Add(lowerPackingLabelData);
                    });
                    // lowerLabelData is assigned only when children exist, so a childless label
                    // leaves it at its default.
                    data.lowerLabelData = lowerLabelList;
                }
            }
            else
            {
                throw new ValidationException("包装条码:{0}不存在或已作废".L10nFormat(no));
            }

            return data;
        }
        
        /// <summary>
        /// 接口：扫描标签：获取标签合并数据- 
        /// </summary>
        /// <param name="no">标签条码</param>
        /// <param name="isReqPackageLevel">是否需要包装层级数据</param>
        /// <returns>标签合并数据:LabelMergeData</returns>
        [ApiService("扫描标签：获取标签合并数据")]
        [ApiReturn("返回标签合并数据:LabelMergeData")]
        public virtual LabelMergeData GetLabelMergeData([ApiParameter("标签条码")]string no, [ApiParameter("是否需要包装层级数据")]bool isReqPackageLevel = false)
        {
            // Reads a label as a merge source. It must exist, not be mixed or empty, have no
            // children, not be in OnhandState.S1, and not be LPN-bound; the hooks ValidRedCard and
            // ValidMergeLabel can add rules. The result adds stock location, optional package
            // levels and any assignment.
            PackingLabelExController packingLabelExController = AppRuntime.Service.Resolve<PackingLabelExController>();
            LabelMergeData data = new LabelMergeData();
            PackingLabelExService packingLabelExService = AppRuntime.Service.Resolve<PackingLabelExService>();
            PackingLabelEx packingLabel = packingLabelExService.GetPackingLabel(no,false, new EagerLoadOptions().LoadWithViewProperty());
            packingLabelExService.ValidateNullPackingLabel(packingLabel, no);
            if (packingLabel.IsMixPacking)
                throw new ValidationException("标签:[{0}]已混包".L10nFormat(no));
            if (!packingLabel.IsMixPacking&&(!packingLabel.ItemId.HasValue || !packingLabel.ItemPackageRuleId.HasValue))
                throw new ValidationException("空标签:[{0}]不能进行标签合并操作".L10nFormat(no));

            // Only leaf labels can be merged; any child label blocks the merge.
            int count= AppRuntime.Service.Resolve<PackingLabelExService>().CheckHasSonCount(no);
            if(count>0)
                throw new ValidationException("标签条码:[{0}]存在下级条码不能进行标签合并操作".L10nFormat(no));

            // Stock rows for the label are checked, and a row in state S1 blocks the merge.
            List<PackingOnhandView> packingOnhands = AppRuntime.Service.Resolve<PackingLabelExController>().GetPackingOnhandView(new List<string>() { no });

            if (packingOnhands.Any(f => f.OnhandState == OnhandState.S1))
                throw new ValidationException("未质检标签不允许合并".L10N());

            // The LPN check comes before the two hooks, so a derived rule runs only for labels
            // that passed the base checks.
            packingLabelExController.ValidateLabelIsBindLpn(packingLabel, no);
            ValidRedCard(packingLabel);
            ValidMergeLabel(packingLabel);
            data.Id = packingLabel.Id;
            data.No = packingLabel.No;
            data.ItemId = packingLabel.ItemId.Value;
            Item item = RF.GetById<Item>(packingLabel.ItemId, null);
            data.ItemCode = item.Code;
            data.ItemName = item.Name;
            data.ItemUnitName = item.Unit.Name;
            data.Lot = packingLabel.Lot;
            data.ItemPackageRuleId = packingLabel.ItemPackageRuleId.Value;
            data.PackingTypeId = packingLabel.PackingTypeId.Value;
            data.PackingTypeName = packingLabel.PackingTypeName;
            data.Qty = packingLabel.Qty;
            data.PackageNo = packingLabel.PackageNo;
            data.IsSequence = packingLabel.IsSequence;
            data.ItemExtProp = packingLabel.ItemExtProp;
            // GetConfirmPackState can return null; in that case the SN stock fields keep their
            // defaults instead of failing.
            SnByOnhandData snInfo = GetConfirmPackState(packingLabel);
            if (snInfo != null)
            {
                data.SnOnhandData.WarehouseId = snInfo.WarehouseId;
                data.SnOnhandData.LocId = snInfo.LocId;
                data.SnOnhandData.LocCode = snInfo.LocCode;
                data.SnOnhandData.Lpn = snInfo.Lpn;
                data.SnOnhandData.OnhandState = (int)snInfo.OnhandState;
                data.SnOnhandData.OnhandStateLabel = snInfo.OnhandState.ToLabel();
                data.SnOnhandData.StorerCode = snInfo.StorerCode;
                data.SnOnhandData.ProjectNo = snInfo.ProjectNo;
                data.SnOnhandData.TaskNo = snInfo.TaskNo;
            }
            // Package-level data is built only when requested, by GetPackageLevelData.
            if (isReqPackageLevel)
            {
                PackageLevelData packageLevelData = new PackageLevelData();
                data.PackageLevelData = GetPackageLevelData(packageLevelData, packingLabel);
            }

            // Merge reads the label's own assignment (GetPackingAssign), while the inner and outer
            // scans read the highest one.
            PackingLabelAssign labelAssign = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingAssign(no);
            if (labelAssign != null)
            {
                data.OrderNo = labelAssign.OrderNo;
                data.PackageState = labelAssign.PackageState;
            }
            return data;
        }

        public virtual void ValidRedCard(PackingLabelEx packingLabel) { }

        public virtual void ValidMergeLabel(PackingLabelEx packingLabel) { }

        /// <summary>
        /// 接口：确认提交标签合并数据- 
        /// </summary>
        /// <returns>实体列表</returns>
        [ApiService("确认提交标签合并数据")]
        [ApiReturn("返回新标签:newNo")]
        public virtual string SubmiLabelMergeData([ApiParameter("确认提交数据")] SubmitPackingLabelData data)
        {
            // Returns the number produced by the merge.
            string result = string.Empty;
            result = SubmiLabelMerge(data);
            return result;
        }
        private string SubmiLabelMerge(SubmitPackingLabelData data)
        {
            // The merge itself is done by PackingLabelExController, using the new label number,
            // sequence flag, SN state, rule, packing type and source numbers from the request.
            PackingLabelExController packingLabelExController = AppRuntime.Service.Resolve<PackingLabelExController>();
            string result = string.Empty;
            result = packingLabelExController.PackingLabelMergeData(data.NewLabelNo, data.IsSequence, data.SnState, data.ItemPackageRuleId, data.PackingTypeId, data.NoList);
           
            return result;
        }

        /// <summary>
        /// 验证标签是否可以进行标签拆分
        /// </summary>
        /// <param name="packingLabel">标签数据</param>
        public virtual void ValidSplitLabel(PackingLabelEx packingLabel) { }

        /// <summary>
        /// 接口：扫描包装：标签拆分数据- 
        /// </summary>
        /// <param name="no">包装条码</param>
        /// <param name="findRecord">找拆分记录</param>
        /// <param name="form"></param>
        /// <returns>标签拆分数据:LabelSplitData</returns>
        [ApiService("扫描包装：标签拆分数据")]
        [ApiReturn("返回标签拆分数据:LabelSplitData")]
        public virtual LabelSplitData GetLabelSplitData([ApiParameter("包装条码")]string no, [ApiParameter("找拆分记录")]bool findRecord, [ApiParameter]FromPlateform form)
        {
            // Requests marked with the solravel source get the stricter stock check first.
            // findRecord then chooses between past split records and the current splittable data.
            if (form == FromPlateform.solravel)
            {
                ValidationSplitLabel(no);
            }
            if (findRecord)
            {
                return GetSplitRecord(no);
            }
            else
            {
                return GetSplitData(no);
            }
        }
        /// <summary>
        /// 验证标签是否可以拆分
        /// </summary>
        /// <param name="no"></param>
        private void ValidationSplitLabel(string no)
        {
            // Used only for requests marked as coming from solravel. A label qualifies when at
            // least one unscrapped row has an InStorage SN on a location outside the temporary
            // library.
            var labelIds = Query<PackingLabel>().Where(t => t.No == no && t.IsScrapped == false).Select(t => new { Id = t.Id }).ToList().Select(t => t.Id);
            // The ids are materialized first, so the SN count runs as one query with those ids in
            // a Contains filter, joined to locations whose LibraryType is not TempLibrary.
            var count = Query<PackingLabelSn>().Join<StorageLocation>((a, b) => a.StorageLocationId == b.Id && b.LibraryType != LibraryType.TempLibrary)
                                        .Where(t => labelIds.Contains(t.PackingLabelId) && t.SNState == SNState.InStorage).Count();
            // A count of zero means no qualifying SN row was found.
            if (!(count > 0))
                throw new ValidationException("标签条码:【{0}】未找到或者未入库，请入库后再进行拆分操作".L10nFormat(no));
        }

        /// <summary>
        /// 获取标签可拆分的数据
        /// </summary>
        /// <param name="no">标签条码</param>
        /// <returns></returns>
        public virtual LabelSplitData GetSplitData(string no)
        {
            // Decides whether a label can be split and how much quantity may be split off. Checks
            // run in order: scrapped, quantity above zero, not mixed, not empty, lot not empty,
            // not held by a shipped stock order, no children. Stock, pile and SN-state checks
            // follow, and an item label can lower the splittable quantity.
            PackingLabelExController packingLabelExController = AppRuntime.Service.Resolve<PackingLabelExController>();
            PackingLabelSnService packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            LabelSplitData data = new LabelSplitData();
            PackingLabelEx packingLabel = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(no, true, new EagerLoadOptions().LoadWithViewProperty());

            // The item label is fetched before the null check; it is only read at the end, to cap
            // the quantity.
            ItemLabel itemLabel = AppRuntime.Service.Resolve<ItemLabelController>().GetItemLabel(no);
            if (packingLabel != null)
            {
                if (packingLabel.IsScrapped == true)
                    throw new ValidationException("标签条码:[{0}]已作废".L10nFormat(no));
                if (packingLabel.Qty <= 0)
                    throw new ValidationException("标签条码:[{0}]数量必须大于零".L10nFormat(no));
                if (packingLabel.IsMixPacking)
                    throw new ValidationException("标签条码:[{0}]为混包标签".L10nFormat(no));
                if (packingLabel.ItemId == null)
                    throw new ValidationException("标签条码:[{0}]为空标签".L10nFormat(no));
                // The lot check compares with string.Empty exactly, so only an empty lot is
                // rejected here; a null Lot passes.
                if (packingLabel.Lot == string.Empty)
                    throw new ValidationException("标签条码:[{0}]物料批次号不能为空".L10nFormat(no));
                if (AppRuntime.Service.Resolve<IWorkOrderQuery>().ValidateStockOrderSnIsShipped(no))
                    throw new ValidationException("请先接收物料，再拆分标签".L10N());

                int count = AppRuntime.Service.Resolve<PackingLabelExService>().CheckHasSonCount(packingLabel.No);
                if (count > 0)
                    throw new ValidationException("标签条码:{0}存在下级包装数据".L10nFormat(packingLabel.No));

                // Stock is looked up by the label's direct parent when it has one, otherwise by
                // the label itself.
                List<string> noList = new List<string>();
                if (packingLabel.PackageNo.IsNotEmpty()) noList.Add(packingLabel.PackageNo);
                else noList.Add(no);

                List<PackingOnhandView> packingOnhands = AppRuntime.Service.Resolve<PackingLabelExController>().GetPackingOnhandView(noList);
                if (packingOnhands.Any())
                {
                    if (packingOnhands.Any(f => f.OnhandState == OnhandState.S1))
                        throw new ValidationException("未质检标签不允许拆分".L10N());
                    // The PackageNo values of the stock rows are checked against pile details; any
                    // match means the top package is LPN-bound and the split is refused.
                    List<string> labelNos = packingOnhands.Select(p => p.PackageNo).Distinct().ToList();
                    List<string> exitPileLabels = AppRuntime.Service.Resolve<PileController>().GetPileDtlSnsBySn(labelNos);
                    if (exitPileLabels.Any())
                        throw new ValidationException("标签的最上级包装[{0}]在垛表中已绑定LPN".L10nFormat(string.Join(",", exitPileLabels)));
                }
                else
                {
                    // With no stock rows, the label's own LPN binding is checked instead.
                    packingLabelExController.ValidateLabelIsBindLpn(packingLabel, no);
                }
                ValidRedCard(packingLabel);
                ValidMergeLabel(packingLabel);
                // Qty and CanQty start as the full label quantity; the item-label check below may
                // lower both.
                SetLabelData(data, packingLabel);
                if (packingLabel.IsSequence)
                {
                    LabelSnLocationData snInfo = packingLabelSnService.GetLabelSnLocationDataByLabelId(packingLabel.Id);
                    packingLabelSnService.ValidateLabelSnNotNull(snInfo, packingLabel.No);
                    // Sequence labels must be InStorage, OutStorage or Assign.
                    if (snInfo.SNState != SNState.InStorage && snInfo.SNState != SNState.OutStorage && snInfo.SNState != SNState.Assign)
                        throw new ValidationException("标签条码:[{0}]状态必须是入库或者出库或者分配".L10nFormat(packingLabel.No));
                    StorageLocation location = RF.GetById<StorageLocation>(snInfo.StorageLocationId, null);
                    // The PICKTO location test applies only to InStorage labels, because the other
                    // two allowed states are excluded here.
                    if (snInfo.SNState != SNState.OutStorage && snInfo.SNState != SNState.Assign)
                    {
                        if (location != null && location.Code.Contains("PICKTO"))
                            throw new ValidationException("标签条码:[{0}]处于在途库位PICKTO上，不允许拆分".L10nFormat(packingLabel.No));
                    }
                    data.SnOnhandData.StorerCode = snInfo.StorerCode;
                    data.SnOnhandData.ProjectNo = snInfo.ProjectNo;
                    data.SnOnhandData.TaskNo = snInfo.TaskNo;
                    data.SnOnhandData.OnhandState = (int)snInfo.OnhandState;
                    data.SnOnhandData.OnhandStateLabel = snInfo.OnhandState.ToLabel();
                    // The location code is loaded again by id; the lifted "> 0" comparison skips a
                    // null location id.
                    if (snInfo.StorageLocationId > 0)
                    {
                        data.SnOnhandData.LocCode = RF.GetById<StorageLocation>(snInfo.StorageLocationId.Value, null)?.Code;
                    }
                }
                // An item label that is not in status DB and has a RemainQty below the label
                // quantity caps both Qty and CanQty. For example, a label of 50 with RemainQty 30
                // reports 30 for both.
                if (itemLabel != null)
                {
                    if (itemLabel.LabelStatus != LabelStatus.DB)
                    {
                        if (itemLabel != null && itemLabel.RemainQty < packingLabel.Qty)
                        {
                            data.Qty = itemLabel.RemainQty;
                            data.CanQty = itemLabel.RemainQty;
                        }
                    }
                }
            }
            else
            {
                throw new ValidationException("标签条码:{0}不存在".L10nFormat(no));

            }

            return data;
        }

        /// <summary>
        /// Copies the split header fields. CanQty starts equal to Qty. ItemId, ItemPackageRuleId
        /// and PackingTypeId are read with .Value, so callers must already have rejected empty
        /// labels.
        /// </summary>
        private void SetLabelData(LabelSplitData data, PackingLabelEx packingLabel)
        {
            data.Id = packingLabel.Id;
            data.No = packingLabel.No;
            data.ItemId = packingLabel.ItemId.Value;
            data.ItemCode = packingLabel.ItemCode;
            data.ItemSpec = packingLabel.ItemSpecificationModel;
            data.ItemName = packingLabel.ItemName;
            data.Lot = packingLabel.Lot;
            data.ItemPackageRuleId = packingLabel.ItemPackageRuleId.Value;
            data.PackingTypeId = packingLabel.PackingTypeId.Value;
            data.PackingTypeName = packingLabel.PackingTypeName;
            data.ItemUnitName = packingLabel.ItemUnitName;
            data.Qty = packingLabel.Qty;
            data.CanQty = packingLabel.Qty;
            data.IsSequence = packingLabel.IsSequence;
        }

        /// <summary>
        /// 获取标签拆分记录
        /// </summary>
        /// <param name="no">标签条码</param>
        /// <returns></returns>
        private LabelSplitData GetSplitRecord(string no)
        {
            // Returns the label's header plus the split history logged for it. It rejects missing,
            // empty and mixed labels, but does not check stock state.
            LabelSplitData data = new LabelSplitData();
            PackingLabelEx packingLabel = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(no, true, new EagerLoadOptions().LoadWithViewProperty());
            if (packingLabel == null)
                throw new ValidationException("条码在标签查询表已经不存在".L10N());
            if (packingLabel.ItemId == null || packingLabel.ItemPackageRuleId == null)
                throw new ValidationException("标签不能是空标签".L10N());
            if (packingLabel.IsMixPacking)
                throw new ValidationException("标签不能是混包标签".L10N());
            SetLabelData(data, packingLabel);
            // Each log row becomes one BarCodeBase entry in SplitRecord, in the order the log
            // service returns them.
            EntityList<PackingLabelLog> packingLabelLogs = AppRuntime.Service.Resolve<PackingLabelLogService>().GetPackingLabelLogsForSplit(no);
            packingLabelLogs.ForEach(p =>
            {
                data.SplitRecord.Add(new BarCodeBase
                {
                    ItemCode = p.ItemCode,
                    ItemName = p.ItemName,
                    ItemUnitName = p.ItemUnitName,
                    No = p.No,
                    PackingTypeName = p.PackingTypeName,
                    Qty = p.Qty
                });
            });
            return data;

        }

        /// <summary>
        /// 接口：检查条码- 
        /// </summary>
        [ApiService("检查条码")]
        public virtual void CheckNo([ApiParameter("条码")]string no)
        {
            // Checks that a number can receive a split-off quantity. It must exist, not be
            // scrapped, not be mixed, and have no item, so only an empty label passes.
            LabelBaseData labelBaseData = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseData(no, true);
            if (labelBaseData == null)
                throw new ValidationException("指定条码:{0}不存在".L10nFormat(no));
            if (labelBaseData.IsScrapped)
                throw new ValidationException("指定条码:{0}已报废".L10nFormat(no));
            if (labelBaseData.IsMixPacking)
                throw new ValidationException("指定条码:{0}为混包条码".L10nFormat(no));
            if (labelBaseData.ItemId != null)
                throw new ValidationException("指定条码:{0}必须为空标签".L10nFormat(no));
        }

        /// <summary>
        /// 接口：确认提交标签拆分数据- 
        /// </summary>
        /// <returns>实体列表</returns>
        [ApiService("确认提交标签拆分数据")]
        public virtual void SubmitLabelSplitData([ApiParameter("确认提交数据")] SubmitSplitData data)
        {
            // Rejects a missing source number or an empty split list before any split work starts.
            if (data.LabelNo.IsNullOrEmpty())
                throw new ValidationException("拆分标签条码为空".L10N());
            if (data.SplitDataList.Count <= 0)
                throw new ValidationException("拆分记录为空".L10N());
            SubmitLabelSplit(data);
        }

        /// <summary>
        /// Turns the split list into a map from target number to quantity and hands it to the
        /// controller.
        /// </summary>
        private void SubmitLabelSplit(SubmitSplitData data)
        {
            PackingLabelExController packingLabelExController = AppRuntime.Service.Resolve<PackingLabelExController>();
            Dictionary<string, decimal> dicSplitData = new Dictionary<string, decimal>();
            if (data.SplitDataList != null && data.SplitDataList.Count > 0)
            {
                data.SplitDataList.ForEach(p =>
                {
                    // Duplicate target numbers are rejected instead of summed. For example, two
                    // rows for C1 with 5 and 3 throw, rather than moving 8.
                    if (!dicSplitData.ContainsKey(p.No))
                        dicSplitData.Add(p.No, p.Qty);
                    else
                        throw new ValidationException("拆分记录存在指定条码:[{0}]重复".L10nFormat(p.No));
                });
            }
            packingLabelExController.PackingLabelLabelSplitData(data.LabelNo, dicSplitData);
        }

        /// <summary>
        /// 接口：确认提交标签拆分2数据- 用于标签数量拆分
        /// </summary>
        /// <returns>实体列表</returns>
        [ApiService("确认提交标签拆分2数据")]
        public virtual List<BarCodeBase> SubmitLabelSplitData2([ApiParameter("确认提交数据")] SubmitSplitData2 data)
        {
            // Quantity-based split: the caller gives only quantities, and the new labels are
            // created and returned.
            if (data.LabelNo.IsNullOrEmpty())
                throw new ValidationException("拆分标签条码为空".L10N());
            if (data.QtyList.Count <= 0)
                throw new ValidationException("拆分数量为空".L10N());
            List<BarCodeBase> listNewLable = SubmitLabelSplit2(data);
            return listNewLable;
        }

        private List<BarCodeBase> SubmitLabelSplit2(SubmitSplitData2 data)
        {
            PackingLabelExController packingLabelExController = AppRuntime.Service.Resolve<PackingLabelExController>();
            List<string> rootTaskNos = new List<string>();
            // The controller creates the new labels and returns them; rootTaskNos is passed by ref
            // and filled by that call.
            var listNewLable = packingLabelExController.PackingLabelLabelSplitData2(data.LabelNo, data.QtyList, ref rootTaskNos, false, true);

            return listNewLable;
        }

        /// <summary>
        /// Shared checks for a label to be bound as an inner package. It must exist, not be
        /// scrapped, have no parent unless auto-unpacking, not be a zero-quantity non-mixed label,
        /// and not be LPN-bound.
        /// </summary>
        private void ValidateInPackageLabel(PackingLabelEx label, string no,bool isAutoUnPack)
        {
            PackingLabelExController packingLabelExController = AppRuntime.Service.Resolve<PackingLabelExController>();
            if (label == null)
                throw new ValidationException("标签:[{0}]不存在".L10nFormat(no));
            if (label.IsScrapped)
                throw new ValidationException("标签:[{0}]已报废".L10nFormat(no));
            if (!isAutoUnPack && !label.PackageNo.IsNullOrEmpty())
                throw new ValidationException("标签:[{0}]不能有上级条码".FormatArgs(no));
            // A mixed label with quantity 0 passes, since a mixed package can hold several items;
            // a non-mixed zero-quantity label is empty.
            if (!label.IsMixPacking && label.Qty == 0)
                throw new ValidationException("空标签:[{0}]不能进行操作".L10nFormat(no));
            packingLabelExController.ValidateLabelIsBindLpn(label, no);
        }

        /// <summary>
        /// Sets the order number and package state from the given SN rows. Assign rows report any
        /// assignment found; otherwise InStorage rows report one only while it is Assigning.
        /// </summary>
        private void SetPackingLabelAssignData(PackingLabelEx label,IList<LabelSnLocationData> labelSns, MixPackageNoData data)
        {
            PackingLabelAssignController packingLabelAssignController = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            int count = labelSns.Count(p => p.SNState == SNState.Assign);
            if (count > 0)
            {
                PackingLabelAssign packingLabelAssign;
                // A label with a parent reads the highest assignment in its chain; a top-level
                // label reads its own.
                if (!label.PackageNo.IsNullOrEmpty())
                {
                    packingLabelAssign = packingLabelAssignController.GetHigestLabelAssign(label.No);
                }
                else
                {
                    packingLabelAssign = packingLabelAssignController.GetPackingAssign(label.No);
                }

                if (packingLabelAssign != null)
                {
                    data.OrderNo = packingLabelAssign.OrderNo;
                    data.PackageState = packingLabelAssign.PackageState;
                }
            }
            else
            {
                count = labelSns.Count(p => p.SNState == SNState.InStorage);
                if (count > 0)
                {
                    PackingLabelAssign packingLabelAssign;
                    if (!label.PackageNo.IsNullOrEmpty())
                    {
                        packingLabelAssign = packingLabelAssignController.GetHigestLabelAssign(label.No);
                    }
                    else
                    {
                        packingLabelAssign = packingLabelAssignController.GetPackingAssign(label.No);
                    }
                    if (packingLabelAssign != null && packingLabelAssign.PackageState == PackageState.Assigning)
                    {
                        data.OrderNo = packingLabelAssign.OrderNo;
                        data.PackageState = packingLabelAssign.PackageState;
                    }
                }
            }
        }
        /// <summary>
        /// Builds the mixed-packing view of an outer label: header fields, the item's package-rule
        /// levels, a representative stock location, its non-scrapped lowest labels, and the count
        /// and quantity held directly inside it.
        /// </summary>
        private MixOutPackageNoData GetMixOutLabelData(PackingLabelEx label)
        {
            MixOutPackageNoData data = new MixOutPackageNoData();
            data.Id = label.Id;
            data.No = label.No;
            data.PackageNo = label.PackageNo;
            data.ItemId = label.ItemId.GetValueOrDefault();
            data.ItemCode = label.ItemCode;
            data.ItemName = label.ItemName;
            data.ItemPackageRuleId = label.ItemPackageRuleId;
            data.ItemExtProp = label.ItemExtProp;
            data.Qty = label.Qty;
            data.ItemUnitName = label.ItemUnitName;
            data.PackingTypeId = label.PackingTypeId;
            data.PackingTypeName = label.PackingTypeName;
            // Rule levels are added only for a label with a positive item id, and from every rule
            // detail of that item, not just the label's own rule.
            if (label.ItemId.HasValue && label.ItemId > 0)
            {
                PackageController packageController = AppRuntime.Service.Resolve<PackageController>();
                EntityList<ItemPackageRuleDetail> ruleDetails = packageController.GetItemPackageRuleDetailsByItemId(label.ItemId.Value, null, null, new EagerLoadOptions().LoadWithViewProperty());
                var itemPkgRuleDtls = ruleDetails.Select(p => new ItemPkgRuleDtlData
                {
                    ItemPkgRuleDetailId = p.Id,
                    PackageUnitId = p.PackageUnitId,
                    PackageUnitCode = p.PackageUnit.Code,
                    PackageUnitName = p.PackageUnitName,
                    PackageUnitType = p.PackageUnitType.ToLabel(),
                    PackageQty = p.LevelQty,
                    Qty = p.Qty,
                    Index = p.GetIndex()
                });
                data.ItemPkgRulDtls.AddRange(itemPkgRuleDtls);
            }

            List<LabelSnLocationData> labelSns = new List<LabelSnLocationData>();
            List<LabelEagerData> data1 = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelEagerDatas(label.No);
            // Scrapped lowest-level labels are dropped before any stock or count is computed.
            List<LabelEagerData> nonScapLabelEagerDatas = data1.Where(p => p.IsScrapped == false).ToList();
            if (nonScapLabelEagerDatas.Any())
            {
                List<string> labelNos = nonScapLabelEagerDatas.Select(p => p.No).Distinct().ToList();
                List<LabelSnLocationData> snInfoList = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(labelNos);

                if (snInfoList.Any())
                {
                    // The representative SN row is the first row with a location, or else the
                    // first row, as in GetConfirmPackState.
                    LabelSnLocationData sn = snInfoList.FirstOrDefault(p => p.StorageLocationId != null);
                    if (sn == null) sn = snInfoList.FirstOrDefault();
                    data.SnOnhandData = new SnByOnhandData();
                    data.SnOnhandData.WarehouseId = sn.WarehouseId.GetValueOrDefault();
                    data.SnOnhandData.LocId = sn.StorageLocationId.GetValueOrDefault();
                    data.SnOnhandData.Lpn = sn.Lpn;
                    labelSns.AddRange(snInfoList);
                }
                var lableDatas= nonScapLabelEagerDatas.Select(p => new MixLabelData { No = p.No, ItemCode = p.ItemCode, ItemName = p.ItemName });
                // Only rows whose PackageNo is this label count, so deeper descendants are
                // excluded. For example, two direct pieces of 5 and 7 give LowLevelCount 2 and
                // LowLevelQty 12.
                data.LowLevelCount = nonScapLabelEagerDatas.Count(p => p.PackageNo == label.No);
                data.LowLevelQty = nonScapLabelEagerDatas.Where(p => p.PackageNo == label.No).Sum(p => p.Qty);
                data.Labels.AddRange(lableDatas);
            }
            else
            { 
                //查询标签对应的库存状态
                LabelSnLocationData snInfo = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationData(label.No);
                if (snInfo != null)
                {
                    data.SnOnhandData = new SnByOnhandData();
                    data.SnOnhandData.WarehouseId = snInfo.WarehouseId.GetValueOrDefault();
                    data.SnOnhandData.LocId = snInfo.StorageLocationId.GetValueOrDefault();
                    data.SnOnhandData.Lpn = snInfo.Lpn;
                    labelSns.Add(snInfo);
                }
            }
            // The collected SN rows decide which assignment, if any, is shown; see
            // SetPackingLabelAssignData.
            SetPackingLabelAssignData(label, labelSns, data);
            return data;
        }

        /// <summary>
        /// 接口:包装混包：扫码内包接口 
        /// </summary>
        /// <returns></returns>
        [ApiService("包装混包：扫码内包")]
        [ApiReturn("返回内包装数据:MixInPackageNoData")]
        public virtual MixInPackageNoData GetMixInLabelData([ApiParameter("内包")]string no, [ApiParameter("是否需要上级包装")] bool isHavePackageNo, [ApiParameter("是否自动解绑")]bool isAutoUnPack, [ApiParameter("是否混物料")]bool isMixedItem)
        {
            // Reads an inner label for mixed packing. Without isMixedItem it requires an item,
            // rejects the item's highest packing level and may add the rule levels. It then
            // requires at least one non-scrapped lowest label and reports serial settings, stock
            // location and assignment.
            PackingLabelSnService packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            MixInPackageNoData data = new MixInPackageNoData();
            //获取条码对应的标签数据
            PackingLabelEx label = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(no, false, new EagerLoadOptions().LoadWithViewProperty());

            // Runs the shared inner-label checks, including the LPN binding check, before any data
            // is copied.
            ValidateInPackageLabel(label, no, isAutoUnPack);

            if (!isAutoUnPack && !label.PackageNo.IsNullOrEmpty())
                throw new ValidationException("标签:[{0}]不能有上级条码".FormatArgs(no));
            if (!label.IsMixPacking && label.Qty == 0)
                throw new ValidationException("空标签:[{0}]不能进行操作".L10nFormat(no));

            ValidReturnInspLabels(new EntityList<PackingLabelEx> { label });
            
            data.Id = label.Id;
            data.No = label.No;
            data.PackageNo = label.PackageNo;
            data.ItemId = label.ItemId.GetValueOrDefault();
            data.ItemCode = label.ItemCode;
            data.ItemName = label.ItemName;
            data.ItemPackageRuleId = label.ItemPackageRuleId;
            data.ItemExtProp = label.ItemExtProp;
            data.Qty = label.Qty;
            data.ItemUnitName = label.ItemUnitName;
            data.PackingTypeId = label.PackingTypeId;
            data.PackingTypeName = label.PackingTypeName;

            double itemId = 0;
            // When items are not mixed, the label must carry a positive item id, because the level
            // checks use that item's rules.
            if (!isMixedItem)
            {
                if (label.ItemId.GetValueOrDefault() <= 0)
                {
                    throw new ValidationException("标签物料为空".L10N());
                }
                PackageController packageController = AppRuntime.Service.Resolve<PackageController>();
                EntityList<ItemPackageRuleDetail> ruleDetails = packageController.GetItemPackageRuleDetailsByItemId(label.ItemId.Value, null, null, new EagerLoadOptions().LoadWithViewProperty());
                List<PackingUnitSortData> packingUnitSortDatas = AppRuntime.Service.Resolve<PackageController>().
                    GetSortPackingUnitsByRuleDtls(ruleDetails);
                // The unit with the largest SortIndex is the highest level, and a label at that
                // level cannot be packed inside another one.
                var maxPackUnit = packingUnitSortDatas.OrderByDescending(f => f.SortIndex).FirstOrDefault();
                if (label.PackingTypeId == maxPackUnit.PackingUnit.Id)
                {
                    throw new ValidationException("标签:[{0}]不能是包装规则中的最高包装类型".L10nFormat(no));
                }

                // The rule levels are sent only when the caller has no outer package yet.
                if (!isHavePackageNo)
                {
                    var lableRuleDetails = ruleDetails.Select(p => new ItemPkgRuleDtlData
                    {
                        ItemPkgRuleDetailId = p.Id,
                        PackageUnitId = p.PackageUnitId,
                        PackageUnitCode = p.PackageUnit.Code,
                        PackageUnitName = p.PackageUnitName,
                        PackageUnitType = p.PackageUnitType.ToLabel(),
                        PackageQty = p.LevelQty,
                        Qty = p.Qty,
                        Index = p.GetIndex()
                    });
                    data.ItemPkgRulDtls.AddRange(lableRuleDetails);
                }
            }
            //标签最低级数据
            List<LabelSnLocationData> labelSns = new List<LabelSnLocationData>();
            List<LabelEagerData> labelDatas = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelEagerDatas(no);

            List<LabelEagerData> nonScapLabelEagerDatas = labelDatas.Where(p => p.IsScrapped == false).ToList();
            if (nonScapLabelEagerDatas.Any())
            {
                // The serial-number settings come from the first non-scrapped lowest label with a
                // positive item id.
                itemId = nonScapLabelEagerDatas.FirstOrDefault(f => f.ItemId > 0).ItemId.Value;
                ItemStockData itemData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemId);
                data.IsSerialNumber = itemData?.IsSerialNumber ?? false;
                // SerialModel is null unless the item is marked as a serial-number item; otherwise
                // its enum value is sent as an int.
                if (itemData == null || itemData?.IsSerialNumber == false)
                {
                    data.SerialModel = null;
                }
                else
                {
                    data.SerialModel = (int)itemData.SerialModel;
                }
                List<string> nos = nonScapLabelEagerDatas.Select(p => p.No).Distinct().ToList();
                List<LabelSnLocationData> snInfoList = packingLabelSnService.GetLabelSnLocationDatas(nos);

                if (snInfoList.Any())
                {
                    LabelSnLocationData sn = snInfoList.FirstOrDefault(p => p.StorageLocationId != null);
                    if (sn == null)
                    {
                        sn = snInfoList.FirstOrDefault();
                    }
                    data.SnOnhandData = new SnByOnhandData();
                    data.SnOnhandData.WarehouseId = sn.WarehouseId.GetValueOrDefault();
                    data.SnOnhandData.LocId = sn.StorageLocationId.GetValueOrDefault();
                    data.SnOnhandData.Lpn = sn.Lpn;
                    labelSns.AddRange(snInfoList);
                }
                var lableLowDataList = nonScapLabelEagerDatas.Select(p => new MixLabelData { No = p.No, ItemCode = p.ItemCode, ItemName = p.ItemName });
                data.Labels.AddRange(lableLowDataList);
            }
            else
            {

                // A label with no non-scrapped lowest-level label has nothing to pack, so the call
                // throws.
                throw new ValidationException("找不到最下级条码或条码已作废".L10N());
            }
            SetPackingLabelAssignData(label, labelSns, data);
            return data;

        }
        /// <summary>
        /// 接口:包装混包：扫码外包
        /// </summary>
        /// <returns></returns>
        [ApiService("包装混包：扫码外包")]
        [ApiReturn("返回外包装数据:MixOutPackageNoData")]
        public virtual MixOutPackageNoData GetMixOutLabelData([ApiParameter("外包")]string outNo)
        {
            // Reads an outer label for mixed packing. It must exist and not be scrapped, and no
            // pile may hold it. The pile check is made on the topmost label of its chain when it
            // has a parent, and on itself otherwise.
            PackingLabelEx label = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(outNo, false, new EagerLoadOptions().LoadWithViewProperty());
            if (label == null)
                throw new ValidationException("标签:[{0}]不存在".L10nFormat(outNo));
            if (label.IsScrapped)
                throw new ValidationException("标签:[{0}]已报废".L10nFormat(outNo));
            if (label.PackageNo.IsNotEmpty())
            {
                // When the label is nested, the check moves to its highest ancestor, since that is
                // the number a pile would hold.
                LabelBaseData labelBaseData = AppRuntime.Service.Resolve<PackingLabelExService>().GetHighestLabelBaseData(label.No);

                int packQty = AppRuntime.Service.Resolve<PileController>().GetPileDtlCountBySn(labelBaseData.No);
                if(packQty>0)
                    throw new ValidationException("条码的最上级包装[{0}]在垛表中已绑定LPN".L10nFormat(labelBaseData.No));
            }
            else
            { 
                int pilQty = AppRuntime.Service.Resolve<PileController>().GetPileDtlCountBySn(label.No);
                if (pilQty > 0)
                    throw new ValidationException("条码在垛表中已绑定LPN".L10nFormat(label.No));
            }

            ValidReturnInspLabels(new EntityList<PackingLabelEx> { label });

            MixOutPackageNoData data = GetMixOutLabelData(label);
            return data;
        }

        /// <summary>
        /// 接口:包装混包：提交
        /// </summary>
        /// <returns></returns>
        [ApiService("包装混包：提交")]
        [ApiReturn("返回外包装数据:MixOutPackageNoData")]
        public virtual string SubmitMixPackingLabels([ApiParameter("提交数据")]MixPackageSubmitData data)
        {
            // Mixed binding runs inside a "WMS" transaction scope. Complete is reached only when
            // BindingMixPackingLabels returns without throwing.
            PackingLabelExService packingLabelExService = AppRuntime.Service.Resolve<PackingLabelExService>();
            LabelCollectData labelCollect = null;
            using (SingleTransactionScope tranScope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                labelCollect = packingLabelExService.BindingMixPackingLabels(data.InNoList.Select(p => p.No).ToList(), data.OutNo,data.IsAutoUnPack, data.IsMixedItem);
                tranScope.Complete();
            }

            // Reads labelCollect.No directly, so this expects the binding to return a collect
            // object.
            string No = labelCollect.No;
            return No;
        }

        /// <summary>
        /// 接口：扫描库位/LPN：获取库位/LPN数据- 
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="locCode">库位编码</param>
        /// <param name="lpn">扫描的LPN条码</param>
        /// <param name="itemCode">物料code</param>
        /// <param name="itemlotCode">批次号</param>
        /// <param name="itemExtPropName">物料扩展属性code</param>
        /// <returns>库位/LPN数据:LabelLocItemData</returns>
        [ApiService("扫描库位/LPN：获取库位/LPN数据")]
        [ApiReturn("返回库位/LPN数据:LabelLocItemData")]
        public virtual LabelLocItemData GetLabelLocItemData([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("库位编码")]string locCode, [ApiParameter("LPN")]string lpn,
            [ApiParameter("物料编码")]string itemCode, [ApiParameter("物料扩展属性")]string itemExtPropName,
            [ApiParameter("物料批次号")]string itemlotCode)
        {
            // Lists the stock rows matching a warehouse plus location, LPN, item, extension
            // property and lot filters. It adds the item's package rules and their details so the
            // client can generate labels.
            InvOnhandController invOnhandController =  AppRuntime.Service.Resolve<InvOnhandController>();
            LabelLocItemData data = new LabelLocItemData();//返回类

            BaseKeywordData searchKeywordData = new BaseKeywordData
            {
                LocationCode = locCode,
                LpnCode = lpn,
                ItemCode = itemCode,
                ItemExtPropName = itemExtPropName,
                LotCode = itemlotCode
            };
            ItemStockData itemData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemCode);
            // The serial flag is computed once from the item and copied onto every stock row.
            var isSerialNumber = AppRuntime.Service.Resolve<ItemExtController>().CheckIsSerialNumber(itemData);
            EntityList<LotLpnOnhand> onhands = invOnhandController.GetLocItemLotLpnOnhands(warehouseId, searchKeywordData);

            // No matching stock returns an empty result, and the package rules are then not loaded
            // either.
            if (!onhands.Any()) return data;

            onhands.ForEach(p =>
            {
                data.LocDataList.Add(new LocData
                {
                    WarehouseId = warehouseId,
                    LocId = p.StorageLocationId,
                    LocCode = p.StorageLocationCode,
                    Lpn = p.Lpn,
                    OnhandState = p.State,
                    OnhandStateStr = p.State.ToLabel(),
                    StorerCode = p.StorerCode,
                    ProjectNo = p.ProjectNo,
                    TaskNo = p.TaskNo,
                    Qty = p.Qty,
                    AvailableQty = p.AvailableQty,
                    ItemId = p.ItemId,
                    ItemCode = p.ItemCode,
                    ItemName = p.ItemName,
                    ItemExtProp = p.ItemExtProp,
                    ItemExtPropName = p.ItemExtPropName,
                    LotCode = p.LotCode,
                    IsSerialNumber = isSerialNumber
                });
            });
            // The item is looked up again by code to get its id for the rule query.
            var item = AppRuntime.Service.Resolve<ItemController>().GetItem(itemCode);
            var itemPackageRules = AppRuntime.Service.Resolve<PackageController>().GetItemPackageRule(item.Id, string.Empty);
            itemPackageRules.ForEach(p =>
            {
                data.ItemPackageRuleDataList.Add(new ItemPackageRuleData
                {
                    ItemPackageRuleId = p.Id,
                    PackageRuleCode = p.Code,
                    PackageRuleName = p.Name,
                    IsDefault = p.IsDefault
                });
            });
            // Details for all the item's rules are fetched in one call, then matched to rules by
            // the client through ItemPackageRuleId.
            var itemPackageRuleIds = itemPackageRules.Select(p => p.Id).ToList();
            var itemPackageRuleDetails = AppRuntime.Service.Resolve<PackageController>().GetItemPkgRuleDtlList(itemPackageRuleIds);
            itemPackageRuleDetails.ForEach(p =>
            {
                data.ItemPackageRuleDtlDataList.Add(new ItemPackageRuleDtlData
                {
                    ItemPackageRuleId = p.ItemPackageRuleId,
                    ItemPackageRuleDtlId = p.Id,
                    PackageUnitName = p.PackageUnitName,
                    Qty = p.Qty,
                    IsSequence = p.IsSequence,
                    IsMasterUnit = p.IsMasterUnit
                });
            });

            return data;
        }

        /// <summary>
        /// 接口：确认提交标签生成数据- 
        /// </summary>
        /// <returns>标签生成返回标签数据</returns>
        [ApiService("确认提交标签生成数据")]
        [ApiReturn("返回生成标签数据列表: List<BarCodeBase>")]
        public virtual List<BarCodeBase> SubmitLabelGenerateData([ApiParameter("确认提交数据")] SubmitLabelGenerateData data)
        {
            // Creates new labels for one rule detail and, for sequence labels, their SN rows. It
            // then inserts both and returns the new numbers and quantities. The labels start
            // unprinted, unscrapped, sourced from the PDA, and share one generation flag.
            if (data == null)
            {
                throw new ValidationException("确认提交数据为空".L10N());
            }


            List<BarCodeBase> barCodeBases = new List<BarCodeBase>();
            ItemStockData itemData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(data.ItemId);
            // modQty is the quantity still to share out, starting from GenerateQty, and is reduced
            // by each label's Qty in the loop.
            decimal modQty = (decimal)data.GenerateQty;
            var ruleDetail = RF.GetById<ItemPackageRuleDetail>(data.ItemPkgRuleDtlId, new EagerLoadOptions().LoadWithViewProperty());
            if (ruleDetail == null)
            {
                throw new ValidationException("物料包装规则明细不存在!".L10N());
            }

            // The numbers come from the rule detail; a duplicate within the batch, or a number
            // that already exists, aborts before anything is written.
            var barCodeList = AppRuntime.Service.Resolve<PackingLabelExController>().GetLabelNos(ruleDetail, data.GenerateQty);
            if (barCodeList.Distinct().Count() != barCodeList.Count())
            {
                throw new ValidationException("按当前包装规则生成的标签有重复，请检查包装规则");
            }
            if (AppRuntime.Service.Resolve<PackingLabelExController>().CheckIsExistSn(barCodeList))
            {
                throw new ValidationException("按当前包装规则生成的标签在标签表已存在，请检查包装规则");
            }
            //得到LOT对象
            Lot lot = AppRuntime.Service.Resolve<LotController>().GetLot(data.LotCode);
            bool isLocation = AppRuntime.Service.Resolve<ItemExtController>().CheckIsLocation(itemData);
            bool isBatch = AppRuntime.Service.Resolve<ItemExtController>().CheckIsBatch(itemData);
            // A single timestamp, in the form yyMMddHHmmss, is taken once and stored as
            // GenerateLotFlag on every label of this call, so the batch can be found together.
            string buildingCode = DateTime.Now.ToString("yyMMddHHmmss");
            EntityList<PackingLabelEx> packlabels = new EntityList<PackingLabelEx>();
            EntityList<PackingLabelSn> inventories = new EntityList<PackingLabelSn>();
            // Ids are reserved in one batch, one per number, and handed out in order by index.
            List<double> packlabelIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<PackingLabelEx>(barCodeList.Count);
            decimal newQty = data.PackQty;
            int index = 0;
            foreach (string barcode in barCodeList)
            {
                PackingLabelEx packlabel = new PackingLabelEx();
                packlabel.No = barcode;
                packlabel.Id = packlabelIds[index];
                index++;
                // Each new label is its own root.
                packlabel.RootId = packlabel.Id;

                // In manual mode every label gets PackQty. Otherwise full labels get PackQty while
                // at least one full pack remains, and the last partial label gets GenerateTotalQty
                // modulo PackQty.
                if (data.IsManual)
                {
                    packlabel.Qty = newQty;
                }
                else
                {
                    // For example, GenerateQty 25, PackQty 10 and GenerateTotalQty 25 give 10 (15
                    // left), 10 (5 left), then 25 % 10 = 5 (0 left). A PackQty of 0 with modQty
                    // above 0 throws DivideByZeroException.
                    if ((modQty <= 0) || ((modQty > 0) && (modQty / newQty >= 1)))
                    {
                        packlabel.Qty = newQty;
                    }
                    if ((modQty > 0) && (modQty / newQty < 1))
                    {
                        packlabel.Qty = (data.GenerateTotalQty) % newQty;
                    }

                }

                packlabel.Lot = data.LotCode;
                packlabel.GenerateDate = DateTime.Now;//生成日期
                packlabel.IsPrinted = false;
                packlabel.PrintTimes = 0;
                packlabel.IsScrapped = false;
                packlabel.PrintDate = null;
                packlabel.SourceType = "PDA创建";

                // Lot attributes are copied from the Lot only for batch-managed items.
                if (isBatch)
                {
                    SetLabelLotData(packlabel, lot);
                }
                packlabel.ItemId = data.ItemId;
                packlabel.ItemExtProp = data.ItemExtProp;
                packlabel.ItemExtPropName = data.ItemExtPropName;
                packlabel.ItemPackageRuleId = data.ItemPkgRuleId;
                packlabel.PackingTypeId = ruleDetail.PackageUnitId;
                packlabel.GenerateLotFlag = buildingCode;   //标记标签生成批次号
                packlabel.IsSequence = data.IsSequence;

                packlabels.Add(packlabel);

                modQty = modQty - packlabel.Qty;

                // SN rows are made only for sequence labels, so the list passed to
                // InsertPackingLabelSns can be empty.
                if (data.IsSequence)
                {
                    inventories.Add(SetLabelSnData(packlabel, data, isLocation));
                }
                barCodeBases.Add(new BarCodeBase
                {
                    No = packlabel.No,
                    Qty = packlabel.Qty,
                    ItemCode = data.ItemCode,
                    ItemName = data.ItemName,
                    ItemUnitName = ruleDetail.PackageUnitName,
                });
            }

            // Labels are inserted before their SN rows.
            AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(packlabels, OperateType.Created);
            AppRuntime.Service.Resolve<PackingLabelSnService>().InsertPackingLabelSns(inventories);

            return barCodeBases;

        }

        /// <summary>
        /// Copies the lot attributes onto the label. A null lot sets every one of them to null;
        /// LotAtt03 goes into CollectTime.
        /// </summary>
        private void SetLabelLotData(PackingLabelEx packlabel, Lot lot)
        {
            packlabel.ProductionDate = lot?.LotAtt01;
            packlabel.InvalidDate = lot?.LotAtt02;
            packlabel.ProductBatch = lot?.LotAtt04;
            packlabel.CollectTime = lot?.LotAtt03;
            packlabel.LotAtt05 = lot?.LotAtt05;
            packlabel.LotAtt06 = lot?.LotAtt06;
            packlabel.LotAtt07 = lot?.LotAtt07;
            packlabel.LotAtt08 = lot?.LotAtt08;
            packlabel.LotAtt09 = lot?.LotAtt09;
            packlabel.LotAtt10 = lot?.LotAtt10;
            packlabel.LotAtt11 = lot?.LotAtt11;
            packlabel.LotAtt12 = lot?.LotAtt12;
        }

        /// <summary>
        /// Builds the SN row for a new sequence label. The SN is the label number, the state is
        /// InStorage, and warehouse, LPN and owner data come from the request.
        /// </summary>
        private PackingLabelSn SetLabelSnData(PackingLabelEx packlabel, SubmitLabelGenerateData data, bool isLocation)
        {
            PackingLabelSn packLabelSn = new PackingLabelSn();
            packLabelSn.Sn = packlabel.No;
            packLabelSn.SNState = SNState.InStorage;
            packLabelSn.PackingLabelId = packlabel.Id;
            packLabelSn.ItemId = data.ItemId;
            packLabelSn.ItemExtProp = data.ItemExtProp;
            packLabelSn.ItemExtPropName = data.ItemExtPropName;
            packLabelSn.StorerCode = data.StorerCode;
            packLabelSn.ProjectNo = data.ProjectNo;
            packLabelSn.TaskNo = data.TaskNo;
            packLabelSn.OnhandState = data.OnhandState;
            packLabelSn.RepairMark = "";

            packLabelSn.WarehouseId = data.WarehouseId;
            packLabelSn.Lpn = data.Lpn;

            // The storage location is set only for location-managed items; the LPN is already set
            // above either way.
            if (isLocation)
            {
                packLabelSn.Lpn = data.Lpn;
                packLabelSn.StorageLocationId = data.LocId;
            }

            return packLabelSn;
        }

        /// <summary>
        /// 接口:获取蓝牙打印模板列表
        /// </summary>
        /// <returns></returns>
        [ApiService("获取蓝牙打印模板列表")]
        [ApiReturn("蓝牙模板")]
        public virtual List<BtCmdPrintModel> GetBtCmdPrints()
        {
            // Only Code and Name of enabled templates are selected in the query, and then mapped
            // to the transfer model in memory.
            var btCmdPrintQuery = this.Query<BtCmdPrint>()
                .Where(p => p.State == CYVIVO.Domain.State.Enabled)
                .Select(t => new { Code = t.Code, Name = t.Name })
                .ToList()
                .Select(t => new BtCmdPrintModel { Code = t.Code, Name = t.Name });
            return btCmdPrintQuery.ToList();
        }

        /// <summary>
        /// 接口:蓝牙指令：根据标签数据转换成蓝牙指令- 
        /// </summary>
        /// <returns></returns>
        [ApiService("蓝牙指令：根据标签数据转换成蓝牙指令")]
        [ApiReturn("蓝牙指令")]
        public virtual string GetLabelBtCommand([ApiParameter("条码Id")]List<string> labelNos, PrintInfo splitInfo, string btCmdPrintCode)
        {
            // Builds printer command text for the given labels. If any label's ASN is of order
            // type OtherOut, only those labels are printed, using the return-label config
            // template. Otherwise every label is printed with a template chosen per ERP warehouse,
            // and a label being split off that has a shipping order uses the split template.
            var now = RepositoryFactory.Find<PackingLabel>().GetDbTime();
            List<string> listCmd = new List<string>();
            string template = String.Empty;
            if (labelNos == null || labelNos.Count == 0)
            {
                throw new ValidationException("传入的标签为空".L10N());
            }

            EntityList<PackingLabelEx> packingLabels = AppRuntime.Service.Resolve<PackingLabelExService>()
                .GetPackingLabels(labelNos, new EagerLoadOptions().LoadWithViewProperty());
            if (packingLabels.Count == 0)
            {
                throw new ValidationException("没有找到标签数据".L10N());
            }
            // ASN data is loaded once for all labels; each label's OrderType is set in memory from
            // its ASN, and that value drives the split below.
            List<string> asnNos = packingLabels.Select(t => t.AsnNo).Distinct().ToList();
            var AsnDic = AppRuntime.Service.Resolve<IReceipt>()
                .GetAsnDatas(asnNos)
                .ToDictionary(t => t.AsnNo, t => t);
            foreach (var packingLabel in packingLabels) 
            {
                if (packingLabel.AsnNo != null && AsnDic.TryGetValue(packingLabel.AsnNo, out RetAsnData labelAsnData))
                {
                    packingLabel.OrderType = (Core.Enums.OrderType?)labelAsnData.OrderType;
                }
            }
            
            // Labels are divided into OtherOut and all others (including no order type), each
            // ordered by number descending.
            var onlyShowSplintLabels = packingLabels.Where(t => t.OrderType != Core.Enums.OrderType.OtherOut||!t.OrderType.HasValue).OrderByDescending(t => t.No);
            List<PackingLabelEx> otherOutLabels = packingLabels.Where(t => t.OrderType == Core.Enums.OrderType.OtherOut).OrderByDescending(t => t.No).ToList();
            bool mixPrint = false;
            SoData bill = null;
            // The shipping order comes from splitInfo.BillNo when given.
            if (splitInfo?.BillNo != null)
            {
                bill = AppRuntime.Service.Resolve<IShippingOrder>().GetSoDatas(new List<string> { splitInfo.BillNo })
                    .FirstOrDefault();
            }
            // Otherwise it is taken from the top shipping order per SN, but only when the last
            // requested number has an entry; the first order returned for those numbers is used.
            if (bill == null)
            {
                var soOrderTypeDic = AppRuntime.Service.Resolve<IShippingOrder>().GetTop1ShippingOrderNoBySn(labelNos);
                if (soOrderTypeDic.ContainsKey(labelNos.Last()))
                {
                    bill =
                        AppRuntime.Service.Resolve<IShippingOrder>()
                            .GetSoDatas(soOrderTypeDic.Values.ToList())
                            .FirstOrDefault();
                }
            }
            var defaultTemplate = String.Empty;
            // An explicit template code selects that template; otherwise GetDefaultTemplate
            // supplies the fallback used when a label's ERP warehouse gives none.
            if (btCmdPrintCode.IsNotEmpty())
            {
                defaultTemplate = GetSelectTemplate(btCmdPrintCode);
            }
            else
            {
                defaultTemplate = GetDefaultTemplate();
            }
            var labelErpWhDic = GetErpWhsByNos(labelNos, new EagerLoadOptions().LoadWithViewProperty());
            // 根据ERP子库取出蓝牙模板
            var erpIds = labelErpWhDic.Select(t => t.Value.Id).Distinct();
            // Blacklisted (ERP warehouse, item) pairs for the labels' warehouses; a blacklisted
            // label never gets the split template.
            var blacklist = this.Query<ErpBlacklistItem>().Where(t => erpIds.Contains(t.ErpWarehouseId)).Select(t => new
            {
                Erp_Warehouse_Id = t.ErpWarehouseId,
                Item_Id = t.ItemId
            }).ToList();
            // When OtherOut labels exist, only they are printed, with the return-label template
            // from config; a missing config template stops the call.
            if (otherOutLabels.Count > 0)
            {
                var config =
                    ConfigService.GetConfig(new ReturnLabelExBtPrintConfig(), typeof(PackingLabelEx));
                template = config?.BtTemplate;
                if (template.IsNullOrEmpty())
                {
                    throw new ValidationException("未配置退料标签蓝牙指令模板，请先维护标签查询中配置项中的【退料标签蓝牙打印配置】相关参数".L10N());
                }

                otherOutLabels.ForEach(p =>
                {
                    labelErpWhDic.TryGetValue(p.No, out var erpWh);
                    var isBacklist = blacklist.Any(t => t.ErpWarehouseId == erpWh?.Id && t.ItemId == p.ItemId);

                    // The label being split off, with a known order and not blacklisted, uses the
                    // split template (type 2).
                    if (splitInfo != null && splitInfo.NewLabel == p.No && bill != null && !isBacklist)
                    {
                        var splitTemplate = GetTemplate(p, labelErpWhDic, defaultTemplate, 2);
                        PrintSplitTemplate(p, listCmd, splitTemplate, bill, now);
                    }
                    else
                    {
                        AsnDic.TryGetValue(p.AsnNo, out var asnData);

                        // Every other OtherOut label fills the config template with label fields
                        // plus work order, enterprise, transaction code, creation date and remark
                        // from its ASN.
                        string btCodeModel = template.Replace("{BarCode}", p.No)
                            .Replace("{WorkOrderNo}", asnData?.WorkOrderNo)
                            .Replace("{EnterpriseName}", asnData?.EnterpriseName)
                            .Replace("{TransactionCode}", asnData?.TransactionCode)
                            .Replace("{ItemCode}", p.ItemCode)
                            .Replace("{ItemName}", p.ItemName)
                            .Replace("{ItemSpecificationModel}", p.ItemSpecificationModel)
                            .Replace("{ProductBatch}", p.ProductBatch)
                            .Replace("{Qty}", p.Qty.ToString() + p.ItemUnitName)
                            .Replace("{ItemSourceType}", p.Item.ItemSourceType?.ToLabel())
                            .Replace("{CreateDate}", asnData?.CreateDate.ToString("yyyy-MM-dd"))
                         .Replace("{Remark}",asnData.Remark)
                            .Replace("{InvalidDate}", p.InvalidDate.HasValue && p.InvalidDate.Value != DateTime.MaxValue ? p.InvalidDate.Value.ToString("yyyy-MM-dd") : string.Empty)
                            .Replace("{ItemUnitName}", p.ItemUnitName)
                            .Replace("{No}", p.No)
                            .Replace("{FKH}", p.FKH);
                        // LF line breaks become CRLF, and a trailing CRLF ends each label block.
                        btCodeModel = btCodeModel.Replace("\n", "\r\n");
                        btCodeModel = btCodeModel + "\r\n";
                        listCmd.Add(btCodeModel);
                    }
                });
            }
            else
            {
                var _labels = onlyShowSplintLabels.ToList();
                for (var j = 0; j < _labels.Count; j++)
                {
                    var p = _labels[j];
                    labelErpWhDic.TryGetValue(p.No, out var erpWh);
                    var isBacklist = blacklist.Any(t => t.ErpWarehouseId == erpWh?.Id && t.ItemId == p.ItemId);
                    // mixPrint holds the blacklist status of the last label processed, since each
                    // pass overwrites it.
                    mixPrint = isBacklist;
                    if (splitInfo != null && splitInfo.NewLabel == p.No && bill != null && !isBacklist)
                    {
                        template = GetTemplate(p, labelErpWhDic, defaultTemplate, 2);
                        PrintSplitTemplate(p, listCmd, template, bill, now);
                    }
                    else
                    {
                        // Non-split labels use the standard template (type 1) from their ERP
                        // warehouse, or the default.
                        template = GetTemplate(p, labelErpWhDic, defaultTemplate, 1);
                        PrintStandard(p, listCmd, template, bill, now);
                    }
                }
            }

            // A single command for a blacklisted label, when the order type is 工单发料, returns empty
            // text instead.
            if (mixPrint && listCmd.Count == 1 && bill is SoData soPrint && soPrint.OrderType == "工单发料")
            {
                listCmd = new List<string>();
            }
            // Label blocks are joined with CRLF, so consecutive blocks are separated by a blank
            // line after each block's own trailing CRLF.
            return string.Join("\r\n", listCmd);

        }

        /// <summary>
        /// Fills a split-label template: common label fields first, then work order, customer,
        /// update date, resource and plan date from the order. It reads bill members directly, so
        /// callers pass it only when an order was found.
        /// </summary>
        private void PrintSplitTemplate(PackingLabelEx p, List<string> listCmd, string template, object _bill,
            DateTime now)
        {
            var bill = _bill as SoData;
            template = CommonTemplate(p, template);
            template = template.Replace("{WorkOrderNo}",bill.WorkOrderNo)
                .Replace("{CustomerName}",bill.CustName)
                .Replace("{UpdateDate}",bill.UpdateDate)
                .Replace("{ResourceName}",bill.ResouceName)
                .Replace("{WorkOrderPlanDate}",bill?.WorkOrderPlanBeginDate)
                .Replace("{WorkOrderRealDate}",now.ToString("yyyy-MM-dd"));
            template = template.Replace("\n", "\r\n");
            template = template + "\r\n";
            listCmd.Add(template);
        }

        /// <summary>
        /// Fills a standard template: common fields, then order fields only if an order exists,
        /// then {CustomerNames} from the direct children's FKH values. It returns the template
        /// argument unchanged, and the caller does not use it.
        /// </summary>
        private string PrintStandard(PackingLabelEx p, List<string> listCmd, string template,object _bill,DateTime now)
        {
            string btCodeModel_ = CommonTemplate(p, template);
            var bill = _bill as SoData;
            if (bill!=null)
            {
                btCodeModel_ = btCodeModel_
                    .Replace("{WorkOrderNo}",bill.WorkOrderNo)
                    .Replace("{CustomerName}",bill.CustName)
                    .Replace("{UpdateDate}",bill.UpdateDate)
                    .Replace("{ResourceName}",bill.ResouceName)
                    .Replace("{WorkOrderPlanDate}",bill?.WorkOrderPlanBeginDate)
                    .Replace("{WorkOrderRealDate}",now.ToString("yyyy-MM-dd")); 
            }
            
            // Children are loaded per label here, one query for each printed label.
            var children = AppRuntime.Service
                .Resolve<PackingLabelExService>()
                .GetPackingLabelsByParentNos(new List<string>{ p.No });
            // Distinct FKH values of direct children, joined with commas; no children gives an
            // empty string.
            IEnumerable<string> customerNames = children.Where(t => t.PackageNo == p.No).Select(t => t.FKH).Distinct();
            string ToNs = String.Empty;
            if (customerNames != null && customerNames.Any())
                ToNs = String.Join(",", customerNames);
            btCodeModel_ = btCodeModel_
                .Replace("{CustomerNames}", ToNs);
            btCodeModel_ = btCodeModel_.Replace("\n", "\r\n");
                    btCodeModel_ = btCodeModel_ + "\r\n";

                    listCmd.Add(btCodeModel_);
                    return template;
        }

        /// <summary>
        /// 公共替换
        /// </summary>
        private static string CommonTemplate(PackingLabelEx p, string template)
        {
            // Replaces the label-level tokens shared by the print paths. Tokens with no matching
            // Replace stay literally in the text. A null value in Replace removes the token.
            string btCodeModel_ = template.Replace("{BarCode}", p.No)
            .Replace("{ErpWarehouse}", p.ErpWarehouse)
            .Replace("{ProductBatch}", p.ProductBatch)
            .Replace("{LOT}", p.Lot)
            .Replace("{PrintTimes}", p.PrintTimes.ToString())
            .Replace("{ProductionDate}", p.ProductionDate?.ToString("yyyy-MM-dd"))
            .Replace("{BoxQty}", p.Qty.ToString())
            .Replace("{ItemSpecificationModel}", p.ItemSpecificationModel)
            .Replace("{InBoxNo}", p.InBoxNo)
            .Replace("{BatchQty}", p.BatchQty.ToString())
            .Replace("{Qty}", p.Qty.ToString() + p.ItemUnitName)
            .Replace("{ItemCode}", p.ItemCode)
            .Replace("{ItemName}", p.ItemName)
            .Replace("{Remark}", p.LotAtt07)
             .Replace("{EnName}", p.ItemEnName)
             .Replace("{EnSpecification}", p.ItemEnSpecification)
            .Replace("{EnglishDescription}", p.EnglishDescription)
            .Replace("{SuitModel}", p.ItemSuitModel)
            .Replace("{ItemSourceType}", p.Item.ItemSourceType?.ToLabel())
            .Replace("{InvalidDate}", p.InvalidDate.HasValue && p.InvalidDate.Value.Year < DateTime.MaxValue.Year ? p.InvalidDate.Value.ToString("yyyy-MM-dd") : string.Empty)
            .Replace("{ItemUnitName}", p.ItemUnitName)
            .Replace("{AsnNo}", p.AsnNo)
            .Replace("{No}", p.No)
            .Replace("{FKH}", p.FKH);
            return btCodeModel_;
        }

        /// <summary>
        /// 根据打印类型获取对应的模板
        /// </summary>
        private static string GetTemplate(PackingLabelEx p, Dictionary<string, ErpWarehouse> labelErpWhDic, string defaultTemplate, int templateType)
        {
            // Chooses a template for one label. The default applies when the label has no ERP
            // warehouse, or when that warehouse has no template of the requested type (1 standard,
            // 2 split). Otherwise the warehouse's template must exist, be enabled and have command
            // text, or the call throws.
            string template;
            //如果条码找不到erp子库，则取默认的配置模板
            if (!labelErpWhDic.ContainsKey(p.No))
            {
                template = defaultTemplate;
            }
            else
            {
                //根据条码取子库蓝牙模板
                var erpWh = labelErpWhDic[p.No];
                //如果蓝牙模板为空，则取默认的模板
                if (erpWh.BtCmdPrint == null && templateType == 1)
                {
                    template = defaultTemplate;
                }
                else if (erpWh.SplitBtCmdPrint == null && templateType == 2)
                {
                    template = defaultTemplate;
                }
                else
                {
                    CYVIVO.Warehouses.BtCmdPrints.BtCmdPrint btCmdPrint;
                    if (templateType == 1)
                    {
                        // The template object is found by matching the warehouse's BtCmdPrintId
                        // against the distinct templates of all warehouses in the map.
                        var btCmdPrints = labelErpWhDic.Where(x => x.Value != null).Select(x => x.Value)
                            .Select(x => x.BtCmdPrint).Distinct().ToList();
                        btCmdPrint = btCmdPrints.Where(w => w != null && w.Id == erpWh.BtCmdPrintId).FirstOrDefault();
                    }
                    else
                    {
                        var splitBtCmdPrints = labelErpWhDic.Where(x => x.Value != null).Select(x => x.Value)
                            .Select(x => x.SplitBtCmdPrint).Distinct().ToList();
                        btCmdPrint = splitBtCmdPrints.Where(w => w != null && w.Id == erpWh.SplitBtCmdPrintId).FirstOrDefault();
                        // A split template that cannot be matched falls back to the default, while
                        // an unmatched standard template throws below.
                        if (btCmdPrint == null)
                        {
                            template = defaultTemplate;
                            return template;
                        }
                    }
                    if (btCmdPrint == null)
                        throw new ValidationException("ERP子库【{0}】维护的蓝牙模板配置不存在！".L10nFormat(erpWh.Code));
                    if (btCmdPrint.State != CYVIVO.Domain.State.Enabled)
                        throw new ValidationException("模板配置【{0}】未启用，请先启用！".L10nFormat(btCmdPrint.Code));
                    if (btCmdPrint.BtCmdModel.IsNullOrEmpty())
                        throw new ValidationException("模板配置【{0}】未维护蓝牙指令模板参数，请先维护！".L10nFormat(btCmdPrint.Code));
                    template = btCmdPrint.BtCmdModel;
                }
            }
            return template;
        }

        /// <summary>
        /// 接口:蓝牙指令：根据标签数据转换成蓝牙指令- 
        /// </summary>
        /// <returns></returns>
        [ApiService("蓝牙指令：根据标签数据转换成蓝牙指令")]
        [ApiReturn("蓝牙指令")]
        public virtual string GetLabelBtCommandText([ApiParameter("条码Id")]List<string> labelNos)
        {
            // Returns the raw configured template text with no label data filled in; null when no
            // config or template is set.
            string template = String.Empty;
            var config =
                ConfigService.GetConfig(new PackingLabelExBtPrintConfig(), typeof(PackingLabelEx));
            template = config?.BtTemplate;
            return template;
        }

        /// <summary>
        /// 接口:获取成品装箱标签类型的蓝牙打印模板列表
        /// </summary>
        /// <returns></returns>
        [ApiService("获取成品装箱标签类型的蓝牙打印模板列表")]
        [ApiReturn("蓝牙模板")]
        public virtual List<BtCmdPrintModel> GetFinBtCmdPrints()
        {
            // Same as GetBtCmdPrints, but limited to templates of LabelType 成品装箱标签.
            var btCmdPrintQuery = this.Query<BtCmdPrint>()
                .Where(p => p.State == CYVIVO.Domain.State.Enabled && p.LabelType == CYVIVO.Warehouses.BtCmdPrints.LabelType.成品装箱标签)
                .Select(t => new { Code = t.Code, Name = t.Name })
                .ToList()
                .Select(t => new BtCmdPrintModel { Code = t.Code, Name = t.Name });
            return btCmdPrintQuery.ToList();
        }

        /// <summary>
        /// 接口:箱标签-蓝牙指令：根据标签数据转换成蓝牙指令- 
        /// </summary>
        /// <returns></returns>
        [ApiService("箱标签-蓝牙指令：根据标签数据转换成蓝牙指令")]
        [ApiReturn("箱标签-蓝牙指令")]
        public virtual string GetOutLabelBtCommand([ApiParameter("条码Id")]List<string> labelNos, string btCmdPrintCode)
        {
            // Builds box-label command text from a template the caller must name, one block per
            // label found. Children for all labels are loaded in one query and filtered per label
            // for {CustomerNames}.
            List<string> listCmd = new List<string>();
            string template = String.Empty;
            if (labelNos == null || labelNos.Count == 0)
            {
                throw new ValidationException("传入的标签为空".L10N());
            }

            var packingLabels = AppRuntime.Service.Resolve<PackingLabelExService>()
                .GetPackingLabels(labelNos, new EagerLoadOptions().LoadWithViewProperty());
            if (packingLabels.Count == 0)
            {
                throw new ValidationException("没有找到标签数据".L10N());
            }
            //明细标签 
            var children = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabelsByParentNos(labelNos);

            // An empty template code is rejected here; there is no default template fallback in
            // this path.
            if (btCmdPrintCode.IsNullOrEmpty())
            {
                throw new ValidationException("请选择需要打印的蓝牙模板".L10N());
            }
            template = GetSelectTemplate(btCmdPrintCode);

            packingLabels.ForEach(p =>
            {
                //ItemName截取原则：不超过10个汉字或20个字符，尽量完整显示
                string[] itemNames = Split(p.ItemName, 10);

                // Only direct children (PackageNo equal to this label) supply the FKH values.
                IEnumerable<string> customerName = children.Where(t => t.PackageNo == p.No).Select(t => t.FKH).Distinct();

                string ToNs = String.Empty;
                if (customerName != null && customerName.Any())
                    ToNs = String.Join(",", customerName);
                // This path has its own token list, including {ProductDepartment} and
                // {CustomerNames}, and does not use CommonTemplate.
                string btCodeModel = template.Replace("{BarCode}", p.No)
                    .Replace("{ErpWarehouse}", p.ErpWarehouse)
                    .Replace("{ProductBatch}", p.ProductBatch)
                    .Replace("{LOT}", p.Lot)
                    .Replace("{PrintTimes}", p.PrintTimes.ToString())
                    .Replace("{ProductionDate}", p.ProductionDate?.ToString("yyyy-MM-dd"))
                    .Replace("{BoxQty}", p.Qty.ToString())
                    .Replace("{ItemSpecificationModel}", p.ItemSpecificationModel)
                    .Replace("{InBoxNo}", p.InBoxNo)
                    .Replace("{BatchQty}", p.BatchQty.ToString())
                    .Replace("{Qty}", p.Qty.ToString() + p.ItemUnitName)
                    .Replace("{ItemCode}", p.ItemCode)
                    .Replace("{ItemName}", p.ItemName)
                    .Replace("{Remark}", p.LotAtt07)
                    .Replace("{ProductDepartment}", p.ProductDepartment?.Name)
                    .Replace("{AsnNo}", p.AsnNo)
                    .Replace("{CustomerNames}", ToNs)
                    .Replace("{No}", p.No); ;
                // Same line-break handling as the other print paths: CRLF inside each block and a
                // trailing CRLF.
                btCodeModel = btCodeModel.Replace("\n", "\r\n");
                btCodeModel = btCodeModel + "\r\n";

                listCmd.Add(btCodeModel);
            });
            return string.Join("\r\n", listCmd);

        }

        /// <summary>
        /// 根据条码集合取ERP子库
        /// </summary>
        /// <param name="nos">条码</param>
        /// <returns></returns>
        public virtual Dictionary<string, ErpWarehouse> GetErpWhsByNos(List<string> nos,
            EagerLoadOptions eagerLoadOptions = null)
        {
            // Maps SN values to ERP warehouses. It joins non-scrapped labels with the given
            // numbers to their SN rows, then to locations with a positive ErpWarehouseId. Numbers
            // whose SNs lack such a location are absent from the map, which sends GetTemplate to
            // the default.
            var lowSnQuery = this.Query<PackingLabelSn>().Join<PackingLabelEx>((x, y) =>
                x.PackingLabelId == y.Id && nos.Contains(y.No) && y.IsScrapped == false);
            // Rows are grouped by Sn, and the first row's location warehouse is kept, so duplicate
            // SN rows do not throw in ToDictionary.
            var erpSnStorageLoc = lowSnQuery.Join<StorageLocation>((x, z) => x.StorageLocationId == z.Id && z.ErpWarehouseId > 0).ToList(null, eagerLoadOptions)
            .GroupBy(p => p.Sn)
            .ToDictionary(p => p.Key,
            s => s.FirstOrDefault()
                .StorageLocation.ErpWarehouse);
            return erpSnStorageLoc;
        }

        /// <summary>
        /// 取对应模板
        /// </summary>
        /// <param name="code">模板code</param>
        /// <returns></returns>
        public virtual string GetSelectTemplate(string code)
        {
            // Looks a template up by code and returns its command text. The template must exist,
            // be enabled and have non-empty text, or the call throws.
            var defalut = Query<BtCmdPrint>().Where(p => p.Code == code).FirstOrDefault();
            if (defalut == null)
            {
                throw new ValidationException("选择打印的PDA蓝牙模板不存在，请确认！".L10N());
            }
            if (defalut.State != State.Enabled)
                throw new ValidationException("模板配置【{0}】未启用，请先启用！".L10nFormat(defalut.Code));
            if (defalut.BtCmdModel.IsNullOrEmpty())
                throw new ValidationException("模板配置【{0}】未维护蓝牙指令模板参数，请先维护！".L10nFormat(defalut.Code));

            return defalut.BtCmdModel;
        }

        /// <summary>
        /// 兰亭字符处理方式
        /// </summary>
        /// <param name="str">字符</param>
        /// <param name="maxLen">最大长度</param>
        /// <returns></returns>
        private string[] Split(string str, int maxLen)
        {
            // Cuts text into two display lines of at most maxLen characters each. Text longer than
            // twice maxLen ends the second line with "...". For example, with maxLen 10, 25
            // characters give characters 0–9, then 10–16 plus "..."; 12 characters give 0–9 and
            // 10–11; 10 or fewer give the text and an empty second line.
            string[] strs = new string[2];
            string rStr = str;//返回字符串
            string addStr = String.Empty;
            string end = String.Empty;
            if (str.Length > maxLen)
            {
                rStr = str.Substring(0, maxLen);
                int subLen = str.Length - maxLen;
                if (subLen > maxLen)
                {
                    subLen = maxLen - 3;
                    end = "...";
                }
                addStr = str.Substring(maxLen, subLen);
            }
            strs[0] = rStr;
            strs[1] = addStr + end;


            return strs;
        }
        /// <summary>
        /// Serializable transfer model for a template list entry, holding only its Code and Name.
        /// </summary>
        [Serializable]
        public class BtCmdPrintModel
        {
            public string Code { get; set; }

            public string Name { get; set; }
        }
        #endregion
    }
}

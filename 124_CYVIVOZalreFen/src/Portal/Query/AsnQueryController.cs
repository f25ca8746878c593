/*
 * Serves the portal's ASN exchange in two parts. PortalGetAsnList loads prepared ASN headers of
 * order type 不定时到货Asn that were changed on or after a given time and that the portal has not yet
 * seen. It collects their Ids and loads four child sets keyed by ASN Id: delivery details, detail
 * lines, serial numbers and one schedule. It then hands everything to SetAsnInfoData, which builds
 * one AsnInfoData per header. PortalAuditAsn sets AsnState to Auditing and writes PortalSyncTime
 * equal to UpdateDate, which the export's sync condition compares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Portal;
using CYVIVO.WMS.Receipt;
using CYVIVO.ZalreFen.Datas;

namespace CYVIVO.ZalreFen.Portal.Query
{
    /// <summary>
    /// ASN请求
    /// </summary>
    public class AsnQueryController: DomainController
    {
       
        /// <summary>
        /// 获取ASN列表
        /// </summary>
        /// <param name="lastUpateDate">最后更新时间</param>
        /// <returns>ASN信息集合</returns>
        [ApiService("获取ASN列表")]
        [ApiReturn("分页ASN信息列表")]
        public virtual List<AsnInfoData> PortalGetAsnList([ApiParameter("页数，为空查第一页")] DateTime lastUpateDate)
        {
            // The result list starts empty and is filled only by SetAsnInfoData, so a call that
            // matches no ASN returns an empty list rather than null.
            List<AsnInfoData> asnInfos = new List<AsnInfoData>();

            //查询Asn
            PagingInfo pagingInfo = null;
            var asnList = new EntityList<AsnWithDelete>();
            // The first condition restricts the headers to the 不定时到货Asn order type; the conditions
            // on the following lines name the remaining selection rules on the same asnQuery.
            var asnQuery = Query<AsnWithDelete>()
                .Where(p => p.OrderType == OrderType.不定时到货Asn);
            // Names rows that were never synced to the portal (PortalSyncTime is null) or were
            // changed after their last sync. For example, a row synced at 10:00 and updated at
            // 10:05 meets this condition, while one updated at 09:59 does not.
            asnQuery.Where(p => p.PortalSyncTime == null || p.UpdateDate > p.PortalSyncTime);
            // The lower bound is inclusive, so a row updated exactly at lastUpateDate still meets
            // it. Because the parameter is a non-nullable DateTime, passing DateTime.MinValue
            // places no practical lower bound on the update time.
            asnQuery.Where(p => p.UpdateDate >= lastUpateDate)
                .OrderBy(p=> p.UpdateDate);
            // Names only headers whose goods preparation has reached Prepared; headers still being
            // prepared are left out of the export.
            asnQuery.Where(p => p.PrepareState == GoodsPrepareState.Prepared);
            // pagingInfo is still null when it is passed here. The materialized header list drives
            // every later step, and its Ids are the only link to the child tables loaded below.
            asnList = asnQuery.ToList(pagingInfo, new EagerLoadOptions { }.LoadWithViewProperty());
            
            //查询ASNDelivery
            var idList = asnList.Select(p => p.Id).ToList();
            // Each child set follows the same pattern. SplitContains hands the lambda a collection
            // of header Ids (pIds), and the lambda loads the rows whose AsnId is in it. The
            // results are then grouped by AsnId into a dictionary of lists. An ASN with no child
            // rows gets no key at all. For example, with headers 5 and 7 and delivery details only
            // for 5, the dictionary is {5: [...]}. The schedule set below is first reduced by
            // DistinctBy to one row per AsnId, because ToDictionary throws on a duplicate key.
            var asnDeliveryDetailDic = idList
                .SplitContains(pIds => this.Query<AsnDeliveryDetail>().Where(p => pIds.Contains(p.AsnId)).ToList(null, new EagerLoadOptions { }.LoadWithViewProperty()))
                .GroupBy(p => p.AsnId)
                .ToDictionary(p => p.Key, p => p.ToList());
            //查询ASNDetail
            var asnDetailDic = idList
                .SplitContains(pIds => this.Query<AsnDetail>().Where(p => pIds.Contains(p.AsnId)).ToList(null, new EagerLoadOptions { }.LoadWithViewProperty()))
                .GroupBy(p => p.AsnId)
                .ToDictionary(p => p.Key, p => p.ToList());
            //查询AsnSn
            var asnSnDic = idList
                .SplitContains(pIds => this.Query<AsnSn>().Where(p => pIds.Contains(p.AsnId)).ToList(null, new EagerLoadOptions { }.LoadWithViewProperty()))
                .GroupBy(p => p.AsnId)
                .ToDictionary(p => p.Key, p => p.ToList());
            //查询ASNSchedule
            var asnScheduleDic = IEnumerableExtension.DistinctBy(idList
                .SplitContains(pIds => this.Query<AsnSchedule>().Where(p => pIds.Contains(p.AsnId.Value)).ToList(null, new EagerLoadOptions { }.LoadWithViewProperty())),
                p => p.AsnId)
                .ToDictionary(p => p.AsnId.Value);
            // All four dictionaries are keyed by the header Id as a double. SetAsnInfoData adds to
            // asnInfos in place and returns nothing, so the list must exist before this call.
            SetAsnInfoData(asnInfos, asnList, asnDeliveryDetailDic, asnDetailDic, asnSnDic,asnScheduleDic);
            // Items appear in the same order as asnList, because SetAsnInfoData appends one entry
            // per header as it iterates.
            return asnInfos;
        }

        /// <summary>
        /// 只设置门户审核状态
        /// </summary>
        /// <param name="AsnNos">ASN单号</param>
        [ApiService("只设置门户审核状态")]
        public virtual void PortalAuditAsn([ApiParameter("ASN单号")] List<string> AsnNos)
        {
            // A single timestamp is taken once for the whole call, so every ASN updated here gets
            // the same UpdateDate and PortalSyncTime.
            DateTime now = DateTime.Now;
            // Each number triggers its own update statement. An empty list updates nothing, a null
            // list throws on enumeration, and a repeated number simply writes the same values
            // twice.
            foreach (var item in AsnNos)
            {
                // UpdateDate and PortalSyncTime are set to the same value. As a result, the export
                // condition "UpdateDate > PortalSyncTime" is false for these rows until they are
                // updated again. Rows are matched by No, not by Id.
                DB.Update<Asn>()
                .Set(p => p.UpdateDate, now)
                .Set(p => p.PortalSyncTime, now)
                .Set(p => p.AsnState, AsnState.Auditing)
                .Where(p => p.No == item)
                .Execute();
            }
        }

        /// <summary>
        /// ASN 这里设置属性
        /// </summary>
        /// <param name="asnInfos"></param>
        /// <param name="asnList"></param>
        public virtual void SetAsnInfoData(List<AsnInfoData> asnInfos,EntityList<AsnWithDelete> asnList, Dictionary<double, List<AsnDeliveryDetail>> asnDeliveryDetailDic, Dictionary<double, List<AsnDetail>> asnDetailDic, Dictionary<double, List<AsnSn>> asnSnDic, Dictionary<double, AsnSchedule> asnScheduleDic)
        {
            // The headers are walked in asnList order, and each one yields exactly one
            // AsnInfoData. The caller's asnInfos list is appended to, never cleared, so any
            // entries it already holds stay in front.
            foreach (var asn in asnList)
            {
                // The header fields are copied one for one. IsDelete is the only derived value.
                AsnInfoData asnInfoData = new AsnInfoData();
                asnInfoData.UpdateDate = asn.UpdateDate;
                asnInfoData.Id = asn.Id;
                // IsDelete is true only when IsPhantom is exactly the string "1". For example, "1"
                // gives true, while "0", an empty string or null all give false.
                asnInfoData.IsDelete = (asn.IsPhantom == "1");
                asnInfoData.No = asn.No;
                asnInfoData.OrderType = asn.OrderType;
                asnInfoData.SourceKey = asn.SourceKey;
                asnInfoData.SourceNo = asn.SourceNo;
                asnInfoData.TransactionCode = asn.TransactionCode;
                asnInfoData.ShipperCode = asn.ShipperCode;
                asnInfoData.ShipperName = asn.ShipperName;
                asnInfoData.ShipperName = asn.ShipperName;
                asnInfoData.Connecter = asn.Connecter;
                asnInfoData.IsRelease = asn.IsRelease;
                asnInfoData.ReleaseDate = asn.ReleaseDate;
                asnInfoData.Remark = asn.Remark;
                asnInfoData.RequireNo = asn.RequireNo;
                asnInfoData.IsBlind = asn.IsBlind;
                asnInfoData.IsDelivery = asn.IsDelivery;
                asnInfoData.ReleaserId = asn.ReleaserId;
                asnInfoData.ReleaserCode = asn.ReleaserCode;
                asnInfoData.AsnSource = asn.AsnSource;
                asnInfoData.PriorityType = asn.PriorityType;
                asnInfoData.AsnState = asn.AsnState;
                asnInfoData.WarehouseId = asn.WarehouseId;
                asnInfoData.WarehouseCode = asn.WarehouseCode;
                asnInfoData.SupplierId = asn.SupplierId;
                asnInfoData.SupplierCode = asn.SupplierCode;
                asnInfoData.PrepareState = asn.PrepareState;
                asnInfoData.ShipmentDate = asn.ShipmentDate;
                asnInfoData.IsEnableDelivery = asn.IsEnableDelivery;
                asnInfoData.ProjectNo = asn.ProjectNo;
                asnInfoData.TaskNo = asn.TaskNo;
                asnInfoData.ShippingOrderNos = asn.ShippingOrderNos;
                asnInfoData.IsFinishCross = asn.IsFinishCross;
                asnInfoData.IsSourceReturn = asn.IsSourceReturn;
                asnInfoData.IsReceiveNg = asn.IsReceiveNg;
                asnInfoData.CloseTime = asn.CloseTime;
                #region AsnDeliveryDetailInfo
                // The delivery detail list is created only when the dictionary holds this ASN's
                // Id. Otherwise AsnDeliveryDetailInfoList is not assigned here and keeps whatever
                // value AsnInfoData starts with.
                if (asnDeliveryDetailDic.TryGetValue(asn.Id, out var asnDeliveryDetailList))
                {
                    asnInfoData.AsnDeliveryDetailInfoList = new List<AsnDeliveryDetailInfo>();
                    foreach (var asnDeliveryDetail in asnDeliveryDetailList)
                    {
                        AsnDeliveryDetailInfo asnDeliveryDetailInfo = new AsnDeliveryDetailInfo();
                        asnDeliveryDetailInfo.Id = asnDeliveryDetail.Id;
                        asnDeliveryDetailInfo.ExpectQty = asnDeliveryDetail.ExpectQty;
                        asnDeliveryDetailInfo.ReceiveQty = asnDeliveryDetail.ReceiveQty;
                        asnDeliveryDetailInfo.CancelQty = asnDeliveryDetail.CancelQty;
                        asnDeliveryDetailInfo.ItemId = asnDeliveryDetail.ItemId;
                        asnDeliveryDetailInfo.ItemCode = asnDeliveryDetail.ItemCode;
                        asnDeliveryDetailInfo.PurchaseOrderDetailId = asnDeliveryDetail.PurchaseOrderDetailId;
                        // Several source fields are renamed on the way out. PoDtlLineNo becomes
                        // PurchaseOrderDetailLineNo, PoId becomes PurchaseOrderId, PoNo becomes
                        // PurchaseOrderNo, and PackageUnitCode becomes PackRuleDetailUnitCode.
                        asnDeliveryDetailInfo.PurchaseOrderDetailLineNo = asnDeliveryDetail.PoDtlLineNo;
                        asnDeliveryDetailInfo.PassQty = asnDeliveryDetail.PassQty;
                        asnDeliveryDetailInfo.FailQty = asnDeliveryDetail.FailQty;
                        asnDeliveryDetailInfo.ReturnQty = asnDeliveryDetail.ReturnQty;
                        asnDeliveryDetailInfo.GroupQty = asnDeliveryDetail.GroupQty;
                        asnDeliveryDetailInfo.OrderNo = asnDeliveryDetail.OrderNo;
                        asnDeliveryDetailInfo.OrderLineNo = asnDeliveryDetail.OrderLineNo;
                        asnDeliveryDetailInfo.ItemExtPropName = asnDeliveryDetail.ItemExtPropName;
                        asnDeliveryDetailInfo.ItemExtProp = asnDeliveryDetail.ItemExtProp;
                        asnDeliveryDetailInfo.ShippingOrderNo = asnDeliveryDetail.ShippingOrderNo;
                        asnDeliveryDetailInfo.IsNeedIqc = asnDeliveryDetail.IsNeedIqc;
                        asnDeliveryDetailInfo.PurchaseOrderId = asnDeliveryDetail.PoId;
                        asnDeliveryDetailInfo.PurchaseOrderNo = asnDeliveryDetail.PoNo;
                        asnDeliveryDetailInfo.ItemPackageRuleId = asnDeliveryDetail.ItemPackageRuleId;
                        asnDeliveryDetailInfo.ItemPackageRuleCode = asnDeliveryDetail.ItemPackageRuleCode;
                        asnDeliveryDetailInfo.ItemPackageRuleDetailId = asnDeliveryDetail.ItemPackageRuleDetailId;
                        asnDeliveryDetailInfo.PackRuleDetailUnitCode = asnDeliveryDetail.PackageUnitCode;
                        asnDeliveryDetailInfo.ItemPackQty = asnDeliveryDetail.ItemPackQty;
                        asnDeliveryDetailInfo.LineNo = asnDeliveryDetail.LineNo;
                        asnDeliveryDetailInfo.Numerator = asnDeliveryDetail.Numerator;
                        asnDeliveryDetailInfo.Denominator = asnDeliveryDetail.Denominator;
                        asnDeliveryDetailInfo.ConvertFigre = asnDeliveryDetail.ConvertFigre;
                        asnDeliveryDetailInfo.ToErpWarehouseId = asnDeliveryDetail.ToErpWarehouseId;
                        asnDeliveryDetailInfo.ToErpWarehouseCode = asnDeliveryDetail.ToErpWarehouseCode;
                        asnDeliveryDetailInfo.SourceErpWarehouseId = asnDeliveryDetail.SourceErpWarehouseId;
                        asnDeliveryDetailInfo.SourceErpWarehouseCode = asnDeliveryDetail.SourceErpWarehouseCode;
                        asnDeliveryDetailInfo.SourceKey = asnDeliveryDetail.SourceKey;
                        asnDeliveryDetailInfo.SourceNo = asnDeliveryDetail.SourceNo;
                        asnDeliveryDetailInfo.IsGift = asnDeliveryDetail.IsGift;
                        // Delivery details keep the order in which the grouping produced them for
                        // this AsnId.
                        asnInfoData.AsnDeliveryDetailInfoList.Add(asnDeliveryDetailInfo);
                    }
                }
                #endregion
                #region AsnDetailInfo
                // Like the delivery details, the detail list is assigned only when at least one
                // AsnDetail row was loaded for this ASN.
                if (asnDetailDic.TryGetValue(asn.Id, out var asnDetailList))
                {
                    asnInfoData.AsnDetailInfoList = new List<AsnDetailInfo>();
                    foreach (var asnDetail in asnDetailList)
                    {
                        AsnDetailInfo asnDetailInfo = new AsnDetailInfo();
                        asnDetailInfo.LineNo = asnDetail.LineNo;
                        asnDetailInfo.SourceKey = asnDetail.SourceKey;
                        asnDetailInfo.ExpectQty = asnDetail.ExpectQty;
                        asnDetailInfo.ActualQty = asnDetail.ActualQty;
                        asnDetailInfo.CollectDate = asnDetail.CollectDate;
                        asnDetailInfo.GroundingQty = asnDetail.GroundingQty;
                        asnDetailInfo.UnGroundingQty = asnDetail.UnGroundingQty;
                        asnDetailInfo.Volume = asnDetail.Volume;
                        asnDetailInfo.GrossWeight = asnDetail.GrossWeight;
                        asnDetailInfo.Weight = asnDetail.Weight;
                        asnDetailInfo.Amount = asnDetail.Amount;
                        asnDetailInfo.IsFrozen = asnDetail.IsFrozen;
                        asnDetailInfo.FrozenReason = asnDetail.FrozenReason;
                        asnDetailInfo.IsEncodingDisk = asnDetail.IsEncodingDisk;
                        asnDetailInfo.OrderNo = asnDetail.OrderNo;
                        asnDetailInfo.OrderLineNo = asnDetail.OrderLineNo;
                        asnDetailInfo.ChildWo = asnDetail.ChildWo;
                        asnDetailInfo.Lpn = asnDetail.Lpn;
                        asnDetailInfo.Lot = asnDetail.Lot;
                        asnDetailInfo.IsReturnSourceLot = asnDetail.IsReturnSourceLot;
                        asnDetailInfo.SourceLotId = asnDetail.SourceLotId;
                        asnDetailInfo.SourceLotCode = asnDetail.SourceLotCode;
                        asnDetailInfo.LotAtt01 = asnDetail.LotAtt01;
                        asnDetailInfo.LotAtt02 = asnDetail.LotAtt02;
                        asnDetailInfo.LotAtt04 = asnDetail.LotAtt04;
                        asnDetailInfo.LotAtt05 = asnDetail.LotAtt05;
                        asnDetailInfo.LotAtt06 = asnDetail.LotAtt06;
                        asnDetailInfo.LotAtt07 = asnDetail.LotAtt07;
                        asnDetailInfo.LotAtt08 = asnDetail.LotAtt08;
                        asnDetailInfo.LotAtt09 = asnDetail.LotAtt09;
                        asnDetailInfo.LotAtt10 = asnDetail.LotAtt10;
                        asnDetailInfo.LotAtt11 = asnDetail.LotAtt11;
                        asnDetailInfo.LotAtt12 = asnDetail.LotAtt12;
                        asnDetailInfo.QualifiedQty = asnDetail.QualifiedQty;
                        asnDetailInfo.UnQualifiedQty = asnDetail.UnQualifiedQty;
                        asnDetailInfo.SampleDestructQty = asnDetail.SampleDestructQty;
                        asnDetailInfo.Remark = asnDetail.Remark;
                        asnDetailInfo.AsnState = asnDetail.AsnState;
                        asnDetailInfo.InspectionResult = asnDetail.InspectionResult;
                        asnDetailInfo.ReceiveStorageLocationId = asnDetail.ReceiveStorageLocationId;
                        asnDetailInfo.ReceiveStorageLocationCode = asnDetail.ReceiveStorageLocationCode;
                        asnDetailInfo.ItemPackageRuleId = asnDetail.ItemPackageRuleId;
                        asnDetailInfo.ItemPackageRuleCode = asnDetail.ItemPackageRuleCode;
                        asnDetailInfo.PurchaseOrderId = asnDetail.PurchaseOrderId;
                        // PoNo is exposed as PurchaseOrderNo here, matching the name used for
                        // delivery details.
                        asnDetailInfo.PurchaseOrderNo = asnDetail.PoNo;
                        asnDetailInfo.PurchaseOrderDetailId = asnDetail.PurchaseOrderDetailId;
                        asnDetailInfo.PurchaseOrderDetailLineNo = asnDetail.PurchaseOrderDetailLineNo;
                        asnDetailInfo.ItemId = asnDetail.ItemId;
                        asnDetailInfo.ItemCode = asnDetail.ItemCode;
                        asnDetailInfo.QuaInspectionProcess = asnDetail.QuaInspectionProcess;
                        asnDetailInfo.PlanStorageLocationId = asnDetail.PlanStorageLocationId;
                        asnDetailInfo.PlanStorageLocationCode = asnDetail.PlanStorageLocationCode;
                        asnDetailInfo.GroudingStorageLocationId = asnDetail.GroudingStorageLocationId;
                        asnDetailInfo.GroudingStorageLocationCode = asnDetail.GroudingStorageLocationCode;
                        asnDetailInfo.ItemPackageRuleDetailId = asnDetail.ItemPackageRuleDetailId;
                        // The package unit code comes from ItemPackageRuleDetailPackageUnitCode
                        // and is exposed as PackRuleDetailUnitCode, the same output name the
                        // delivery details use.
                        asnDetailInfo.PackRuleDetailUnitCode = asnDetail.ItemPackageRuleDetailPackageUnitCode;
                        asnDetailInfo.QuaInspectionState = asnDetail.QuaInspectionState;
                        asnDetailInfo.ItemExtPropName = asnDetail.ItemExtPropName;
                        asnDetailInfo.ItemExtProp = asnDetail.ItemExtProp;
                        asnDetailInfo.IsNeedIqc = asnDetail.IsNeedIqc;
                        asnDetailInfo.ItemPackQty = asnDetail.ItemPackQty;
                        asnDetailInfo.CloseTime = asnDetail.CloseTime;
                        asnDetailInfo.PurchaseExpectQty = asnDetail.PurchaseExpectQty;
                        asnDetailInfo.PurchaseActualQty = asnDetail.PurchaseActualQty;
                        asnDetailInfo.PurchaseQualifiedQty = asnDetail.PurchaseQualifiedQty;
                        asnDetailInfo.UnPurchaseQualifiedQty = asnDetail.UnPurchaseQualifiedQty;
                        asnDetailInfo.PurchaseUnit = asnDetail.PurchaseUnit;
                        asnDetailInfo.ConvertFigre = asnDetail.ConvertFigre;
                        asnDetailInfo.Numerator = asnDetail.Numerator;
                        asnDetailInfo.Denominator = asnDetail.Denominator;
                        asnDetailInfo.ToErpWarehouseId = asnDetail.ToErpWarehouseId;
                        asnDetailInfo.ToErpWarehouseCode = asnDetail.ToErpWarehouseCode;
                        asnDetailInfo.SourceErpWarehouseId = asnDetail.SourceErpWarehouseId;
                        asnDetailInfo.SourceErpWarehouseCode = asnDetail.SourceErpWarehouseCode;
                        asnDetailInfo.SoNo = asnDetail.SoNo;
                        asnDetailInfo.SoDtlLineNo = asnDetail.SoDtlLineNo;
                        asnDetailInfo.IsGift = asnDetail.IsGift;
                        asnInfoData.AsnDetailInfoList.Add(asnDetailInfo);
                    }
                }
                #endregion
                #region AsnSnInfo
                // The serial number list is assigned only when serial rows exist for this ASN; an
                // ASN without serials leaves AsnSnInfoList unassigned here.
                if (asnSnDic.TryGetValue(asn.Id, out var asnSnList))
                {
                    asnInfoData.AsnSnInfoList = new List<AsnSnInfo>();
                    foreach (var asnSn in asnSnList)
                    {
                        AsnSnInfo asnSnInfo = new AsnSnInfo();
                        asnSnInfo.Id = asnSn.Id;
                        asnSnInfo.LineNo = asnSn.LineNo;
                        asnSnInfo.PackageNo = asnSn.PackageNo;
                        asnSnInfo.Lpn = asnSn.Lpn;
                        asnSnInfo.SN = asnSn.SN;
                        asnSnInfo.Qty = asnSn.Qty;
                        asnSnInfo.ItemId = asnSn.ItemId;
                        asnSnInfo.ItemCode = asnSn.ItemCode;
                        asnSnInfo.SourceType = asnSn.SourceType;
                        // Each serial entry carries its own AsnId and AsnNo, along with its detail
                        // line reference (AsnDetailId and AsnDetailLineNo).
                        asnSnInfo.AsnId = asnSn.AsnId;
                        asnSnInfo.AsnNo = asnSn.AsnNo;
                        asnSnInfo.AsnDetailId = asnSn.AsnDetailId;
                        asnSnInfo.AsnDetailLineNo = asnSn.AsnDetailLineNo;
                        asnSnInfo.ItemExtPropName = asnSn.ItemExtPropName;
                        asnSnInfo.InspectionResult = asnSn.InspectionResult;
                        asnSnInfo.PurchaseUnit = asnSn.PurchaseUnit;
                        asnSnInfo.PurchaseQty = asnSn.PurchaseQty;
                        asnSnInfo.GroudingConfirm = asnSn.GroudingConfirm;
                        asnSnInfo.TaskNo = asnSn.TaskNo;
                        asnSnInfo.GroudingStorageLocationId = asnSn.GroudingStorageLocationId;
                        asnSnInfo.GroudingStorageLocationCode = asnSn.GroudingStorageLocationCode;
                        asnInfoData.AsnSnInfoList.Add(asnSnInfo);
                    }
                }
                #endregion
                #region AsnSchedule
                // An ASN maps to at most one schedule, because the dictionary was built after
                // DistinctBy on AsnId. Without a schedule, AsnScheduleInfo is not assigned here.
                if (asnScheduleDic.TryGetValue(asn.Id, out var asnSchedule))
                {
                    AsnScheduleInfo asnScheduleInfo = new AsnScheduleInfo();
                    asnScheduleInfo.Id = asnSchedule.Id;
                    asnScheduleInfo.Driver = asnSchedule.Driver;
                    asnScheduleInfo.Phone = asnSchedule.Phone;
                    asnScheduleInfo.CarNo = asnSchedule.CarNo;
                    asnScheduleInfo.Platform = asnSchedule.Platform;
                    asnScheduleInfo.SerialNumber = asnSchedule.SerialNumber;
                    asnScheduleInfo.WhDeliveryAddress = asnSchedule.WhDeliveryAddress;
                    asnScheduleInfo.WhCompany = asnSchedule.WhCompany;
                    asnScheduleInfo.WhContact = asnSchedule.WhContact;
                    asnScheduleInfo.WhContactNumber = asnSchedule.WhContactNumber;
                    asnScheduleInfo.DeliveryCompany = asnSchedule.DeliveryCompany;
                    asnScheduleInfo.DeliveryBy = asnSchedule.DeliveryBy;
                    asnScheduleInfo.ContactNumber = asnSchedule.ContactNumber;
                    asnScheduleInfo.AppointmentDate = asnSchedule.AppointmentDate;
                    asnScheduleInfo.CancelReason = asnSchedule.CancelReason;
                    asnScheduleInfo.ComfirmDate = asnSchedule.ComfirmDate;
                    asnScheduleInfo.AppointConfirmResult = asnSchedule.AppointConfirmResult;
                    asnScheduleInfo.IDNumber = asnSchedule.IDNumber;
                    asnScheduleInfo.AppointDate = asnSchedule.AppointDate;
                    asnScheduleInfo.UseHours = asnSchedule.UseHours;
                    asnScheduleInfo.AppointDock = asnSchedule.AppointDock;
                    asnScheduleInfo.AppointStartDate = asnSchedule.AppointStartDate;
                    asnScheduleInfo.AppointEndDate = asnSchedule.AppointEndDate;
                    asnInfoData.AsnScheduleInfo = asnScheduleInfo;
                }
                #endregion



                // The entry is added only after all four child sections have run, so every
                // AsnInfoData in the list carries whatever children were found for its header.
                asnInfos.Add(asnInfoData);

            }
        }
    }
}

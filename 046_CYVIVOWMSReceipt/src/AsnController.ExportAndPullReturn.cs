using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Packages;
using System.Linq.Expressions;
using CYVIVO.Items;
using CYVIVO.Common;
using System.Data;
using CYVIVO.ERPInterface.Request;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.Commom;
using CYVIVO.Interfaces;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.ERPInterface.Common;
using CYVIVO.ERPInterface.Common.Helper;
using CYVIVO.WMS.Inspections;
using CYVIVO.Warehouses;
using CYVIVO.EventMessages.WMS.Inventory;
using CYVIVO.QMS;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.LoadItems;
using CYVIVO.Core.Common.Models;
using CYVIVO.Data;
using CYVIVO.Threading;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.WMS.Receipt.Receipt.Service.UploadErp.MaterialReturn;
using CYVIVO.WMS.Receipt.Interfaces;
using CYVIVO.WMS.Receipt.Interfaces.Datas;
using ValidationException = CYVIVO.Domain.Validation.ValidationException;
using CloudType = CYVIVO.ERPInterface.K3.Enums.CloudType;
using IWorkOrderQuery = CYVIVO.EventMessages.MES.WorkOrders.IWorkOrderQuery;


#if SERVERDEVELOPMENT
using CYVIVO.Commom.Entities;
using CYVIVO.EquipmentsData;
#endif
namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 控制器
    /// </summary>
    public partial class AsnController
    {

        /// <summary>
        /// 收货明细导出
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual ExportDataTable ExportAsnDetails(AsnCriteria criteria)
        {
            var service = AppRuntime.Service.Resolve<AsnService>();
            //主单数据
            var asnList = service.GetAsns(criteria);
            var ids = asnList.Select(p => p.Id).ToList();

            var detailList = service.GetAsnDetails(ids, new EagerLoadOptions().LoadWithViewProperty());
            var formatCol = new string[] {
                 "ASN单号"
                ,"行号"
                ,"行状态"
                ,"ERP子库"
                ,"物料负责人"
                ,"物料编码"
                ,"物料名称"
                ,"规格型号"
                ,"物料扩展属性"
                ,"单位(主)"
                ,"包装规则"
                ,"收货LPN"
                ,"物料批次号"
                ,"是否码盘"
                ,"预期数量(主)"
                ,"实到数量(主)"
                ,"合格数量(主)"
                ,"不合格数量(主)"
                ,"收货日期"
                ,"样本破坏数"
                ,"已上架数(主)"
                ,"未上架数(主)"
                ,"收货库位"
                ,"计划库位"
                ,"上架库位"
                ,"是否需要检验"
                ,"质检状态"
                ,"检验结果"
                ,"质检处理"
                ,"相关订单号"
                ,"相关订单行号"
                ,"采购订单号"
                ,"采购订单行号"
                ,"发运单号"
                ,"发运明细行号"
                ,"送货明细行号"
                ,"生产日期"
                ,"失效日期"
                ,"生产批次"
                ,"批次属性5"
                ,"注册证号"
                ,"备注"
                , "批次属性8"
                , "批次属性9"
                , "批次属性10"
                , "批次属性11"
                , "批次属性12"
                , "分子"
                , "分母"
                , "采购转主转换率"
                , "预期数量(采)"
                , "单位(采)"
                , "实到数量(采)"
                , "包装单位"
                , "包装产品数"
                , "原批次退"
                , "批次号"
                , "明细备注"
                , "关闭人"
                , "关闭时间"
                , "创建人"
                , "创建时间"
                , "修改人"
                , "修改时间"
            };
            var export = new ExportDataTable();
            var expData_entitys_ = new DataTable();
            formatCol.ForEach(column =>
            {
                expData_entitys_.Columns.Add(column);
            });

            detailList.OrderBy(p => p.AsnNo).ThenBy(p => p.LineNo).ForEach(detail =>
            {
                var newRow_ = expData_entitys_.NewRow();
                newRow_[0] = detail.AsnNo;
                newRow_[1] = detail.LineNo;
                newRow_[2] = detail.AsnState.ToLabel();
                newRow_[3] = detail.ToErpWarehouse?.Name;
                newRow_[4] = detail.ItemManagerName;
                newRow_[5] = detail.ItemCode;
                newRow_[6] = detail.ItemName;
                newRow_[7] = detail.ItemSpecificationModel;
                newRow_[8] = detail.ItemExtPropName;
                newRow_[9] = detail.ItemUnitName;
                newRow_[10] = detail.ItemPackageRule?.Name;
                newRow_[11] = detail.Lpn;
                newRow_[12] = detail.Lot;
                newRow_[13] = detail.IsEncodingDisk;
                newRow_[14] = detail.ExpectQty;
                newRow_[15] = detail.ActualQty;
                newRow_[16] = detail.QualifiedQty;
                newRow_[17] = detail.UnQualifiedQty;
                newRow_[18] = detail.CollectDate;
                newRow_[19] = detail.SampleDestructQty;
                newRow_[20] = detail.GroundingQty;
                newRow_[21] = detail.UnGroundingQty;
                newRow_[22] = detail.ReceiveStorageLocation?.Name;
                newRow_[23] = detail.PlanStorageLocation?.Name;
                newRow_[24] = detail.GroudingStorageLocation?.Name;
                newRow_[25] = detail.IsNeedIqc;
                newRow_[26] = detail.QuaInspectionState.ToLabel();
                newRow_[27] = detail.InspectionResult?.ToLabel();
                newRow_[28] = detail.QuaInspectionProcess?.ToLabel();
                newRow_[29] = detail.OrderNo;
                newRow_[30] = detail.OrderLineNo;
                newRow_[31] = detail.PoNo;
                newRow_[32] = detail.PurchaseOrderDetailLineNo;
                newRow_[33] = detail.SoNo;
                newRow_[34] = detail.SoDtlLineNo;
                newRow_[35] = detail.DeliveryLineNo;
                newRow_[36] = detail.LotAtt01;
                newRow_[37] = detail.LotAtt02;
                newRow_[38] = detail.LotAtt04;
                newRow_[39] = detail.LotAtt05;
                newRow_[40] = detail.LotAtt06;
                newRow_[41] = detail.LotAtt07;
                newRow_[42] = detail.LotAtt08;
                newRow_[43] = detail.LotAtt09;
                newRow_[44] = detail.LotAtt10;
                newRow_[45] = detail.LotAtt11;
                newRow_[46] = detail.LotAtt12;
                newRow_[47] = detail.Numerator;
                newRow_[48] = detail.Denominator;
                newRow_[49] = detail.ConvertFigre;
                newRow_[50] = detail.PurchaseExpectQty;
                newRow_[51] = detail.PurchaseUnit;
                newRow_[52] = detail.PurchaseActualQty;
                newRow_[53] = detail.ItemPackageRuleDetailPackageUnitName;
                newRow_[54] = detail.ItemPackQty;
                newRow_[55] = detail.SourceLot?.Code;
                newRow_[56] = detail.SapVoucher;
                newRow_[57] = detail.Remark;
                newRow_[58] = detail.CloseBy?.Name;
                newRow_[59] = detail.CloseTime;
                newRow_[60] = detail.CreateByName;
                newRow_[61] = detail.CreateDate;
                newRow_[62] = detail.UpdateByName;
                newRow_[63] = detail.UpdateDate;
                expData_entitys_.Rows.Add(newRow_);
            });

            export.SheetNames.Add("收货明细");
            export.Tables.Add(expData_entitys_);
            export.Columns.Add(formatCol);
            return export;
        }

        public virtual void RemoveErpAsnByEntryId(string entryId)
        {
            if (string.IsNullOrEmpty(entryId))
            {
                return;
            }
            AsyncHelper.InvokeSafe(() =>
            {
                var param = new DeleteParam
                {
                    Ids = entryId

                };
                var formName = "PRD_ReturnMtrl";
                var log = new UploadLog("生产退料单删除", formName);
                AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(formName, 11, log, param);
            });
        }

        public virtual void PullItemReturnCreateAsn(List<AsnCreateModel> datas)
        {
            if (!datas.Any()) throw new ValidationException("请选择退料数据");
            var lots = AppRuntime.Service.Resolve<LotController>().GetLots(datas.Select(p => p.LotId).Distinct().ToList());
            var packService = AppRuntime.Service.Resolve<PackageController>();
            var itemIds = datas.Select(p => p.ItemId).Distinct().ToList();
            var packDetaiDic = packService.GetItemsMasterUnit(itemIds);
            var packRules = packService.GetDefaultItemPackageRuleByItemId(itemIds);
            var workOrderId = datas.First().WorkOrderId;
            var factoryId = AppRuntime.Service.Resolve<IWorkOrderQuery>().GetWorkOrderFactoryId(workOrderId);
            var workOrder = RF.GetById<CYVIVO.MES.WorkOrders.WorkOrder>(workOrderId) ?? throw new ValidationException("找不到工单信息");
            var tableName = RepositoryFactory.Find<WorkOrderBom>().TableInfo.TabelName;

            var asns = new EntityList<Asn>();
            var uploadBehavior = AppRuntime.Service.Resolve<IAsnErpUpload>().GetRetreatItemUploadErpConfig();
            var locs = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocationListByIds(datas.Select(x => x.LocationId).ToList());
            foreach (var group in datas.GroupBy(p => new { p.WarehouseId, p.TransactionId, p.EnterpriseId, p.WorkOrderId, p.AsnSource }))
            {
                var key = group.Key;
                var asn = new Asn
                {
                    AsnSource = (AsnSource)key.AsnSource,
                    DeliveryDate = DateTime.Now,
                    EnterpriseId = key.EnterpriseId,
                    IsBlind = true,
                    IsRelease = true,
                    OrderType = Core.Enums.OrderType.RetreatItem,
                    PrepareState = GoodsPrepareState.Delivered,
                    PriorityType = WMS.Common.PriorityType.LevelZero,
                    ReleaseDate = DateTime.Now,
                    ReleaserId = AppRuntime.IdentityId,
                    ShipmentDate = DateTime.Now,
                    TransactionId = key.TransactionId,
                    WarehouseId = key.WarehouseId,
                    AsnState = AsnState.Audit,
                    ProjectNo = "*",
                    TaskNo = "*",
                    ShipperCode = "*",
                    ShipperName = "*",
                    WorkOrderId = key.WorkOrderId,
                    No = AppRuntime.Service.Resolve<AsnService>().GetAsnNo(Core.Enums.OrderType.RetreatItem)
                };
                asn.GenerateId();
                var list = group.ToList();
                foreach (var data in list)
                {
                    var lot = lots.FirstOrDefault(t => t.Id == data.LotId);
                    var packDetail = packRules.FirstOrDefault(t => t.ItemId == data.ItemId);
                    var detail = new AsnDetail
                    {
                        ToErpWarehouseId = locs.FirstOrDefault(x => x.Id == data.LocationId)?.ErpWarehouseId,
                        AsnId = asn.Id,
                        AsnState = AsnState.Audit,
                        CollectById = AppRuntime.IdentityId,
                        CollectDate = DateTime.Now,
                        ExpectQty = data.RetrunQty,
                        GroudingStorageLocationId = data.LocationId,
                        InspectionResult = InspectionResult.OK,
                        IsEncodingDisk = false,
                        IsFrozen = false,
                        ItemId = data.ItemId,
                        ItemPackageRuleDetailId = packDetaiDic[data.ItemId].Id,
                        ItemPackQty = packDetaiDic[data.ItemId].Qty,
                        ItemPackageRuleId = packDetail?.Id ?? 0,
                        LineNo = (list.IndexOf(data) + 1).ToString(),
                        Lot = lot?.Code,
                        SourceKey = data.SourceKey,
                        LotAtt01 = lot?.LotAtt01,
                        LotAtt02 = lot?.LotAtt02,
                        LotAtt04 = lot?.LotAtt04,
                        LotAtt05 = lot?.LotAtt05,
                        LotAtt06 = lot?.LotAtt06,
                        LotAtt07 = lot?.LotAtt07,
                        LotAtt08 = lot?.LotAtt08,
                        LotAtt09 = lot?.LotAtt09,
                        LotAtt10 = lot?.LotAtt10,
                        LotAtt11 = lot?.LotAtt11,
                        LotAtt12 = lot?.LotAtt12,
                        Lpn = "*",
                        ItemExtProp = data.ItemExtProp,
                        ItemExtPropName = data.ItemExtPropName,
                        OrderNo = data.WorkCode,
                        QuaInspectionState = QuaInspectionState.Exemption,
                        QualifiedQty = data.RetrunQty,
                        ReceiveStorageLocationId = data.LocationId,
                        UnGroundingQty = 0,
                        UnQualifiedQty = 0,
                        Remark = data.Remark,
                        ReturnType = (ReturnType)data.PullItemReturnType
                    };
                    detail.GenerateId();
                    asn.AsnDetailList.Add(detail);
                }

                asns.Add(asn);
            }

            foreach (var asn in asns)
            {
                var order = new MaterialReturnOrder();
                order.SetOrder(asn)
                .Then(new MaterialReturnPushOperation("生产用料清单下推生产退料单", CloudType.Incubate))
                .Then(new MaterialReturnSaveOperation("生产退料单保存", CloudType.Standard))
                .Catch((info, ex) =>
                {
                    asn.ErrMessage = ex.Message;
                    throw ex;
                })
                .WriteToLog();
                if (uploadBehavior == UploadBehavior.Asynchronous) order.UseAsynchronous();
                order.Execute();
            }
            //必须用类似这样搞，否则大批量导入的时候总是自动取消掉
            using (var txScope = DbAccesserFactory.TransactionScope("WMS"))
            {
                RepositoryFactory.Save(asns);
                //扣减MES 装载机清单
                var deductItems = datas.Select(p => p.DeductItemId).SplitContains<DeductItem, double>(ids =>
                {
                    return Query<DeductItem>().Where(p => ids.Contains(p.Id)).ToList();
                });

                deductItems.ForEach(p =>
                {
                    p.AsnId = asns.First(r => r.WorkOrderId == p.WorkOrderId).Id;
                    RF.Save(p);
                });

                //获取物料替代件号
                deductItems.GroupBy(p => p.ReplaceNo).ForEach(p =>
                {
                    var item = p.FirstOrDefault();
                    if (item == null) return;
                    SqlExecuter.Execute($"UPDATE {tableName} SET ReplaceItemNo=@ReplaceItemNo,IsReplace=@IsReplace WHERE ItemId=@ItemId AND WorkOrderId=@WorkOrderId AND  ReplaceNo=@ReplaceNo AND  ItemExtProp=@ItemExtProp ", new { ReplaceItemNo = item.ItemCode, IsReplace = true, ItemId = item.ItemId, WorkOrderId = item.WorkOrderId, ReplaceNo = item.ReplaceNo, ItemExtProp = item.ItemExtProp });
                });

                txScope.Complete();
            }
            using (var txScope = DbAccesserFactory.TransactionScope("WMS"))
            {
                asns.SelectMany(p => p.AsnDetailList).ForEach(each =>
                {
                    APILogger.WithKeyValue("自动上架的明细", each.ToJsonString()).Info("控制器-收货AsnController-拉取配料申请中的退料单");
                    this.UpdateQualifiedNum(each);
                });
                txScope.Complete();
            }
            //收料通知单上架明细
            var entitesIds = asns.Select(p => p.Id);
            var details = this.Query<AsnDetail>().Where(t => entitesIds.Contains(t.AsnId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var snDatas = this.Query<AsnSn>().Where(t => entitesIds.Contains(t.AsnId)).ToList();
            using (var txScope = DbAccesserFactory.TransactionScope("WMS"))
            {
                details.GroupBy(p => p.GroudingStorageLocationId).ForEach(group =>
                {
                    var loc = locs.FirstOrDefault(x => x.Id == group.Key) ?? throw new ValidationException("未找到库位信息");
                    var lst = group.ToList();
                    AppRuntime.Service.Resolve<ReceiptController>().ReceiveReturnMaterialDatas(lst.Select(t => new ReturnMaterialSnData
                    {
                        Id = t.Id,
                        AsnId = t.AsnId,
                        GroundingQty = t.GroundingQty,
                        Lot = t.Lot,
                        OrderNo = t.OrderNo,
                        ItemPackageRuleDetailPackageUnitName = t.ItemPackageRuleDetailPackageUnitName,
                        ItemPackQty = t.ItemPackQty,
                        Remark = t.Remark,
                        ReceiveStorageLocationId = t.ReceiveStorageLocationId,
                        ItemId = t.ItemId,
                        ItemCode = t.ItemCode,
                        ItemName = t.ItemName,
                        ItemSpecificationModel = t.ItemSpecificationModel,
                        ItemUnitId = t.ItemUnitId,
                        ItemUnitName = t.ItemUnitName,
                        IsEncodingDisk = t.IsEncodingDisk,
                        ItemExtProp = t.ItemExtProp,
                        ItemExtPropName = t.ItemExtPropName,
                        Lpn = t.Lpn,
                        SourceLotCode = t.SourceLot?.Code,
                        QuaInspectionState = t.QuaInspectionState,
                        QualifiedQty = t.QualifiedQty,
                        InspectionResult = t.InspectionResult,
                        CollectDate = t.CollectDate,
                        LotAtt01 = t.LotAtt01,
                        LotAtt02 = t.LotAtt02,
                        LotAtt04 = t.LotAtt04,
                        LotAtt05 = t.LotAtt05,
                        LotAtt06 = t.LotAtt06,
                        LotAtt07 = t.LotAtt07,
                        LotAtt08 = t.LotAtt08,
                        LotAtt09 = t.LotAtt09,
                        LotAtt10 = t.LotAtt10,
                        LotAtt11 = t.LotAtt11,
                        LotAtt12 = t.LotAtt12,
                        PurchaseActualQty = t.PurchaseActualQty,
                        SnList = snDatas.Where(o => o.AsnDetailId == t.Id).Select(x => new ReturnMaterialSn
                        {
                            Sn = x.SN,
                            IsGroundingSn = x.IsGroundingSn,
                        }).ToList()
                    }).ToList(), loc.Code, loc.WarehouseId);
                });
                txScope.Complete();
            }
        }
    }
}

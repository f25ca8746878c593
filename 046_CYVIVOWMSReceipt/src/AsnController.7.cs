using Newtonsoft.Json;
using CYVIVO.Collections;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Core.MesInterface;
using CYVIVO.Core.WMSProcess;
using CYVIVO.Domain;
using CYVIVO.Domain.Query.QuerySyntax;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.Interface.Model;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.PackageUtilites;
using CYVIVO.Rbac.Query;
using CYVIVO.Services;
using CYVIVO.Utilities;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.QC;
using CYVIVO.WMS.TaskJobs;
using CYVIVO.WMS.WorkingOps;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using CYVIVO.AutofacRegister;
using CYVIVO.Warehouses;
using CYVIVO.Equipments;
using CYVIVO.Resources;
using CYVIVO.Utility;
using CYVIVO.WMS.Reports;
using CYVIVO.Integration.Ext;
using CYVIVO.WMS.EventMessages;
using CYVIVO.RedisClient;
using CYVIVO.WMS.Rule;
using CYVIVO.Productions;
using CYVIVO.Interface.Model.RetentionManagement;
using CYVIVO.ERPInterface.Functions;
using CYVIVO.DataSync;
using CYVIVO.WMS.Collect;
using CYVIVO.Items;
using CYVIVO.InterfaceUtility;
using CYVIVO.Utility.SocketProvider;
using CYVIVO.SocketProvider;
using CYVIVO.WMS.Shipment;
using CYVIVO.Integration;
using CYVIVO.CSM;
using CYVIVO.Instances;
using Microsoft.Extensions.DependencyInjection;
using CYVIVO.WMS.Settings;
using CYVIVO.Util;
using CYVIVO.ERPInterface.Functions.Commom;
using CYVIVO.ERPInterface.Functions.StorageIcqc;
using CYVIVO.FeiShuTransder;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController, IAsnService
    {
        public virtual void NoBillCreateAsnDetail(double asnId,List<NoBillAsnDetailViewModel> models)
        {
            var asn = RF.GetById<Asn>(asnId);
            // Lines can be added only while the receipt is in the saved state.
            if (asn.AsnState != AsnState.Save)
                throw new ValidationException("ASN状态不是保存".L10N());

            // "*" means no pallet, so those lines and empty ones skip the location check.
            // Duplicate pallets are looked up once.
            var lpns = models.Where(p => p.Lpn != "*" && p.Lpn.IsNotEmpty()).Select(p=>p.Lpn).Distinct().ToList();
            var onhands = BatchCreateAsnDetailCheckLpn(lpns);

            if(onhands.Count > 0)
            {
                models.Where(p => p.Lpn != "*" && p.Lpn.IsNotEmpty()).ForEach(p => {
                    // A pallet with no on-hand record is accepted. Only a pallet found in stock at
                    // a different location is rejected.
                    var onhand = onhands.FirstOrDefault(a => a.Lpn == p.Lpn);
                    if(onhand != null && onhand.StorageLocationId != p.ReceiveStorageLocationId)
                    {
                        throw new ValidationException("LPN[{0}]在库存中的库位{1}跟输入的库位不一致".L10nFormat(p.Lpn, onhand.StorageLocationCode));
                    }
                });
            }

            var lineNo = asn.AsnDetailList.Select(p => Convert.ToInt32(p.LineNo)).DefaultIfEmpty(0).Max() + 1;

            var fun = AppRuntime.Service.Resolve<TransactionController>().GetFunctionByType(asn.OrderType);

            models.ForEach(p=>{
                var detail = new AsnDetail
                {
                    ItemId = p.ItemId,
                    ItemExtProp = p.ItemExtProp,
                    ItemExtPropName = p.ItemExtPropName,
                    SourceLotId = p.SourceLotId,
                    IsReturnSourceLot = p.IsReturnSourceLot,
                    SourceLot = p.SourceLot,
                    ExpectQty = p.ExpectQty.Value,
                    CollectDate = p.CollectDate,
                    LotAtt01 = p.ProductDate,
                    LotAtt02 = p.InvDate,
                    LotAtt04 = p.ProductBatch,
                    LotAtt05 = p.LotAtt05,
                    LotAtt06 = p.LotAtt06,
                    LotAtt07 = p.LotAtt07,
                    LotAtt08 = p.LotAtt08,
                    LotAtt09 = p.LotAtt09,
                    LotAtt10 = p.LotAtt10,
                    LotAtt11 = p.LotAtt11,
                    LotAtt12 = p.LotAtt12,
                    ReceiveStorageLocationId = p.ReceiveStorageLocationId,
                    Lot = p.IsBatch ? BaseAsnDetail.LotProperty.Name : "LotDefault",
                    Lpn = p.Lpn.IsNullOrEmpty() ? "*" : p.Lpn,
                    AsnState = AsnState.Save,
                    IsNeedIqc = fun?.IsQc ?? false,
                    ItemPackageRuleId = p.ItemPackageRuleId,
                    ItemPackageRuleDetailId = p.ItemPackageRuleDetailId,
                    ItemPackQty = p.ItemPackQty,
                    LineNo = lineNo.ToString()
                };
                asn.AsnDetailList.Add(detail);
                lineNo++;
            });

            if(asn.AsnDetailList.Count > 0)
            {
                // This loops over every line of the receipt, including lines that existed before
                // this call. Earlier lines have their disk advice refreshed and are checked
                // against the quota again.
                asn.AsnDetailList.ForEach(asnDtl => {
                    var asnDiskList = AppRuntime.Service.Resolve<AsnService>().GetAsnDiskListData(asnDtl.Id, asnDtl.IsEncodingDisk, null);
                    if (asnDiskList.Count > 0)
                    {
                        // Only disks that are neither received nor grounded take the line's
                        // receiving location as their advised location.
                        asnDiskList.Where(p => !p.IsReceive && !p.IsGrounding).ForEach(p =>
                        {
                            p.AdviseStorageLocationId = asnDtl.ReceiveStorageLocationId;
                            p.AdviseStorageLocation = asnDtl.ReceiveStorageLocation;
                        });

                        RepositoryFactory.Save(asnDiskList);
                    }

                    //校验生产订单Bom的定额
                    if(asn.OrderType == OrderType.AWO)
                    {
                        var wo = RF.GetById<WorkOrder>(asn.WorkOrderId);
                        if(wo == null)
                            throw new ValidationException("生产订单不能为空！");

                        var bom = wo.BomList.Where(p=> p.ItemId == asnDtl.ItemId && p.FmaterialType == FMaterialTypeEnum.配料).FirstOrDefault();
                        if(bom == null)
                            throw new ValidationException("该单据所选生产订单不存在物料[{0}]的工单Bom!".L10nFormat(asnDtl.Item.Code));

                        // The line's own Id is excluded, so a line that was already saved is not
                        // counted against itself when it is checked again.
                        var usedItemQty = AppRuntime.Service.Resolve<AsnController>().GetBomUsedItemQty(wo.Id, 
                            asnDtl.ItemId, asnDtl.Id);

                        // This check must come before the division below. Both a null and a zero
                        // denominator are rejected.
                        if(bom.FDenominator == null || bom.FDenominator == 0)
                            throw new ValidationException("物料[{0}]Bom的单机定额分母为0，请检查异常数据!".L10nFormat(asnDtl.Item.Code));

                        // The remaining quota is numerator × planned quantity ÷ denominator, minus
                        // what other receipt lines already expect. For example, numerator 2,
                        // denominator 1, plan 100 and 150 already used gives 50, so an expected
                        // quantity of 60 is rejected. A missing numerator counts as 0.
                        decimal? needItemQty = (bom.FNumerator ?? 0) * wo.PlanQty / bom.FDenominator - usedItemQty;
                        if (asnDtl.ExpectQty > needItemQty)
                            throw new ValidationException("物料[{0}]对应明细行的预期数量不能超过工单BOM单机定额分子*生产订单计划数量÷工单BOM单机定额分母-生产订单该物料的其他收货明细的预期数量之和[{1}]".L10nFormat(bom.Item.Code, needItemQty));

                        // Links the line to the bill-of-material row it was checked against.
                        asnDtl.SourceKey = bom.ErpKey;
                    }


                });
            }

            // The receipt and its new lines are saved only here, after every line has passed the
            // quota check. Disk lists are saved earlier, inside the loop.
            RepositoryFactory.Save(asn);
        }

        /// <summary>
        /// 根据名称查询用户的查询方案
        /// </summary>
        /// <param name="moduleKey">模块键</param>
        /// <param name="defaultName">查询方案名称</param>
        /// <param name="empId">用户Id</param>
        /// <returns>查询方案</returns>
        public virtual EntityQuery GetEntityQueryByName(string moduleKey, string defaultName, double empId)
        {
            // Only the current user's own private query with this name and module matches. Shared
            // queries are ignored.
            var list =
                Query<EntityQuery>().Where(p => p.Name == defaultName && p.ModuleKey == moduleKey
                && p.ShareType == QueryShareType.Self && p.CreateBy == empId).FirstOrDefault();

            return list;
        }

        public virtual void SaveEntityQuery<T>(T criteria, string moduleKey, string defaultName)
        {
            var entityQuery = AppRuntime.Service.Resolve<AsnController>().GetEntityQueryByName(moduleKey, defaultName, AppRuntime.IdentityId);

            // The first save for a name creates a private query owned by the current user.
            if (entityQuery == null)
            {
                entityQuery = new EntityQuery();
                entityQuery.Name = defaultName;
                entityQuery.ShareType = QueryShareType.Self;
                entityQuery.ModuleKey = moduleKey;
                entityQuery.CreateBy = AppRuntime.Identity.Id;

                entityQuery.CriteriaString = JsonConvert.SerializeObject(criteria);

                RepositoryFactory.Save(entityQuery);
            }
            else
            {
                string criteriaString = JsonConvert.SerializeObject(criteria);

                // The query is saved only when its serialized criteria differ from the stored
                // text, so unchanged settings cause no write.
                if (entityQuery.CriteriaString != criteriaString)
                {
                    entityQuery.CriteriaString = criteriaString;
                    RepositoryFactory.Save(entityQuery);
                }
            }
        }

        /// <summary>
        /// 根据ASN单号集合获取ASN集合
        /// </summary>
        /// <param name="noList">单号集合</param>
        /// <returns>ASN集合</returns>
        public virtual EntityList<Asn> GetAsnListByNo(List<string> noList, EagerLoadOptions elo = null)
        {
            return noList.SplitContains(nos =>
            {
                var query = this.Query<Asn>()
                .Where(p => nos.Contains(p.No));

                return query.ToList(null, elo);
            });
        }

        /// <summary>
        /// 根据打印标签Id修改对应打印标签的源数据sourceData
        /// </summary>
        /// <param name="labelIds">打印标签集合</param>
        public virtual void UpdatePackingLabelExSourceData(List<double> labelIds)
        {
            var list = this.Query<PackingLabelEx>()
                .Where(p => labelIds.Contains(p.Id))
                .ToList();
            list.ForEach(w => {
                // Labels with no delivery line number keep their existing source data.
                if (!w.DeliveryLineNo.IsNullOrEmpty())
                {
                    w.SourceData = w.DeliveryLineNo;
                }
            });
            RepositoryFactory.Save(list);
        }

        /// <summary>
        /// 根据SN集合获取Asn接收SN集合
        /// </summary>
        /// <param name="snList">SN集合</param>
        /// <returns>Asn接收SN集合</returns>
        public virtual EntityList<AsnSn> GetAsnSnList(List<string> snList, EagerLoadOptions elo = null)
        {
            // Duplicate serials are removed before querying.
            return snList.Distinct().SplitContains(sns =>
            {
                var query = this.Query<AsnSn>()
                .Where(p => sns.Contains(p.SN));

                return query.ToList(null, elo);
            });
        }

        /// <summary>
        /// 根据收货明细主键获取Asn接收SN集合
        /// </summary>
        /// <param name="AsnDetailIds">收货明细主键</param>
        /// <returns>Asn接收SN集合</returns>
        public virtual EntityList<AsnSn> GetAsnSnList(List<double> AsnDetailIds, EagerLoadOptions elo = null)
        {
            // Duplicate line Ids are removed before querying.
            return AsnDetailIds.Distinct().SplitContains(Ids =>
            {
                var query = this.Query<AsnSn>()
                .Where(p => Ids.Contains(p.AsnDetailId));

                return query.ToList(null, elo);
            });
        }

        /// <summary>
        /// 根据ASN单主键获取Asn接收SN集合
        /// </summary>
        /// <param name="AsnIds">ASN单主键</param>
        /// <returns>Asn接收SN集合</returns>
        public virtual EntityList<AsnSn> GetAsnSnByAsnList(List<double> AsnIds, EagerLoadOptions elo = null)
        {
            // Duplicate receipt Ids are removed before querying.
            return AsnIds.Distinct().SplitContains(Ids =>
            {
                var query = this.Query<AsnSn>()
                .Where(p => Ids.Contains(p.AsnId));

                return query.ToList(null, elo);
            });
        }

        /// <summary>
        /// 根据ASN明细ID集合查询指定的明细集合
        /// </summary>
        /// <param name="asnDtlIds">ASN明细ID集合</param>
        /// <returns>ASN明细集合</returns>
        public virtual EntityList<AsnDetail> GetAsnDetailList(List<double> asnDtlIds)
        {
            return asnDtlIds.SplitContains(ids =>
            {
                var query = this.Query<AsnDetail>()
                .Where(p => ids.Contains(p.Id));

                return query.ToList();
            });
        }

        /// <summary>
        /// 根据ASN单主键集合查询明细集合
        /// </summary>
        /// <param name="asnIds">ASN单主键集合</param>
        /// <returns>ASN明细集合</returns>
        public virtual EntityList<AsnDetail> GetAsnDetailsByAsnIds(List<double> asnIds, EagerLoadOptions eagerLoadOptions = null)
        {
            return asnIds.SplitContains(ids =>
            {
                var query = this.Query<AsnDetail>()
                .Where(p => ids.Contains(p.AsnId));

                return query.ToList(null, eagerLoadOptions);
            });
        }

        /// <summary>
        /// 获取随货送货单
        /// </summary>
        /// <returns>随货送货单</returns>
        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetail()
        {
            var query = this.Query<AsnDeliveryDetail>();
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetailDataSourceKeys(List<string> SourceKeyList)
        {
            var query = this.Query<AsnDeliveryDetail>();
            return SourceKeyList.SplitContains(nos =>
            {
                query.Where(p => SourceKeyList.Contains(p.SourceKey)).ToList();

                return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 通过Asn编号查询出ASN行规划
        /// </summary>
        /// <param name="asnNos">ASN单号集合</param>
        /// <returns>ASN行规划集合</returns>
        public virtual EntityList<AsnSchedule> GetAsnSchedulesByAsnNo(List<string> asnNos)
        {
            return asnNos.SplitContains(nos =>
            {
                var query = this.Query<AsnSchedule>()
                 .Where(p => nos.Contains(p.Asn.No));                

                return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 更新Asn修改日期
        /// </summary>
        /// <param name="asnId">ASN单主键</param>
        public virtual void UpdateAsnUpdateDate(double asnId)
        {
            // Sets the update date straight in the database, without loading the receipt, using
            // local server time.
            DB.Update<Asn>()
                .Set(p => p.UpdateDate, DateTime.Now)
                .Where(p => p.Id == asnId)
                .Execute();
        }

        public virtual EntityList<PackingLabelEx> GetPackingLabelsByAsnId(double asnId)
        {
            var list = Query<PackingLabelEx>()
                .Join<Asn>((x, y) => y.Id == asnId && x.AsnNo == y.No && x.IsScrapped != true)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            return list;
        }

        public virtual string AdjustAsn()
        {
            var successCount = 0;
            var failCount = 0;
            var msg = string.Empty;
            var adjustAsns = GetAdjustAsns();
            // With nothing flagged, the summary reports zero records and no adjustment runs.
            if (adjustAsns.Count <= 0)
                return "执行总记录[0]条";

            // Each receipt is adjusted on its own. A failure is counted, its message is appended,
            // and the loop moves on to the next receipt.
            foreach (var asn in adjustAsns)
            {
                try
                {
                    AppRuntime.Service.Resolve<IAllocate>().AsnCreateFinishInventoryAdjust(asn.Id);
                    successCount++;
                }
                catch (Exception e)
                {
                    failCount++;
                    msg += "ASN[{0}]调整失败:{1}".L10nFormat(asn.No, e.Message.ToString());
                    continue;
                }
            }
            return "执行总记录[{0}]条，成功[{1}]条，失败[{2}]条。{3}".L10nFormat(adjustAsns.Count, successCount, failCount, msg);
        }

        public virtual EntityList<Asn> GetAdjustAsns()
        {
            // Each run takes only the first page of 10 flagged receipts.
            var asn = Query<Asn>()
                .Where(s => s.IsAdjust)
                .ToList(new PagingInfo(1, 10));
            return asn;
        }

        public virtual EntityList<Asn> GetAsnsById(List<double> asnIds)
        {
            var asns = Query<Asn>()
                .Where(p => asnIds.Contains(p.Id))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // Throws only when none of the Ids match. A partial match returns what was found.
            if (asns.Count == 0)
                throw new ValidationException("查找不到任一ASN单据".L10N());
            return asns;
        }

        public virtual EntityList<Asn> GetAsnsByIds(List<double> asnIds, EagerLoadOptions eagerLoadOptions = null)
        {
            var asns = Query<Asn>()
                .Where(p => asnIds.Contains(p.Id))
                .ToList(null, eagerLoadOptions);
            return asns;
        }

        public virtual Asn GetAsnById(double id, EagerLoadOptions eagerLoadOptions=null)
        {
             // Returns null when no receipt has this Id.
             return Query<Asn>().Where(p => id == p.Id).ToList(null, eagerLoadOptions).FirstOrDefault();
        }

        public virtual EntityList<Item> GetBomReturnItemData(Asn asn, PagingInfo info, string keyword)
        {
            var wo = RF.GetById<WorkOrder>(asn.WorkOrderId);
            if(wo != null)
            {
                // Only batching-type bill-of-material rows offer items. When there is no
                // production order or no such row, an empty list is returned.
                var items = wo.BomList.Where(p => p.FmaterialType == FMaterialTypeEnum.配料)
                    .Select(p => p.Item).ToList();
                if (items.Any())
                {
                    if (!keyword.IsNullOrEmpty())
                    {
                        items = items.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword)).ToList();
                    }


                    // Page numbers start at 1. For example, page 2 with size 20 skips the first 20
                    // items. The keyword filter runs in memory and matches either code or name.
                    return items.Skip((info.PageNumber - 1) * info.PageSize)
                        .Take(info.PageSize).AsEntityList();
                }
            }
            return new EntityList<Item>();
        }

        public virtual decimal GetBomUsedItemQty(double workOrderId, double itemId, double asnDtlId)
        {
            // Counts lines of non-cancelled AWO receipts for the same production order and item,
            // leaving out the given line.
            var asnDtlList = Query<AsnDetail>()
                        .Join<Asn>((x, y) => x.AsnId == y.Id && y.WorkOrderId == workOrderId
                        && x.ItemId == itemId && x.Id != asnDtlId && y.AsnState != AsnState.Cancel && y.OrderType == OrderType.AWO).ToList();

            // Returns 0 when no line matches, so the quota check subtracts nothing.
            if (!asnDtlList.Any())
                return 0;

            var usedItemQty = asnDtlList.Sum(p => p.ExpectQty);

            return usedItemQty;
        }

        public virtual EntityList<AsnDetail> GetBomUsedAsnDetails(double workOrderId, List<double> itemIdList)
        {
            var asnDtlList = Query<AsnDetail>()
                        .Join<Asn>((x, y) => x.AsnId == y.Id && y.WorkOrderId == workOrderId
                        && itemIdList.Contains(x.ItemId) && y.AsnState != AsnState.Cancel && y.OrderType == OrderType.AWO).ToList();

            return asnDtlList;
        }

        public virtual void IsSaveOrAudit(string asnNo)
        {
           
            var asn = Query<Asn>().Where(p => p.No == asnNo).FirstOrDefault();
            if (asn == null)
                throw new ValidationException("该ASN单不存在!".L10N());
            // Labels can be generated only for receipts in the saved or audited state.
            if (asn.AsnState != AsnState.Save && asn.AsnState != AsnState.Audit)
                throw new ValidationException("asn单不是保存或审核状态不允许生成标签！".L10N());
        }

        public virtual void IsSaveOrAudit(string asnNo, string lineNo)
        {
            var asn = Query<Asn>().Where(p => p.No == asnNo).ToList(null,new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
            if (asn == null)
                throw new ValidationException("该ASN单不存在!".L10N());

            if (asn.IsEnableDelivery)
            {
                AsnDeliveryDetail asnDtl = asn.AsnDeliveryDetailList.Where(p => p.LineNo == lineNo).FirstOrDefault();
            }
            else
            {
                AsnDetail asnDtl = asn.AsnDetailList.Where(p => p.LineNo == lineNo).FirstOrDefault();
                // For receipts without delivery details, the matching line must itself be saved or
                // audited.
                if (asnDtl.AsnState != AsnState.Save && asnDtl.AsnState != AsnState.Audit)
                    throw new ValidationException("该ASN单该行收货明细不是保存或审核状态，不允许再生成标签！".L10N());
            }
        }
    }
}

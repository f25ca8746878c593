/*
 * Reads and updates demand management records for planning. Two queries return demands that still
 * have unassigned quantity: one returns demands due by a deadline, with the customer name joined
 * in, and the other returns demands inside a forecast date window. Each row is projected into a
 * demand shape used by the algorithms, with the remaining quantity computed as Qty minus
 * AssignQty. Other methods look up demands by sales code and set their raw material date, handing
 * the code or id lists to SplitContains or SplitDataExecute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.CSM.Customers;
using CYVIVO.APS.Common;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Demands;
using CYVIVO.APS.Common.MrpDatas;

namespace CYVIVO.APS.MRP.DemandManagements
{
    public class DemandManagementDao : BaseDao<DemandManagement>
	{
        public virtual List<DemandInfo> GetAssignDemandManagements(DateTime deadline)
        {
            // Keeps demands due on or before the deadline that are not in state 物料分配完成 and whose
            // Qty exceeds AssignQty, so Qty 100 with AssignQty 60 gives PlanAmount 40. The left
            // join keeps demands without a matching customer, and the product fields copy the item
            // fields. Start date, end date and delivery all equal RequireDelivery.
            List<DemandInfo> result = Query()
                .Where(p => p.RequireDelivery <= deadline
                        && (int)p.DemandState != (int)DemandState.物料分配完成
                        && p.Qty > p.AssignQty)
                .LeftJoin<Customer>((p, c) => p.CustomerId == c.Id)
                .Select((p, c) => new
                {
                    Id = p.Id,//需求管理Id
                    ItemId = p.ItemId,//物料Id
                    ItemExtProp = p.ItemExtProp,//物料附属属性
                    ItemExtPropName = p.ItemExtPropName,//物料附属属性名称
                    ProductId = p.ItemId,//产品Id
                    ProductExtProp = p.ItemExtProp,//产品附属属性
                    ProductExtPropName = p.ItemExtPropName,//产品附属属性名称
                    CustomerId = p.CustomerId,//客户Id
                    SaleCode = p.Code,//销售单号
                    LineNo = p.LineNo,//销售行号
                    PlanAmount = p.Qty-p.AssignQty,//剩余规划数量
                    RequireStartDate = p.RequireDelivery,//需求开始日期
                    RequireEndDate = p.RequireDelivery,//需求结束日期
                    Delivery = p.RequireDelivery,//交货日期
                    CustomerName = c.Name,//客户名称
                    ProductBomId =p.ProductBomId,//产品主制程Id
                })
                .ToList<DemandInfo>();//DemandInfo对象是在Kitting模块里的方案模板算法的需求信息类定义的对象结构一样就行不一定必需用DemandInfo作为返回值定义。
            // SetSaleCodeLineNo runs on each materialised DemandInfo after the query, not inside
            // the database projection.
            result.ForEach(p => p.SetSaleCodeLineNo());
            return result;
        }

        /// <summary>
        /// 获取指定销售单号的需求管理
        /// </summary>
        /// <param name="saleCodes">销售单号</param>
        /// <returns>需求管理id、Code（销售单号）、销售单行号</returns>
        public virtual List<IdTwoStringObject> GetDemandManagement(List<string> saleCodes)
        {
            // The callback runs one query against the code list it receives and maps each record
            // to Id, Code as Value1 and LineNo as Value2. A sales code with several lines yields
            // several entries.
            var result = saleCodes.SplitContains((tmpCodes) =>
            {
                return Query().Where(p => tmpCodes.Contains(p.Code))
                    .Select(p => new
                    {
                        Id = p.Id,
                        Value1 = p.Code,
                        Value2 = p.LineNo
                    }).ToList<IdTwoStringObject>();
            });

            return result;
        }

        public virtual void UpdateRawMaterialDate(List<Double> demandIds, DateTime? rawMaterialDate)
        {
            // Each callback issues one UPDATE that sets RawMaterialDate, which may be null, on the
            // ids it receives. 1000 is passed to SplitDataExecute as its second argument.
            demandIds.SplitDataExecute((tmpDemandIds)=>{
                DB.Update<DemandManagement>().Set(p => p.RawMaterialDate, rawMaterialDate)
                   .Where(p => tmpDemandIds.Contains(p.Id)).Execute();
            },1000);
        }

        /// <summary>
        /// 获取未完全分配的预测需求
        /// </summary>
        /// <param name="beginDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <returns>预测需求，未完全分配、需求需求日期、给定开始日期和结束日期</returns>
        public virtual List<ForeDemandInfo> GetForecastDemandManagements(DateTime? beginDate, DateTime? endDate)
        {
            // The filter reads beginDate.Value and endDate.Value, so callers are expected to pass
            // both dates; the window includes both ends. There is no customer join,
            // DemandManagementId repeats Id, and PlanAmount and DemandQty both hold the remaining
            // quantity.
            List<ForeDemandInfo> result = Query()
                .Where(p => (int)p.DemandState != (int)DemandState.物料分配完成 && p.Qty > p.AssignQty
                && p.RequireDelivery >= beginDate.Value && p.RequireDelivery <= endDate.Value)
                .Select(p => new
                {
                    Id = p.Id,//预测需求管理Id
                    ItemId = p.ItemId,//物料Id
                    CustomerId = p.CustomerId,//客户Id
                    DemandManagementId = p.Id,//需求管理ID
                    SaleCode = p.Code,//预测需求号
                    LineNo = p.LineNo,//预测需求行号
                    PlanAmount = p.Qty - p.AssignQty,//剩余规划数量
                    DemandQty = p.Qty - p.AssignQty,//数量
                    RequireDate = p.RequireDelivery,//需求日期
                    Delivery = p.RequireDelivery,//需求日期
                    ProductBomId = p.ProductBomId,//产品主制程Id
                })
                .ToList<ForeDemandInfo>();//DemandInfo对象是在Kitting模块里的方案模板算法的需求信息类定义的对象结构一样就行不一定必需用DemandInfo作为返回值定义。
            return result;
        }

    }
}

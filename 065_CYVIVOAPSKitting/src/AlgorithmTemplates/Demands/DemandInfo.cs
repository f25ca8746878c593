/*
 * Header of one demand: the product being made, the part item, the order, plan and work-order
 * codes, dates, demand type and release status. GetKey builds the "type|id" string that
 * DemandDetailInfo.GetDemandKey also produces, and that string joins the header to its material
 * lines. After extraction, SetItemInfo fills product and part code and name from the item
 * dictionary. SetSaleCodeLineNo folds the sale line number into SaleCode. SourceSupplyInfo can
 * point back to the supply this demand was derived from.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Items;
using CYVIVO.APS.Common.Tools;

using CYVIVO.Items.ProductBoms.Models;

using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.ItemKittingConfigs;
using CYVIVO.APS.Common.Expressions;
namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Demands
{
    /// <summary>
    /// 需求信息
    /// </summary>
    [Serializable]
    public class DemandInfo
    {
        public double Id { get; set; }


        /// <summary>
        /// 产品物料
        /// </summary>
        public double ProductId { get; set; }

        [Expression("物料编码", 1, ExpressionConfig.Equal)]
        public string ProductCode { get; set; }

        [Expression("物料名称", 2, ExpressionConfig.Equal)]
        public string ProductName { get; set; }

        public string ProductExtProp { get; set; }


        public string ProductExtPropName { get; set; }


        /// <summary>
        /// 产品详细属性
        /// </summary>
        public List<ItemPropertyInfo> ProductPropertyInfoList { get; set; }

        /// <summary>
        /// 零件物料
        /// </summary>
        public double ItemId { get; set; }

        public string ItemCode { get; set; }


        public string ItemName { get; set; }

        public string ItemExtProp { get; set; }


        public string ItemExtPropName { get; set; }


        /// <summary>
        /// 零件详细属性
        /// </summary>
        public List<ItemPropertyInfo> ItemPropertyInfoList { get; set; }


        /// <summary>
        /// 制程Id
        /// </summary>
        public double RouteId { get; set; }

        /// <summary>
        /// 物料类型
        /// </summary>
        public ItemType Type { get; set; }

        /// <summary>
        /// 物料产品型号
        /// </summary>
        public double ProductModelId { get; set; }

        /// <summary>
        /// 工厂
        /// </summary>
        public double? FactoryId { get; set; }

        /// <summary>
        /// 客户Id工段
        /// </summary>
        public double? CustomerId { get; set; }

        /// <summary>
        /// 客户名称工段
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 销售单编码
        /// </summary>
        public string SaleCode { get; set; }


        /// <summary>
        /// 销售单行号
        /// </summary>
        public string LineNo { get; set; }


        /// <summary>
        /// Order-chain codes; the constructor sets them to empty strings so concatenation and
        /// comparison do not meet null.
        /// </summary>
        public string AboveOrderCode { get; set; }


        public string TopOrderCode { get; set; }


        public double OrderID { get; set; }

        [Expression("生产订单编码", 4, ExpressionConfig.Equal)] 
        public string OrderCode { get; set; }


        public double? TechOrderId { get; set; }

        [Expression("工艺单编码", 3, ExpressionConfig.Equal)] 
        public string TechOrderCode { get; set; }


        public string WoNo { get; set; }


        public string PlanID { get; set; }


        public string PlanCode { get; set; }


        public string PlanTaskDetailId { get; set; }

        [Expression("生产数量", 5, ExpressionConfig.LargeText)] 
        public decimal PlanAmount { get; set; }


        /// <summary>
        /// 产品提前期
        /// </summary>
        public decimal ProductAdvance { get; set; }

        /// <summary>
        /// 开工时间
        /// </summary>
        public DateTime RequireStartDate { get; set; }


        /// <summary>
        /// 完工时间
        /// </summary>
        public DateTime RequireEndDate { get; set; }


        /// <summary>
        /// Delivery date, separate from the required start and end dates.
        /// </summary>
        public DateTime Delivery { get; set; }

        [Expression("需求类型", 7, ExpressionConfig.Equal)]
        /// <summary>
        /// 需求类型
        /// </summary>
        public DemandSourceType DemandType { get; set; }

        /// <summary>
        /// 下达状态标记
        /// </summary>
        public ReleaseStatus ReleaseStatus { get; set; }

        /// <summary>
        /// 已分配标记
        /// </summary>
        public bool AssignMarking { get; set; }

        /// <summary>
        /// 关联备料补料供给
        /// </summary>
        public SupplyInfo SourceSupplyInfo { get; set; }

        public double? ProductBomId { get; set; }

        /// <summary>
        /// RouteId -1 acts as the default when no route is set. The order and plan codes start
        /// empty, while SaleCode, LineNo, WoNo and PlanID stay null until assigned.
        /// </summary>
        public DemandInfo()
        {
            this.RouteId = -1d;
            this.AssignMarking = false;
            this.AboveOrderCode = string.Empty;
            this.TopOrderCode = string.Empty;
            this.OrderCode = string.Empty;
            this.TechOrderCode = string.Empty;
            this.PlanCode = string.Empty;
        }

        public string GetKey()
        {
            // For example, enum value 1 with Id 7 gives "1|7". The double Id is formatted with
            // ToString, so a whole number has no decimal part.
            var result = ((int)this.DemandType) + "|" + this.Id.ToString();
            return result;
        }

        /// <summary>
        /// 设置物料详细信息
        /// </summary>
        /// <param name="dicItemInfo"></param>
        public void SetItemInfo(Dictionary<double, ItemProductLeadDay> dicItemInfo)
        {
            ItemProductLeadDay itemInfo = null;
            // The product lookup sets only code and name. The part lookup below also sets model
            // and type. Ids missing from the dictionary leave their fields unchanged.
            if (dicItemInfo.TryGetValue(this.ProductId, out itemInfo))
            {
                this.ProductCode = itemInfo.Code;
                this.ProductName = itemInfo.Name;
            }
            if (dicItemInfo.TryGetValue(this.ItemId, out itemInfo))
            {
                this.ItemCode = itemInfo.Code;
                this.ItemName = itemInfo.Name;
                // A null model id becomes 0.
                this.ProductModelId = itemInfo.ProductModelId ?? 0;
                this.Type = itemInfo.Type;
            }
        }

        public void SetSaleCodeLineNo()
        {
            // Runs only when LineNo is non-empty, so calling it a second time does nothing.
            if (StringExtension.IsNotEmpty(this.LineNo))
            {
                // For example, SaleCode "SO1" with LineNo "3" becomes "SO1_3". A null SaleCode
                // concatenates as empty and gives "_3".
                this.SaleCode = SaleCode + "_" + this.LineNo;
                // Clearing LineNo stops a repeat call from appending the line number again.
                this.LineNo = string.Empty;
            }
        }
    }
}

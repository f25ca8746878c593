/*
 * One material line of a demand: an item, the quantity it needs, and how much has been assigned to
 * it so far. It is linked to its parent DemandInfo through GetDemandKey, which builds the same
 * "type|id" string as DemandInfo.GetKey. Item code, name, source type, model and type arrive later
 * through SetItemInfo, from the item dictionary held on the template. RemainQty is recomputed on
 * every read, so raising AssignQty lowers it at once.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Items;
using CYVIVO.APS.Common.Tools;

using CYVIVO.Items.ProductBoms.Models;

using CYVIVO.Items.ProductBoms;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.ItemKittingConfigs;
using CYVIVO.APS.Common.Expressions;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Demands
{
    /// <summary>
    /// 需求齐套细项  跟直供需求 层级一样   需同步单据数量
    /// </summary>
    [Serializable]
    public class DemandDetailInfo
    {
        public double Id { get; set; }

        /// <summary>
        /// 关联需求Id
        /// </summary>
        public double DemandId { get; set; }

        [Expression("需求类型", 1, ExpressionConfig.Equal)] 
        public DemandSourceType DemandType { get; set; }
       

        public double ItemId { get; set; }

        [Expression("物料编码", 2, ExpressionConfig.MicroText)]
        public string ItemCode { get; set; }

        [Expression("物料名称", 3, ExpressionConfig.MicroText)]
        public string ItemName { get; set; }

        public string ItemExtProp { get; set; }


        public string ItemExtPropName { get; set; }


        public double ProductModelId { get; set; }


        /// <summary>
        /// The Expression attributes give a label, an order number and a comparison kind for the
        /// properties that can be filtered on.
        /// </summary>
        [Expression("需求日期", 7, ExpressionConfig.Equal)]
        /// <summary>
        /// 需求开始日期
        /// </summary>
        public DateTime RequireStartDate { get; set; }


        /// <summary>
        /// 消耗 单个需求所得数量
        /// </summary>
        public decimal UnitQty { get; set; }


        /// <summary>
        /// 损耗率
        /// </summary>
        public decimal? LossRate { get; set; }


        [Expression("需求数量", 4, ExpressionConfig.Equal)]
        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal RequireQty { get; set; }



        [Expression("来源类型", 5, ExpressionConfig.Equal)]
        public ItemSourceType? ItemSourceType { get; set; }


        [Expression("物料类型", 6, ExpressionConfig.Equal)]
        public ItemType Type { get; set; }

        public List<ItemPropertyInfo> PropertyInfoList { get; set; }

        /// <summary>
        /// 由套料物料关系而来,是否关键物料
        /// </summary>
        public bool IsCritical { get; set; }

        /// <summary>
        /// 由套料物料关系而来,是否影响齐套
        /// </summary>
        public bool IsAffectKitting { get; set; }

        /// <summary>
        /// 是否过滤供给范围
        /// </summary>
        public bool IsFilterRange { get; set; }

        public double? ProcessTechOrderBomId { get; set; }


        [Expression("客户名称", 8, ExpressionConfig.MicroText)]
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }

        public double? ProductBomId { get; set; }
       

        /// <summary>
        /// 已分配数量
        /// </summary>
        public decimal AssignQty { get; set; }

        /// <summary>
        /// 剩余数量
        /// </summary>
        public decimal RemainQty
        {
            get
            {
                // No clamping is done: RequireQty 10 with AssignQty 4 gives 6, and with AssignQty
                // 12 it gives -2.
                return this.RequireQty - this.AssignQty;
            }
        }

        /// <summary>
        /// 分配模式
        /// </summary>
        public AssignMode AssignMode { get; set; }

        /// <summary>
        /// 已分配标记
        /// </summary>
        public bool AssignMarking { get; set; }

        /// <summary>
        /// The property list starts empty rather than null, so callers can pass it to
        /// SetPropertyGroup or IntersectPropertyGroup without a null check.
        /// </summary>
        public DemandDetailInfo()
        {
            this.AssignMarking = false;
            this.AssignQty = 0m;
            this.PropertyInfoList = new List<ItemPropertyInfo>();
        }

        /// <summary>
        /// 需求Key
        /// </summary>
        /// <returns></returns>
        public string GetDemandKey()
        {
            // Uses DemandId, not Id, so every detail of a demand shares one key. For example, a
            // type whose enum value is 2 with DemandId 15 gives "2|15". MrpDemandMaterialPool and
            // MrpDemandExtractionManager group details by this key.
            var result = ((int)this.DemandType) + "|" + this.DemandId.ToString();
            return result;
        }

        public string GetDemandDetailKey()
        {
            // Same format as GetDemandKey but built from this detail's own Id, so it names the
            // line rather than its parent demand.
            var result = ((int)this.DemandType) + "|" + this.Id.ToString();
            return result;
        }

        public bool IsSameItem(double itemId, List<ItemPropertyInfo> propertyInfoList)
        {
            // The item ids must be equal, and the property lists must also pass
            // IntersectPropertyGroup. Either check failing means not the same item.
            return this.ItemId == itemId
                 && propertyInfoList.IntersectPropertyGroup(this.PropertyInfoList);
        }

        /// <summary>
        /// 设置详细信息
        /// </summary>
        /// <param name="dicItemInfo"></param>
        public void SetItemInfo(Dictionary<double, ItemProductLeadDay> dicItemInfo)
        {
            ItemProductLeadDay itemInfo = null;
            // If ItemId is missing from the dictionary, every item field keeps its current value
            // and no error is raised.
            if (dicItemInfo.TryGetValue(this.ItemId, out itemInfo))
            {
                this.ItemCode = itemInfo.Code;
                this.ItemName = itemInfo.Name;
                this.ItemSourceType = itemInfo.ItemSourceType;
                // A null model id on the item info becomes 0.
                this.ProductModelId = itemInfo.ProductModelId ?? 0;
                this.Type = itemInfo.Type;
            }
        }
    }


}

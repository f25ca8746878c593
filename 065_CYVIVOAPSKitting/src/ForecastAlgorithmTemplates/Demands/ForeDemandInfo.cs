using System;
using System.Collections.Generic;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Items;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Demands
{
    /// <summary>
    /// 预测需求
    /// </summary>
    [Serializable]
    public class ForeDemandInfo
    {
        #region Properties

        /// <summary>
        /// Id 主键
        /// </summary>
        public double Id { get;  set; }
        /// <summary>Gets or sets ItemId.</summary>
        public double ItemId { get; set; }
        /// <summary>Gets or sets ItemCode.</summary>
        public String ItemCode { get; set; }

        /// <summary>Gets or sets ItemName.</summary>
        public String ItemName { get; set; }

        /// <summary>Gets or sets RouteId.</summary>
        public double RouteId { get; set; }

        /// <summary>Gets or sets Item  type (example: purchase or manufacturing).</summary>
        public ItemType Type { get; set; }

        /// <summary>Gets or sets Product model Id.</summary>
        public Double ProductModelId { get; set; }
        /// <summary>Gets or sets Factoriy Id.</summary>
        public Double? FactoryId { get; set; }

        /// <summary>Gets or sets Customer Id.</summary>
        public Double? CustomerId { get; set; }
        /// <summary>Gets or sets DemandManagementId.</summary>
        public Double? DemandManagementId { get; set; }

        /// <summary>Gets or sets SaleCode.</summary>
        public string SaleCode { get; set; }

        /// <summary>Gets or sets LineNo.</summary>
        public string LineNo { get; set; }

        /// <summary>Gets or sets PlanAmount.</summary>
        public Decimal PlanAmount { get; set; }

        /// <summary>Gets or sets DemandQty.</summary>
        public Decimal DemandQty { get; set; }

        /// <summary>Gets or sets SaleOrderCoe.</summary>
        public Decimal SaleOrderCoe { get; set; }

        /// <summary>Gets or sets ProductAdvance.</summary>
        public Decimal ProductAdvance { get; set; }

        /// <summary>Gets or sets RequireDate.</summary>
        public DateTime RequireDate { get; set; }

        /// <summary>Gets or sets Delivery.</summary>
        public DateTime Delivery { get; set; }

        /// <summary>Gets or sets DemandType.</summary>
        public DemandSourceType DemandType { get; set; }

        /// <summary>Gets or sets AssignMarking.</summary>
        public bool AssignMarking { get; set; }

        /// <summary>Gets or sets ProductBomId.</summary>
        public Double? ProductBomId { get; set; }

        /// <summary>
        /// 分派数量
        /// </summary>
        public decimal AssignQty { get; set; }

        /// <summary>
        /// 剩余量
        /// </summary>
        /// <value> remain Qtyr.</value>
        public decimal RemainQty => this.DemandQty - this.AssignQty;

        /// <summary>
        /// 单位需求量
        /// </summary>
        public decimal UnitQty => DemandQty / PlanAmount;

        #endregion Properties

        #region Constructors

        /// <summary>
        /// 预测需求
        /// </summary>
        public ForeDemandInfo()
        {
            // -1 marks a demand with no route set.
            this.RouteId = -1;
            this.AssignMarking = false;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// 获取预测需求键值
        /// </summary>
        /// <returns>预测需求键值</returns>
        public string GetKey()
        {
            // The key is "<DemandType as int>|<Id>|<ItemId>". For example, type 2, Id 15 and
            // ItemId 300 give "2|15|300". Two demands count as duplicates only when all three
            // parts print the same.
            string key = ((int)this.DemandType).ToString() + "|" + this.Id.ToString() + "|" + this.ItemId.ToString();
            return key;
        }

        /// <summary>
        /// 设置产品信息
        /// </summary>
        /// <param name="dicItemInfo">产品映射字典</param>
        public void SetItemInfo(Dictionary<double, ItemProductLeadDay> dicItemInfo)
        {
            // A null dictionary, or an ItemId missing from it, leaves code, name, model and type
            // unchanged.
            if (dicItemInfo != null)
            {
                ItemProductLeadDay find = null;
                if (dicItemInfo.TryGetValue(this.ItemId, out find))
                {
                    ItemCode = find.Code;
                    ItemName = find.Name;
                    // A missing product model is stored as 0.
                    this.ProductModelId = find.ProductModelId.GetValueOrDefault();
                    Type = find.Type;
                }
            }
        }

        #endregion Methods
    }
}

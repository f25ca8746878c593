/*
 * Holds one forecast supply: its source type and ID, item, supply date, forecast quantity and the
 * quantity already assigned. The remaining quantity is derived from these. GetKey builds the
 * identity that the supply pool deduplicates on, and SetItemInfo copies code and name from the
 * shared item dictionary.
 */
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Items;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Supplys
{
    /// <summary>
    /// 预测供应信息
    /// </summary>
    [Serializable]
    public class ForeSupplyInfo
    {
        #region 属性字段
        /// <summary>
        /// 供应来源主键数据
        /// </summary>
        public double SupplyId { get; set; }

        /// <summary>
        /// 供应来源类型
        /// </summary>
        public SupplySourceType SupplyType { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 预测ID
        /// </summary>
        public double? ForecastId { get; set; }

        /// <summary>
        /// 供应日
        /// </summary>
        public DateTime SupplyDate { get; set; }

        /// <summary>
        /// 预测数量
        /// </summary>
        public decimal ForecastQty { get; set; }

        /// <summary>
        /// 已分配数量
        /// </summary>
        public decimal AssignQty { get; set; }

        /// <summary>
        /// 剩余可供应数量
        /// </summary>
        public decimal RemainSupplyQty
        {
            get
            {
                // The result is not clamped: ForecastQty 100 with AssignQty 30 gives 70, and an
                // AssignQty above ForecastQty gives a negative value. The pool and Analysis treat
                // such values like zero by keeping only amounts above 0.
                return this.ForecastQty - this.AssignQty;
            }
        }
        #endregion

        #region 相关方法
        /// <summary>
        /// 根据供应来源获取供应ID
        /// </summary>
        /// <returns></returns>
        public string GetKey()
        {
            //供应键格式：供应来源类型 + “|” + 供应项主键
            string key = ((int)this.SupplyType).ToString() + "|" + this.SupplyId.ToString();
            // For example, a SupplyType whose numeric value is 2 with SupplyId 1001 gives
            // "2|1001"; two supplies with the same type and ID share a key.
            return key;
        }

        /// <summary>
        /// 设置物料基础数据
        /// </summary>
        /// <param name="dicItemInfo">物料基础数据字典</param>
        public void SetItemInfo(Dictionary<double, ItemProductLeadDay> dicItemInfo)
        {
            // A null dictionary, or an item missing from it, leaves ItemCode and ItemName as they
            // were.
            if (dicItemInfo != null)
            {
                ItemProductLeadDay itemInfo = null;
                if (dicItemInfo.TryGetValue(this.ItemId, out itemInfo))
                {
                    this.ItemCode = itemInfo.Code;
                    this.ItemName = itemInfo.Name;
                }
            }
        }
        #endregion
    }
}

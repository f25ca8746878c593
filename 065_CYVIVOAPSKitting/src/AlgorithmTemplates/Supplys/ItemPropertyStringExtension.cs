/*
 * Extension that turns an item's property list into its style text by delegating to ToItemExtProp,
 * so both calls give the same string for the same list.
 */
using System.Collections.Generic;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys
{
    /// <summary>
    /// 物料属性列表转为款式文本
    /// </summary>
    public static class ItemPropertyStringExtension
    {
        /// <summary>
        /// 属性列表连成“定义Id:值”的分号文本（按定义Id排序），同一组属性总得到同一文本
        /// </summary>
        public static string ToItemPropertyString(this List<ItemPropertyInfo> propertyInfoList)
        {
            return propertyInfoList.ToItemExtProp();
        }
    }
}

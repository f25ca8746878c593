/*
 * Describes repeated detail lines for one item. RepeatDetailData names the item code and
 * ItemExtPropName, and its Values list holds one RepeatDetailValueData per line number, each with
 * the quantity that can go out of stock.
 */
using System;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common;

using CYVIVO.WMS;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using System.Collections.Generic;

namespace CYVIVO.WMS.Common.Datas
{ 
    /// <summary>
    /// 明细重复数据
    /// </summary>
    [Serializable]
    public class RepeatDetailData
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { set; get; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemExtPropName { set; get; }
        /// <summary>
        /// Starts empty, so a new object reports no lines until values are added.
        /// </summary>
        public List<RepeatDetailValueData> Values { set; get; } = new List<RepeatDetailValueData>();
    }

    /// <summary>
    /// 子件要求实体
    /// </summary>
    [Serializable]
    public class RepeatDetailValueData
    {
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo { set; get; }
        /// <summary>
        /// 可以出库的数量
        /// </summary>
        public decimal Qty { set; get; }
    }
}

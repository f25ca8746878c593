/*
 * Carries the inputs and working results of a packing assignment in one serializable object. These
 * include flags for under- or over-assignment and auto-confirmation, recommended stock and package
 * data, on-hand rows, per-detail assignment lists and location data.
 */
using System.Collections.Generic;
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
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Packages;

namespace CYVIVO.WMS.Common.Datas
{ 
    /// <summary>
    /// 打包数据
    /// </summary>
    [Serializable]
    public class PackingAssignData
    {

        /// <summary>
        /// 封箱任务路线
        /// </summary>
        public int[] RouteList { set; get; }
        public bool FirstAssgin { set; get; }

        /// <summary>
        /// 是否自动确认分配
        /// </summary>
        public bool IsAutoConfirmAssign { set; get; }

        /// <summary>
        /// 是否允许分配少量
        /// </summary>
        public bool AllowLess { set; get; }
        /// <summary>
        /// 是否允许超量分配
        /// </summary>
        public bool AllowMore { set; get; }
        /// <summary>
        /// 推荐库存ids
        /// </summary>
        public List<double> ItemIds { set; get; } = new List<double>();
        /// <summary>
        /// 推荐箱号信息
        /// </summary>
        public List<PackingOnhandView> PackageOnhands { set; get; } = new List<PackingOnhandView>();
        /// <summary>
        /// Starts as an empty EntityList, so rows can be added without a null check.
        /// </summary>
        public EntityList<LotLpnOnhand> Onhands { get; set; } = new EntityList<LotLpnOnhand>();
        /// <summary>
        /// Keyed by a double id, with each entry holding that key's AssignPackageData list; the
        /// dictionary starts empty.
        /// </summary>
        public Dictionary<double, List<AssignPackageData>> DtlAssignDataDic { get; set; } = new Dictionary<double, List<AssignPackageData>>();
        /// <summary>
        /// Unlike the other collections, Locs has no initializer and stays null until assigned.
        /// </summary>
        public List<StorageLocation> Locs { get; set; }
        public List<StorageLocationSort> LocSortData { get; set; } = new List<StorageLocationSort>();
        /// <summary>
        /// 需要确认的封箱任务明细
        /// </summary>
        public List<double> NeedToConfirmDtlIds { get; set; } = new List<double>();
    }
}

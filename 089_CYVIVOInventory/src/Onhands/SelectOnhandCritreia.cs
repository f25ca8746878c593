/*
 * Carries the conditions a user fills in when selecting onhand stock, as a query-entity Criteria
 * whose values live in managed properties. SR_SelectOnhandCritreia derives from it without adding
 * anything. This gives supplier returns their own query type and label while sharing every
 * condition. The Label attributes are written fully qualified because this file imports
 * CYVIVO.Domain but not CYVIVO.ObjectModel.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 选择库存添加查询条件（各业务的选择库存查询条件由此派生）
    /// </summary>
    [Serializable]
    [QueryEntity]
    [CYVIVO.ObjectModel.Label("选择库存添加查询")]
    public class SelectOnhandCritreia : Criteria
    {
        /// <summary>
        /// WarehouseId is a non-nullable double, so it cannot express "no warehouse" with null.
        /// </summary>
        [CYVIVO.ObjectModel.Label("仓库ID")]
        public static readonly Property<double> WarehouseIdProperty = P<SelectOnhandCritreia>.Register(e => e.WarehouseId);
        /// <summary>
        /// 仓库ID
        /// </summary>
        public double WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// Item code and name are separate text conditions; unlike the warehouse, the item is not
        /// given by id here.
        /// </summary>
        [CYVIVO.ObjectModel.Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SelectOnhandCritreia>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SelectOnhandCritreia>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// Location is given by code as LocCode, whereas OnhandQueryDataBase names the same
        /// condition StorageLocationCode.
        /// </summary>
        [CYVIVO.ObjectModel.Label("库位编码")]
        public static readonly Property<string> LocCodeProperty = P<SelectOnhandCritreia>.Register(e => e.LocCode);
        /// <summary>
        /// 库位编码
        /// </summary>
        public string LocCode
        {
            get { return GetProperty(LocCodeProperty); }
            set { SetProperty(LocCodeProperty, value); }
        }

        /// <summary>
        /// LotCode is text, matching LotOnhand.LotCode rather than its LotId reference.
        /// </summary>
        [CYVIVO.ObjectModel.Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<SelectOnhandCritreia>.Register(e => e.LotCode);
        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// The owner code is ShipperCode here, while LotOnhand, OnhandParam and OnhandQueryDataBase
        /// call it StorerCode. Code copying values between these types must map the names itself.
        /// </summary>
        [CYVIVO.ObjectModel.Label("货主编码")]
        public static readonly Property<string> ShipperCodeProperty = P<SelectOnhandCritreia>.Register(e => e.ShipperCode);
        /// <summary>
        /// 货主编码
        /// </summary>
        public string ShipperCode
        {
            get { return GetProperty(ShipperCodeProperty); }
            set { SetProperty(ShipperCodeProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("LPN")]
        public static readonly Property<string> LpnProperty = P<SelectOnhandCritreia>.Register(e => e.Lpn);
        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        /// <summary>
        /// Project and task are text, like ProjectNo and TaskNo on LotOnhand.
        /// </summary>
        [CYVIVO.ObjectModel.Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<SelectOnhandCritreia>.Register(e => e.ProjectNo);
        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<SelectOnhandCritreia>.Register(e => e.TaskNo);
        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// Nullable, so null leaves the state unset. Assigning any alias, such as 合格, stores the
        /// same value as Normal, because aliases share it.
        /// </summary>
        [CYVIVO.ObjectModel.Label("库存状态")]
        public static readonly Property<OnhandState?> OnhandStateProperty = P<SelectOnhandCritreia>.Register(e => e.OnhandState);
        /// <summary>
        /// 库存状态
        /// </summary>
        public OnhandState? OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }

        /// <summary>
        /// A separate switch beside ItemExtProp, so a criteria can hold an extension property value
        /// and this flag at the same time.
        /// </summary>
        [CYVIVO.ObjectModel.Label("忽略物料扩展属性")]
        public static readonly Property<bool> IsIgnoreItemExtPropProperty = P<SelectOnhandCritreia>.Register(e => e.IsIgnoreItemExtProp);
        /// <summary>
        /// 忽略物料扩展属性
        /// </summary>
        public bool IsIgnoreItemExtProp
        {
            get { return GetProperty(IsIgnoreItemExtPropProperty); }
            set { SetProperty(IsIgnoreItemExtPropProperty, value); }
        }

        /// <summary>
        /// Holds the extension property value under the ItemExtProp name used on LotOnhand, not
        /// ItemExtPropName.
        /// </summary>
        [CYVIVO.ObjectModel.Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<SelectOnhandCritreia>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }
    }

    /// <summary>
    /// 供应商退货选择库存查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [CYVIVO.ObjectModel.Label("退供选择库存查询")]
    public class SR_SelectOnhandCritreia : SelectOnhandCritreia
    {
    }
}

/*
 * Holds the filter values for listing inventory records: item code, item type, warehouse code,
 * special number and work order number. Fetch passes the whole criteria object to
 * RealtimeInventoryService. The service hands it to RealtimeInventoryDao, which applies the
 * filters.
 */
using System;
using CYVIVO;
using CYVIVO.Items;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using static CYVIVO.Domain.P<CYVIVO.APS.Kitting.RealtimeInventorys.RealtimeInventoryCriteria>;

namespace CYVIVO.APS.Kitting.RealtimeInventorys
{
    /// <summary>
    /// 实时库存查询条件实体类
    /// 
    /// </summary>
    [Serializable]
    [Label("实时库存查询条件")]    
    [QueryEntity]
    public class RealtimeInventoryCriteria : Criteria
    {
        #region 属性定义

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = Register(c => c.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// Nullable so that "no type chosen" is distinct from every ItemType value; there is no C#
        /// setter, so the value reaches the object only through the property system.
        /// </summary>
        [Label("基本类型")]
        public static readonly Property<ItemType?> ItemTypeProperty = Register(c => c.ItemType);
        /// <summary>
        /// 基本类型
        /// 物料，资源，工序
        /// </summary>
        public ItemType? ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
        }

        /// <summary>
        /// Filters by warehouse code text rather than by warehouse id.
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = Register(c => c.WarehouseCode);
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }

        [Label("专用号")]
        public static readonly Property<string> SpecialNoProperty = Register(c => c.SpecialNo);
        /// <summary>
        /// 专用号
        /// </summary>
        public string SpecialNo
        {
            get { return GetProperty(SpecialNoProperty); }
            set { SetProperty(SpecialNoProperty, value); }
        }

        [Label("工单编号")]
        public static readonly Property<string> WoNoProperty = Register(c => c.WoNo);
        /// <summary>
        /// 工单编号
        /// </summary>
        public string WoNo
        {
            get { return GetProperty(WoNoProperty); }
            set { SetProperty(WoNoProperty, value); }
        }
        #endregion 属性定义

        /// <summary>
        /// Resolves the service from the runtime container on every fetch, and returns the DAO's
        /// list without any further filtering here.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<RealtimeInventoryService>().QueryDatas(this);
        }
    }
}

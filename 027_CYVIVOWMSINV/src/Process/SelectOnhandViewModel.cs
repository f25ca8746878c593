/*
 * Supports picking on-hand stock to add to an in-warehouse process. The query criteria extend
 * SelectOnhandCritreia with two string filters and hand the whole criteria object to
 * InvProcessController when fetched. SelectOnhandViewModel is tied to those criteria through
 * ConditionQueryType and adds an input quantity to each selectable row.
 */
using System;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Process
{
    /// <summary>
    /// 选择库存添加查询视图
    /// </summary>
    [QueryEntity, Serializable]
    [Label("选择库存添加查询视图")]
    public class InvProcessSelectOnhandCritreia : SelectOnhandCritreia
    {
        /// <summary>
        /// NotLotLpnOnhandIds
        /// </summary>
        public static readonly Property<string> NotLotLpnOnhandIdsProperty = P<InvProcessSelectOnhandCritreia>.Register(e => e.NotLotLpnOnhandIds);
        /// <summary>
        /// NotLotLpnOnhandIds
        /// </summary>
        public string NotLotLpnOnhandIds
        {
            // Both filters are held as single strings; how they are read is decided in
            // GetSelectOnhandViewModels, which receives them with the criteria.
            get { return GetProperty(NotLotLpnOnhandIdsProperty); }
            set { SetProperty(NotLotLpnOnhandIdsProperty, value); }
        }
        /// <summary>
        /// ItemIds
        /// </summary>
        public static readonly Property<string> ItemIdsProperty = P<InvProcessSelectOnhandCritreia>.Register(e => e.ItemIds);
        /// <summary>
        /// ItemIds
        /// </summary>
        public string ItemIds
        {
            get { return GetProperty(ItemIdsProperty); }
            set { SetProperty(ItemIdsProperty, value); }
        }
        protected override EntityList Fetch()
        {
            // The controller is resolved from AppRuntime.Service on every fetch, and this object
            // is passed as it is, so the inherited criteria fields travel with the two added here.
            return AppRuntime.Service.Resolve<InvProcessController>().GetSelectOnhandViewModels(this);
        }
    }

    /// <summary>
    ///选择库存添加
    /// </summary>
    [RootEntity, Serializable]
    [ConditionQueryType(typeof(InvProcessSelectOnhandCritreia))]
    [Label("选择库存添加")]
    public class SelectOnhandViewModel : BaseSelectViewModel
    {
        /// <summary>
        /// 投入数
        /// </summary>
        [Label("投入数")]
        public static readonly Property<decimal?> InputQtyProperty = P<SelectOnhandViewModel>.Register(e => e.InputQty);
        /// <summary>
        /// 投入数
        /// </summary>
        public decimal? InputQty
        {
            // Nullable, so a row can carry no input quantity at all, which stays distinct from an
            // input of 0.
            get { return GetProperty(InputQtyProperty); }
            set { SetProperty(InputQtyProperty, value); }
        }
    }
}

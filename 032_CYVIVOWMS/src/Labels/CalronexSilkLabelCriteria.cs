/*
 * Holds the filter values for a label query and turns them into a result list. Each filter is a
 * registered static property key, and its accessor reads and writes through GetProperty and
 * SetProperty with that key, so the values live in the base class's property store rather than in
 * fields. When the query runs, Fetch passes the whole criteria object to the resolved
 * CalronexSilkLabelController and returns the list it yields.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.WMS.Labels
{
    /// <summary>
    /// 施河草丝标签查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("施河草丝标签查询")]
    public class CalronexSilkLabelCriteria : Criteria
    {
        #region 属性

        /// <summary>
        /// 条码
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("条码")]
        public static readonly Property<string> NoProperty = P<CalronexSilkLabelCriteria>.Register(e => e.No);
        /// <summary>
        /// 条码
        /// </summary>
        public string No
        {
            // NoProperty is the only filter marked Required and NotDuplicate, so a value for No is
            // expected before the criteria is used.
            get { return GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 是否打印
        /// </summary>
        [Label("是否打印")]
        public static readonly Property<bool?> IsPrintedProperty = P<CalronexSilkLabelCriteria>.Register(e => e.IsPrinted);
        /// <summary>
        /// 是否打印
        /// </summary>
        public bool? IsPrinted
        {
            // IsPrinted is a nullable bool and has three states: true, false, or null, which
            // leaves the printed state unset.
            get { return GetProperty(IsPrintedProperty); }
            set { this.SetProperty(IsPrintedProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotProperty = P<CalronexSilkLabelCriteria>.Register(e => e.Lot);
        /// <summary>
        /// 批次
        /// </summary>
        public string Lot
        {
            // Lot, ItemCode, WhCode and LocCode all follow the same pattern and are optional
            // strings, so any of them may be null.
            get { return GetProperty(LotProperty); }
            set { this.SetProperty(LotProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<CalronexSilkLabelCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 编码编码
        /// </summary>
        [Label("编码编码")]
        public static readonly Property<string> WhCodeProperty = P<CalronexSilkLabelCriteria>.Register(e => e.WhCode);
        /// <summary>
        /// 编码编码
        /// </summary>
        public string WhCode
        {
            get { return GetProperty(WhCodeProperty); }
            set { this.SetProperty(WhCodeProperty, value); }
        }

        /// <summary>
        /// 库位编码
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> LocCodeProperty = P<CalronexSilkLabelCriteria>.Register(e => e.LocCode);
        /// <summary>
        /// 库位编码
        /// </summary>
        public string LocCode
        {
            get { return GetProperty(LocCodeProperty); }
            set { this.SetProperty(LocCodeProperty, value); }
        }

        #endregion

        #region 方法
        /// <summary>
		/// 根据查询条件获取数据
		/// </summary>
		/// <returns>查询结果</returns>
		protected override EntityList Fetch()
        {
            // The controller is resolved from the service container on every call and receives
            // this object itself, so each filter set before Fetch runs is visible to it; its list
            // is returned unchanged.
            return AppRuntime.Service.Resolve<CalronexSilkLabelController>().GetCalronexSilkLabel(this);
        }
        #endregion
    }
}

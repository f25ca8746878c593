/*
 * Describes one row of the database view "Cr_Work_Hour", which the label calls the tufting
 * work-report view. The row is keyed by a double, like the three id properties. Each property is a
 * managed property: it is registered once as a static Property field, and its accessor reads and
 * writes through GetProperty and SetProperty. CrWorkHourConfig maps the entity onto the view with
 * MapView and maps all registered properties to it. Adding a property here therefore also puts it
 * in that mapping.
 */
using System;

using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.LawnWorkOrders.TuftingProdNotes
{
    /// <summary>
    /// 簇绒报工视图
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("簇绒报工视图")]
    public class CrWorkHour : Entity<double>
    {
        /// <summary>
        /// 库存组织
        /// </summary>
        [Label("库存组织")]
        public static readonly Property<double> InvIdProperty = P<CrWorkHour>.Register(e => e.InvId);
        /// <summary>
        /// Inventory organisation id, held as a double like the entity key and the other ids in
        /// this row.
        /// </summary>
        public double InvId
        {
            get { return GetProperty(InvIdProperty); }
            set { SetProperty(InvIdProperty, value); }
        }
        /// <summary>
        /// 过账日期
        /// </summary>
        [Label("过账日期")]
        public static readonly Property<DateTime> ShifitDateProperty = P<CrWorkHour>.Register(e => e.ShifitDate);
        /// <summary>
        /// Posting date per its label; kept under the name ShifitDate, which is what the
        /// registration lambda and mapping use.
        /// </summary>
        public DateTime ShifitDate
        {
            get { return GetProperty(ShifitDateProperty); }
            set { SetProperty(ShifitDateProperty, value); }
        }
        /// <summary>
        /// 班组
        /// </summary>
        [Label("班组")]
        public static readonly Property<double> WorkGroupIdProperty = P<CrWorkHour>.Register(e => e.WorkGroupId);
        public double WorkGroupId
        {
            get { return GetProperty(WorkGroupIdProperty); }
            set { SetProperty(WorkGroupIdProperty, value); }
        }
        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> NoProperty = P<CrWorkHour>.Register(e => e.No);
        /// <summary>
        /// Notification number as text, linking the row to a production note by its number rather
        /// than by an id.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly Property<double> WorkOrderIdProperty = P<CrWorkHour>.Register(e => e.WorkOrderId);
        public double WorkOrderId
        {
            get { return GetProperty(WorkOrderIdProperty); }
            set { SetProperty(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> SumQtyProperty = P<CrWorkHour>.Register(e => e.SumQty);
        /// <summary>
        /// Summed quantity as a decimal, so fractional amounts are kept without floating-point
        /// rounding.
        /// </summary>
        public decimal SumQty
        {
            get { return GetProperty(SumQtyProperty); }
            set { SetProperty(SumQtyProperty, value); }
        }
    }
}


namespace CYVIVO.MES.LawnWorkOrders.TuftingProdNotes
{
    #region Configs

    /// <summary>
    /// Metadata for CrWorkHour; it is the only place in this file that ties the entity to storage.
    /// </summary>
    internal class CrWorkHourConfig : EntityConfig<CrWorkHour>
    {
        # region Configs
        
        protected override void ConfigMeta()
        {
            // MapView names the view "Cr_Work_Hour" as the source, and MapAllProperties binds
            // every registered property of CrWorkHour to it.
            base.Meta.MapAllProperties(
                base.Meta.MapView("Cr_Work_Hour"));

            // Marks the entity as flat, so no parent/child tree structure is configured for these
            // rows.
            base.Meta.IsTreeEntity = false;
            base.Meta.DisablePhantoms();
        }

        
        # endregion Configs
    }
    
    #endregion
}

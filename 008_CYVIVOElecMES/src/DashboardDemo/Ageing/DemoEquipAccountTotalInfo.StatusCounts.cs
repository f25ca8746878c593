/*
 * Holds ageing-equipment status counts (total, in use, idle, abnormal) as integer managed
 * properties rather than plain fields. Each count is registered once as a static Property<int>
 * through P<DemoEquipAccountTotalInfo>.Register, and its accessor reads and writes the entity's
 * property store through that registration.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.MES.DashboardDemo.Ageing
{
    /// <summary>
    /// 老化设备状态统计
    /// </summary>
    [Label("设备信息统计")]
    public partial class DemoEquipAccountTotalInfo : Entity<double>
    {
        /// <summary>
        /// 设备总数
        /// </summary>
        [Label("设备总数")]
        public static readonly Domain.Property<int> TotalQtyProperty = P<DemoEquipAccountTotalInfo>.Register(e => e.TotalQty);
        /// <summary>
        /// 使用中数量
        /// </summary>
        [Label("使用中数量")]
        public static readonly Domain.Property<int> UseQtyProperty = P<DemoEquipAccountTotalInfo>.Register(e => e.UseQty);
        /// <summary>
        /// 闲置数量
        /// </summary>
        [Label("闲置数量")]
        public static readonly Domain.Property<int> UnusedQtyProperty = P<DemoEquipAccountTotalInfo>.Register(e => e.UnusedQty);
        /// <summary>
        /// 异常数量
        /// </summary>
        [Label("异常数量")]
        public static readonly Domain.Property<int> AbnormalQtyProperty = P<DemoEquipAccountTotalInfo>.Register(e => e.AbnormalQty);

        /// <summary>
        /// Stores nothing itself; both accessors go through AbnormalQtyProperty, so the value lives
        /// in the entity's managed property values.
        /// </summary>
        public int AbnormalQty
        {
            get { return GetProperty(AbnormalQtyProperty); }
            set { SetProperty(AbnormalQtyProperty, value); }
        }
    }
}

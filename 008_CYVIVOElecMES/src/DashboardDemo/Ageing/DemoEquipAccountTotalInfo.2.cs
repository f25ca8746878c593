using System;
using CYVIVO.Domain;
using CYVIVO.Extension;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Infrastructure;

namespace CYVIVO.Elec.MES.DashboardDemo.Ageing
{
    /// <summary>
    /// 老化设备状态统计
    /// </summary>
    [Serializable, RootEntity]
    [Label("设备信息统计")]
    public class DemoEquipAccountTotalInfo : Entity<double>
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
        /// 设备总数
        /// </summary>
        public int TotalQty
        {
            // The explicit <int> type argument is redundant; the other getters infer it from the
            // property.
            get { return GetProperty<int>(TotalQtyProperty); }
            set { SetProperty(TotalQtyProperty, value); }
        }

        /// <summary>
        /// 使用中数量
        /// </summary>
        public int UseQty
        {
            get { return GetProperty(UseQtyProperty); }
            set { SetProperty(UseQtyProperty, value); }
        }

        /// <summary>
        /// 闲置数量
        /// </summary>
        public int UnusedQty
        {
            get { return GetProperty(UnusedQtyProperty); }
            set { SetProperty(UnusedQtyProperty, value); }
        }

        /// <summary>
        /// Count of abnormal equipment, stored like the other three counts; nothing here checks
        /// that the parts add up to TotalQty.
        /// </summary>
        public int AbnormalQty
        {
            get { return GetProperty(AbnormalQtyProperty); }
            set { SetProperty(AbnormalQtyProperty, value); }
        }
    }

    /// <summary>
    /// Maps every registered count property to a column of the demo ageing table, so a new property
    /// gets a column without changes here.
    /// </summary>
    internal class DemoEquipAccountTotalInfoConfig : EntityConfig<DemoEquipAccountTotalInfo>
    {
        protected override void ConfigMeta()
        {
            // Table name must match the database; renaming it here breaks reads of existing
            // totals.
            var table = Meta.MapTable("DEMO_AGEING_EQUIP_TOTAL");
            table.MapAllProperties();
        }
    }
}

/*
 * Holds the equipment-wide summary of the ageing demo in DEMO_AGEING_EQUIP_TOTAL. The import saves
 * at most one record, and the equipment query copies only the first into its result.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.CSM;
using CYVIVO.CSM.Customers;

namespace CYVIVO.Elec.MES.DashboardDemo.Ageing
{
    /// <summary>
    /// 设备状态总数
    /// </summary>
    [RootEntity]
    [Serializable]
    public partial class DemoEquipAccountTotalInfo: Entity<double>
    {
        #region Entity属性

		/// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码"), MaxLength(100)]
        public static readonly Property<string> CodeProperty = P<DemoEquipAccountTotalInfo>.Register(e => e.Code);



        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码"), MaxLength(100)]
        public string Code
        {
            // Code is stored but not used to select this record; the query takes the first row
            // whatever its code.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 设备总数
        /// </summary>
        [Label("设备总数")]
        public int TotalQty
        {
            // Counts are kept as imported. Nothing here checks that UseQty plus UnusedQty equals
            // TotalQty, so 8 and 3 against a total of 10 are stored unchanged.
            get { return GetProperty(TotalQtyProperty); }
            set { SetProperty(TotalQtyProperty, value); }
        }

        /// <summary>
        /// 使用中数量
        /// </summary>
        [Label("使用中数量")]
        public int UseQty
        {
            get { return GetProperty(UseQtyProperty); }
            set { SetProperty(UseQtyProperty, value); }
        }

        /// <summary>
        /// 闲置数量
        /// </summary>
        [Label("闲置数量")]
        public int UnusedQty
        {
            get { return GetProperty(UnusedQtyProperty); }
            set { SetProperty(UnusedQtyProperty, value); }
        }
       
        #endregion Entity属性
    }
    
    /// <summary>
    /// 设备状态总数
    /// </summary>
    internal partial class DemoEquipAccountTotalInfoConfig : EntityConfig<DemoEquipAccountTotalInfo>
    {
        protected override void ConfigMeta()
        {
            // All registered properties map to DEMO_AGEING_EQUIP_TOTAL.
            Meta.MapTable("DEMO_AGEING_EQUIP_TOTAL").MapAllProperties();
        }
    }
}

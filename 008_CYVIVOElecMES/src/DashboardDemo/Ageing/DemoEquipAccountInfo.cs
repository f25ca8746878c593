/*
 * Defines the stored equipment row of the ageing demo, kept in DEMO_AGEING_EQUIP_INFO. The class
 * is internal, so it is used only inside this assembly. There, the import saves one record per
 * sheet row. The equipment query copies each record into its result and then matches it to a live
 * equipment account by Code.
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
    /// 设备信息
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("设备信息")]
    internal class DemoEquipAccountInfo: Entity<double>
    {
        #region Entity属性

		/// <summary>
        /// 设备id
        /// </summary>
        [Label("设备id")]
        public static readonly Property<double> EquipAccountIdProperty = P<DemoEquipAccountInfo>.Register(e => e.EquipAccountId);

		/// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码"), MaxLength(100)]
        public static readonly Property<string> CodeProperty = P<DemoEquipAccountInfo>.Register(e => e.Code);

		/// <summary>
        /// 设备图片
        /// </summary>
        [Label("设备图片")]
        public static readonly Property<string> PictureProperty = P<DemoEquipAccountInfo>.Register(e => e.Picture);

		/// <summary>
        /// 使用状态
        /// </summary>
        [Label("使用状态（使用中、闲置）")]
        public static readonly Property<string> UseStateProperty = P<DemoEquipAccountInfo>.Register(e => e.UseState);

		/// <summary>
        /// 运行状态
        /// </summary>
        [Label("运行状态（正常、异常）")]
        public static readonly Property<string> RunStateProperty = P<DemoEquipAccountInfo>.Register(e => e.RunState);

		/// <summary>
        /// 异常信息
        /// </summary>
        [Label("异常信息"), MaxLength(100)]
        public static readonly Property<string> AbnormalProperty = P<DemoEquipAccountInfo>.Register(e => e.Abnormal);



        /// <summary>
        /// 设备id
        /// </summary>
        [Label("设备id")]
        public double EquipAccountId
        {
            // The stored id comes from the imported row. When a live account with the same Code
            // exists, the query result uses that account's Id instead, so this value shows only
            // for codes with no match.
            get { return GetProperty(EquipAccountIdProperty); }
            set { SetProperty(EquipAccountIdProperty, value); }
        }

        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码"), MaxLength(100)]
        public string Code
        {
            // Code is the join key to live equipment accounts and to card-slot records; it is
            // capped at 100 characters.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 设备图片
        /// </summary>
        [Label("设备图片")]
        public string Picture
        {
            // Picture is a string column with no length cap. In query results it is replaced by
            // text built from the live account's photo when one is returned.
            get { return GetProperty(PictureProperty); }
            set { SetProperty(PictureProperty, value); }
        }

        /// <summary>
        /// 使用状态
        /// </summary>
        [Label("使用状态（使用中、闲置）")]
        public string UseState
        {
            // Free text whose expected values, per the label, are 使用中 or 闲置; the value is not
            // restricted here.
            get { return GetProperty(UseStateProperty); }
            set { SetProperty(UseStateProperty, value); }
        }

        /// <summary>
        /// 运行状态
        /// </summary>
        [Label("运行状态（正常、异常）")]
        public string RunState
        {
            get { return GetProperty(RunStateProperty); }
            set { SetProperty(RunStateProperty, value); }
        }

        /// <summary>
        /// 异常信息
        /// </summary>
        [Label("异常信息"), MaxLength(100)]
        public string Abnormal
        {
            get { return GetProperty(AbnormalProperty); }
            set { SetProperty(AbnormalProperty, value); }
        }
       
        #endregion Entity属性
    }
    
    /// <summary>
    /// 设备信息
    /// </summary>
    internal class DemoEquipAccountInfoConfig : EntityConfig<DemoEquipAccountInfo>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties persists all six registered properties to DEMO_AGEING_EQUIP_INFO.
            Meta.MapTable("DEMO_AGEING_EQUIP_INFO").MapAllProperties();
        }
    }
}

/*
 * Holds the sowing-station colour settings for waves: five string colours, one for each sowing
 * state named in the labels, plus a flag that asks for each grid's sow count to be confirmed.
 * Every value is stored through a static registered property. The instance accessors read and
 * write only through GetProperty and SetProperty, so there are no backing fields. The config class
 * maps the entity to the WAVE_SOW_COLOR table with all of its properties and enables phantoms.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.CSM;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Warehouses;
using CYVIVO.Core;

namespace CYVIVO.WMS.Shipment
{
    #region 实体
    /// <summary>
    /// 波次播种工位颜色配置
    /// </summary>
    [Serializable, RootEntity, Label("波次播种工位颜色配置")]
    public class WaveSowColor : DataEntity
    {
        #region property
        /// <summary>
        /// The lambda ties this registration to the NotUseColor accessor; each colour below repeats
        /// the same register-then-accessor pair.
        /// </summary>
        [Label("无订单不使用")]
        public static readonly Property<string> NotUseColorProperty = P<WaveSowColor>.Register(e => e.NotUseColor);
        /// <summary>
        /// 无订单不使用
        /// </summary>
        public string NotUseColor
        {
            // Reads and writes go through the registered property rather than a field, so the same
            // static key serves for storage and for the table mapping.
            get { return GetProperty(NotUseColorProperty); }
            set { SetProperty(NotUseColorProperty, value); }
        }

        [Label("需要播种")]
        public static readonly Property<string> NeedSowColorProperty = P<WaveSowColor>.Register(e => e.NeedSowColor);
        /// <summary>
        /// 需要播种
        /// </summary>
        public string NeedSowColor
        {
            get { return GetProperty(NeedSowColorProperty); }
            set { SetProperty(NeedSowColorProperty, value); }
        }

        [Label("完成播种")]
        public static readonly Property<string> FinishSowColorProperty = P<WaveSowColor>.Register(e => e.FinishSowColor);
        /// <summary>
        /// 完成播种
        /// </summary>
        public string FinishSowColor
        {
            get { return GetProperty(FinishSowColorProperty); }
            set { SetProperty(FinishSowColorProperty, value); }
        }

        [Label("不需播种")]
        public static readonly Property<string> NotNeedSowColorProperty = P<WaveSowColor>.Register(e => e.NotNeedSowColor);
        /// <summary>
        /// 不需播种
        /// </summary>
        public string NotNeedSowColor
        {
            get { return GetProperty(NotNeedSowColorProperty); }
            set { SetProperty(NotNeedSowColorProperty, value); }
        }

        [Label("整单完成播种")]
        public static readonly Property<string> HoldBillSowColorProperty = P<WaveSowColor>.Register(e => e.HoldBillSowColor);
        /// <summary>
        /// 整单完成播种
        /// </summary>
        public string HoldBillSowColor
        {
            get { return GetProperty(HoldBillSowColorProperty); }
            set { SetProperty(HoldBillSowColorProperty, value); }
        }

        /// <summary>
        /// 需要确认每格播种数完成
        /// </summary>
        [Label("需要确认每格播种数完成")]
        public static readonly Property<bool> NeedConfirmFinishProperty = P<WaveSowColor>.Register(e => e.NeedConfirmFinish);
        /// <summary>
        /// 需要确认每格播种数完成
        /// </summary>
        public bool NeedConfirmFinish
        {
            // Unlike the colour values, this flag is a bool, so it holds true or false and never
            // an empty value.
            get { return GetProperty(NeedConfirmFinishProperty); }
            set { SetProperty(NeedConfirmFinishProperty, value); }
        }
        #endregion
    }
    #endregion

    #region 配置
    internal class SowStationColorConfig : EntityConfig<WaveSowColor>
    {
        protected override void ConfigMeta()
        {
            // Every registered property above is mapped to WAVE_SOW_COLOR, so a property added to
            // the entity is expected on that table as well.
            this.Meta.MapTable("WAVE_SOW_COLOR").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
    #endregion
}

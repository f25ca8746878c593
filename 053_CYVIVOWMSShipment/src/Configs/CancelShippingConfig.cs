/*
 * Holds three shipping settings: a cancel-shipping time limit whose label gives the unit as hours,
 * a flag for automatic inspection reporting, and a flag for allotting only appointed stock. The
 * module config supplies 0, false and false as its default. Each setting is stored through its
 * registered static Property field by GetProperty and SetProperty.
 */
using System;
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Configs
{
    #region ValueClass  
    [Serializable]
    [RootEntity]
    [Label("发运单参数配置规则")]
    public class CancelShippingConfigValue : ConfigValue
    {
        /// <summary>
        /// MinValue(0) declares zero as the lower bound for the time limit, so negative hour counts
        /// fall outside the declared range.
        /// </summary>
        [MinValue(0)]
        [Label("取消发货时间限制(H)")]
        public static readonly Property<int> CancelTimeLimitProperty
            = P<CancelShippingConfigValue>.Register(e => e.CancelTimeLimit);

        public int CancelTimeLimit
        {
            get { return GetProperty(CancelTimeLimitProperty); }
            set { SetProperty(CancelTimeLimitProperty, value); }
        }

        [Label("是否自动报检")]
        public static readonly Property<bool> IsEnableOqcProperty
            = P<CancelShippingConfigValue>.Register(e => e.IsEnableOqc);

        public bool IsEnableOqc
        {
            get { return GetProperty(IsEnableOqcProperty); }
            set { SetProperty(IsEnableOqcProperty, value); }
        }


        [Label("是否只分配指定的库存")]
        public static readonly Property<bool> IsAllotAppointProperty
            = P<CancelShippingConfigValue>.Register(e => e.IsAllotAppoint);

        public bool IsAllotAppoint
        {
            get { return GetProperty(IsAllotAppointProperty); }
            set { SetProperty(IsAllotAppointProperty, value); }
        }

        /// <summary>
        /// Only the time limit and the inspection flag go into the text. For example, 24 hours with
        /// inspection on gives "24;True", and IsAllotAppoint never appears.
        /// </summary>
        public override string Display()
        {
            return CancelTimeLimit.ToString() + ";" + IsEnableOqc.ToString();
        }
    }
    #endregion

    #region ComponentModelClass
    [DisplayName("发运单参数配置规则")]
    [Description("发运单参数配置规则")]
    public class CancelShippingConfig : ModuleConfig<CancelShippingConfigValue>
    {
        /// <summary>
        /// This one instance is built when the config object is created, and DefaultValue returns
        /// that same instance on every call.
        /// </summary>
        private readonly CancelShippingConfigValue defaultValue = new CancelShippingConfigValue
        {
            CancelTimeLimit = 0,
            IsEnableOqc = false,
            IsAllotAppoint = false,
        };

        public override CancelShippingConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }
    #endregion
}

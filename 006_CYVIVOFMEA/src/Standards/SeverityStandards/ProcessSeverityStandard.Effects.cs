using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;


namespace CYVIVO.FMEA.Standards.SeverityStandards
{
    /// <summary>
    /// 过程严重度标准
    /// 功能描述：过程严重度标准
    /// </summary>
    public partial class ProcessSeverityStandard: SeverityStandard
    {
        /// <summary>
        /// 对您的工厂的影响
        ///<property name="名称" cn="对您的工厂的影响" />
        ///<property name="标识" cn="EffectForYourselfFactory" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        [Label("对您的工厂的影响")]
        [MaxLength(1000)]
        public static readonly Property<string> EffectForYourselfFactoryProperty =
            P<ProcessSeverityStandard>.Register<String>(e => e.EffectForYourselfFactory);

        /// <summary>
        /// 对您的工厂的影响
        ///<property name="名称" cn="对您的工厂的影响" />
        ///<property name="标识" cn="EffectForYourselfFactory" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        public string EffectForYourselfFactory
        {
            // Value is held by the managed property system, not a field, so reads go through the
            // registered property.
            get { return GetProperty(EffectForYourselfFactoryProperty); }
            // Writes pass through SetProperty, so the framework tracks the change for this
            // property.
            set { SetProperty(EffectForYourselfFactoryProperty, value); }
        }

        /// <summary>
        /// 对发运至工厂的影响
        ///<property name="名称" cn="对发运至工厂的影响" />
        ///<property name="标识" cn="EffectForForwardingFactory" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        [Label("对发运至工厂的影响")]
        [MaxLength(1000)]
        public static readonly Property<string> EffectForForwardingFactoryProperty =
            P<ProcessSeverityStandard>.Register<String>(e => e.EffectForForwardingFactory);

        /// <summary>
        /// 对发运至工厂的影响
        ///<property name="名称" cn="对发运至工厂的影响" />
        ///<property name="标识" cn="EffectForForwardingFactory" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        public string EffectForForwardingFactory
        {
            // Read through the registered managed property, like every other text on this type.
            get { return GetProperty(EffectForForwardingFactoryProperty); }
            // Stored through SetProperty so the framework sees the change.
            set { SetProperty(EffectForForwardingFactoryProperty, value); }
        }

        /// <summary>
        /// 对最终用户的影响
        ///<property name="名称" cn="对最终用户的影响" />
        ///<property name="标识" cn="EffectForUser" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        [Label("对最终用户的影响")]
        [MaxLength(1000)]
        public static readonly Property<string> EffectForUserProperty =
            P<ProcessSeverityStandard>.Register<String>(e => e.EffectForUser);

        /// <summary>
        /// 对最终用户的影响
        ///<property name="名称" cn="对最终用户的影响" />
        ///<property name="标识" cn="EffectForUser" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        public string EffectForUser
        {
            // Read through the registered managed property; there is no backing field.
            get { return GetProperty(EffectForUserProperty); }
            // Stored through SetProperty so the framework sees the change.
            set { SetProperty(EffectForUserProperty, value); }
        }
    }
}

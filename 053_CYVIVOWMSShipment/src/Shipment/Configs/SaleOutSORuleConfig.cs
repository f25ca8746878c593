/*
 * Defines a global setting for the sales outbound mode, stored as one nullable SaleOutEnum. The
 * config class supplies a default value object with no mode chosen. The value class registers the
 * managed property and displays the chosen mode's label.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Shipment.Configs
{
    [DisplayName("销售出库模式")]
    [Description("销售出库模式")]
    public class SaleOutSORuleConfig : GlobalConfig<SaleOutSORuleValue>
    {
        /// <summary>
        /// The same instance is returned on every read; it is created once per config object.
        /// </summary>
        public override SaleOutSORuleValue DefaultValue => defaultValue;

        private readonly SaleOutSORuleValue defaultValue = new SaleOutSORuleValue();
    }

    [Serializable]
    [RootEntity]
    [Label("销售出库模式")]
    public class SaleOutSORuleValue : ConfigValue
    {
        #region 属性

        [Label("销售出库模式")]
        public static readonly Property<SaleOutEnum?> SaleOutEnmuProperty =
            P<SaleOutSORuleValue>.Register( e => e.SaleOutEnum );

        public SaleOutEnum? SaleOutEnum
        {
            get => GetProperty( SaleOutEnmuProperty );
            set => SetProperty( SaleOutEnmuProperty, value );
        }

        #endregion

        #region 方法

        /// <summary>
        /// Delegates to ToLabel on the nullable enum, so an unset mode is shown however that
        /// extension treats null.
        /// </summary>
        public override string Display() => SaleOutEnum.ToLabel();

        #endregion
    }
}

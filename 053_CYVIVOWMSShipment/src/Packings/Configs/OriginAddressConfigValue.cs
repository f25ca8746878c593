/*
 * Holds one configuration value, the origin address text, as a root entity derived from
 * ConfigValue. Its single accessor reads and writes through the registered managed property.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment.Packings.Configs
{
    /// <summary>
    /// 始发地址
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("始发地址")]
    public class OriginAddressConfigValue : ConfigValue
    {
        /// <summary>
        /// 始发地址
        /// </summary>
        [Label("始发地址")]
        public static readonly Property<string> OriginAddressProperty = P<OriginAddressConfigValue>.Register(e => e.OriginAddress);
        /// <summary>
        /// No backing field exists; the string lives only in OriginAddressProperty.
        /// </summary>
        public string OriginAddress
        {
            get
            {
                return this.GetProperty(OriginAddressProperty);
            }
            set
            {
                this.SetProperty(OriginAddressProperty, value);
            }
        }
    }
}

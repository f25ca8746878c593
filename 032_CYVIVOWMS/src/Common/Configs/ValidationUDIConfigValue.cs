/*
 * Value object for the UDI setting, holding the single flag RequireUdi as a managed property of a
 * root config entity.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Common.Configs
{
    /// <summary>
    /// UDI验证配置。（UDI验证配置）
    /// </summary>
    [RootEntity]
    [Label("UDI验证配置")]
    [Serializable]
    public class ValidationUDIConfigValue : ConfigValue
    {
        [Label("校验UDI是否必填")]
        public static readonly Property<bool> RequireUdiProperty = P<ValidationUDIConfigValue>.Register(e => e.RequireUdi);

        /// <summary>
        /// When true, receipt must check that a UDI is filled in.
        /// </summary>
        public bool RequireUdi
        {
            get { return GetProperty(RequireUdiProperty); }
            set { SetProperty(RequireUdiProperty, value); }
        }
    }
}

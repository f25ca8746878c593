/*
 * Defines a module setting whose value is one storer code string: StorerCodeConfig ties the
 * setting to ModuleConfig and supplies its default, and StorerCodeConfigValue holds the code as a
 * managed property.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.WMS.InvReservations.Configs
{
    #region 库存预定货主编码配置

    /// <summary>
    /// 库存预定货主编码配置：新建库存预定时取此货主编码
    /// </summary>
    [DisplayName("库存预定货主编码配置")]
    [Description("库存预定货主编码配置规则")]
    public class StorerCodeConfig : ModuleConfig<StorerCodeConfigValue>
    {
        public override StorerCodeConfigValue DefaultValue
        {
            // A new instance is built on each read, so a caller that edits the default does not
            // change later defaults.
            get { return new StorerCodeConfigValue(); }
        }
    }

    /// <summary>
    /// 库存预定货主编码配置值
    /// </summary>
    [Serializable, RootEntity]
    [DisplayMember("StorerCode"), Label("库存预定货主编码")]
    public class StorerCodeConfigValue : ConfigValue
    {
        /// <summary>
        /// 货主编码
        /// </summary>
        [Label("货主编码")]
        public static readonly Property<string> StorerCodeProperty = P<StorerCodeConfigValue>.Register(e => e.StorerCode);

        /// <summary>
        /// There is no backing field; the value lives in the managed property store under
        /// StorerCodeProperty.
        /// </summary>
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }
    }
    #endregion
}

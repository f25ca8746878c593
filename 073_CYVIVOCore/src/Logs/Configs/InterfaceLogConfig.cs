/*
 * Supplies the interface log module setting, whose default sets the retry maximum to 3.
 */
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac;
using System.ComponentModel;

namespace CYVIVO.Core.Logs.Configs
{
    /// <summary>
    /// 接口日志管理
    /// </summary>
    [DisplayName("上传接口配置")]
    [Description("上传接口配置")]
    public class InterfaceLogConfig : ModuleConfig<InterfaceLogConfigValue>
    {
        /// <summary>
        /// One instance is kept and returned on every DefaultValue read, so changes made to it are
        /// seen by later reads.
        /// </summary>
        readonly InterfaceLogConfigValue defaultValue = new InterfaceLogConfigValue() { MaxResCount=3 };

        /// <summary>
        /// 默认值
        /// </summary>
        public override InterfaceLogConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
    }
}

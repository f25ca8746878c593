using System;
using System.Collections.Generic;

namespace CYVIVO.Common.Signature
{
    /// <summary>
    /// 系统配置的菜单及命令数据集
    /// </summary>
    [Serializable]
    public class MenuCommandData
    {
        /// <summary>
        /// 菜单集合
        /// </summary>
        public List<MenuData> Menus { get; set; } = new List<MenuData>();

        /// <summary>
        /// 模块集合
        /// </summary>
        public List<ModuleConfigData> ModuleConfigs { get; set; } = new List<ModuleConfigData>();

        /// <summary>
        /// 模块视图集合
        /// </summary>
        public List<ModuleViewConfigData> ModuleViewConfigs { get; set; } = new List<ModuleViewConfigData>();

        /// <summary>
        /// 工具条命令
        /// </summary>
        public List<CmdConfigData> CmdConfigs { get; set; } = new List<CmdConfigData>();
    }
}

using System;

namespace CYVIVO.Common.Portals
{
    /// <summary>
    /// 门户小部件：客户端各模块中实现它的类型由门户初始化登记为 Widget（类名与程序集名），门户按布局创建它的控件
    /// </summary>
    public interface IWidget
    {
        /// <summary>图标</summary>
        string Icon { get; set; }

        /// <summary>标题</summary>
        string Title { get; set; }

        /// <summary>参数设置（布局中保存的参数由它的 Initialize 读入）</summary>
        ParameterConfig ParameterConfig { get; set; }

        /// <summary>创建小部件的控件</summary>
        object CreateControl();

        /// <summary>控件创建之后</summary>
        event EventHandler ControlCreated;
    }
}

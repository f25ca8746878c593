using System.Windows.Input;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Command
{
    /// <summary>
    /// 客户端命令（<see cref="ClientCommand"/> 实现它）：按类型找到的命令由它创建并执行
    /// </summary>
    public interface IClientCommand : ICommand
    {
        /// <summary>命令的元数据</summary>
        WPFCommand Meta { get; set; }

        /// <summary>命令的显示名</summary>
        string Label { get; }
    }
}

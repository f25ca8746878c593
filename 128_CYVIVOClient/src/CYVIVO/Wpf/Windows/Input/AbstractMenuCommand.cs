/*
 * Menu commands route ClientCommand's ExecuteCore straight to Run, so a subclass only supplies
 * Run's body.
 */
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Windows.Input
{
    /// <summary>
    /// 菜单命令：不在视图上执行，执行时调用 <see cref="Run"/>
    /// </summary>
    public abstract class AbstractMenuCommand : ClientCommand
    {
        protected override void ExecuteCore() => this.Run();

        /// <summary>执行命令</summary>
        public abstract void Run();
    }
}

using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Memento
{
    /// <summary>
    /// 可撤销/重做的命令（备忘录模式）
    /// </summary>
    public interface IExcutable
    {
        /// <summary>
        /// 命令标题
        /// </summary>
        string Caption { get; set; }

        /// <summary>
        /// 重做
        /// </summary>
        void Redo();

        /// <summary>
        /// 撤销
        /// </summary>
        void Undo();
    }
}

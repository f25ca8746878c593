/*
 * Keeps an append-only list of executed steps and defines CustomCommand, which builds a step from
 * two delegates. The manager never calls Undo or Redo itself; it only stores commands, and callers
 * read them back in the order they were added.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.Memento
{
    /// <summary>
    /// 操作记录：界面上做完的每一步（可撤销、重做的命令）按先后记下
    /// </summary>
    public class MementoManager
    {
        private readonly List<IExcutable> _commands = new List<IExcutable>();

        /// <summary>记下的步骤</summary>
        public IReadOnlyList<IExcutable> Commands => _commands;

        /// <summary>记下做完的一步</summary>
        public void AddCommand(IExcutable command) => _commands.Add(command ?? throw new ArgumentNullException(nameof(command)));
    }

    /// <summary>
    /// 由两个动作组成的命令：重做时执行 redo，撤销时执行 undo（参数为命令自己）
    /// </summary>
    public class CustomCommand : IExcutable
    {
        private readonly Action<IExcutable> _redo;
        private readonly Action<IExcutable> _undo;

        /// <summary>
        /// Each delegate receives the command itself, so a callback can read the command's Caption.
        /// </summary>
        public CustomCommand(string caption, Action<IExcutable> redo, Action<IExcutable> undo)
        {
            this.Caption = caption;
            _redo = redo;
            _undo = undo;
        }

        public string Caption { get; set; }

        public void Redo() => _redo(this);

        public void Undo() => _undo(this);
    }
}

using System;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 服务方法的命令性质
    /// </summary>
    [Flags]
    public enum CommandFlags
    {
        None = 0,

        /// <summary>
        /// 只读取数据
        /// </summary>
        Query = 1,

        /// <summary>
        /// 修改数据
        /// </summary>
        Modify = 2
    }

    /// <summary>
    /// 标记服务方法是一个命令，并说明它的性质（如修改数据）
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class CommandAttribute : Attribute
    {
        public CommandAttribute() { }

        public CommandAttribute(CommandFlags flags)
        {
            this.Flags = flags;
        }

        /// <summary>
        /// 命令的性质
        /// </summary>
        public CommandFlags Flags { get; set; }

        /// <summary>
        /// 命令的显示名称
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// 是否修改数据
        /// </summary>
        public bool IsModify => (this.Flags & CommandFlags.Modify) != 0;
    }
}

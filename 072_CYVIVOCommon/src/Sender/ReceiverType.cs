using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Sender
{
    /// <summary>
    ///   接收者类型：单个员工或员工组。
    /// </summary>
    public enum ReceiverType
    {
        /// <summary>
        ///   单个接收者（员工）。
        /// </summary>
        [Label("用户")] Single = 0,
        /// <summary>
        ///   接收组（员工组）。
        /// </summary>
        [Label("用户组")] Group = 1,

        /// <summary>同 Single</summary>
        用户 = Single, Employee = Single, User = Single,
        /// <summary>同 Group</summary>
        用户组 = Group,
    }
}

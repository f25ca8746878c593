using System;

namespace CYVIVO.Signature
{
    /// <summary>
    /// 签名校验的数据：哪个实体（及其父实体）的哪个命令，在哪个平台执行
    /// </summary>
    [Serializable]
    public class SignatureData
    {
        /// <summary>
        /// 实体类型全名
        /// </summary>
        public string EntityType { get; set; }

        /// <summary>
        /// 父实体类型全名
        /// </summary>
        public string ParentType { get; set; }

        /// <summary>
        /// 命令名称
        /// </summary>
        public string CommandName { get; set; }

        /// <summary>
        /// 平台（CYVIVO.Common.Platform.Platform 的值）
        /// </summary>
        public int Platform { get; set; }

        /// <summary>
        /// 命令的类型名（客户端的命令；角色没有命令的权限时，按它看命令是否允许匿名执行）
        /// </summary>
        public string Cmd { get; set; }
    }
}

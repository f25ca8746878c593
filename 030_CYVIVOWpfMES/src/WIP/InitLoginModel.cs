using System;

namespace CYVIVO.Wpf.MES.WIP
{
    /// <summary>
    /// 执行命令前登录（工程师、操作员）的参数：哪个数据（及其父数据）的哪个命令，在哪个平台执行
    /// </summary>
    [Serializable]
    public class InitLoginModel
    {
        /// <summary>父数据的类型</summary>
        public string ParentType { get; set; }

        /// <summary>命令名称</summary>
        public string CommandName { get; set; }

        /// <summary>数据类型的全名</summary>
        public string FullName { get; set; }

        /// <summary>数据的名称</summary>
        public string ModelName { get; set; }

        /// <summary>数据的类型（带程序集的类型名）</summary>
        public string ModelType { get; set; }

        /// <summary>平台（CYVIVO.Common.Platform.Platform 的值）</summary>
        public int Platform { get; set; }
    }
}

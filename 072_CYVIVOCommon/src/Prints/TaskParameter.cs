using CYVIVO.Domain;
namespace CYVIVO.Common.Prints
{
	using System;
	using System.Collections.Generic;
	using Prints.Configs;
	using Domain;

	/// <summary>
	/// 打印任务参数
	/// </summary>
	[Serializable]
    public class TaskParameter
    {
        /// <summary>
        /// Gets or sets 打印模型参数
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets 数据类型
        /// </summary>
        public Type DataType { get; set; }

        /// <summary>
        /// Gets or sets 数据
        /// </summary>
        public IList<Entity> Datas { get; set; }

        /// <summary>
        /// Gets or sets 配置
        /// </summary>
        public PrintConfig Config { get; set; }

        /// <summary>
        /// Gets or sets 模板
        /// </summary>
        public PrintTemplate Template { get; set; }
    }
}

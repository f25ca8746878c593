namespace CYVIVO.Common.Prints
{
    using System;

	/// <summary>
	/// 打印信息：该模型明确为客户端返回数据
	/// </summary>
	[Serializable]
	public class PrintInfo
	{
		/// <summary>
		/// Gets or sets 文件名称
		/// </summary>
		public string FileName { get; set; }

		/// <summary>
		/// Gets or sets 版本
		/// </summary>
		public int Version { get; set; }

		/// <summary>
		/// Gets or sets 模板Id
		/// </summary>
		public double TemplateId { get; set; }

		/// <summary>
		/// Gets or sets 文件内容
		/// </summary>
		public string FileContent { get; set; }
	}
}

using System.Collections.Generic;
using System;

namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
	/// <summary>
	/// 老化作业缺陷信息
	/// </summary>
	[Serializable]
	public class AgeingDefectInfo
	{
		/// <summary>
		/// 缺陷Id
		/// </summary>
		public double DefectId { get; set; }
		/// <summary>
		/// 缺陷图片
		/// </summary>
		public List<AgeingDefectFileInfo> DefectFiles { get; set; } = new List<AgeingDefectFileInfo>();
	}

	/// <summary>
	/// 老化缺陷图片文件信息
	/// </summary>
	[Serializable]
	public class AgeingDefectFileInfo
	{
		/// <summary>
		/// 文件名称
		/// </summary>
		public string FileName { get; set; }
		/// <summary>
		/// 文件base64字符串
		/// </summary>
		public string DataURL { get; set; }
	}
}

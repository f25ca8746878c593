using System.Collections.Generic;
using System;

namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
	/// <summary>
	/// 工装夹具查询参数
	/// </summary>
	[Serializable]
	public class EquipAccountQueryInfo
	{
		/// <summary>
		/// 工装夹具Id
		/// </summary>
		public List<double> EquipAccountIdList { get; set; }
		/// <summary>
		/// 参数
		/// </summary>
		public List<EquipParameterInfo> Parameters { get; set; } = new List<EquipParameterInfo>();
	}

	/// <summary>
	/// 工装夹具查询返回信息
	/// </summary>
	[Serializable]
	public class EquipAccountTotalInfo
	{
		/// <summary>
		/// 总数
		/// </summary>
		public int TotalQty { get; set; }
		/// <summary>
		/// 使用数量
		/// </summary>
		public int UseQty { get; set; }
		/// <summary>
		/// 未使用数量
		/// </summary>
		public int UnusedQty { get; set; }
		/// <summary>
		/// 异常数量
		/// </summary>
		public int AbnormalQty { get; set; }
		/// <summary>
		/// 制具信息
		/// </summary>
		public List<EquipAccountInfo> EquipAccounts { get; set; } = new List<EquipAccountInfo>();
	}

	/// <summary>
	/// 工装夹具信息
	/// </summary>
	[Serializable]
	public class EquipAccountInfo
	{
		/// <summary>
		/// 工装夹具Id
		/// </summary>
		public double EquipAccountId { get; set; }
		/// <summary>
		/// 工装夹具编码
		/// </summary>
		public string Code { get; set; }
		/// <summary>
		/// 图片
		/// </summary>
		public string Picture { get; set; }
		/// <summary>
		/// 状态使用/未使用
		/// </summary>
		public string UseState { get; set; }
		/// <summary>
		/// 运行状态 正常/报废
		/// </summary>
		public string RunState { get; set; }
		/// <summary>
		/// 异常状态 异常
		/// </summary>
		public string Abnormal { get; set; }
		/// <summary>
		/// 参数
		/// </summary>
		public List<EquipParameterInfo> Parameters { get; set; } = new List<EquipParameterInfo>();
	}
}

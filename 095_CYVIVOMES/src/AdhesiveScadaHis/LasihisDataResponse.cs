using System.Collections.Generic;

namespace CYVIVO.MES.AdhesiveScadaHis
{
	/// <summary>
	/// Envelope for the speed and oven temperature history service.
	/// </summary>
	public class LasihisDataResponse
	{
		public bool Status { get; set; }  // 响应状态码

		public string Message { get; set; }  // 响应消息

		public List<LasihisDataItem> Data { get; set; }  // 响应数据（背胶速度温区烘箱历史记录）
	}

	/// <summary>
	/// Names such as AssectCode and Update_Time must match the JSON keys exactly, including the
	/// AssectCode spelling, or the fields stay null.
	/// </summary>
	public class LasihisDataItem
	{
		/// <summary>
		/// 更新时间
		/// </summary>
		public string Update_Time { get; set; }
		/// <summary>
		/// 机台号
		/// </summary>
		public string AssectCode { get; set; }
		/// <summary>
		/// 主机1PV
		/// </summary>
		public string Speed_ZhuJi1 { get; set; }
		/// <summary>
		/// 主机2PV
		/// </summary>
		public string Speed_ZhuJi2 { get; set; }
		/// <summary>
		/// 主机3PV
		/// </summary>
		public string Speed_ZhuJi3 { get; set; }
		/// <summary>
		/// 主机4PV
		/// </summary>
		public string Speed_ZhuJi4 { get; set; }
		/// <summary>
		/// 计量辊1速度
		/// </summary>
		public string Speed_JiLiang1 { get; set; }
		/// <summary>
		/// 计量辊2速度
		/// </summary>
		public string Speed_JiLiang2 { get; set; }
		/// <summary>
		/// 计量辊3速度
		/// </summary>
		public string Speed_JiLiang3 { get; set; }
		/// <summary>
		/// 计量辊4速度
		/// </summary>
		public string Speed_JiLiang4 { get; set; }
		/// <summary>
		/// 顶膜辊
		/// </summary>
		public string Speed_DingXing { get; set; }
		/// <summary>
		/// 顶膜温度_温度
		/// </summary>
		public string Temp_Dingxing { get; set; }
		/// <summary>
		/// 前身温度_温度
		/// </summary>
		public string Temp_QianShen { get; set; }
		/// <summary>
		/// 线体状态
		/// </summary>
		public string Line_Status { get; set; }
	}
}

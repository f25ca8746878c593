using System.Collections.Generic;

namespace CYVIVO.MES.AdhesiveScadaHis
{
	/// <summary>
	/// Unlike the other two envelopes, this one carries its rows in Result, not Data.
	/// </summary>
	public class JiaoGuanDataResponse
	{
		public bool Status { get; set; }  // 响应状态码

		public string Message { get; set; }  // 响应消息

		public List<JiaoGuanDataItem> Result { get; set; }  // 响应数据（背胶上胶量报表）
	}

	/// <summary>
	/// The glue weight is a string and must be parsed before it can be used in area or consumption
	/// arithmetic.
	/// </summary>
	public class JiaoGuanDataItem
	{
		/// <summary>
		/// 机台号
		/// </summary>
		public string assetCode { get; set; }

		/// <summary>
		/// 上胶重量
		/// </summary>
		public string jiaoGuanWeight { get; set; }
	}
}

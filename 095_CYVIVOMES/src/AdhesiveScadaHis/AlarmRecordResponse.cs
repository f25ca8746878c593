using System.Collections.Generic;

namespace CYVIVO.MES.AdhesiveScadaHis
{
	/// <summary>
	/// Envelope returned by the external service for feeder alarm history; Status is a bool here,
	/// not a numeric code.
	/// </summary>
	public class AlarmRecordResponse
	{
		public bool Status { get; set; }  // 响应状态码

		public string Message { get; set; }  // 响应消息

		/// <summary>
		/// Data may be null when Status is false, so callers should check Status before reading it.
		/// </summary>
		public List<AlarmRecordItem> Data { get; set; }  // 响应数据（上料机警报历史记录）
	}

	/// <summary>
	/// Property names keep the service's JSON casing and underscores so fields bind by name;
	/// renaming them would break deserialization.
	/// </summary>
	public class AlarmRecordItem
	{
		/// <summary>
		/// 机台号
		/// </summary>
		public string assetCode { get; set; }

		/// <summary>
		/// 机台名称
		/// </summary>
		public string device_name { get; set; }

		/// <summary>
		/// 警报编码
		/// </summary>
		public string alarmCode { get; set; }

		/// <summary>
		/// 开始时间(YYYY-MM-DD HH:MM:SS)
		/// </summary>
		public string startTime { get; set; }

		/// <summary>
		/// 结束时间(YYYY-MM-DD HH:MM:SS)
		/// </summary>
		public string endTime { get; set; }

		/// <summary>
		/// 持续时长(s)
		/// </summary>
		public string durationInSeconds { get; set; }
	}
}

using System.Collections.Generic;
using System;
using CYVIVO.MES.WIP.ApiModels;
using CYVIVO.MES.WIP;

namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
	/// <summary>
	/// Card卡产品信息
	/// </summary>
	[Serializable]
	public class CardProductInfo
	{
		/// <summary>
		/// 老化架条码
		/// </summary>
		public string CardSn { get; set; }
		/// <summary>
		/// 产品条码
		/// </summary>
		public string ProductSn { get; set; }
		/// <summary>
		/// 工单号
		/// </summary>
		public string WoNo { get; set; }
		/// <summary>
		/// 产品编码
		/// </summary>
		public string ProductCode { get; set; }
		/// <summary>
		/// 产品名称
		/// </summary>
		public string ProductName { get; set; }
		/// <summary>
		/// 是否需要维修
		/// </summary>
		public bool IsNeedRepair { get; set; }
		/// <summary>
		/// 上架条码数量(存储没有维修完成的条码数量)
		/// </summary>
		public decimal Qty { get; set; }
		/// <summary>
		/// 可报工数量
		/// </summary>
		public decimal CanReportQty { get; set; }
	}

	/// <summary>
	/// 老化条码上架信息
	/// </summary>
	[Serializable]
	public class OnShelvesInfo
	{
		/// <summary>
		/// 工站过站信息
		/// </summary>
		public WipQueryInfo WorkcellInfo { get; set; }
		/// <summary>
		/// Card卡条码产品信息
		/// </summary>
		public List<CardProductInfo> CardProducts { get; set; } = new List<CardProductInfo>();
	}

	/// <summary>
	/// 老化返回信息
	/// </summary>
	[Serializable]
	public class AgeingReturnInfo
	{
		/// <summary>
		/// 是否成功
		/// </summary>
		public bool IsSuccess { get; set; }
		/// <summary>
		/// 错误信息
		/// </summary>
		public string ErrorInfo { get; set; }
		/// <summary>
		/// 错误SN信息
		/// </summary>
		public List<ErrorSnInfo> ErrorSns { get; set; } = new List<ErrorSnInfo>();
	}

	/// <summary>
	/// 错误SN信息
	/// </summary>
	[Serializable]
	public class ErrorSnInfo
	{
		/// <summary>
		/// 老化架Sn
		/// </summary>
		public string CardSn { get; set; }
		/// <summary>
		/// 产品条码(如果为空传老化架条码)
		/// </summary>
		public string ProductSn { get; set; }
		/// <summary>
		/// 剩余时间(第二天几点可以重新上架)
		/// </summary>
		public string SurplusTime { get; set; }
	}
}

/*
 * Holds the outcome of a UDI back-fill run: total, repaired and failed counts, a dry-run flag and
 * per-record details. Message turns these into one summary string.
 */
using CYVIVO;
using CYVIVO.Interfaces;
using CYVIVO.Services;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MES.Securitys
{
	[Serializable]
	public class WOSecurityUdiRepairResult
	{
		public int Total { get; set; }
		public int Repaired { get; set; }
		public int Failed { get; set; }
		public bool IsDryRun { get; set; }
		public List<WOSecurityUdiRepairDetail> Details { get; set; } = new List<WOSecurityUdiRepairDetail>();
		/// <summary>
		/// Recomputed on each read by filtering Details where Success is false, independently of
		/// the Failed counter.
		/// </summary>
		public List<WOSecurityUdiRepairDetail> FailDetails => Details.Where(p => !p.Success).ToList();

		public string Message
		{
			get
			{
				// An empty run returns this text before the dry-run flag is checked.
				if (Total == 0) return "没有需要补生成UDI码的记录。";
				if (IsDryRun)
				{
					string msg = $"试算：共{Total}条，可补生成{Repaired}条，失败{Failed}条（未写库）。";
					// Only the first failure's host code and error are appended, for example when
					// three records fail.
					var firstError = FailDetails.FirstOrDefault();
					if (firstError != null) msg += $"第一条失败：主机号{firstError.HostCodeStr}，原因：{firstError.Error}";
					return msg;
				}
				string result = $"共{Total}条，成功{Repaired}条，失败{Failed}条。";
				var firstFail = FailDetails.FirstOrDefault();
				if (firstFail != null) result += $"第一条失败：主机号{firstFail.HostCodeStr}，原因：{firstFail.Error}";
				return result;
			}
		}
	}

	/// <summary>
	/// One record's result, carrying its id, host code, generated UDI and error text.
	/// </summary>
	public class WOSecurityUdiRepairDetail
	{
		public double Id { get; set; }
		public string HostCodeStr { get; set; }
		public string Udi { get; set; }
		public bool Success { get; set; }
		public string Error { get; set; }
	}
}

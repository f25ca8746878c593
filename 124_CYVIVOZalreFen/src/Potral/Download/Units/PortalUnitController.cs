/*
 * Pulls unit records from a remote portal API and upserts them as local Unit entities.
 * DownloadUnitDatas reads a stored last update date, posts it to the remote method and passes the
 * returned list to SaveUnits. SaveUnits updates units matched by code or creates new ones, and
 * counts the outcomes. It advances the stored timestamp only after a run with no errors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Helper;
using CYVIVO.Items;
using CYVIVO.ZalreFen.Datas;
using UnitData = CYVIVO.ZalreFen.Datas.UnitData;

namespace CYVIVO.ZalreFen.Potral.Download.Units
{
	[SuppressMessage("CYVIVO.CodeStyleAnalyzers.Api.Controllers", "SA9998:ControllerMirrorObjectMethodAnalyzer", Justification = "None")]
	public class PortalUnitController : DomainController
	{
		public virtual ApiResult DownloadUnitDatas(UnitRequestData requestData)
		{

			ApiHelper apiHelper = new ApiHelper();
			apiHelper.ApiUrl = requestData.URL;
			// The last update date recorded for requestData.Code becomes the only request
			// parameter.
			var lastupdatedate = AppRuntime.Service.Resolve<InterfaceTimestampController>().GetLastUpdateDate(requestData.Code, "");
			WebApiRequest webApiRequest = new WebApiRequest();
			webApiRequest.ApiType = "UnitQueryController";
			webApiRequest.Parameters = new object[] { lastupdatedate };
			webApiRequest.Method = "PortalGetUnits";
			webApiRequest.Context = requestData.Context;
			List<UnitData> datalist = apiHelper.Post<List<UnitData>>(webApiRequest);

			return SaveUnits(datalist);
		}

		private ApiResult SaveUnits(List<UnitData> datas)
		{
			var result = new ApiResult();
			result.DataCount = datas.Count;
			result.ErpErrorDatas = new List<ErpErrorData>();
			result.BeginTime = DateTime.Now;
			var type = "PORTAL_UNIT";
			var remark = "门户单位接口";
			// The newest UpdateDate in the batch. It is null when the list is empty, which also
			// skips the timestamp update below.
			var last = datas.OrderByDescending(p => p.UpdateDate).FirstOrDefault();
			List<string> unitCodeList = datas.Select(p => p.Code).Distinct().ToList();
			// Existing units are loaded in one query and keyed by Code. ToDictionary throws if two
			// stored units share a code.
			Dictionary<string, CYVIVO.Items.Unit> unitDict = Query<Unit>()
						.Where(p => unitCodeList.Contains(p.Code))
						.ToList()
						.ToDictionary(p => p.Code);
			foreach (var data in datas)
			{
				try
				{
					Unit item = null;
					// A known code updates the loaded entity in place. An unknown code gets a new
					// Unit with a freshly generated id.
					if (!unitDict.TryGetValue(data.Code, out item))
					{
						item = new Unit();
						item.GenerateId();
					}
					item.Code = data.Code;
					item.Name = data.Name;
					item.Type = data.Type;
					// A null Precision keeps the unit's current value, which for a new unit is its
					// default.
					item.Precision = data.Precision ?? item.Precision;
					RepositoryFactory.Save(item);
					result.SuccessCount++;
				}
				catch (Exception ex)
				{
					// A failing item is recorded with its message and skipped, so one bad record
					// does not stop the rest.
					var error = new ErpErrorData();
					error.ErrMsg = ex.Message;
					result.ErpErrorDatas.Add(error);
					continue;
				}
			}
			// Any error leaves the timestamp unchanged, so the next download sends the same date
			// again.
			if (result.ErpErrorDatas.Count <= 0 && last != null)
			{
				AppRuntime.Service.Resolve<InterfaceTimestampController>().UpdateInterfaceTimestamp(type, remark, last.UpdateDate);
			}
			// Example: 10 items with 8 saved give a FailCount of 2.
			result.FailCount = result.DataCount - result.SuccessCount;
			result.EndTime = DateTime.Now;
			return result;
		}
	}
}

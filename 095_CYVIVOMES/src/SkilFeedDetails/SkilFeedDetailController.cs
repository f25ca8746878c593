/*
 * Serves two read-only queries for a feeder screen. GetBackFeedings posts a machine code and an
 * optional time range as JSON to a SCADA endpoint built from a configured prefix. It rejects both
 * transport errors and replies whose Status is false, then maps each returned row onto a
 * SkilFeedDetailViewModel, with paging totals set to the row count. GetAssetCode builds dropdown
 * options from ScadaDataCollect records whose equipment account name matches a fixed pattern. Each
 * option is keyed by SCADA table name and labelled with resource code and equipment name. The two
 * methods share no state and can be called in any order.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Common.Editors.ViewModels;
using CYVIVO.Core.Interfases;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.ScadaDataCollects;
using CYVIVO.Equipments.DeviceControls.Configs;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.MES.SpecialContracts;
using CYVIVO.MetaModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.SkilFeedDetails
{
    public class SkilFeedDetailController : InterfaceBaseController
    {
        /// <summary>
        ///  调用SCADA接口，查询并填充标签
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        /// <exception cref="ValidationException"></exception>
        public virtual EntityList<SkilFeedDetailViewModel> GetBackFeedings(SkilFeedDetailViewModelCriteria criteria)
        {
            // AssetCode is required, and a null or empty value stops the call before any config
            // lookup or HTTP request.
            if (criteria.AssetCode.IsNullOrEmpty())
            {
                throw new ValidationException("请选择机台号！".L10N());
            }

            var resultEntityList = new EntityList<SkilFeedDetailViewModel>();


            //调用SCADA接口
            var smdcApiConfig = ConfigService.GetConfig<SmdcApiConfigValue>(new SmdcApiConfig());
            // A missing config record and a blank prefix are both rejected, because the URL below
            // is built by plain concatenation.
            if (smdcApiConfig == null || smdcApiConfig.ScadaApiPrefix.IsNullOrEmpty())
                throw new ValidationException("未配置SCADA地址!".L10N());

            // No separator is inserted, so the prefix must end with '/'; a prefix ending in '/'
            // yields <prefix>SCADAService/SLFeedDetails, and without it the two segments run
            // together.
            string apiUrl = $"{smdcApiConfig.ScadaApiPrefix}" + "SCADAService/SLFeedDetails";

            //处理请求入参==============================================
            JObject requestBody = new JObject();
            // Keys are only added when a value exists, so absent criteria are left out of the JSON
            // rather than sent as null.
            if (!criteria.AssetCode.IsNullOrEmpty())
            {
                requestBody["assetCode"] = criteria.AssetCode;
            }
            // Each time bound is sent only if supplied, so the service receives startTime,
            // endTime, both, or neither.
            if (criteria.CreateDate.BeginValue != null)
                requestBody["startTime"] = criteria.CreateDate.BeginValue;
            if (criteria.CreateDate.EndValue != null)
                requestBody["endTime"] = criteria.CreateDate.EndValue;

            // The body is the JObject serialized to a JSON string. HasError, ErrorMessage and
            // Response on the returned object are read below.
            var result = HttpHelper.Post<string>(apiUrl, requestBody.ToString());
            //判断SCADA接口调用异常情况
            if (result.HasError)
            {
                // A failed call surfaces as a validation message carrying the helper's error text.
                throw new ValidationException("请求出错：{0}".L10nFormat(result.ErrorMessage));
            }

            //将SCADA调用结果解析成ScadaApiResponse类
            var scadaApiResponse = JsonConvert.DeserializeObject<ScadaApiResponse>(result.Response);
            // A reply that arrives but reports Status false also becomes a validation error, using
            // the service's own Message text.
            if (scadaApiResponse.Status == false)
            {
                throw new ValidationException("请求出错：{0}".L10nFormat(scadaApiResponse.Message));
            }

            //解析SCADA接口返回值中的Result实体
            var list = scadaApiResponse.Result;
            // An empty or missing result list returns an empty entity list rather than an error.
            if (list.IsNotEmpty())
            {
                foreach (var item in list)
                {
                    // Fields are copied one-to-one with no parsing or conversion, so
                    // numeric-looking values arrive exactly as the service sent them.
                    var skilFeedDetail = new SkilFeedDetailViewModel();
                    skilFeedDetail.AssetCode = item.assetCode;
                    skilFeedDetail.WorkOrder = item.workOrder;
                    skilFeedDetail.StartTime = item.startTime;
                    skilFeedDetail.ComPro1  = item.comPro1;
                    skilFeedDetail.ComPro1_Act = item.comPro1_Act;
                    skilFeedDetail.ComPro2 = item.comPro2;
                    skilFeedDetail.ComPro2_Act = item.comPro2_Act;
                    skilFeedDetail.ComPro3 = item.comPro3;
                    skilFeedDetail.ComPro3_Act = item.comPro3_Act;
                    skilFeedDetail.ComPro4 = item.comPro4;
                    skilFeedDetail.ComPro4_Act = item.comPro4_Act;
                    skilFeedDetail.ComPro7 = item.comPro7;
                    skilFeedDetail.ComPro7_Act = item.comPro7_Act;
                    skilFeedDetail.ComPro8 = item.comPro8;
                    skilFeedDetail.ComPro8_Act = item.comPro8_Act;
                    skilFeedDetail.ActualFeed1 = item.ActualFeed1;
                    skilFeedDetail.ActualFeed2 = item.ActualFeed2;
                    skilFeedDetail.ActualFeed3 = item.ActualFeed3;
                    skilFeedDetail.ActualFeed4 = item.ActualFeed4;
                    skilFeedDetail.ActualFeed7 = item.ActualFeed7;
                    skilFeedDetail.ActualFeed8 = item.ActualFeed8;
                    skilFeedDetail.Total = item.total;
                    resultEntityList.Add(skilFeedDetail);
                }
            }

            //处理分页信息
            criteria.PagingInfo.PageSize = 100;
            // Every row from the service is returned in one list, and the total is the number of
            // rows mapped; for example, 37 rows gives a TotalCount of 37.
            criteria.PagingInfo.TotalCount = resultEntityList.Count;
            // The list carries the same total, so the count is available on both the criteria and
            // the result.
            resultEntityList.SetTotalCount(resultEntityList.Count);
            return resultEntityList;
        }

        /// <summary>
        /// 机台号下拉展示
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<StringKeyValueViewModel> GetAssetCode()
        {
            EntityList<StringKeyValueViewModel> skilFeedDetails = new EntityList<StringKeyValueViewModel>();

            // Loads data-collect rows whose equipment account name matches the pattern, sorted by
            // resource code. It then groups them in memory by the (resource, equipment account,
            // table name) triple so each combination yields one option. GroupBy keeps
            // first-occurrence order, so the sort survives.
            var scadaResults = this.Query<ScadaDataCollect>().Where(p => p.EquipAccount.Name.Contains("%上料机%")).OrderBy(p => p.WipResource.Code).ToList().GroupBy(p => new
            {
                WipResourceId = p.WipResourceId,
                EquipAccountId = p.EquipAccountId,
                ScadaTableName = p.ScadaTableName
            }).Select(p => new
            {
                WipResourceId = p.Key.WipResourceId,
                EquipAccountId = p.Key.EquipAccountId,
                ScadaTableName = p.Key.ScadaTableName,
            }).ToList();
            ////获取资源对象
            var WipResourceIds = scadaResults.Select(p => p.WipResourceId).Distinct().ToList();
            ////获取设备类型对象
            var EquipAccountIds = scadaResults.Select(p => p.EquipAccountId).Distinct().ToList();
            // Resources and equipment accounts are each fetched in one query by Id list instead of
            // once per option.
            var wipResources = this.Query<WipResource>().Where(p => WipResourceIds.Contains(p.Id)).ToList();
            var equipAccounts = this.Query<EquipAccount>().Where(p => EquipAccountIds.Contains(p.Id)).ToList();
            foreach (var item in scadaResults)
            {
                // FirstOrDefault with ?. leaves Code null when no resource matches. String
                // concatenation treats that null as empty, giving a label such as "-NAME".
                var Code = (wipResources.Where(p => p.Id == item.WipResourceId)).FirstOrDefault()?.Code;

                var NAME = (equipAccounts.Where(p => p.Id == item.EquipAccountId)).FirstOrDefault()?.Name;

                var skilFeedDetail = new StringKeyValueViewModel();

                // The key is the SCADA table name, so two resource/account pairs that share a
                // table produce two options with the same key.
                skilFeedDetail.Key = item.ScadaTableName;

                // The label is code-name; for example, resource A01 with account Feeder gives
                // "A01-Feeder".
                skilFeedDetail.Value = Code + "-" + NAME;

                skilFeedDetails.Add(skilFeedDetail);
            }

            return skilFeedDetails;
        }
    }
}

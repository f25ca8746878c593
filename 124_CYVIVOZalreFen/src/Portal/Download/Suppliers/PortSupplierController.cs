/*
 * Fetches suppliers changed since a stored timestamp from an ERP web API and upserts them into
 * portal supplier entities. DownloadUnitDatas reads the last timestamp, posts the query and passes
 * the returned list to SaveSuppliers. SaveSuppliers preloads the matching existing suppliers and
 * employees by code, saves each record inside its own try block, and counts successes and
 * failures. The stored timestamp moves to the newest UpdateDate only when every record saved, so a
 * run with any failure repeats the same window next time.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Portal.Suppliers;
using CYVIVO.ERPInterface.Common.Helper;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ZalreFen.Datas;

namespace CYVIVO.ZalreFen.Portal.Download.Suppliers
{
    public class PortSupplierController : DomainController
    {
        /// <summary>
        /// 从接口获取供应商资料，增量更新到门户供应商资料
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public virtual ApiResult DownloadUnitDatas(SupplierRequstData requestData)
        {
            var result = new ApiResult();
            //1、获取数据
            var apiHelper = new ApiHelper();
            apiHelper.ApiUrl = requestData.URL;
            // The timestamp is read under requestData.Code and sent as the only parameter of
            // PortalGetSuppliers, so the ERP returns only suppliers changed after it.
            var lastUpdateInterfaceTime = AppRuntime.Service.Resolve<InterfaceTimestampController>().GetLastUpdateDate(requestData.Code, "");
            //2、从ERP查询供应商信息
            var excuteRequest = new WebApiRequest()
            {
                ApiType = "SupplierQueryController",
                Parameters = new object[] { lastUpdateInterfaceTime },
                Method = "PortalGetSuppliers",
                Context = requestData.Context
            };
            var datas = apiHelper.Post<List<SupplierInfoData>>(excuteRequest);

            return SaveSuppliers(datas);
        }
        /// <summary>
        /// 保存供应商
        /// </summary>
        /// <param name="datas"></param>
        private ApiResult SaveSuppliers(List<SupplierInfoData> datas)
        {
            //保存到门户供应商数据
            var result = new ApiResult();
            result.DataCount = datas.Count;
            result.ErpErrorDatas = new List<ErpErrorData>();
            result.BeginTime = DateTime.Now;

            var type = "PORTAL_SUPPLIER";
            var desc = "供应商门户接口";
            // This is the record with the latest UpdateDate; it is null when the list is empty,
            // and the timestamp update at the end is then skipped.
            var updateTime = datas.OrderByDescending(p => p.UpdateDate).FirstOrDefault();

            // Existing suppliers are loaded in batches of codes instead of one query per record;
            // ToDictionary throws if two PtSupplier rows share a Code, which aborts the whole save
            // before any record is processed.
            var portSupplieDic = EntityQueryerExtension.SplitContains(datas.Select(p => p.Code).Distinct().ToList(),
               codes =>
                this.Query<PtSupplier>().Where(p => codes.Contains(p.Code)).ToList()).ToDictionary(p => p.Code);
            var employeeDic = EntityQueryerExtension.SplitContains(datas.Select(p => p.FEvtatroCgxdCode).Distinct().ToList(),
              codes =>
               this.Query<Employee>().Where(p => codes.Contains(p.Code)).ToList()).ToDictionary(p => p.Code);


            foreach (var data in datas)
            {
                try
                {
                    Employee person = null;
                    PtSupplier portSso = null;
                    // Unknown codes get a new entity with a fresh Id, and known ones are
                    // overwritten field by field, so Code is the upsert key.
                    if (!portSupplieDic.TryGetValue(data.Code, out portSso))
                    {
                        portSso = new PtSupplier();
                        portSso.GenerateId();
                    }
                    portSso.Code = data.Code;

                    portSso.Name = data.Name;

                    portSso.Description = data.Description;

                    portSso.Type = data.Type;
                    portSso.State = data.State;
                    portSso.ShortName = data.ShortName;
                    portSso.EnglishName = data.EnglishName;
                    portSso.Region = data.Region;
                    portSso.DutyParagraph = data.DutyParagraph;
                    portSso.Contacts = data.Contacts;
                    portSso.ContactNumber = data.ContaceNumber;
                    portSso.ContactAddress = data.ContactAddress;
                    portSso.EMail = data.EMail;
                    portSso.ZipCode = data.ZipCode;

                    portSso.SourceType = data.SourceType;
                    portSso.IsPortal = data.IsPortal;

                    // An empty ERP code leaves FEvtatroCgxdId at its previous value, while a code
                    // with no matching employee clears the link to null.
                    if (!data.FEvtatroCgxdCode.IsNullOrEmpty())
                    {
                        //纱线价格负责人
                        if (employeeDic.TryGetValue(data.FEvtatroCgxdCode, out person))
                            portSso.FEvtatroCgxdId = employeeDic[data.FEvtatroCgxdCode].Id;
                        else
                            portSso.FEvtatroCgxdId = null;
                    }
                    RepositoryFactory.Save(portSso);
                    result.SuccessCount += 1;
                }
                catch (Exception ex)
                {
                    // Only the exception message is kept and the loop goes on, so one bad supplier
                    // does not stop the rest.
                    var error = new ErpErrorData();
                    error.ErrMsg = ex.Message;
                    result.ErpErrorDatas.Add(error);
                }
            }
            if (result.ErpErrorDatas.Count <= 0 && updateTime != null)
            {
                AppRuntime.Service.Resolve<InterfaceTimestampController>().UpdateInterfaceTimestamp
                    (type, desc, updateTime.UpdateDate);
            }
            // Example: 10 records with 2 throwing gives SuccessCount 8 and FailCount 2, and the
            // timestamp stays where it was.
            result.FailCount = result.DataCount - result.SuccessCount;
            result.EndTime = DateTime.Now;
            return result;
        }
    }
}

/*
 * Downloads records from an external anti-counterfeit HTTP service and pushes barcodes back to it.
 * DownloadToInf builds a query from the last job download time, calls Security.URL and maps each
 * returned row into a SecurityInf record that DownloadInfBaseController saves.
 * CreateSecurityHttpPostParam serves both directions and fills InParam and UpdateTime according to
 * the Sign value. AddSecutity first makes three lookups in order: authorization code (sign 6),
 * departments (sign 4) and model types (sign 5). It then checks that the batch shares one header,
 * posts the codes to Security.AddURL and logs the call.
 */
using CYVIVO.Common;
using CYVIVO.CSM;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.K3Logs;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Controller;
using CYVIVO.ERPInterface.K3.Data;
using CYVIVO.MES.WOSecuritys;
using NPOI.SS.Util;
using Newtonsoft.Json;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download.SecurityData;
using CYVIVO.Core;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.ERPInterface.K3.Common.Download
{
    public class DbSecurityController : DomainController, ISecurityUpload
    {
        /// <summary>
        /// Sign is passed through unchanged to CreateSecurityHttpPostParam. keyWord only matters
        /// for signs 1, 3, 4 and 5. When no job time record exists, LastDownloadDate is null and
        /// the parameter builder falls back to 1970-01-01 00:00:00.
        /// </summary>
        public virtual ProcessResult DownloadToInf(string Sign, bool isManual = false, string keyWord = null)
        {
            var baseController = AppRuntime.Service.Resolve<DownloadInfBaseController>();
            var api_url = AppRuntime.Config.Get("Security.URL");
            var CheckItemDl = baseController.GetDownloadJobTime(JobType.Security);
            DownloadJobTimeDetail CheckItemDl_det = new DownloadJobTimeDetail();
            // The detail record gets its Id here, before SaveInfData receives it together with the
            // job time record.
            CheckItemDl_det.GenerateId();
            //防伪系统使用的要求时间，需要调整为yyyy-mm-dd hh:mm:ss
            DownloadJobLog downloadJobLog = new DownloadJobLog();
            SecurityHttpPostParam securityHttpPostParams = CreateSecurityHttpPostParam(Sign, keyWord, CheckItemDl?.LastDownloadDate);

            QueryController qc = new QueryController();

            SapResult sr = qc.HttpDataInfoDownloadItems<SecurityHttpPostParam, SecurityHttpPost>(api_url, securityHttpPostParams);
            // Captured once, outside the mapping lambda, so every row saved by one download
            // carries the same LastUpdateDate.
            DateTime LastUpdateDate = DateTime.Now;
            ProcessResult result = baseController.SaveInfData<SecurityInf, RowsItem>(sr, (p) =>
            {
                SecurityInf item = new SecurityInf();
                // ErpKey keeps the raw DataUnionID, which may be null or empty.
                item.ErpKey = p.DataUnionID;
                item.HostCodeStr = p.HostCodeStr;
                item.HandleCodeStr = p.HandleCodeStr;
                item.HandleCodeStrB = p.HandleCodeStrB;
                item.HideCode = p.HideCode;
                item.UnionCodeA = p.UnionCodeA;
                item.UnionCodeB = p.UnionCodeB;
                item.UnionCodeC = p.UnionCodeC;
                item.PutCodeNum = p.PutCodeNum;
                item.UnionTime = p.UnionTime;
                item.DepartMentName = p.DepartMentName;
                item.ProdName = p.ProdName;
                item.ModelTypeName = p.ModelTypeName;
                item.LanguageTypeName = p.LanguageTypeName;
                // Unlike ErpKey, DataUnionID is normalised so null or empty becomes "".
                item.DataUnionID = p.DataUnionID.IsNullOrEmpty() ? "" : p.DataUnionID;
                item.LastUpdateDate = LastUpdateDate;
                return item;
            }, JobType.Security, CheckItemDl, CheckItemDl_det, isManual);
            result.AddFailMsg(api_url);
            return result;
        }

        /// <summary>
        /// A null LastDownloadDate is replaced by the 1970-01-01 epoch, so .Value below cannot
        /// throw. The app secret from configuration is always passed to the constructor, and each
        /// Sign case decides which of InParam, Sign and UpdateTime it sets.
        /// </summary>
        public virtual SecurityHttpPostParam CreateSecurityHttpPostParam(string Sign, string keyWord = null, DateTime? LastDownloadDate = null)
        {
            //防伪系统使用的要求时间，需要调整为yyyy-mm-dd hh:mm:ss
            LastDownloadDate ??= new SimpleDateFormat("yyyy-MM-dd HH:mm:ss").Parse("1970-01-01 00:00:00");
            SecurityHttpPostParam securityHttpPostParams = new SecurityHttpPostParam(AppRuntime.Config.Get("Security.AppSecret"));
            switch (Sign)
            {
                // Sign "1" ignores LastDownloadDate and sends the current time together with the
                // keyword.
                case "1":
                    securityHttpPostParams.InParam = keyWord;
                    securityHttpPostParams.Sign = Sign;
                    securityHttpPostParams.UpdateTime = DateTimeFormat.ToLongFormat2(DateTime.Now);
                    break;
                // Sign "2" sends an empty InParam, so only the time filter from LastDownloadDate
                // applies.
                case "2":
                    securityHttpPostParams.Sign = Sign;
                    securityHttpPostParams.InParam = "";
                    securityHttpPostParams.UpdateTime = DateTimeFormat.ToLongFormat2(LastDownloadDate.Value);
                    break;
                case "3":
                case "4":
                case "5":
                    securityHttpPostParams.Sign = Sign;
                    securityHttpPostParams.InParam = keyWord;
                    securityHttpPostParams.UpdateTime = DateTimeFormat.ToLongFormat2(LastDownloadDate.Value);
                    break;
                // Sign "6" leaves InParam at whatever the constructor set.
                case "6":
                    securityHttpPostParams.Sign = Sign;
                    securityHttpPostParams.UpdateTime = DateTimeFormat.ToLongFormat2(LastDownloadDate.Value);
                    break;
                // An unrecognised Sign returns a parameter with only the app secret from the
                // constructor set, and Sign itself is not copied.
                default:
                    break;
            }
            return securityHttpPostParams;
        }
        public virtual List<T> AddSecutity<T>(List<T> datas)
        {
            var api_url = AppRuntime.Config.Get("Security.URL");
            var add_api_url = AppRuntime.Config.Get("Security.AddURL");

            //获得授权码
            SecurityHttpPostParam securityHttpPostParams = CreateSecurityHttpPostParam("6", null, DateTime.Now);
            // The same QueryController instance and URL serve all three lookups, which differ only
            // in the Sign placed in the parameter.
            QueryController qc = new QueryController();
            SapResult sr = qc.HttpDataInfoDownloadItems<SecurityHttpPostParam, SecurityHttpPost>(api_url, securityHttpPostParams);

            // Each lookup throws on failure before the next HTTP call is made, so nothing is
            // posted without a token, departments and model types.
            if (!sr.IsSuccess)
            {
                throw new ValidationException("防伪系统：授权码获取失败:{0}".L10nFormat(sr.Message));
            }
            // The Authorization property of this response becomes the token of every add request
            // below.
            var jobj = JsonConvert.DeserializeObject<AuthorizationParam>(sr.ResponseStr);
            //获取部门信息
            SecurityHttpPostParam Param = CreateSecurityHttpPostParam("4", "", DateTime.Now);
            SapResult sr1 = qc.HttpDataInfoDownloadItems<SecurityHttpPostParam, SecurityHttpPost>(api_url, Param);
            if (!sr1.IsSuccess)
            {
                throw new ValidationException("防伪系统：部门数据获取失败。");
            }
            SecurityDepartmentParam departs = JsonConvert.DeserializeObject<SecurityDepartmentParam>(sr1.ResponseStr);

            //获取机器型号数据
            SecurityHttpPostParam ModelTypeParam = CreateSecurityHttpPostParam("5", "", DateTime.Now);
            SapResult sr2 = qc.HttpDataInfoDownloadItems<SecurityHttpPostParam, SecurityHttpPost>(api_url, ModelTypeParam);
            if (!sr2.IsSuccess)
            {
                throw new ValidationException("防伪系统：产品型号获取失败。");
            }
            SecurityItemParam securityItemParams = JsonConvert.DeserializeObject<SecurityItemParam>(sr2.ResponseStr);

            //把查询出来的数据转为字典类型
            var ExistDepartMentDict = departs.rows.ToDictionary(p => p.DepartMentName);
            var ExistModelTypeDict = securityItemParams.rows.ToDictionary(p => p.ModelTypeName);

            // datas must actually be a List<WOSecurity>; for any other T this cast yields null and
            // GroupBy fails.
            List<WOSecurity> WOSecuritys = datas as List<WOSecurity>;
            //datas必须一致的项如下
            var mCheck = WOSecuritys.GroupBy(p => (p.DepartMentName, p.MachineConfig, p.LangType, UdiModelName: p.UdiModel?.Name, p.InspectorNo, p.QualifiedDate, p.WorkOrderNo, p.CustomerRemark)).ToList().ToDictionary(p => p.Key, s => s.ToList());
            if (mCheck.Count() > 1)
            {
                throw new ValidationException("同次上传防伪系统的条码必须【生产部门，机器配置，区分类型，机器型号，检验员号，合格证日期，生产编号，客户名/备注】一致");
            }
            foreach (var item in mCheck)
            {
                //验证部门名称是否存在
                if (!ExistDepartMentDict.TryGetValue(item.Key.DepartMentName, out var exsitDepartMent))
                {
                    throw new ValidationException("防伪系统：部门名称{0}不存在。".L10nFormat(item.Key.DepartMentName));
                }
                //验证型号名称是否存在
                if (!ExistModelTypeDict.TryGetValue(item.Key.UdiModelName, out var exsitModelType))
                {
                    throw new ValidationException("防伪系统：机器型号{0}不存在。".L10nFormat(item.Key.UdiModelName));
                }

                AddSecurityParam addSecurityParam = new AddSecurityParam();
                addSecurityParam.token = jobj.Authorization;
                addSecurityParam.DepartMent = exsitDepartMent.DepartMentID;
                // The enum's numeric value is sent as text, for example a MachineConfig whose
                // value is 2 becomes "2". A null MachineConfig or LangType throws here.
                addSecurityParam.DeployType = ((int)item.Key.MachineConfig.Value).ToString();//机器配置是防伪验证系统数据字典的主机UUID
                addSecurityParam.LanguageType = ((int)item.Key.LangType.Value).ToString();//区分类型是防伪验证系统数据字典的语言
                addSecurityParam.ModelType = exsitModelType.ModelTypeID;
                addSecurityParam.Inspector = item.Key.InspectorNo;
                addSecurityParam.CheckStr = DateTimeFormat.ToLongFormat2(item.Key.QualifiedDate);
                addSecurityParam.PutCode = item.Key.WorkOrderNo;
                addSecurityParam.Provided = "";//客户名/备注
                addSecurityParam.MyContent = item.Key.CustomerRemark;//内容/备注
                //这里是扫码的SIE条码就行
                List<AddSecurityCodeParam> AddSecurityCodeParams = new List<AddSecurityCodeParam>();
                foreach (var wo in item.Value)
                {
                    AddSecurityCodeParam addSecurityCodeParam = new AddSecurityCodeParam()
                    {
                        HostCodeStr = wo.HostCodeStr,
                        ACCodeStr = wo.SecurityCode,
                        HandleCodeStr = wo.HandleCodeStr,
                        HandleCodeStrB = wo.HandleCodeStrB,
                        HideCode = wo.HideCode,
                        UnionCodeA = wo.UnionCodeA,
                        UnionCodeB = wo.UnionCodeB,
                        UnionCodeC = wo.UnionCodeC
                    };
                    // MyHostCodeStr is set only when an old host code exists; otherwise it stays
                    // at its default.
                    if (wo.OldHostCode.IsNotEmpty())
                    {
                        addSecurityCodeParam.MyHostCodeStr = wo.OldHostCode;
                    }
                    AddSecurityCodeParams.Add(addSecurityCodeParam);
                }
                addSecurityParam.CodeList = AddSecurityCodeParams;

                // Database time, not local time, marks the start of the call for the interface
                // log.
                DateTime currTime = RepositoryFactory.Find<ErpInterfaceLog>().GetDbTime();

                //防伪系统接口说明文档要求这两个方法为POST方法
                var token = addSecurityParam.token;
                addSecurityParam.token = "***";
                string PostParams = JsonConvert.SerializeObject(addSecurityParam);
                addSecurityParam.token = token;

                string errorInfo = string.Empty;
                string ResponseStr = string.Empty;

                // Both a failed SapResult and any exception end up in errorInfo with a prefix.
                // This way the finally block always writes the log with the request, the response
                // and both timestamps before the error is rethrown.
                try
                {
                    SapResult sr3 = qc.PostAddHttpSecurity<AddSecurityParam, AddSecurityPostInfo>(add_api_url, addSecurityParam);
                    ResponseStr = sr3.ResponseStr;
                    if (!sr3.IsSuccess)
                    {
                        throw new ValidationException(sr3.Message);
                    }
                }
                catch (Exception ex)
                {
                    errorInfo = "发生异常：" + ex.Message;
                }
                finally
                {
                    DateTime curr1Time = RepositoryFactory.Find<ErpInterfaceLog>().GetDbTime();
                    //记录接口日志
                    var interfaceControler = AppRuntime.Service.Resolve<UploadBaseController>();
                    interfaceControler.SaveERPInfLog("推送防伪系统添加条码", JobDirection.inf2WMSDrt, currTime, curr1Time, errorInfo, PostParams, ResponseStr, "DbSecurityController.AddSecutity");
                }
                // The error is raised only after logging, as a ValidationException carrying the
                // prefixed message.
                if (errorInfo.IsNotEmpty())
                {
                    throw new ValidationException(errorInfo);
                }
            }
            // The same list instance is returned; the method does not change which elements it
            // holds.
            datas = WOSecuritys as List<T>;
            return datas;
        }
    }
}

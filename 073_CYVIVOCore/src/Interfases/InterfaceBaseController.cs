/*
 * Gives interface controllers two shared, virtual helpers. One writes an interface log entry by
 * resolving InterfaceLogController from AppRuntime.Service and forwarding every argument in the
 * same order. The other fetches an OA token.
 */
using System;
using CYVIVO.Rbac;
using CYVIVO.Services;
using CYVIVO.Web;
using CYVIVO.Common.CYVIVOObject;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.Utils;
using Newtonsoft.Json;
using CYVIVO.Core.Logs;
using CYVIVO.Core.Interfases.Datas;
using CYVIVO.Domain;

namespace CYVIVO.Core.Interfases
{
    /// <summary>
    /// 接口基类
    /// </summary>
    public class InterfaceBaseController : DomainController
    {
        /// <summary>
        /// 接口记录日志
        /// </summary>
        /// <param name="desc">功能描述</param>
        /// <param name="direction">任务方向</param>
        /// <param name="beginDate">起始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <param name="remark">备注</param>
        /// <param name="requestContent">请求内容</param>
        /// <param name="responseContent">响应内容</param>
        /// <param name="controllerName">调用控制器</param>
        /// <param name="name">接口名称</param>
        /// <param name="method">请求方式</param>
        /// <param name="extUrl">请求地址</param>
        /// <param name="billNo">单据号</param>
        /// <param name="billId">单据主键</param>
        /// <param name="billLineId">单据行号主键</param>
        /// <param name="billLineNo">单据行号</param>
        /// <param name="billType">单据类型</param>
        public virtual void SaveInfLog(string desc, int direction, DateTime beginDate, DateTime endDate, string remark = null, string requestContent = null, string responseContent = null, string controllerName = null, string name = null, string method = null, string extUrl = null, string billNo = null, double? billId = 0, string billLineId = null, string billLineNo = null, int billType = 0)
        {
            //保存日志
            AppRuntime.Service.Resolve<CYVIVO.Core.Logs.InterfaceLogController>().SaveInfLog(desc, direction, beginDate, endDate, remark, requestContent, responseContent, controllerName, name, method, extUrl, billNo, billId, billLineId, billLineNo, billType);
        }


        /// <summary>
        /// 获取OA的token
        /// </summary>
        /// <returns></returns>
        public virtual string GetOAToken()
        {
            // Same request as HttpHelper.GetOAToken, except that a null OA configuration is
            // rejected with a localized ValidationException before any request is built.
            var oaurlInfo = AppRuntime.Config.Get<CYVIVO.Core.Interfases.Datas.SAP>("OA");//OA配置
            if (oaurlInfo == null)
            {
                throw new ValidationException("OA配置不存在！".L10N());
            }
            // The login body is the JSON of an OaLoginModel built from the configured User and
            // Password.
            var loginModel = new OaLoginModel(oaurlInfo.User, oaurlInfo.Password);
            var token = Newtonsoft.Json.JsonConvert.SerializeObject(loginModel);
            // Url is concatenated directly with middleware/oa/get/token, so the configured value
            // needs a trailing slash.
            var res = HttpHelper.Post<OABaseReturn>($"{oaurlInfo.Url}middleware/oa/get/token", token);
            if (res != null && res.Response != null)
            {
                return res.Response.data;
            }
            // An empty string is returned when Post reported an error or the reply body
            // deserialized to null, so callers must check for it.
            return "";
        }
    }
}

/*
 * Routes query and save requests either to K3 through a per-call K3Helper or to HTTP endpoints
 * through a per-call SRMHttpHelper, returning the helper's SapResult as it comes back. The generic
 * Post type is the request body and T is the row or result type; nothing is kept on the controller
 * between calls.
 */
using Newtonsoft.Json;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.K3.Connection;

namespace CYVIVO.ERPInterface.K3.Controller
{
    public class QueryController: ErpDataPostService
    {
        /// <summary>
        /// 数据查询
        /// </summary>
        /// <returns></returns>
        public override SapResult ErpDownloadItems<Post,T>(Post postQueryParam, T t)
        {
            K3Helper k3Helper = new K3Helper();
            return k3Helper.Erp<Post, T>(postQueryParam, t);

        }
        /// <summary>
        /// 数据查询（行的类型取查询参数的类型）
        /// </summary>
        /// <returns></returns>
        public SapResult ErpDownloadItems<T>(CYVIVO.ERPInterface.K3.Data.PostQueryParam<T> postQueryParam) where T : new()
        {
            // Supplies a fresh T as the row template, so T needs a parameterless constructor. The
            // call resolves to the two-argument override with Post bound to PostQueryParam<T>.
            return ErpDownloadItems(postQueryParam, new T());
        }
        /// <summary>
        /// 数据查询
        /// </summary>
        /// <returns></returns>
        public SapResult ErpDownloadGroupInfo<Post, T>(string formid,Post postQueryParam,T t)
        {
            K3Helper k3Helper = new K3Helper();
            return k3Helper.ErpQueryGroupInfo(formid,postQueryParam, t);

        }
        /// <summary>
        /// HttpData数据查询
        /// </summary>
        /// <returns></returns>
        public SapResult HttpDataInfoDownloadItems<Post, T>(string Url, Post postQueryParam)
        {
            SRMHttpHelper sRMHttpHelper = new SRMHttpHelper();
            return sRMHttpHelper.HttpRequestDataPost<Post >(Url, postQueryParam);

        }
        /// <summary>
        /// HttpData SRM平台数据保存
        /// </summary>
        /// <returns></returns>
        public SapResult PostAddHttpSecurity<Post, T>(string url, Post postQueryParam)
        {
            SRMHttpHelper sRMHttpHelper = new SRMHttpHelper();
            // Here T, not Post, is passed as the helper's type argument, while postQueryParam
            // stays the request body.
            return sRMHttpHelper.PostAddSecurityHttpData<T>(url, postQueryParam);
        }
        /// <summary>
        /// 数据查询
        /// </summary>
        /// <returns></returns>
        public SapResult HttpErpDownloadItems<Post, T>(string ApiUrl,Post postQueryParam)
        {
            SRMHttpHelper sRMHttpHelper = new SRMHttpHelper();
            string Url = Core.Common.AppConfiguration.GetConfig<string>("OA.Url");
            // Plain concatenation adds no separator, so either the configured OA.Url base or
            // ApiUrl must supply the slash between them.
            Url = Url + ApiUrl;
            return sRMHttpHelper.HttpRequestData<T>(Url, postQueryParam);
        }

    }
}

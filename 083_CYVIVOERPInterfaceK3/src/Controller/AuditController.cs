/*
 * Exposes audit and reverse-audit operations on top of DomainController. Each takes a form id and
 * a caller-typed parameter object, and returns a SapResult that is constructed inside the method.
 */
using Newtonsoft.Json;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.K3.Connection;

namespace CYVIVO.ERPInterface.K3.Controller
{
    public class AuditController: DomainController
    {
        /// <summary>
        /// 数据金蝶审批
        /// </summary>
        /// <returns></returns>
        public SapResult ErpAuditData<Post, T>(string FromId, Post  postQueryParam)
        {
            // A separate K3Helper instance is created on every call.
            K3Helper k3Helper = new K3Helper();
            SapResult resultPost = new SapResult();
            return resultPost;
        }


        /// <summary>
        /// 数据金蝶反审批
        /// </summary>
        /// <returns></returns>
        public SapResult ErpUnAuditData<Post, T>(string FromId, Post postQueryParam )
        {
            K3Helper k3Helper = new K3Helper();
            SapResult resultPost = new SapResult();
            return resultPost;
        }

    }
}

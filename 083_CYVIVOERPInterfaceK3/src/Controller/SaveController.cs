/*
 * Overrides the save entry of ErpDataPostService, taking a form id and a caller-typed save
 * parameter and returning a SapResult constructed inside the method.
 */
using Newtonsoft.Json;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.K3.Connection;

namespace CYVIVO.ERPInterface.K3.Controller
{
    public class SaveController : ErpDataPostService
    {
        /// <summary>
        /// Erp 数据保存
        /// </summary>
        /// <param name="FromId">表单名称</param>
        /// <param name="postQueryParam">保存参数</param>
        /// <returns></returns>
        public override SapResult ErpSaveData<Post, T>(string FromId, Post postQueryParam)
        {
            K3Helper k3Helper = new K3Helper();
           
            SapResult resultPost = new SapResult();
            return resultPost;
        }
    }
}

/*
 * Passes an ERP save request, made of a form id and a typed payload, to a SaveController and
 * returns its SapResult unchanged.
 */
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.K3.Controller;
using CYVIVO.Services;

namespace CYVIVO.ERPInterface.K3.Common.Save
{
    public class ErpSaveController : DomainController
    {
        /// <summary>
        /// 调用ERP保存接口
        /// </summary>
        /// <param name="fromId"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public virtual SapResult ToErpSaveApi<T>(string fromId, T param)
        {
            // A new SaveController is created on each call, held as an ErpDataPostService, and is
            // not resolved from the service registry.
            ErpDataPostService saveEntry = new SaveController();
            var result = saveEntry.ErpSaveData<T, SapResult>(fromId, param);
            return result;
        }
    }
}

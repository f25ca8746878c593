/*
 * Gives ERP query and save calls a shared, overridable entry point. Each call creates a new
 * K3Helper and passes its arguments straight through.
 */
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.K3.Connection;
using CYVIVO.ERPInterface.K3.Enums;

namespace CYVIVO.ERPInterface.K3.Controller
{
    /// <summary>
    /// ERP 数据提交服务：查询与保存的公共入口
    /// </summary>
    public abstract class ErpDataPostService : DomainController
    {
        /// <summary>
        /// 数据查询
        /// </summary>
        public virtual SapResult ErpDownloadItems<Post, T>(Post postQueryParam, T t)
        {
            return new K3Helper().Erp<Post, T>(postQueryParam, t);
        }

        /// <summary>
        /// Erp 数据保存
        /// </summary>
        public virtual SapResult ErpSaveData<Post, T>(string FromId, Post postQueryParam)
        {
            // The operation is fixed to CloudType.Save, and FromId and the payload are forwarded
            // unchanged.
            return new K3Helper().UpLoadToErp(FromId, CloudType.Save, postQueryParam);
        }
    }
}

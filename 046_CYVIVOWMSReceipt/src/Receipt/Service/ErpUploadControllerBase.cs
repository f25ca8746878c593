using CYVIVO.Core;
using System.Collections.Generic;

namespace CYVIVO.WMS.Receipt.Receipt.Service
{
    /// <summary>
    /// ERP上传控制器基类
    /// </summary>
    public class ErpUploadControllerBase : DomainController
    {
        /// <summary>
        /// 回传ERP
        /// </summary>
        /// <typeparam name="T">参数</typeparam>
        /// <param name="FromId">FromId</param>
        /// <param name="cloudType">cloudType</param>
        /// <param name="model">model</param>
        public virtual void UploadExternalSystem<T>(string FromId, int cloudType, T model)
        {
            
        }

        /// <summary>
        /// 创建参数
        /// </summary>
        /// <typeparam name="T">Model</typeparam>
        /// <param name="Model">泛型</param>
        /// <param name="es">列表</param>
        public virtual T CreateUpLoadParam<T, E>(T Model , List<E> es)
        {
            // Returns the model unchanged; the list is ignored here.
            return Model;
        }

    }
}

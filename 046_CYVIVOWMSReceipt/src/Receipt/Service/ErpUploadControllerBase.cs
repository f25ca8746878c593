using CYVIVO.Common;
using System.Collections.Generic;

namespace CYVIVO.WMS.Receipt.Receipt.Service
{
    /// <summary>
    /// Erp单据上传基类
    /// </summary>
    public class ErpUploadControllerBase : DomainController
    {


        /// <summary>
        /// Default does nothing; derived controllers override it to upload.
        /// </summary>
        public virtual void UploadExternalSystem<T>(string FromId, int cloudType,T model)
        {
        }


        /// <summary>
        ///创建上传单据model         
        /// </summary>
        /// <param name="Model"></param>
        /// <param name="es"></param>
        /// <returns></returns>
        public virtual T CreateUpLoadParam<T, E>(T Model, List<E> es)
        {

            // Returns the model unchanged; es is not used here.
            return Model;

        }
    }
}

/*
 * Exposes GetOrderMaterielList, which takes production order ids, process tech order ids and a
 * list of MaterielInfo details, and returns a List<MaterielInfo> built inside the method.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using CYVIVO.Domain;

namespace CYVIVO.APS.Scheduling.ProductionBoms
{
    /// <summary>
    /// 生产订单/制程工艺物料清单
    /// </summary>
    public class MaterielController : DomainController
    {
        #region 方法
        #region GetOrderMaterielList
        /// <summary>
        /// 获取某个订单的物料清单
        /// </summary>
        /// <param name="productOrderIds">生产订单id 列表</param>
        /// <param name="processTechOrderIds">制程工艺单id 列表</param>
        /// <param name="caculateDetails">生产订单/制程工艺清单</param>
        /// <returns>物料清单</returns>
        public virtual List<MaterielInfo> GetOrderMaterielList(List<double> productOrderIds, List<double> processTechOrderIds, List<MaterielInfo> caculateDetails)
        {
            #region 生产订单和工艺单物料关系

            // A new list is created on each call, so the caller owns the result and may change it
            // freely.
            var materielList = new List<MaterielInfo>(); // 返回的结构

            #endregion
            return materielList;
        }
        #endregion
        #endregion


    }

}

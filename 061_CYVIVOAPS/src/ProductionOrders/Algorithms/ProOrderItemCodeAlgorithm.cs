/*
 * A custom code algorithm for product orders that uses the order's item code as the generated
 * code.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Common.Algorithm;
using CYVIVO.APS.ProductionOrders;

namespace CYVIVO.APS.ProductionOrders.Algorithms
{
    /// <summary>
    /// 编码生成算法
    /// </summary>
    [Serializable]
    [Algorithm("生产订单物料编号算法", typeof(CodeAlgorithmConfig), AlgorithmType.CustomAlgorithm)]
    [RootEntity]
    public class ProOrderItemCodeAlgorithm : CodeAlgorithm<ProductOrder>
    {
        /// <summary>
        /// The null-conditional chain returns null instead of throwing when either the order or its
        /// Item is null.
        /// </summary>
        public override string GetCode(ProductOrder data)
        {
            return data?.Item?.Code;
        }
    }
}

using System.Collections.Generic;
using CYVIVO.EventMessages.PQC.Models;

namespace CYVIVO.EventMessages.PQC
{
    /// <summary>
    /// 生产检验.
    /// </summary>
    internal class DefaultGrassSilkInsp : IGrassSilkInsp
    {
        /// <summary>
        /// 更新生产检验单.
        /// </summary>
        /// <param name="model"></param>
        public void UpdateGrassSilkBill(GrassSilkInspModel model)
        {
        }

        /// <summary>
        /// 创建生产检验单.
        /// </summary>
        /// <param name="inspModels">参数.</param>
        public void CreateGrassSilkInsp(List<GrassSilkInspModel> inspModels)
        {
        }

        /// <summary>
        /// 创建调拨单.
        /// </summary>
        /// <param name="grassSilkAllocModels">入参.</param>
        /// <returns>调拨单单号集合.</returns>
        public List<string> CreateInvAllocates(List<GrassSilkAllocateModel> grassSilkAllocModels)
        {
            // Returns an empty list, never null, because no allocation bills are created.
            return new List<string>(); ;
        }

        /// <summary>
        /// 更新检验数量
        /// </summary>
        /// <param name="label"></param>
        /// <param name="qty"></param>
        public void UpdateGrassSilkBillInsp(string label, decimal qty)
        {
        }

        /// <summary>
        /// 更新实发数量
        /// </summary>
        /// <param name="label"></param>
        /// <param name="qty"></param>
        public void UpdateGrassSilk(string label, decimal qty)
        {
        }

        /// <summary>
        /// 作废生产检验单.
        /// </summary>
        /// <param name="labelId"></param>
        public void CancelItemLabel(double labelId)
        {
        }
    }
}

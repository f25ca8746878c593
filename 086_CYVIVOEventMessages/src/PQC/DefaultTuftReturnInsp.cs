using System.Collections.Generic;
using CYVIVO.EventMessages.PQC.Models;

namespace CYVIVO.EventMessages.PQC
{
    /// <summary>
    /// 绒头返单生产检验.
    /// </summary>
    internal class DefaultTuftReturnInsp : ITuftReturnInsp
    {
        /// <summary>
        /// 创建绒头返单生产检验单.
        /// </summary>
        /// <param name="inspModels">参数.</param>
        public void CreateTuftReturnBillInsp(List<GrassSilkInspModel> inspModels)
        {
        }

        /// <summary>
        /// 更新检验数量
        /// </summary>
        /// <param name="labelNo"></param>
        /// <param name="qty"></param>
        public void UpdateTuftReturnBillInsp(string labelNo, decimal qty)
        {
        }
    }
}

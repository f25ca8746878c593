using CYVIVO.Core.Interfases.Datas;
using CYVIVO.EventMessages.PQC.Models;

namespace CYVIVO.EventMessages.PQC
{
    /// <summary>
    /// 生产物料检验单.
    /// </summary>
    internal class DefaultPMaterialInsp : IPMaterialInsp
    {
        /// <summary>
        /// 生成物料检验单.
        /// </summary>
        /// <param name="inspModel">参数</param>
        public void CreatePMaterialInsp(PMaterialInspModel inspModel)
        {
        }

        /// <summary>
        /// 判断物料检验标准中的产驳检检查项目是否存在
        /// </summary>
        /// <param name="inspModel">生产物料检验单模型</param>
        /// <returns>true-存在/false-不存在</returns>
        public bool ExistItemInspectionStandardDetails(PMaterialInspModel inspModel)
        {
            // Returns true, so callers go on as if the check items exist in the standard.
            return true;
        }
    }
}

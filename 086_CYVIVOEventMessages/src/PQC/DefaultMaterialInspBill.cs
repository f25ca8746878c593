using CYVIVO.EventMessages.PQC.Models;

namespace CYVIVO.EventMessages.PQC
{
    /// <summary>
    /// 胶检单默认实现类
    /// </summary>
    internal class DefaultMaterialInspBill : IMaterialInspBill
    {
        /// <summary>
        /// 默认生成胶检
        /// </summary>
        /// <param name="inspModels"></param>
        public void CreateMaterialInspBill(MaterialInspModel inspModels)
        {
            
        }

        /// <summary>
        /// 默认生成胶检
        /// </summary>
        /// <param name="inspModel"></param>
        public void MesCreateMaterialInsp(MaterialInspModel inspModel)
        {
            
        }
    }
}

using CYVIVO.Domain;
namespace CYVIVO.MES.StandardRecipes
{
    using System;

    /// <summary>
    /// 获取标准配方查询的业务实体
    /// </summary>
    [Serializable]
    [RootEntity]
    public class GetStandardRecipeIdViewModel
    {
        /// <summary>
        /// 配方头id
        /// </summary>
        public double? id { get; set; }
    }
}

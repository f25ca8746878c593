/*
 * Registers RecipeLogConfigValue as a global configuration, whose default is a single instance
 * built by its parameterless constructor.
 */
using CYVIVO.Common.Configs;
using System.ComponentModel;

namespace CYVIVO.MES.ProductBatchRecipes
{
    /// <summary>
    /// 配方尝试多次下发配置
    /// </summary>
    [DisplayName("配方尝试多次下发配置")]
    [Description("配方尝试多次下发配置")]
    public class RecipeLogConfig : GlobalConfig<RecipeLogConfigValue>
    {
        public override RecipeLogConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
        /// <summary>
        /// Built once per config object, so DefaultValue returns that same instance on every call.
        /// </summary>
        private readonly RecipeLogConfigValue defaultValue = new RecipeLogConfigValue();
    }
}

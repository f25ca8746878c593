using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.MSA.Plans
{
    /// <summary>
    /// MSA计划与评价人关系配置
    /// </summary>
    internal class PlanVerifierConfig : EntityConfig<PlanVerifier>
    {
        protected override void ConfigMeta()
        {
            //// 映射到数据库表名
            this.Meta.MapTable("MSA_PLAN_VER").MapAllProperties();

            /*** PhantomConfig ***/
            Meta.EnablePhantoms();

        }
    }
}

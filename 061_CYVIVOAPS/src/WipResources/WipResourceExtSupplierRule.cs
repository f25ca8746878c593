/*
 * Validation rule for production resources that clears the supplier extension whenever IsOutMade
 * is false, so only resources with IsOutMade set keep a supplier.
 */
using CYVIVO.Resources.WipResources;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System.ComponentModel;

namespace CYVIVO.APS.WipResources
{
    /// <summary>
    /// 非外协的生产资源清空供应商
    /// </summary>
    [DisplayName("生产资源验证规则")]
    [Description("外协的生产资源,不允许录入供应商")]
    public class WipResourceExtSupplierRule : EntityRule<WipResource>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public WipResourceExtSupplierRule()
        {
            // Runs for new and modified resources; deleted ones are not touched.
            this.Scope = EntityStatusScopes.NewAndModified;
        }

        /// <summary>
        /// 对指定实体进行验证
        /// </summary>
        /// <param name="entity">要验证的实体</param>
        /// <param name="e">验证操作上下文</param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            WipResource wipResource = entity as WipResource;
            if(!wipResource.IsOutMade)
            {
                // Both the id and the reference are cleared. The rule changes the entity instead
                // of setting BrokenDescription, so it never reports a failure.
                wipResource.SetSupplierId(null);
                wipResource.SetSupplier(null);
            }
        }
    }
}

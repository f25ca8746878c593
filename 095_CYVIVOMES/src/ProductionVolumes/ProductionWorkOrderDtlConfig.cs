/*
 * Maps ProductionWorkOrderDtl to the PROD_WO_DTL table and adds one validation rule that requires
 * a positive Width. After MapAllProperties, five plain properties are dropped from column mapping,
 * so they exist on the entity but not in the table.
 */
using CYVIVO.DataAuth;
using CYVIVO.Domain.Validation;
using CYVIVO.LogData;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.ProductionVolumes
{
    internal class ProductionWorkOrderDtlConfig : EntityConfig<ProductionWorkOrderDtl>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);

            rules.AddRule(new HandlerRule
            {
                Handler = (o, e) =>
                {
                    var entity = o.CastTo<ProductionWorkOrderDtl>();
                    // The null-conditional on WorkOrder keeps a line without a loaded work order
                    // from throwing while the message is built.
                    if (entity != null && entity.Width <= 0)
                    {
                        e.BrokenDescription = "工单信息【{0}】的 幅宽应该大于零".L10nFormat(entity.WorkOrder?.No);
                    }

                }
            });
        }

        protected override void ConfigMeta()
        {
            Meta.MapTable("PROD_WO_DTL").MapAllProperties();
            Meta.Property(ProductionWorkOrderDtl.SortIndexProperty).DontMapColumn();
            Meta.Property(ProductionWorkOrderDtl.VolumeNoAreaProperty).DontMapColumn();
            Meta.Property(ProductionWorkOrderDtl.StartPlanDateProperty).DontMapColumn();
            Meta.Property(ProductionWorkOrderDtl.EndPlanDateProperty).DontMapColumn();
            Meta.Property(ProductionWorkOrderDtl.OverProductionNoProperty).DontMapColumn();
        }
    }
}

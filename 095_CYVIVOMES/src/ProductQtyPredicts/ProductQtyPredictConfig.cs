/*
 * Checks and stores ProductQtyPredict records. A handler rule rejects negative machine counts and
 * negative estimated output. A uniqueness rule allows one record per date, factory and process.
 * The metadata maps every property to the PRODUCT_QTY_PRE table.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
    
namespace CYVIVO.MES.ProductQtyPredicts
{
    class ProductQtyPredictConfig : EntityConfig<ProductQtyPredict>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            // Each check assigns the same BrokenDescription, so when several values are negative
            // only the last failing check's message is reported. For example, a negative
            // OpenMachineQty together with a negative EstimatedQty yields only the
            // estimated-output message.
            rules.AddRule(new HandlerRule { Handler = (o, e) =>
            {
                var p=o.CastTo<ProductQtyPredict>();
                if (p != null)
                {
                    if (p.OpenMachineQty < 0) 
                    {
                        e.BrokenDescription = "【开机台数(白)】不能小于零".L10N();
                    }
                    if (p.OpenMachineNightQty < 0)
                    {
                        e.BrokenDescription = "【开机台数(夜)】不能小于零".L10N();
                    }
                    if (p.RequireMachineQty < 0)
                    {
                        e.BrokenDescription = "【需求台数】不能小于零".L10N();
                    }
                    if (p.EstimatedQty < 0)
                    {
                        e.BrokenDescription = "【预警产量T】不能小于零".L10N();
                    }
                }
            } });
            // A second record with the same date, factory and process is rejected. This is the
            // same triple that the controller's creation routine skips when a row already exists.
            rules.Add(new NotDuplicateRule
            {
                Properties = { ProductQtyPredict.ProductDateProperty, ProductQtyPredict.FactoryIdProperty, ProductQtyPredict.ProcessIdProperty },
                MessageBuilder = e =>
                {
                    var p = e as ProductQtyPredict;
                    // Reads Factory.Name and Process.Name, so the message needs both references
                    // loaded.
                    return "已存在日期[{0}]工厂[{1}]工序[{2}]的数据。".L10nFormat(p.ProductDate.ToString("yyyy-MM-dd"), p.Factory.Name, p.Process.Name);
                },
            });
        }
        protected override void ConfigMeta()
        {
            base.Meta.MapTable("PRODUCT_QTY_PRE").MapAllProperties();
            base.Meta.Property(ProductQtyPredict.RemarkProperty).ColumnMeta
                .HasLength(4000);
            base.Meta.EnablePhantoms();
        }
    }
}

/*
 * Declares the validation and table mapping for rated energy maintenance records. A duplicate rule
 * treats business category, machine, product, energy type and process together as one key, and
 * builds its error text from the record's category. A handler rule, run on insert and change,
 * rejects fields that do not belong to that category. ConfigMeta maps every property to the
 * Rated_Energy_Maint table and turns on phantom support.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Security;
using System.Linq.Expressions;
using CYVIVO.Items;
using CYVIVO.MES.ProductFeedRecords;

namespace CYVIVO.MES.RatedEnergyMaints
{
    class RatedEnergyMaintConfig : EntityConfig<RatedEnergyMaint>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The uniqueness key is business category, machine, product, energy type and process together,
            // so the same machine may hold one record per product and energy type.
            rules.AddRule(new NotDuplicateRule
            {
                Properties = { RatedEnergyMaint.BusinessTypeProperty, RatedEnergyMaint.WipResourceIdProperty, RatedEnergyMaint.ProductIdProperty,RatedEnergyMaint.EnergyTypeProperty, RatedEnergyMaint.ProcessIdProperty },
                MessageBuilder = entity =>
                {
                    RatedEnergyMaint ratedEnergyMaint = entity.CastTo<RatedEnergyMaint>();
                    // Order-type records are told apart by product as well as machine, so their
                    // message names both the machine code and the product code.
                    if (ratedEnergyMaint.BusinessType == BusinessTypeEnum.OrderType)
                    {
                        var businessType = ratedEnergyMaint.BusinessType.ToLabel();
                        var resCode = ratedEnergyMaint.WipResource.Code;
                        var productCode = ratedEnergyMaint.Product.Code;
                        var energyType = ratedEnergyMaint.EnergyType.ToLabel();
                        return "存在业务分类[{0}]机台编码[{1}]产品编码[{2}]能源类型[{3}]的重复数据，请检查。".L10nFormat(businessType, resCode, productCode, energyType);
                    }
                    else if (ratedEnergyMaint.BusinessType != BusinessTypeEnum.ProcessType)
                    {
                        // Every category that is neither order nor process, such as product type,
                        // gets a message naming the machine and energy type but no product.
                        var businessType = ratedEnergyMaint.BusinessType.ToLabel();
                        var resCode = ratedEnergyMaint.WipResource.Code;
                        var energyType = ratedEnergyMaint.EnergyType.ToLabel();
                        return "存在业务分类[{0}]机台编码[{1}]能源类型[{2}]的重复数据，请检查。".L10nFormat(businessType, resCode, energyType);
                    }
                    else
                    {
                        // Process-type duplicates name only category and energy type, since their machine and
                        // product fields are not meant to be filled.
                        var businessType = ratedEnergyMaint.BusinessType.ToLabel();
                        var energyType = ratedEnergyMaint.EnergyType.ToLabel();
                        return "存在业务分类[{0}]能源类型[{1}]的相同工序重复数据，请检查。".L10nFormat(businessType, energyType);
                    }    
                }
            });
            // The two checks exclude each other, because one needs the process category and the
            // other needs any other category, so at most one broken description is set per record.
            rules.AddRule(new HandlerRule
            {
                Handler = (o, e) =>
                {
                    var energyMaint = o.CastTo<RatedEnergyMaint>();
                    // An id above zero counts as filled. For example, a process-type record with
                    // WipResourceId 12 fails, while ids of zero pass.
                    if (energyMaint.BusinessType == BusinessTypeEnum.ProcessType && (energyMaint.WipResourceId > 0 || energyMaint.ProductId > 0))
                    {
                        e.BrokenDescription = "业务分类为工序，机台及产品编码、产品名称不允许填写!".L10N();
                    }
                    //业务分类类型-工序
                    if (energyMaint.BusinessType != BusinessTypeEnum.ProcessType && energyMaint.ProcessId > 0 )
                    {
                        e.BrokenDescription = "业务分类不为工序，工序不允许填写!".L10N();
                    }
                }
            }, new RuleMeta
            {
                Scope = EntityStatusScopes.Insert | EntityStatusScopes.Change
            });
        }

        protected override void ConfigMeta()
        {
            // Every property is mapped by convention to a column of Rated_Energy_Maint.
            Meta.MapTable("Rated_Energy_Maint").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

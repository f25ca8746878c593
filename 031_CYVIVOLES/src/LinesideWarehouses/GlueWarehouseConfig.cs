/*
 * Configures GlueWarehouse with two validation rules and a mapping of all its properties to table
 * GLUE_WH. The first rule runs on add and update and checks how business type, inspection result
 * and process mode may be combined. The second rule rejects a row that repeats the grass-roll
 * type, business type, inspection result and process mode of another row.
 */
using System.Linq.Expressions;
using System.Text;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Common;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.EventMessages;
using CYVIVO.ManagedProperty;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.Items.Items.Enums;

namespace CYVIVO.LES.LinesideWarehouses
{
    class GlueWarehouseConfig : EntityConfig<GlueWarehouse>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // 检验结果为合格时处理方案不能有值；指定业务类型时检验结果和处理方案不能有值
            rules.AddRule(new HandlerRule
            {
                Handler = (o, e) =>
                {
                    // Both checks append to one builder, so a row that breaks both gets two lines
                    // in BrokenDescription.
                    var entity = o.CastTo<GlueWarehouse>();
                    var message = new StringBuilder();
                    // For example, Qualified with any ProcessMode set breaks this check, while
                    // Qualified with ProcessMode null passes.
                    if (entity.InspectionResult == InspectionResult.Qualified && entity.ProcessMode != null)
                    {
                        message.AppendLine("当[检验结果]为[合格]时，[处理方案]不能有值。".L10N());
                    }
                    // Belongs tests against the three listed types. A value in either
                    // InspectionResult or ProcessMode is enough to break the check.
                    if(entity.BusinessType.Belongs(new BusinessType[] { BusinessType.OutWorkFeedSO, BusinessType.ByProductIn, BusinessType.CostCenterIn}) && (entity.InspectionResult.HasValue || entity.ProcessMode.HasValue))
                    {
                        message.AppendLine("当[业务类型]为[{0}]时，[检验结果]和[处理方案]不能有值。".L10nFormat(BusinessType.OutWorkFeedSO.ToLabel()));
                    }
                    e.BrokenDescription = message.ToString();
                }
            }, new RuleMeta { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });
            // 草卷类型、业务类型、检验结果、处理方案不能有重复数据
            rules.AddRule(new NotDuplicateRule
            {
                MessageBuilder = (e) =>
                {
                    var grassVolumeType = e.CastTo<GlueWarehouse>().GrassVolumeType.ToLabel();
                    var businessType = e.CastTo<GlueWarehouse>().BusinessType.ToLabel();
                    // InspectionResult and ProcessMode are nullable, so the null-conditional gives
                    // a null label when they are empty instead of throwing.
                    var inspectionResult = e.CastTo<GlueWarehouse>().InspectionResult?.ToLabel();
                    var processMode = e.CastTo<GlueWarehouse>().ProcessMode?.ToLabel();
                    return "存在草卷类型[{0}]、业务类型[{1}]、检验结果[{2}]、处理方案[{3}]的重复数据，请检查。".L10nFormat(grassVolumeType, businessType, inspectionResult, processMode);
                },
                Properties = {GlueWarehouse.GrassVolumeTypeProperty, GlueWarehouse.BusinessTypeProperty, GlueWarehouse.InspectionResultProperty, GlueWarehouse.ProcessModeProperty}
            });
        }

        protected override void ConfigMeta()
        {
            // Only the table name is given explicitly; the columns come from MapAllProperties.
            Meta.MapTable("GLUE_WH").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}

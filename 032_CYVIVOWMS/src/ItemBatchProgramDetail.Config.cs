/*
 * Maps batch-program detail rows to the Item_Batch_Program_Detail table and caps the Name column
 * length at 22. It also rejects an add or update when another detail already has the same Code
 * under the same parent program.
 */
using CYVIVO.Common.Catalogs;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain.Validation;


namespace CYVIVO.WMS
{
    /// <summary>
    /// 物料批次方案明细 实体配置
    /// </summary>
    internal class ItemBatchProgramDetailConfig : EntityConfig<ItemBatchProgramDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("Item_Batch_Program_Detail");

            Meta.MapAllProperties();
            Meta.Property(ItemBatchProgramDetail.NameProperty).HasLength(22);

            this.EnablePhantoms();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            // The duplicate check uses the pair of parent id and Code, so the same Code may appear
            // under different programs. The message text means "the same code already exists".
            rules.AddRule(new NotDuplicateRule { Properties = { ItemBatchProgramDetail.ItemBatchProgramIdProperty, ItemBatchProgramDetail.CodeProperty }, MessageBuilder = o => ("已经存在相同的编码".L10N()) }
                , new RuleMeta { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });
        }
    }
}

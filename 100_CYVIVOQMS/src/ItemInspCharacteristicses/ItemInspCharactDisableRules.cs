/*
 * Refuses to save a modified inspection-characteristics record whose supplier state is Disable,
 * unless that same save changes the supplier state.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Tech;
using System.ComponentModel;

namespace CYVIVO.QMS.ItemInspCharacteristicses
{
    [DisplayName("供方状态是否禁用验证规则")]
    [Description("供方状态为禁用,不允许设置物料特性规则")]
    public class ItemInspCharactDisableRules : EntityRule<ItemInspCharacteristics>
    {
        public ItemInspCharactDisableRules()
        {
            this.Scope = EntityStatusScopes.Modified;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ItemInspCharacteristics info = entity as ItemInspCharacteristics;
            //获取当前数据的状态，和上次状态进行比较
            var model = RepositoryFactory.Find<ItemInspCharacteristics>().GetById(entity.Id, null) as ItemInspCharacteristics;
            // Comparing with the stored copy lets state changes through. When
            // UpdateItemInspCharacterSupplierState or UpdateSupplierState saves a stored Enable
            // record as Disable, the mismatch returns early. With no stored copy, the check below
            // still runs.
            if (model != null && model.SupplierState != info.SupplierState)
            {
                return;
            }

            if (info.SupplierState == State.Disable)
            {
                e.BrokenDescription = "物料{0}供方状态为禁用,不允许设置物料特性规则。".L10nFormat(info.Item.Code);
            }
        }
    }
}

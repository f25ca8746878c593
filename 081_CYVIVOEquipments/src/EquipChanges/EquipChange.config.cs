/*
 * Sets up storage and validation for the equipment technical-change entity. EquipChange is mapped
 * onto table EMS_Equip_Change with all of its properties mapped, the change-reason column is given
 * a length of 500, and phantoms are turned on. The required and uniqueness rules are added before
 * control passes to the base class, which adds its own rules.
 */
using CYVIVO.Domain;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Equipments;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;

namespace CYVIVO.Equipments.EquipChanges
{
    ///<summary>设备技改</summary>
    internal class EquipChangeConfig : EntityConfig<EquipChange>
    {
        #region Overrides

        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("EMS_Equip_Change").MapAllProperties();
            // ChangeReason is free text, so its column is given an explicit length of 500; longer
            // values do not fit that column.
            Meta.Property(EquipChange.ChangeReasonProperty).MapColumn().HasLength(500);

            Meta.EnablePhantoms();
        }

        /// <summary>
        /// 添加实体验证规则。
        /// </summary>
        /// <param name="rules"></param>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            rules.Add(EquipChange.ChangeProNameProperty, new RequiredRule());
            rules.Add(EquipChange.ChangeEquipNameProperty, new RequiredRule());
            rules.Add(EquipChange.ExpectCycleProperty, new RequiredRule());
            // Uniqueness is checked on No alone, so no two change orders can share a number. The
            // message is localized through L10N.
            rules.AddRule(new NotDuplicateRule { Properties = { EquipChange.NoProperty}, MessageBuilder=e=>"技改编号不能重复添加".L10N()});

            base.AddValidations(rules);
        }
        #endregion //Overrides
    }
}

/*
 * Defines the e-approval dossier template root entity, its table mapping and a controller that
 * issues template numbers. A template carries a name, a code, an optional product family and
 * workshop, a state, and a lazily loaded list of DossierTemplateDetail rows that point back to it.
 * It starts Inactive, and DossierTemplateEnableRule only checks templates once they are Active.
 * GenerateDossierTemplateNo reads the numbering config stored for this entity type and asks
 * NumberRuleController for one number from the configured rule.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Services;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain.Validation;
using CYVIVO.EApproval.Common;
using CYVIVO.Data;
using CYVIVO.Common.Catalogs;
using CYVIVO.Common.Configs;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.Organizations;
using CYVIVO.Resources;

namespace CYVIVO.EApproval.DossierTemplates
{
    [RootEntity]
    [CriteriaQuery]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig), "电子批档案模板编号配置项", "电子批档案模板编号配置项")]
    [Label("电子批档案模板")]
    [Serializable]
    public class DossierTemplate : DataEntity, IStateEntity
    {
        /// <summary>
        /// New templates start Inactive, so the enable rule does not require a product family or
        /// workshop until the state is switched to Active.
        /// </summary>
        public DossierTemplate()
        {
            this.State = CYVIVO.Domain.State.Inactive;
        }

        [Required]
        [Label("名称")]
        public static readonly Property<String> NameProperty = P<DossierTemplate>.Register(e => e.Name);
        public String Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Code is required and carries NotDuplicate, so it must be filled and is checked against
        /// other templates' codes.
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("编号")]
        public static readonly Property<String> CodeProperty = P<DossierTemplate>.Register(e => e.Code);
        public String Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("产品族")]
        public static readonly IRefIdProperty ProductFamilyIdProperty = P<DossierTemplate>.RegisterRefId<double>(e => e.ProductFamilyId);
        public Double? ProductFamilyId
        {
            get { return (Double?)GetRefNullableId(ProductFamilyIdProperty); }
            set { SetRefNullableId(ProductFamilyIdProperty, value); }
        }
        /// <summary>
        /// Registered against ProductFamilyIdProperty, so this entity reference and the id above
        /// describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<ProductFamily> ProductFamilyProperty = P<DossierTemplate>.RegisterRef(e => e.ProductFamily, ProductFamilyIdProperty);
        public ProductFamily ProductFamily
        {
            get { return GetRefEntity(ProductFamilyProperty); }
            set { SetRefEntity(ProductFamilyProperty, value); }
        }

        [Label("车间")]
        public static readonly IRefIdProperty WorkShopIdProperty = P<DossierTemplate>.RegisterRefId<double>(e => e.WorkShopId);
        public Double? WorkShopId
        {
            get { return (Double?)GetRefNullableId(WorkShopIdProperty); }
            set { SetRefNullableId(WorkShopIdProperty, value); }
        }
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<DossierTemplate>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        public Enterprise WorkShop
        {
            get { return GetRefEntity(WorkShopProperty); }
            set { SetRefEntity(WorkShopProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<State> StateProperty = P<DossierTemplate>.Register(e => e.State);
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// Child rows are DossierTemplateDetail entities whose DossierTemplateId refers to this
        /// template.
        /// </summary>
        public static readonly ListProperty<EntityList<DossierTemplateDetail>> DetailListProperty = P<DossierTemplate>.RegisterList(e => e.DetailList);

        /// <summary>
        /// There is no setter; the list is fetched on first read, and callers change rows through
        /// the returned list.
        /// </summary>
        public EntityList<DossierTemplateDetail> DetailList
        {
            get { return GetLazyList(DetailListProperty); }
        }
    }

    internal class DossierTemplateConfig : EntityConfig<DossierTemplate>
    {
        protected override void ConfigMeta()
        {
           
            // Stores templates in EAP_DOSSIER_TEMP, with every registered property mapped to a
            // column.
            Meta.MapTable("EAP_DOSSIER_TEMP").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    public class DossierTemplateController : DomainController
    {
        /// <summary>
        /// Returns the first number produced by the numbering rule configured for DossierTemplate
        /// under NoConfig.
        /// </summary>
        public virtual string GenerateDossierTemplateNo()
        {
            var config = ConfigService.GetConfig<CommonConfigs.NoConfigValue>(new CommonConfigs.NoConfig(), typeof(DossierTemplate));
            // Fails with a localized ValidationException when no config exists or the config names
            // no rule, so callers never get a number from an unset rule.
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到电子批档案模板编号生成规则,请检查规则配置".L10N());
            // Requests a single segment (count 1) from the rule's Id; FirstOrDefault yields null
            // if the generator returns nothing.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1, null).FirstOrDefault();
        }
    }
}

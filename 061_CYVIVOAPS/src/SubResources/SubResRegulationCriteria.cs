/*
 * Carries six text filters for the sub-resource regulation list, and its Fetch hands itself to
 * SubResRegulationController.GetSubResRegulationList. An empty filter adds no condition, because
 * the controller checks IsNotEmpty on each one. The second namespace block declares a validation
 * rule. It looks up an existing regulation with the same item, process tech, resource and resource
 * type, and when the match is another record it reports a broken rule, but only for dirty
 * entities.
 */
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using System;
using System.ComponentModel;

namespace CYVIVO.APS.SubResources
{
    [Serializable]
    [QueryEntity]
    [Label("副资源规则查询")]
    public class SubResRegulationCriteria : Criteria
    {
        /// <summary>
        /// Item and resource filters match by substring, and they also keep rows with a null id
        /// when the text resolves to an existing record.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<SubResRegulationCriteria>.Register(e => e.ItemCode);
        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<SubResRegulationCriteria>.Register(e => e.ItemName);
        [Label("制程编码")]
        public static readonly Property<String> ProcessTechCodeProperty = P<SubResRegulationCriteria>.Register(e => e.ProcessTechCode);
        [Label("制程名称")]
        public static readonly Property<String> ProcessTechNameProperty = P<SubResRegulationCriteria>.Register(e => e.ProcessTechName);
        [Label("资源编码")]
        public static readonly Property<String> WipResourceCodeProperty = P<SubResRegulationCriteria>.Register(e => e.WipResourceCode);
        [Label("资源名称")]
        public static readonly Property<String> WipResourceNameProperty = P<SubResRegulationCriteria>.Register(e => e.WipResourceName);

        public String ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        public String ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        public String ProcessTechCode
        {
            get { return GetProperty(ProcessTechCodeProperty); }
            set { SetProperty(ProcessTechCodeProperty, value); }
        }

        public String ProcessTechName
        {
            get { return GetProperty(ProcessTechNameProperty); }
            set { SetProperty(ProcessTechNameProperty, value); }
        }

        public String WipResourceCode
        {
            get { return GetProperty(WipResourceCodeProperty); }
            set { SetProperty(WipResourceCodeProperty, value); }
        }

        public String WipResourceName
        {
            get { return GetProperty(WipResourceNameProperty); }
            set { SetProperty(WipResourceNameProperty, value); }
        }

        /// <summary>
        /// The controller applies the filters, plus the ordering and paging held on this criteria
        /// object.
        /// </summary>
        protected override EntityList Fetch()
        {
            return Service.Resolve<SubResRegulationController>().GetSubResRegulationList(this);
        }

    }


}


namespace CYVIVO.APS.SubResources
{
    [DisplayName("副资源规则非重复验证规则")]
    [Description("制程、资源、物料不能重复")]
    public class SubResRegulationNotDuplicateRule : EntityRule<SubResRegulation>
    {

        /// <summary>
        /// The entity is cast with as, and then its four key fields are passed to the controller
        /// lookup.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            SubResRegulation subResRegulation = entity as SubResRegulation;
            SubResRegulation result = Service.Resolve<SubResRegulationController>().GetSubResRegulation(
                subResRegulation.ItemId,
                subResRegulation.ProcessTechId,
                subResRegulation.WipResourceId,
                subResRegulation.ResourceType);
            if (result != null)
            {
                // The match is the entity itself, for example an existing record being saved
                // again, so it is not treated as a duplicate.
                if (subResRegulation.Id == result.Id)
                    return;

                // Example: another record with the same key exists. A dirty entity gets the
                // message, while an unchanged one passes without one.
                if (subResRegulation.IsDirty)
                {
                    // L10N binds tighter than +, so it applies only to the trailing literal and
                    // not to the joined string.
                    e.BrokenDescription = "制程【" + subResRegulation.ProcessTech.Name + "】已存在相同的副资源规则".L10N();
                }
            }
        }

    }

}

/*
 * Stores scheduling schemes, each with a required unique code and name, an optimization flag, a
 * remark and a lazy list of detail rows. The config maps it to APS_SCHEME_PROJECT, sets column
 * lengths for the three text fields, and calls EnablePhantoms and EnableInvOrg.
 * SchemeProjectController reads all schemes with their details and the details' rule lists in one
 * eager load. It saves lists back through RepositoryFactory and turns each loaded scheme into a
 * SchemeProjectModel.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.SchemeProjects
{
    [Serializable]
    [RootEntity]
    [Label("排产方案")]
    public class SchemeProject : DataEntity
    {
        /// <summary>
        /// Validation caps Code at 200 characters, the same length the config gives its column.
        /// Name follows the same pattern.
        /// </summary>
        [Required, NotDuplicate, MaxLength(200), Label("方案编号")]
        public static readonly Property<string> CodeProperty = P<SchemeProject>.Register(e => e.Code);
        public string Code
        {
            get { return base.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); ; }
        }

        [Required, NotDuplicate, MaxLength(200), Label("方案名称")]
        public static readonly Property<string> NameProperty = P<SchemeProject>.Register(e => e.Name);
        public string Name
        {
            get { return base.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        [Label("优化已下达未报工数据")]
        public static readonly Property<bool> IsOptimizationGrantPlanProperty = P<SchemeProject>.Register(e => e.IsOptimizationGrantPlan);
        public bool IsOptimizationGrantPlan
        {
            get { return base.GetProperty(IsOptimizationGrantPlanProperty); }
            set { base.SetProperty(IsOptimizationGrantPlanProperty, value); }
        }

        [MaxLength(2000), Label("备注")]
        public static readonly Property<string> DescriptionProperty = P<SchemeProject>.Register(e => e.Description);
        public string Description
        {
            get { return base.GetProperty(DescriptionProperty); }
            set { this.SetProperty(DescriptionProperty, value); }
        }

        public static readonly ListProperty<EntityList<SchemeProjectDetail>> SchemeProjectDetailListProperty = P<SchemeProject>.RegisterList(e => e.SchemeProjectDetailList);
        public EntityList<SchemeProjectDetail> SchemeProjectDetailList
        {
            get { return base.GetLazyList(SchemeProjectDetailListProperty); }
        }
    }

    internal class SchemeProjectConfig : CYVIVO.MetaModel.EntityConfig<SchemeProject>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("APS_SCHEME_PROJECT").MapAllProperties();
            this.Meta.Property(SchemeProject.CodeProperty).ColumnMeta.HasLength(200);
            this.Meta.Property(SchemeProject.NameProperty).ColumnMeta.HasLength(200);
            this.Meta.Property(SchemeProject.DescriptionProperty).ColumnMeta.HasLength(4000);
            this.Meta.EnablePhantoms();
            this.Meta.EnableInvOrg();
        }
    }


    public class SchemeProjectController : DomainController
    {
        public virtual EntityList<SchemeProject> GetSchemeProject()
        {
            // No filter is applied, so every scheme the queryer returns is loaded. The eager
            // options name the detail list plus three lists declared on SchemeProjectDetail. Each
            // returned scheme therefore arrives with its details and their sort rules, where rules
            // and constraint executions already loaded rather than filled on first access. Results
            // come newest UpdateDate first.
            IEntityQueryer<SchemeProject> queryer = this.Query<SchemeProject>();
            EagerLoadOptions eagerLoadOptions = new EagerLoadOptions();
            eagerLoadOptions.LoadWith(SchemeProject.SchemeProjectDetailListProperty);
            eagerLoadOptions.LoadWith(SchemeProjectDetail.ProjectSortRulesListProperty);
            eagerLoadOptions.LoadWith(SchemeProjectDetail.ProjectWhereRuleListProperty);
            eagerLoadOptions.LoadWith(SchemeProjectDetail.ConstraintExecuteListProperty);
            return queryer.OrderByDescending(p => p.UpdateDate).ToList<SchemeProject>(null, eagerLoadOptions);
        }

        public virtual void Save(EntityList<SchemeProject> schProjects)
        {
            // Hands the whole list to RepositoryFactory in a single call.
            RepositoryFactory.Save(schProjects);
        }

        public virtual List<SchemeProjectModel> GetSchemeRuleParams()
        {
            // Builds one model per scheme, in the same newest-first order. With no schemes the
            // result is an empty list, not null. Because GetSchemeProject is virtual, an override
            // of it also changes what is converted here.
            var importModel = new List<SchemeProjectModel>();
            var schemeProject = GetSchemeProject();
            schemeProject.ForEach(p => importModel.Add(SchemeProjectModel.ToSchemeProjectModel(p)));
            return importModel;
        }
    }
}

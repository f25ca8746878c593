/*
 * Defines an inspection and maintenance item entity whose values live in registered property
 * descriptors rather than fields, together with its table mapping, a controller that loads items,
 * and three validation rules. The controller either filters by a criteria object with ordering and
 * paging, or fetches by a list of ids. Name and ProjectType together form the duplicate key.
 * ProjectType and CycleType are validated against each other, and MinValue and MaxValue are
 * validated as a pair, on add or modify.
 */
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Core;
using CYVIVO.MetaModel;
using System;
using System.Collections.Generic;
using CYVIVO.EMS.Projects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Utils;
using CYVIVO.Services;
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Projects
{
    ///<summary>
    ///点检保养项目
    ///</summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ProjectDetailCriteria))]
    [Label("点检保养项目")]
    public class ProjectDetail: DataEntity
    {
        public ProjectDetail(){}

        ///<summary>
        ///项目名称
        ///</summary>
        [Label("项目名称")]
        [Required]
        [MaxLength(26)]
        public static readonly CYVIVO.Domain.Property<string> NameProperty = P<ProjectDetail>.Register(e=>e.Name);
        /// <summary>
        /// Reads and writes go through the entity's property store under NameProperty. The Required
        /// and MaxLength(26) attributes above are declared on that descriptor, not on this
        /// accessor.
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }
        
        ///<summary>
        ///项目分类
        ///</summary>
        [Label("项目分类")]
        [Required]
        public static readonly CYVIVO.Domain.Property<string> CategoryProperty = P<ProjectDetail>.Register(e=>e.Category);
        public string Category
        {
            get { return GetProperty(CategoryProperty); }
            set { this.SetProperty(CategoryProperty, value); }
        }
        
        ///<summary>
        ///项目周期
        ///</summary>
        [Label("项目周期")]
        [Required]
        public static readonly CYVIVO.Domain.Property<int?> ProjectCycleProperty = P<ProjectDetail>.Register(e=>e.ProjectCycle);
        /// <summary>
        /// Declared as int? although its descriptor carries Required, so the type itself allows an
        /// empty cycle.
        /// </summary>
        public int? ProjectCycle
        {
            get { return GetProperty(ProjectCycleProperty); }
            set { this.SetProperty(ProjectCycleProperty, value); }
        }
        
        ///<summary>
        ///部位
        ///</summary>
        [Label("部位")]
        public static readonly CYVIVO.Domain.Property<string> PartProperty = P<ProjectDetail>.Register(e=>e.Part);
        public string Part
        {
            get { return GetProperty(PartProperty); }
            set { this.SetProperty(PartProperty, value); }
        }
        
        ///<summary>
        ///项目耗材
        ///</summary>
        [Label("项目耗材")]
        public static readonly CYVIVO.Domain.Property<string> ConsumableProperty = P<ProjectDetail>.Register(e=>e.Consumable);
        public string Consumable
        {
            get { return GetProperty(ConsumableProperty); }
            set { this.SetProperty(ConsumableProperty, value); }
        }
        
        ///<summary>
        ///操作方法
        ///</summary>
        [Label("操作方法")]
        public static readonly CYVIVO.Domain.Property<string> MethodProperty = P<ProjectDetail>.Register(e=>e.Method);
        public string Method
        {
            get { return GetProperty(MethodProperty); }
            set { this.SetProperty(MethodProperty, value); }
        }
        
        ///<summary>
        ///标准
        ///</summary>
        [Label("标准")]
        public static readonly CYVIVO.Domain.Property<string> StandardProperty = P<ProjectDetail>.Register(e=>e.Standard);
        public string Standard
        {
            get { return GetProperty(StandardProperty); }
            set { this.SetProperty(StandardProperty, value); }
        }
        
        ///<summary>
        ///最小值
        ///</summary>
        [Label("最小值")]
        public static readonly CYVIVO.Domain.Property<decimal?> MinValueProperty = P<ProjectDetail>.Register(e=>e.MinValue);
        /// <summary>
        /// Compared against MaxValue by ProjectDetailMaxMinValueRule, but only when both values are
        /// set.
        /// </summary>
        public decimal? MinValue
        {
            get { return GetProperty(MinValueProperty); }
            set { this.SetProperty(MinValueProperty, value); }
        }
        
        ///<summary>
        ///最大值
        ///</summary>
        [Label("最大值")]
        public static readonly CYVIVO.Domain.Property<decimal?> MaxValueProperty = P<ProjectDetail>.Register(e=>e.MaxValue);
        public decimal? MaxValue
        {
            get { return GetProperty(MaxValueProperty); }
            set { this.SetProperty(MaxValueProperty, value); }
        }
        
        ///<summary>
        ///单位
        ///</summary>
        [Label("单位")]
        public static readonly CYVIVO.Domain.Property<string> UnitProperty = P<ProjectDetail>.Register(e=>e.Unit);
        public string Unit
        {
            get { return GetProperty(UnitProperty); }
            set { this.SetProperty(UnitProperty, value); }
        }
        
        ///<summary>
        ///用时(分钟)
        ///</summary>
        [Label("用时(分钟)")]
        public static readonly CYVIVO.Domain.Property<string> UseTimeProperty = P<ProjectDetail>.Register(e=>e.UseTime);
        /// <summary>
        /// Held as a string even though its label names minutes, so nothing here parses or
        /// range-checks the value.
        /// </summary>
        public string UseTime
        {
            get { return GetProperty(UseTimeProperty); }
            set { this.SetProperty(UseTimeProperty, value); }
        }
        
        ///<summary>
        ///项目类型
        ///</summary>
        [Label("项目类型")]
        [Required]
        public static readonly CYVIVO.Domain.Property<ProjectType> ProjectTypeProperty = P<ProjectDetail>.Register(e=>e.ProjectType);
        /// <summary>
        /// Used twice below: paired with Name as the duplicate key, and paired with CycleType in
        /// ProjectDetailRule.
        /// </summary>
        public ProjectType ProjectType
        {
            get { return GetProperty(ProjectTypeProperty); }
            set { this.SetProperty(ProjectTypeProperty, value); }
        }
        
        ///<summary>
        ///是否拍照
        ///</summary>
        [Label("是否拍照")]
        [Required]
        public static readonly CYVIVO.Domain.Property<YesNo> IsPhotoProperty = P<ProjectDetail>.Register(e=>e.IsPhoto);
        public YesNo IsPhoto
        {
            get { return GetProperty(IsPhotoProperty); }
            set { this.SetProperty(IsPhotoProperty, value); }
        }
        
        ///<summary>
        ///周期类型
        ///</summary>
        [Label("周期类型")]
        [Required]
        public static readonly CYVIVO.Domain.Property<CycleType> CycleTypeProperty = P<ProjectDetail>.Register(e=>e.CycleType);
        /// <summary>
        /// Its allowed values depend on ProjectType; see ProjectDetailRule.
        /// </summary>
        public CycleType CycleType
        {
            get { return GetProperty(CycleTypeProperty); }
            set { this.SetProperty(CycleTypeProperty, value); }
        }
        
        ///<summary>
        ///类型
        ///</summary>
        public const string ProjectCategory ="PROJECT_CATEGORY";
        
        
    }
    
    
    
    /// <summary>
    /// Maps every registered property of ProjectDetail onto the EMS_PROJECT_DTL table.
    /// </summary>
    internal class ProjectDetailConfig: EntityConfig<ProjectDetail>
    {
        protected override void ConfigMeta()
        {
            this.Meta
            	.MapTable("EMS_PROJECT_DTL")
            	.MapAllProperties();
            // Runs after the table mapping, on the same metadata object.
            EntityMetaPhantomExtension.EnablePhantoms(this.Meta);
        }
    }
    
    
    
    
    
    ///<summary>
    ///点检保养项目控制器
    ///</summary>
    public class ProjectDetailController : DomainController
    {
        /// <summary>
        /// Adds each filter only when its criterion is supplied. An empty criteria object therefore
        /// applies no conditions and still orders and pages.
        /// </summary>
        public virtual EntityList<ProjectDetail> GetProjectDetails(ProjectDetailCriteria criteria)
        {
            var query = Query<ProjectDetail>();
            if(criteria.Name.IsNotEmpty()) 
            {
                // Name is a substring match, so "pump" finds "oil pump check". Category at the
                // later step is an exact match instead.
                query.Where(p => p.Name.Contains(criteria.Name));
            }
            // The two date bounds are inclusive and independent. With only BeginValue set, the
            // range is open-ended upward.
            if(criteria.CreateDate.BeginValue.HasValue)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if(criteria.CreateDate.EndValue.HasValue)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            // An unset ProjectType in the criteria means any type; a set one must match exactly.
            if (criteria.ProjectType != null)
            {
                query.Where(p => p.ProjectType == criteria.ProjectType);
            }
            if (criteria.Category.IsNotEmpty())
            {
                query.Where(p => p.Category == criteria.Category);
            }
            // Ordering comes from criteria.OrderInfoList and the page from criteria.PagingInfo.
            // View properties are eager-loaded so the returned list carries them.
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Overload keyed by a list of ids. It applies no ordering, paging or eager loading, unlike
        /// the criteria overload.
        /// </summary>
        public virtual EntityList<ProjectDetail> GetProjectDetails(List<double> ids)
        {
            var query = Query<ProjectDetail>();
            query.Where(p => ids.Contains(p.Id));
            return query.ToList();
        }
    }
    
    ///<summary>
    ///点检保养项目验证规则,点检保养项目名称、类型不能重复
    ///</summary>
    [DisplayName("点检保养项目验证规则")]
    [Description("点检保养项目不能重复")]
    public class NotDuplicateProjectDetail : NotDuplicateRule<ProjectDetail>
    {
        /// <summary>
        /// The duplicate key is the pair of properties added below. For example, "Oil" as a Check
        /// item and "Oil" as a Maintain item are both allowed, but two "Oil" Check items are not.
        /// </summary>
        public NotDuplicateProjectDetail()
        {
            this.Properties.Add(ProjectDetail.NameProperty);
            this.Properties.Add(ProjectDetail.ProjectTypeProperty);
            // Builds the error text from the entity being saved, inserting its name and the
            // display label of its project type.
            this.MessageBuilder = e => 
            {
                var entity = e as ProjectDetail;
                return "已存在项目名称[{0}]和项目类型[{1}]相同的点检保养项目".L10nFormat(entity.Name, entity.ProjectType.ToLabel());
            };
        }
    }
    
    [DisplayName("点检保养项目验证规则")]
    [Description("点检保养项目验证规则")]
    public class ProjectDetailRule : EntityRule<ProjectDetail>
    {
	      public ProjectDetailRule()
        {
	          this.Scope = EntityStatusScopes.AddedOrModified;// 新增修改验证
        }

        /// <summary>
        /// The two checks are independent, but ProjectType cannot equal both Check and Maintain, so
        /// at most one message is set. Any other project type passes with any cycle type.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ProjectDetail projectDetail = entity as ProjectDetail;
            // A Check item with a Month cycle is rejected. Check items with any other cycle type
            // pass.
            if (projectDetail.ProjectType == ProjectType.Check && projectDetail.CycleType == CycleType.Month )
            {
                e.BrokenDescription = "项目类型为点检，周期类型不能为月".L10N();
            }

            // A Maintain item is rejected unless its cycle is exactly Month.
            if (projectDetail.ProjectType == ProjectType.Maintain && projectDetail.CycleType != CycleType.Month)
            {
                e.BrokenDescription="项目类型为保养，周期类型必须为月".L10N();
            }
        }
    }
    
    [DisplayName("点检保养项目最大值最小值验证规则")]
    [Description("点检保养项目最大值不能小于等于最小值")]
    public class ProjectDetailMaxMinValueRule : EntityRule<ProjectDetail>
    {
	      public ProjectDetailMaxMinValueRule()
	      {
	          this.Scope = EntityStatusScopes.AddedOrModified;// 新增修改验证
	      }

	      /// <summary>
	      /// Compares only when both values are present. If either is null, the entity passes.
	      /// </summary>
	      protected override void Validate(IEntity entity, RuleArgs e)
        {
            var projectDetail = entity as ProjectDetail;
            // Equal values fail as well as a reversed pair. Min 5 with Max 5 is broken, while Min
            // 5 with Max 6 passes.
            if (projectDetail.MaxValue !=null && projectDetail.MinValue!= null &&
                projectDetail.MaxValue <= projectDetail.MinValue )
            {
                e.BrokenDescription="最大值不能小于等于最小值".L10N();
            }
        }
    }

}

/*
 * Defines a root domain entity that records an improvement experience, stored in a framework
 * property store rather than in fields. Each public static registration field is paired with an
 * instance property that reads and writes through that registration. Some registrations store
 * data: the quality type and category, a required main reason, five sub-reason levels, a reason
 * category, a write-back flag and a numeric reference to a Defect. Others derive data: a display
 * form of the category, and two read-only views that follow the referenced Defect. Two child lists
 * load lazily. ExperienceConfig maps all of this to its table.
 */
namespace CYVIVO.PDCA.Experiences
{
	using System;
	using System.Xml.Serialization;
	using CYVIVO.Domain;
	using CYVIVO.ManagedProperty;
	using CYVIVO.ObjectModel;
	using CYVIVO.MetaModel;
	using System.Linq.Expressions;
	using mdh = CYVIVO.MetaModel.MetaExtension;
	using CYVIVO.PDCA.Common;
	using CYVIVO.Domain.Serialization;
	using CYVIVO.Defects;

	/// <summary>
	/// The entity is displayed by its MainReason value, and condition queries against it are typed
	/// by ExperienceCriteria.
	/// </summary>
	[Serializable]
	[CYVIVO.Domain.RootEntity]
	[CYVIVO.MetaModel.ConditionQueryType(typeof(ExperienceCriteria))]
	[CYVIVO.ObjectModel.DisplayMember("MainReason")]
    [CYVIVO.ObjectModel.Label("改善经验库")]
    public class Experience : DataEntity
    {
		[CYVIVO.ObjectModel.Label("问题类型")]
		public static readonly CYVIVO.Domain.Property<CYVIVO.Defects.QualityType> QualityTypeProperty = CYVIVO.Domain.P<Experience>.Register<CYVIVO.Defects.QualityType>(e=>e.QualityType);
		public CYVIVO.Defects.QualityType QualityType
		{
			get
			{
				return GetProperty<CYVIVO.Defects.QualityType>(QualityTypeProperty);
			}
			set
			{
				SetProperty(QualityTypeProperty, value);
			}
		}
		[CYVIVO.ObjectModel.Label("质量小类")]
		public static readonly CYVIVO.Domain.Property<System.String> QualityCategoryProperty = CYVIVO.Domain.P<Experience>.Register<System.String>(e=>e.QualityCategory);
		public System.String QualityCategory
		{
			get
			{
				return GetProperty<System.String>(QualityCategoryProperty);
			}
			set
			{
				SetProperty(QualityCategoryProperty, value);
			}
		}
		/// <summary>
		/// MainReason is the only property in this class marked Required, so it is the one value
		/// validation expects on every Experience.
		/// </summary>
		[CYVIVO.ObjectModel.Label("主因")]
		[CYVIVO.Domain.Required]
		public static readonly CYVIVO.Domain.Property<System.String> MainReasonProperty = CYVIVO.Domain.P<Experience>.Register<System.String>(e=>e.MainReason);
		public System.String MainReason
		{
			get
			{
				return GetProperty<System.String>(MainReasonProperty);
			}
			set
			{
				SetProperty(MainReasonProperty, value);
			}
		}
		[CYVIVO.ObjectModel.Label("一级子因")]
		public static readonly CYVIVO.Domain.Property<System.String> FirstReasonProperty = CYVIVO.Domain.P<Experience>.Register<System.String>(e=>e.FirstReason);
		public System.String FirstReason
		{
			get
			{
				return GetProperty<System.String>(FirstReasonProperty);
			}
			set
			{
				SetProperty(FirstReasonProperty, value);
			}
		}
		[CYVIVO.ObjectModel.Label("二级子因")]
		public static readonly CYVIVO.Domain.Property<System.String> SecondReasonProperty = CYVIVO.Domain.P<Experience>.Register<System.String>(e=>e.SecondReason);
		public System.String SecondReason
		{
			get
			{
				return GetProperty<System.String>(SecondReasonProperty);
			}
			set
			{
				SetProperty(SecondReasonProperty, value);
			}
		}
		[CYVIVO.ObjectModel.Label("三级子因")]
		public static readonly CYVIVO.Domain.Property<System.String> ThirdReasonProperty = CYVIVO.Domain.P<Experience>.Register<System.String>(e=>e.ThirdReason);
		public System.String ThirdReason
		{
			get
			{
				return GetProperty<System.String>(ThirdReasonProperty);
			}
			set
			{
				SetProperty(ThirdReasonProperty, value);
			}
		}
		[CYVIVO.ObjectModel.Label("四级子因")]
		public static readonly CYVIVO.Domain.Property<System.String> FourthReasonProperty = CYVIVO.Domain.P<Experience>.Register<System.String>(e=>e.FourthReason);
		public System.String FourthReason
		{
			get
			{
				return GetProperty<System.String>(FourthReasonProperty);
			}
			set
			{
				SetProperty(FourthReasonProperty, value);
			}
		}
		[CYVIVO.ObjectModel.Label("五级子因")]
		public static readonly CYVIVO.Domain.Property<System.String> FifthReasonProperty = CYVIVO.Domain.P<Experience>.Register<System.String>(e=>e.FifthReason);
		public System.String FifthReason
		{
			get
			{
				return GetProperty<System.String>(FifthReasonProperty);
			}
			set
			{
				SetProperty(FifthReasonProperty, value);
			}
		}
		[CYVIVO.ObjectModel.Label("是否来源于回写")]
		public static readonly CYVIVO.Domain.Property<System.Boolean> IsWriteBackProperty = CYVIVO.Domain.P<Experience>.Register<System.Boolean>(e=>e.IsWriteBack);
		public System.Boolean IsWriteBack
		{
			get
			{
				return GetProperty<System.Boolean>(IsWriteBackProperty);
			}
			set
			{
				SetProperty(IsWriteBackProperty, value);
			}
		}
		/// <summary>
		/// There is no setter for this list. Callers fill or change the list that GetLazyList
		/// returns, and it is loaded only when the getter is first read.
		/// </summary>
		[CYVIVO.ObjectModel.Label("与质量小类关系")]
		
		public static readonly CYVIVO.Domain.ListProperty<CYVIVO.Domain.EntityList<ExpQualityCategory>> ExpCategoryListProperty = CYVIVO.Domain.P<Experience>.RegisterList<CYVIVO.Domain.EntityList<ExpQualityCategory>>(e=>e.ExpCategoryList);
		public CYVIVO.Domain.EntityList<ExpQualityCategory> ExpCategoryList
		{
			get
			{
				return GetLazyList<CYVIVO.Domain.EntityList<ExpQualityCategory>>(ExpCategoryListProperty);
			}
		}
		
		
		/// <summary>
		/// The stored link to a Defect is this numeric id. DefectProperty below is registered on
		/// top of it, so the id and the Defect entity describe the same reference.
		/// </summary>
		[CYVIVO.ObjectModel.Label("缺陷代码")]
		public static readonly CYVIVO.Domain.IRefIdProperty DefectIdProperty = CYVIVO.Domain.P<Experience>.RegisterRefId<System.Double>(e=>e.DefectId, ReferenceType.Normal);
		public System.Double DefectId
		{
			get
			{
				return (System.Double)GetRefId(DefectIdProperty);
			}
			set
			{
				SetRefId(DefectIdProperty, value);
			}
		}
		/// <summary>
		/// GetRefEntity resolves the Defect from the id registered in DefectIdProperty, and the two
		/// view properties at the end of the class read through this reference.
		/// </summary>
		public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Defects.Defect> DefectProperty = CYVIVO.Domain.P<Experience>.RegisterRef<CYVIVO.Defects.Defect>(e=>e.Defect, DefectIdProperty);
		public CYVIVO.Defects.Defect Defect
		{
			get
			{
				return GetRefEntity<CYVIVO.Defects.Defect>(DefectProperty);
			}
			set
			{
				SetRefEntity(DefectProperty, value);
			}
		}
		[CYVIVO.ObjectModel.Label("原因类别")]
		public static readonly CYVIVO.Domain.Property<CYVIVO.PDCA.Common.ReasonCategory> ReasonCategoryProperty = CYVIVO.Domain.P<Experience>.Register<CYVIVO.PDCA.Common.ReasonCategory>(e=>e.ReasonCategory);
		public CYVIVO.PDCA.Common.ReasonCategory ReasonCategory
		{
			get
			{
				return GetProperty<CYVIVO.PDCA.Common.ReasonCategory>(ReasonCategoryProperty);
			}
			set
			{
				SetProperty(ReasonCategoryProperty, value);
			}
		}
		/// <summary>
		/// This works like ExpCategoryList: a lazily loaded child list with no setter, changed
		/// through the list instance the getter returns.
		/// </summary>
		[CYVIVO.ObjectModel.Label("改善对策")]
		
		public static readonly CYVIVO.Domain.ListProperty<CYVIVO.Domain.EntityList<Measures>> MeasureListProperty = CYVIVO.Domain.P<Experience>.RegisterList<CYVIVO.Domain.EntityList<Measures>>(e=>e.MeasureList);
		public CYVIVO.Domain.EntityList<Measures> MeasureList
		{
			get
			{
				return GetLazyList<CYVIVO.Domain.EntityList<Measures>>(MeasureListProperty);
			}
		}
		
		
		/// <summary>
		/// This property is read-only and computed by GetDisplayQualityCategory. Its dependency
		/// array names QualityCategoryProperty, which ties the computed value to changes of that
		/// one stored property.
		/// </summary>
		[CYVIVO.ObjectModel.Label("质量小类")]
		public static readonly CYVIVO.Domain.Property<System.String> DisplayQualityCategoryProperty = CYVIVO.Domain.P<Experience>.RegisterReadOnly<System.String>(e=>e.DisplayQualityCategory, (e)=> e.GetDisplayQualityCategory(), new IManagedProperty[]{QualityCategoryProperty});
		public System.String DisplayQualityCategory
		{
			get
			{
				return GetProperty<System.String>(DisplayQualityCategoryProperty);
			}
		}
		/// <summary>
		/// Passes QualityCategory through when IsNotEmpty accepts it. When it does not, the method
		/// returns an empty string instead of the stored value, so the display never carries what
		/// IsNotEmpty rejected.
		/// </summary>
		private System.String GetDisplayQualityCategory()
		{
          if(QualityCategory.IsNotEmpty())
          {
            return QualityCategory;
          }
          else
          {
						return "";
				  }
		}
		/// <summary>
		/// ExperienceConfig marks this property DontMapColumn, so it has no column in the entity's
		/// table even though it can be set like the others.
		/// </summary>
		[CYVIVO.ObjectModel.Label("质量小类Id")]
		public static readonly CYVIVO.Domain.Property<System.String> QualityCategoryIdProperty = CYVIVO.Domain.P<Experience>.Register<System.String>(e=>e.QualityCategoryId);
		public System.String QualityCategoryId
		{
			get
			{
				return GetProperty<System.String>(QualityCategoryIdProperty);
			}
			set
			{
				SetProperty(QualityCategoryIdProperty, value);
			}
		}
		/// <summary>
		/// This is a view registration with no setter. Its value comes from the path Defect, then
		/// DefectGrade, then Name, so it follows whatever Defect the entity references.
		/// </summary>
		[CYVIVO.ObjectModel.Label("缺陷问题等级")]
		public static readonly CYVIVO.Domain.Property<System.String> DefectDefectLevelProperty = CYVIVO.Domain.P<Experience>.RegisterView<System.String>(e=>e.DefectDefectLevel,p=>p.Defect.DefectGrade.Name);
        
		public System.String DefectDefectLevel
		{
			get
			{
				return GetProperty<System.String>(DefectDefectLevelProperty);
			}
		}
		/// <summary>
		/// This view reads Description from the referenced Defect, the same way DefectDefectLevel
		/// reads the grade name.
		/// </summary>
		[CYVIVO.ObjectModel.Label("缺陷代码描述")]
		public static readonly CYVIVO.Domain.Property<System.String> DefectDescriptionProperty = CYVIVO.Domain.P<Experience>.RegisterView<System.String>(e=>e.DefectDescription,p=>p.Defect.Description);
        
		public System.String DefectDescription
		{
			get
			{
				return GetProperty<System.String>(DefectDescriptionProperty);
			}
		}
    }
}

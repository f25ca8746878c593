/*
 * Lets a resource group pick production resources. WipResourceSelect reuses WipResource's
 * properties but maps them onto table RES_WIP_SCHE. Its criteria type holds the factory, process
 * type, code and name filters, plus paging and ordering. When the criteria is fetched, it resolves
 * WipResourceSelectController and passes itself to GetWipResources. That method adds a condition
 * only for each filter that is set and returns one page.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using System;

namespace CYVIVO.APS.Common.ResourceGroups
{
    /// <summary>
    /// 生产资源
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(Name))]
    [Label("生产资源")]
    [ConditionQueryType(typeof(WipResourceSelectCriteria))]
    public class WipResourceSelect : WipResource
    {
    }

    internal class WipResourceSelectConfig : EntityConfig<WipResourceSelect>
    {
        protected override void ConfigMeta()
        {
            // All inherited WipResource properties are mapped onto this table.
            Meta.MapTable("RES_WIP_SCHE").MapAllProperties().EnablePhantoms();
        }
    }

    public class WipResourceSelectController : DomainController
    {
        /// <summary>
        /// 按工厂、制程工艺类型、编码、名称查询可选的生产资源
        /// </summary>
        public virtual EntityList<WipResourceSelect> GetWipResources(WipResourceSelectCriteria criteria)
        {
            // Filters are added only for criteria that are set, and each one narrows the result.
            // FactoryId 5 and Code "A1" give resources in factory 5 whose code contains "A1". Null
            // ids and empty strings add no condition.
            var query = Query<WipResourceSelect>();
            if (criteria.FactoryId.HasValue)
                query.Where(p => p.FactoryId == criteria.FactoryId);
            if (criteria.ProcessTechTypeId.HasValue)
                query.Where(p => p.ProcessTechTypeId == criteria.ProcessTechTypeId);
            if (!string.IsNullOrEmpty(criteria.Code))
                query.Where(p => p.Code.Contains(criteria.Code));
            if (!string.IsNullOrEmpty(criteria.Name))
                query.Where(p => p.Name.Contains(criteria.Name));
            // Ordering is applied only when the criteria carries order entries. Otherwise the
            // query keeps its default order.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0)
                query.OrderBy(criteria.OrderInfoList);
            // PagingInfo limits the result to the requested page.
            return query.ToList(criteria.PagingInfo);
        }
    }

    /// <summary>
    /// 生产资源组选择生产资源查询实体
    /// </summary>
    [QueryEntity]
    [Label("生产资源组选择生产资源查询实体")]
    [Serializable]	
	public class WipResourceSelectCriteria: Criteria	
	{
		/// <summary>
		 /// 所属工厂ID
		 /// </summary>
        [Label("所属工厂ID")]
		public static readonly IRefIdProperty FactoryIdProperty = P<WipResourceSelectCriteria>.RegisterRefId<double>(e => e.FactoryId, ReferenceType.Normal);
		public double? FactoryId
		{
		    // The id is stored as a nullable reference id, so null means no factory filter.
		    get { return (double?)GetRefNullableId(FactoryIdProperty); }
		    set { SetRefNullableId(FactoryIdProperty, value); }
		}
	
		/// <summary>
        /// 所属工厂
        /// </summary>
		public static readonly RefEntityProperty<Resources.Enterprises.Enterprise> FactoryProperty = P<WipResourceSelectCriteria>.RegisterRef(e => e.Factory, FactoryIdProperty);		
		public Resources.Enterprises.Enterprise Factory
		{
		    get { return GetRefEntity(FactoryProperty); }		    
			set { SetRefEntity(FactoryProperty, value); }
		}
	
		/// <summary>
		 /// 制程工艺类型
		 /// </summary>
        [Label("制程工艺类型")]
		public static readonly IRefIdProperty ProcessTechTypeIdProperty = P<WipResourceSelectCriteria>.RegisterRefId<double>(e => e.ProcessTechTypeId, ReferenceType.Normal);
		public double? ProcessTechTypeId
		{
		    get { return (double?)GetRefNullableId(ProcessTechTypeIdProperty); }
		    set { SetRefNullableId(ProcessTechTypeIdProperty, value); }
		}
	
		/// <summary>
        /// 制程工艺类型
        /// </summary>
		public static readonly RefEntityProperty<Resources.ProcessTechTypes.ProcessTechType> ProcessTechTypeProperty = P<WipResourceSelectCriteria>.RegisterRef(e => e.ProcessTechType, ProcessTechTypeIdProperty);		
		public Resources.ProcessTechTypes.ProcessTechType ProcessTechType
		{
		    get { return GetRefEntity(ProcessTechTypeProperty); }		    
			set { SetRefEntity(ProcessTechTypeProperty, value); }
		}
	
		/// <summary>
		/// 编码
		/// </summary>		
		[Label("编码")]
        public static readonly Property<string> CodeProperty = P<WipResourceSelectCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
		
		/// <summary>
		/// 名称
		/// </summary>		
		[Label("名称")]
        public static readonly Property<string> NameProperty = P<WipResourceSelectCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
		
		/// <summary>
		/// The criteria object is handed to the controller whole, so any filter, ordering or paging
		/// set on it shapes the result.
		/// </summary>
		protected override EntityList Fetch()	
		{			
			return AppRuntime.Service.Resolve<WipResourceSelectController>().GetWipResources(this);
		}
	}

}

/*
 * Defines the root demand assignment program. A program has a code and a name, both required and
 * not allowed to repeat, plus a yes/no default flag and a list of detail rows. Its properties map
 * to APS_DEMAND_ASSIGN, and searches built from DemandAssignProgramCriteria are sent to the
 * controller. The controller can load the details of one program, or a filtered, paged list of
 * programs. Each query eager-loads every detail's six child lists, so the whole tree comes back
 * with that query.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using System;
using CYVIVO.MetaModel;
using CYVIVO.Localization;
using CYVIVO.EventMessages;

namespace CYVIVO.APS.MRP.DemandAssignPrograms
{
	/// <summary>
	/// 需求分配方案
	/// </summary>
	[Serializable]
    [RootEntity]
	[ConditionQueryType(typeof(DemandAssignProgramCriteria))]
	[Label("需求分配方案")]
	[DisplayMember("Code")]
	public class DemandAssignProgram : DataEntity
	{
		#region 属性

        /// <summary>
		/// 编号属性静态数据
		/// </summary>
		[NotDuplicate]
		[Required]
        [Label("编号")]
        public static readonly Property<string> CodeProperty =P<DemandAssignProgram>.Register(e => e.Code);

        /// <summary>
		/// 名称属性静态数据
		/// </summary>
		[NotDuplicate]
		[Required]
        [Label("名称")]
        public static readonly Property<string> NameProperty =P<DemandAssignProgram>.Register(e => e.Name);

        /// <summary>
		/// 缺省属性静态数据
		/// </summary>
        [Label("是否缺省")]
		public static readonly Property<YesNo> IsDefaultProperty =P<DemandAssignProgram>.Register(e => e.IsDefault);

		/// <summary>
		/// 需求分配明细列表 集合属性静态数据
		/// </summary>
		public static readonly ListProperty<EntityList<DemandAssignDetail>> DemandAssignDetailListProperty =
		P<DemandAssignProgram>.RegisterList(e => e.DemandAssignDetailList);

 /// <summary>
      /// 编号
      /// </summary>
		public string Code
		{
			get { return GetProperty(CodeProperty); }
			set { SetProperty(CodeProperty, value); }
		}

 /// <summary>
      /// 名称
      /// </summary>
		public string Name
		{
			get { return GetProperty(NameProperty); }
			set { SetProperty(NameProperty, value); }
		}

 /// <summary>
      /// 缺省
      /// </summary>
		public YesNo IsDefault
		{
			get { return GetProperty(IsDefaultProperty); }
			set { SetProperty(IsDefaultProperty, value); }
		}

		/// <summary>
		/// 需求分配明细列表 集合属性
		/// </summary>
		public EntityList<DemandAssignDetail> DemandAssignDetailList
		{
			// These are the program's detail rows, loaded lazily. DemandAssignProgramRule walks
			// this list when it validates the program.
			get { return GetLazyList(DemandAssignDetailListProperty); }
		}
		#endregion
	}

	internal class DemandAssignProgramConfig : EntityConfig<DemandAssignProgram>
	{
		protected override void ConfigMeta()
		{
			Meta.
			MapTable("APS_DEMAND_ASSIGN").
			MapAllProperties();

			//扩展：开启扩展属性支持
			Meta.EnablePhantoms();
		}
    }

    public class DemandAssignProgramController : DomainController
    {
        /// <summary>
		/// 查询额外添加的方法，定制内部实现
		/// </summary>
		/// <param name="projectId">方案编号</param>
		/// <returns></returns>
		public virtual EntityList<DemandAssignDetail> GetDemandAssignDetail(double projectId)
        {
            // Registers all six child lists of DemandAssignDetail, so each returned row has them
            // filled in rather than loaded when first accessed.
            EagerLoadOptions eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWith(DemandAssignDetail.DemandAssignWhereListProperty);
            eagerLoad.LoadWith(DemandAssignDetail.DemandAssignSortListProperty);
            eagerLoad.LoadWith(DemandAssignDetail.SupplyAssignWhereListProperty);
            eagerLoad.LoadWith(DemandAssignDetail.SupplyAssignSortListProperty);
            eagerLoad.LoadWith(DemandAssignDetail.SupplyWareHouseListProperty);
            eagerLoad.LoadWith(DemandAssignDetail.SupplyWorkShopListProperty);
            // Matches rows by their program reference id and passes no paging info. An id with no
            // rows gives an empty list.
            var entityList = Query<DemandAssignDetail>().Where(p => p.DemandAssignProgramId == projectId).ToList(null, eagerLoad);
            return entityList;
        }

        /// <summary>
		/// 查询额外添加的方法，定制内部实现
		/// </summary>
		/// <param name="criteria">查询条件</param>
		/// <returns></returns>
		public virtual EntityList<DemandAssignProgram> GetDemandAssignProgram(DemandAssignProgramCriteria criteria)
        {
            EagerLoadOptions eagerLoad = new EagerLoadOptions();
            // Loads each program's detail list; the next six options load each detail's child
            // lists, giving three levels of entities in one query call.
            eagerLoad.LoadWith(DemandAssignProgram.DemandAssignDetailListProperty);
            eagerLoad.LoadWith(DemandAssignDetail.DemandAssignWhereListProperty);
            eagerLoad.LoadWith(DemandAssignDetail.DemandAssignSortListProperty);
            eagerLoad.LoadWith(DemandAssignDetail.SupplyAssignWhereListProperty);
            eagerLoad.LoadWith(DemandAssignDetail.SupplyAssignSortListProperty);
            eagerLoad.LoadWith(DemandAssignDetail.SupplyWareHouseListProperty);
            eagerLoad.LoadWith(DemandAssignDetail.SupplyWorkShopListProperty);

            IEntityQueryer<DemandAssignProgram> queryer = Query<DemandAssignProgram>();
            // Both filters are exact matches, and each is added only when its criteria field is
            // non-empty. When both fields are empty, programs are queried without a code or name
            // filter, still subject to paging.
            if (criteria.Code.IsNotEmpty())
            {
                queryer.Where(p => p.Code == criteria.Code);
            }
            if (criteria.Name.IsNotEmpty())
            {
                queryer.Where(p => p.Name == criteria.Name);
            }
            // criteria.PagingInfo decides which page of programs is returned.
            var entityList = queryer.ToList(criteria.PagingInfo, eagerLoad);
            return entityList;
        }
    }
}

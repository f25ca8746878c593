/*
 * Query criteria for fixture demand views: fixture code, model name, manage mode and fixture type.
 * Fetch hands the whole criteria object to FixtureQueryController.GetFixtureDemands. That method
 * adds one equality condition for each non-empty string or valued enum and returns the requested
 * page of FixtureDemandView rows. ManageMode and FixtureType are nullable and marked Required, and
 * the controller skips either condition when it has no value.
 */
using System;
using System.Linq.Expressions;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Elec.Core.Fixtures;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Elec.MES.Routings.FixtureDemands
{
	/// <summary>
	/// 自定义实体查询准则
	/// </summary>
    [QueryEntity]
    [Label(Message = "工装治具查询")]
    [Serializable]
    public class FixtureDemandViewCriteria : Criteria
    {

		#region Properties

		/// <summary>
		/// 工装编码 的属性
		/// </summary>
		[Label(Message = "工装编码")]
		public static readonly Property<string> CodeProperty = P<FixtureDemandViewCriteria>.Register(e => e.Code);

		/// <summary>
		/// 获取或设置 工装编码
		/// </summary>
		public string Code
		{
			// Matched by exact equality against FixtureCode; an empty or null code adds no
			// condition.
			get { return GetProperty(CodeProperty); }
			set { SetProperty(CodeProperty, value); }
		}
		/// <summary>
		/// 型号名称 的属性
		/// </summary>
		[Label(Message = "型号名称")]
		public static readonly Property<string> ModelNameProperty = P<FixtureDemandViewCriteria>.Register(e => e.ModelName);

		/// <summary>
		/// 获取或设置 型号名称
		/// </summary>
		public string ModelName
		{
			get { return GetProperty(ModelNameProperty); }
			set { SetProperty(ModelNameProperty, value); }
		}
		/// <summary>
		/// 管理方式 的属性
		/// </summary>
		[Label(Message = "管理方式")]
		[Required]
		public static readonly Property<ManageMode?> ManageModeProperty = P<FixtureDemandViewCriteria>.Register(e => e.ManageMode);

		/// <summary>
		/// 获取或设置 管理方式
		/// </summary>
		public ManageMode? ManageMode
		{
			// Nullable so an unset mode can be told apart from any enum value; the controller
			// filters only when HasValue is true.
			get { return GetProperty(ManageModeProperty); }
			set { SetProperty(ManageModeProperty, value); }
		}
		/// <summary>
		/// 治具类型 的属性
		/// </summary>
		[Label(Message = "治具类型")]
		[Required]
		public static readonly Property<FixtureType?> FixtureTypeProperty = P<FixtureDemandViewCriteria>.Register(e => e.FixtureType);

		/// <summary>
		/// 获取或设置 治具类型
		/// </summary>
		public FixtureType? FixtureType
		{
			get { return this.GetProperty(FixtureTypeProperty); }
			set { this.SetProperty(FixtureTypeProperty, value); }
		}
        #endregion

        /// <summary>
        /// 准则查询实现
        /// </summary>
        /// <returns>返回实体列表</returns>
        protected override EntityList Fetch()
        {
            // Passing this gives the controller all four fields plus the PagingInfo inherited from
            // Criteria.
            return Resolve<FixtureQueryController>().GetFixtureDemands(this);
        }
    }
}

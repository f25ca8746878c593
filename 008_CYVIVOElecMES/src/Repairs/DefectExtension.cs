/*
 * Attaches a list of DefectRepairSolution entities to Defect as an extension property named
 * "SolutionList", with static helpers that read and write it through the defect's own property
 * store. The config class below marks the property DontMapColumn, so the list is not stored as a
 * column of the defect's table.
 */
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Elec.MES.Repairs
{
    /// <summary>
    /// 缺陷代码扩展类
    /// </summary>
    [Label(Message = "缺陷代码扩展属性")]
    [CompiledPropertyDeclarer]
    public class DefectExtension
    {
		/// <summary>
		/// 缺陷维修方案扩展
		/// </summary>
		[Label(Message = "缺陷维修方案")]
		public static readonly ListProperty<EntityList<DefectRepairSolution>> SolutionListProperty = P<Defect>.RegisterExtensionList<EntityList<DefectRepairSolution>>("SolutionList", typeof(DefectExtension));

		/// <summary>
		/// 获取缺陷维修方案
		/// </summary>
		/// <param name="me">缺陷代码对象</param>
		/// <returns>缺陷维修方案</returns>
		public static EntityList<DefectRepairSolution> GetSolutionList(Defect me)
		{
			// Reads the extension slot registered above from the given defect; the call is made on
			// me, so me must not be null.
			return me.GetProperty(SolutionListProperty);
		}

		/// <summary>
		/// 设置缺陷维修方案
		/// </summary>
		/// <param name="me">缺陷代码对象</param>
		/// <param name="value">缺陷维修方案</param>
		public static void SetSolutionList(Defect me, EntityList<DefectRepairSolution> value)
		{
			// Writes through the same registered property, so a later GetSolutionList on this
			// defect returns this value.
			me.SetProperty(SolutionListProperty, value);
		}
    }

    internal class DefectExtensionConfig : EntityConfig<Defect>
	{
		#region Methods
		/// <summary>
		/// 配置实体元数据
		/// </summary>
		protected override void ConfigMeta()
		{
			//不映射的属性或特性
			Meta.Property(DefectExtension.SolutionListProperty).DontMapColumn();
		}
		#endregion
	}
}

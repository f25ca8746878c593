/*
 * Persistent child row of a target project: one weight setting per target type, with a flag for
 * whether it joins the calculation, a display name and a percentage coefficient. Each value is a
 * registered property, read and written through the entity's property store. The parent link is a
 * reference id of kind Parent, paired with a reference property that resolves to the
 * TargetProject. The config maps every property to APS_TARGET_PROJECT_DTL except SliderField,
 * which lives only on the object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Scheduling.TargetProjects
{
    /// <summary>
    /// 目标方案明细Entity类
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("目标方案系数配置")]
    public class TargetProjectDetail : DataEntity
    {
        /// <summary>
        /// 参与计算
        /// </summary>
        [Label("参与计算")]
        public static readonly Property<bool> DoJoinCalProperty = P<TargetProjectDetail>.Register(e => e.DoJoinCal);
        /// <summary>
        /// 目标项
        /// </summary>
        [Label("目标项")]
        public static readonly Property<string> TargetNameProperty = P<TargetProjectDetail>.Register(e => e.TargetName);
        /// <summary>
        /// 系数调整
        /// </summary>
        [Label("系数调整")]
        public static readonly Property<decimal> SliderFieldProperty = P<TargetProjectDetail>.Register(e => e.SliderField);
        /// <summary>
        /// 系数(%)
        /// </summary>
        [Label("系数(%)")]
        public static readonly Property<decimal> CoefficientProperty = P<TargetProjectDetail>.Register(e => e.Coefficient);
        /// <summary>
        /// 目标项
        /// </summary>
        [Label("目标项")]
        public static readonly Property<TargetType> TargetTypeProperty = P<TargetProjectDetail>.Register(e => e.TargetType);
        /// <summary>
        /// 目标方案
        /// </summary>
        public static readonly IRefIdProperty TargetProjectIdProperty = P<TargetProjectDetail>.RegisterRefId(e => e.TargetProjectId, ReferenceType.Parent);
        /// <summary>
        /// 目标方案
        /// </summary>
        public static readonly RefEntityProperty<TargetProject> TargetProjectProperty = P<TargetProjectDetail>.RegisterRef(e => e.TargetProject, TargetProjectIdProperty);
        /// <summary>
        /// 参与计算
        /// </summary>
        public bool DoJoinCal
        {
            get { return this.GetProperty(DoJoinCalProperty); }
            set { this.SetProperty(DoJoinCalProperty, value); }
        }

        /// <summary>
        /// 目标项
        /// </summary>
        public string TargetName
        {
            get { return this.GetProperty(TargetNameProperty); }
            set { this.SetProperty(TargetNameProperty, value); }
        }

        /// <summary>
        /// 系数调整
        /// </summary>
        public decimal SliderField
        {
            // SliderField is not mapped to a column (see the config), so a value set here is
            // neither saved nor loaded.
            get { return this.GetProperty(SliderFieldProperty); }
            set { this.SetProperty(SliderFieldProperty, value); }
        }

        /// <summary>
        /// 系数(%)
        /// </summary>
        public decimal Coefficient
        {
            get { return this.GetProperty(CoefficientProperty); }
            set { this.SetProperty(CoefficientProperty, value); }
        }

        /// <summary>
        /// 目标项
        /// </summary>
        public TargetType TargetType
        {
            get { return this.GetProperty(TargetTypeProperty); }
            set { this.SetProperty(TargetTypeProperty, value); }
        }

        /// <summary>
        /// 目标方案
        /// </summary>
        public Double TargetProjectId
        {
            // GetRefId returns an object that is cast to Double. TargetProjectId and TargetProject
            // share TargetProjectIdProperty, so both describe the same parent link.
            get { return (Double)this.GetRefId(TargetProjectIdProperty); }
            set { this.SetRefId(TargetProjectIdProperty, value); }
        }

        /// <summary>
        /// 目标方案
        /// </summary>
        public TargetProject TargetProject
        {
            get { return this.GetRefEntity(TargetProjectProperty); }
            set { this.SetRefEntity(TargetProjectProperty, value); }
        }

    }

    /// <summary>
    /// Holds the table and column metadata for TargetProjectDetail, supplied through the ConfigMeta
    /// override.
    /// </summary>
    internal class TargetProjectDetailConfig : EntityConfig<TargetProjectDetail>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, including SliderField, onto columns
            // of APS_TARGET_PROJECT_DTL.
            this.Meta.MapTable("APS_TARGET_PROJECT_DTL").MapAllProperties();
            // This runs after MapAllProperties, so the exclusion overrides the blanket mapping for
            // SliderField alone.
            this.Meta.Property(TargetProjectDetail.SliderFieldProperty).DontMapColumn();
            this.Meta.EnablePhantoms();
        }
    }
}

/*
 * Declares a stored root entity for a production usage plan. It holds a code, a name, an optional
 * process mode, an optional inspection type and a description. Each value is registered as a
 * static Property descriptor and read or written through GetProperty/SetProperty rather than a
 * backing field. The config class below maps every registered property to the
 * PRODUCTION_USAGE_PLAN table and enables phantoms.
 */
using System;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;

namespace CYVIVO.Packages.Packings
{
    /// <summary>
    /// 生产使用方案
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("生产使用方案")]
    [DisplayMember("Code")]
    public class ProductionUsagePlan : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ProductionUsagePlan>.Register(e => e.Code);

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<ProductionUsagePlan>.Register(e => e.Name);

        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            // Going through CodeProperty means the Required and NotDuplicate attributes declared
            // on that descriptor are the ones that describe this value.
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 处理方案
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> PlanSolutionTypeProperty = P<ProductionUsagePlan>.Register(e => e.PlanSolutionType);

        /// <summary>
        /// 处理方案
        /// </summary>
        public ZENNOTIAProcessMode? PlanSolutionType
        {
            // The value is nullable, so null means no process mode has been set. Its type is
            // ZENNOTIAProcessMode, not the PlanSolutionType enum.
            get { return this.GetProperty(PlanSolutionTypeProperty); }
            set { this.SetProperty(PlanSolutionTypeProperty, value); }
        }

        /// <summary>
        /// 检验类型
        /// </summary>
        [Label("检验类型")]
        public static readonly Property<InspectionType?> InspectionTypeProperty = P<ProductionUsagePlan>.Register(e => e.InspectionType);

        /// <summary>
        /// 检验类型
        /// </summary>
        public InspectionType? InspectionType
        {
            // The value is nullable. The controller compares it with a non-null argument when the
            // inventory organisation is "1010", so plans left null here never match that filter.
            get { return this.GetProperty(InspectionTypeProperty); }
            set { this.SetProperty(InspectionTypeProperty, value); }
        }

        /// <summary>
        /// 描述
        /// </summary>
        [Label("描述")]
        public static readonly Property<string> DescribeProperty = P<ProductionUsagePlan>.Register(e => e.Describe);

        /// <summary>
        /// 描述
        /// </summary>
        public string Describe
        {
            get { return this.GetProperty(DescribeProperty); }
            set { this.SetProperty(DescribeProperty, value); }
        }
    }

    /// <summary>
    /// The generic argument binds this configuration to ProductionUsagePlan.
    /// </summary>
    internal class ProductionUsagePlanConfig : EntityConfig<ProductionUsagePlan>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties covers every registered Property, so adding a new one needs no
            // change here.
            Meta.MapTable("PRODUCTION_USAGE_PLAN")
                .MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

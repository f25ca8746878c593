/*
 * Stores, for one focus element and one FMEA stage, the team member ids and names, the planned
 * begin and end times and the stage status, as a child row of FmeaElement. FmeaElementService
 * copies these values onto elements when listing them for a stage, and treats a non-null stage
 * status as meaning the element can be operated on. FmeaElementStagePlanConfig maps every
 * registered property to the table, stores both member columns at 3000 characters and enables
 * phantom support.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;


namespace CYVIVO.FMEA.FmeaRangePlans
{
    /// <summary>
    /// FMEA聚焦元素阶段计划
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember(nameof(Stage))]
    [Label("FMEA聚集元素阶段计划")]
    public class FmeaElementStagePlan : DataEntity
    {
        /// <summary>
        /// 团队成员ID
        /// </summary>
        [Label("团队成员")]
        [MaxLength(1000)]
        public static readonly Property<string> JoinMemberIdsProperty = P<FmeaElementStagePlan>.Register(e => e.JoinMemberIds);

        /// <summary>
        /// 团队成员ID
        /// </summary>
        public string JoinMemberIds
        {
            get { return GetProperty(JoinMemberIdsProperty); }
            set { SetProperty(JoinMemberIdsProperty, value); }
        }

        /// <summary>
        /// 团队成员名称
        /// </summary>
        [Label("团队成员")]
        [MaxLength(1000)]
        public static readonly Property<string> JoinMemberNamesProperty = P<FmeaElementStagePlan>.Register(e => e.JoinMemberNames);

        /// <summary>
        /// 团队成员名称
        /// </summary>
        public string JoinMemberNames
        {
            get { return GetProperty(JoinMemberNamesProperty); }
            set { SetProperty(JoinMemberNamesProperty, value); }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        [Label("计划阶段开始时间")]
        public static readonly Property<DateTime?> StagePlanBeginTimeProperty = P<FmeaElementStagePlan>.Register(e => e.StagePlanBeginTime);

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? StagePlanBeginTime
        {
            get { return GetProperty(StagePlanBeginTimeProperty); }
            set { SetProperty(StagePlanBeginTimeProperty, value); }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        [Label("计划阶段结束时间")]
        public static readonly Property<DateTime?> StagePlanEndTimeProperty = P<FmeaElementStagePlan>.Register(e => e.StagePlanEndTime);

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? StagePlanEndTime
        {
            get { return GetProperty(StagePlanEndTimeProperty); }
            set { SetProperty(StagePlanEndTimeProperty, value); }
        }

        /// <summary>
        /// 阶段
        /// </summary>
        [Label("阶段")]
        public static readonly Property<FMEAStage> StageProperty = P<FmeaElementStagePlan>.Register(e => e.Stage);

        /// <summary>
        /// 阶段
        /// </summary>
        public FMEAStage Stage
        {
            get { return GetProperty(StageProperty); }
            set { SetProperty(StageProperty, value); }
        }

        /// <summary>
        /// FMEA元素阶段状态
        /// </summary>
        [Label("FMEA元素阶段状态")]
        public static readonly Property<FmeaStageStatus?> FmeaStageStatusProperty = P<FmeaElementStagePlan>.Register(e => e.FmeaStageStatus);

        /// <summary>
        /// FMEA元素阶段状态
        /// </summary>
        public FmeaStageStatus? FmeaStageStatus
        {
            // Null means no status has been recorded for this stage; FmeaElementService sets
            // CanOperate only when this is non-null.
            get { return GetProperty(FmeaStageStatusProperty); }
            set { SetProperty(FmeaStageStatusProperty, value); }
        }

        /// <summary>
        /// 聚焦元素Id
        /// </summary>
        [Label("聚焦元素")]
        public static readonly IRefIdProperty FmeaElementIdProperty = P<FmeaElementStagePlan>.RegisterRefId(e => e.FmeaElementId, ReferenceType.Parent);

        /// <summary>
        /// 聚焦元素Id
        /// </summary>
        public double FmeaElementId
        {
            // Parent reference to the owning focus element; the DAO filters stage plans on this id
            // together with Stage.
            get { return (double)GetRefId(FmeaElementIdProperty); }
            set { SetRefId(FmeaElementIdProperty, value); }
        }

        /// <summary>
        /// 聚焦元素
        /// </summary>
        public static readonly RefEntityProperty<FmeaElement> FmeaElementProperty = P<FmeaElementStagePlan>.RegisterRef(e => e.FmeaElement, FmeaElementIdProperty);

        /// <summary>
        /// 聚焦元素
        /// </summary>
        public FmeaElement FmeaElement
        {
            get { return GetRefEntity(FmeaElementProperty); }
            set { SetRefEntity(FmeaElementProperty, value); }
        }

    }

    /// <summary>
    /// 聚焦元素阶段计划对象模型配置
    /// </summary>
    internal class FmeaElementStagePlanConfig : EntityConfig<FmeaElementStagePlan>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties includes every registered property, so a new Property field becomes
            // a column without a change here.
            Meta.MapTable("FMEA_ELEMENT_S_P")
                .MapAllProperties();

            // The column is created at 3000 characters, wider than the 1000 given in the MaxLength
            // attribute on the property.
            Meta.Property(FmeaElementStagePlan.JoinMemberIdsProperty).ColumnMeta.HasLength(3000);
            Meta.Property(FmeaElementStagePlan.JoinMemberNamesProperty).ColumnMeta.HasLength(3000);//用于存储接收者名称

            //启用对象模型的虚类型支持
            Meta.EnablePhantoms();
        }
    }

}

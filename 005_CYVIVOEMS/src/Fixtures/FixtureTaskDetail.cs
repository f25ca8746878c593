/*
 * Defines a child line of a fixture task, holding a quantity and a required fixture model. The
 * line is registered as a Parent reference to FixtureTask. The model's code and name are exposed
 * as view properties read through the FixtureModel reference. A config class maps all properties
 * to the EMS_FIXTURE_TASK_DTL table and enables phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Fixtures
{
    /// <summary>
    /// 工装任务明细实体
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工装任务明细")]
    public class FixtureTaskDetail: DataEntity
    {
        /// <summary>
        /// 数量属性
        /// </summary>
        [Label("数量")]
        public static readonly Property<int> QtyProperty =
          P<FixtureTaskDetail>.Register(e => e.Qty);
        /// <summary>
        /// Plain int with no bound here; UpdateFixtureTaskDetailRules rejects values of 0 or less
        /// on create and modify.
        /// </summary>
        public int Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 工装型号标识
        /// </summary>
        [Required]
        [Label("工装型号")]
        public static readonly IRefIdProperty FixtureModelIdProperty =
            P<FixtureTaskDetail>.RegisterRefId<double>(e => e.FixtureModelId);
        public static readonly RefEntityProperty<Equipments.Models.EquipModel> FixtureModelProperty =
            P<FixtureTaskDetail>.RegisterRef<Equipments.Models.EquipModel>(e => e.FixtureModel, FixtureModelIdProperty);
        /// <summary>
        /// Non-nullable because the model id is marked Required; the getter casts the GetRefId
        /// result straight to double.
        /// </summary>
        public double FixtureModelId
        {
            get { return (double)GetRefId(FixtureModelIdProperty); }
            set { SetRefId(FixtureModelIdProperty, value); }
        }
        public Equipments.Models.EquipModel FixtureModel
        {
            get { return GetRefEntity(FixtureModelProperty); }
            set { SetRefEntity(FixtureModelProperty, value); }
        }

        /// <summary>
        /// 所在工装任务标识
        /// </summary>
        public static readonly IRefIdProperty FixtureTaskIdProperty =
           P<FixtureTaskDetail>.RegisterRefId<double>(e => e.FixtureTaskId, ReferenceType.Parent);
        /// <summary>
        /// The id is registered with ReferenceType.Parent, which links this detail to its owning
        /// FixtureTask as a child.
        /// </summary>
        public static readonly RefEntityProperty<FixtureTask> FixtureTaskProperty =
            P<FixtureTaskDetail>.RegisterRef<FixtureTask>(e => e.FixtureTask, FixtureTaskIdProperty);
        public double FixtureTaskId
        {
            get { return (double)GetRefId(FixtureTaskIdProperty); }
            set { SetRefId(FixtureTaskIdProperty, value); }
        }
        public FixtureTask FixtureTask
        {
            get { return GetRefEntity(FixtureTaskProperty); }
            set { SetRefEntity(FixtureTaskProperty, value); }
        }

        /// <summary>
        /// 工装型号编码属性
        /// </summary>
        [Label("工装型号编码")]
        public static readonly Property<string> FixtureModelCodeProperty =
            P<FixtureTaskDetail>.RegisterView(e => e.FixtureModelCode, p => p.FixtureModel.Code);
        /// <summary>
        /// Registered with RegisterView over FixtureModel.Code, so its value is taken through the
        /// fixture model reference.
        /// </summary>
        public string FixtureModelCode
        {
            get { return GetProperty(FixtureModelCodeProperty); }
            set { SetProperty(FixtureModelCodeProperty, value); }
        }

        /// <summary>
        /// 工装型号名称属性
        /// </summary>
        [Label("工装型号名称")]
        public static readonly Property<string> FixtureModelNameProperty =
            P<FixtureTaskDetail>.RegisterView(e => e.FixtureModelName, p => p.FixtureModel.Name);
        /// <summary>
        /// Read through FixtureModel.Name in the same way as the code.
        /// </summary>
        public string FixtureModelName
        {
            get { return GetProperty(FixtureModelNameProperty); }
            set { SetProperty(FixtureModelNameProperty, value); }
        }

        #region 构造函数
        /// <summary>
        /// Parameterless constructor.
        /// </summary>
        public FixtureTaskDetail() { }
        #endregion
    }

    #region 映射配置
    /// <summary>
    /// Maps every registered property to EMS_FIXTURE_TASK_DTL in one call, then calls
    /// EnablePhantoms on the same meta.
    /// </summary>
    internal class FixtureTaskDetailConfig : EntityConfig<FixtureTaskDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("EMS_FIXTURE_TASK_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
    #endregion
}

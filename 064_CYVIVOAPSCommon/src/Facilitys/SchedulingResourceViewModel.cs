/*
 * Defines a root entity whose rows come from a query over resources joined to their workshop, not
 * from a table. Each public property reads and writes its value through a static Property field
 * registered with P<SchedulingResourceViewModel>, so the framework holds the data instead of a
 * backing field. SchedulingResourceViewModelEntityConfig builds that query and maps every property
 * onto its columns. Adding a property therefore needs both a registration here and a matching
 * column in the select.
 */
using CYVIVO.Domain;
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System.Data;
using CYVIVO.MetaModel;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.APS.Common.Facilitys
{
    /// <summary>
    /// Identified by a double key inherited from Entity&lt;double&gt;; no property here keeps a C#
    /// backing field.
    /// </summary>
    [Serializable]
    [RootEntity]
    public class SchedulingResourceViewModel : Entity<double>
    {
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<SchedulingResourceViewModel>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<SchedulingResourceViewModel>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("资源数量")]
        public static readonly Property<int> QtyProperty = P<SchedulingResourceViewModel>.Register(e => e.Qty);
        public int Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        [Label("车间ID")]
        public static readonly Property<double?> WorkShopIdProperty = P<SchedulingResourceViewModel>.Register(e => e.WorkShopId);
        public double? WorkShopId
        {
            get { return GetProperty(WorkShopIdProperty); }
            set { SetProperty(WorkShopIdProperty, value); }
        }

        [Label("车间名称")]
        public static readonly Property<string> WorkShopNameProperty = P<SchedulingResourceViewModel>.Register(e => e.WorkShopName);
        public string WorkShopName
        {
            get { return GetProperty(WorkShopNameProperty); }
            set { SetProperty(WorkShopNameProperty, value); }
        }

        [Label("所属工厂ID")]
        public static readonly Property<double?> FactoryIdProperty = P<SchedulingResourceViewModel>.Register(e => e.FactoryId);
        public double? FactoryId
        {
            get { return GetProperty(FactoryIdProperty); }
            set { SetProperty(FactoryIdProperty, value); }
        }

        /// <summary>
        /// The id and the ProcessTechType reference are registered as a pair:
        /// ProcessTechTypeProperty is built on ProcessTechTypeIdProperty, so both work through the
        /// same stored id.
        /// </summary>
        [Label("制程工艺类型")]
        public static readonly IRefIdProperty ProcessTechTypeIdProperty = P<SchedulingResourceViewModel>.RegisterRefId(e => e.ProcessTechTypeId, ReferenceType.Normal);
        public static readonly RefEntityProperty<ProcessTechType> ProcessTechTypeProperty = P<SchedulingResourceViewModel>.RegisterRef(e => e.ProcessTechType, ProcessTechTypeIdProperty);
        public double ProcessTechTypeId
        {
            // The result of GetRefId is not typed as double, so it is cast here.
            get { return (double)GetRefId(ProcessTechTypeIdProperty); }
            set { SetRefId(ProcessTechTypeIdProperty, value); }
        }

        /// <summary>
        /// Gets the referenced ProcessTechType from ProcessTechTypeId through the reference
        /// property instead of holding its own copy.
        /// </summary>
        public ProcessTechType ProcessTechType
        {
            get { return GetRefEntity(ProcessTechTypeProperty); }
            set { SetRefEntity(ProcessTechTypeProperty, value); }
        }

        [Label("算法类型")]
        public static readonly Property<AlgorithmMarking> AlgorithmMarkingProperty = P<SchedulingResourceViewModel>.Register(e => e.AlgorithmMarking);
        public AlgorithmMarking AlgorithmMarking
        {
            get { return GetProperty(AlgorithmMarkingProperty); }
            set { SetProperty(AlgorithmMarkingProperty, value); }
        }

        [Label("自动化类型")]
        public static readonly Property<AutomationType?> AutomationTypeProperty = P<SchedulingResourceViewModel>.Register(e => e.AutomationType);
        public AutomationType? AutomationType
        {
            get { return GetProperty(AutomationTypeProperty); }
            set { SetProperty(AutomationTypeProperty, value); }
        }

        [Label("显示顺序")]
        public static readonly Property<int> SequenceProperty = P<SchedulingResourceViewModel>.Register(e => e.Sequence);
        public int Sequence
        {
            get { return GetProperty(SequenceProperty); }
            set { SetProperty(SequenceProperty, value); }
        }

        [Label("是否外协")]
        public static readonly Property<bool> IsOutMadeProperty = P<SchedulingResourceViewModel>.Register(e => e.IsOutMade);
        public bool IsOutMade
        {
            get { return GetProperty(IsOutMadeProperty); }
            set { SetProperty(IsOutMadeProperty, value); }
        }

        [Label("启用状态")]
        public static readonly Property<ResourceState> ResourceStateProperty = P<SchedulingResourceViewModel>.Register(e => e.ResourceState);
        public ResourceState ResourceState
        {
            get { return GetProperty(ResourceStateProperty); }
            set { SetProperty(ResourceStateProperty, value); }
        }

        public static readonly Property<Double?> ParentResourceIdProperty = P<SchedulingResourceViewModel>.Register(e => e.ParentResourceId);
        public Double? ParentResourceId
        {
            get { return GetProperty(ParentResourceIdProperty); }
            set { SetProperty(ParentResourceIdProperty, value); }
        }

        [Label("资源类型")]
        public static readonly Property<String> ResourceTypeProperty = P<SchedulingResourceViewModel>.Register(e => e.ResourceType);
        public String ResourceType
        {
            get { return GetProperty(ResourceTypeProperty); }
            set { SetProperty(ResourceTypeProperty, value); }
        }
    }

    /// <summary>
    /// Tells the framework where SchedulingResourceViewModel data comes from; ConfigMeta is the
    /// override that declares that mapping.
    /// </summary>
    internal class SchedulingResourceViewModelEntityConfig : EntityConfig<SchedulingResourceViewModel>
    {
        protected override void ConfigMeta()
        {
            // The query is wrapped in a Func, so it is built when the framework invokes it, not
            // here. WipResource is the main table under alias m1, and Enterprise is left-joined as
            // m2 on WorkShopId. A resource with no matching workshop therefore still appears. For
            // example, a resource whose WorkShopId matches no Enterprise row keeps its own Id,
            // Code and Qty but gets a null Work_Shop_Name from y.Name.
            var facilityQuery = new Func<CYVIVO.Domain.Query.IQuery>(
                () => DB.Query<CYVIVO.Resources.WipResources.WipResource>("m1")//创建m1为主表的SQL
                    .LeftJoin<CYVIVO.Resources.Enterprises.Enterprise>("m2", (x, y) => x.WorkShopId == y.Id)
                    .Select<CYVIVO.Resources.Enterprises.Enterprise>((x, y) => new
                    {
                        Id = x.Id,
                        Code = x.Code,
                        Name = x.Name,
                        Qty = x.Qty,
                        Work_Shop_Id = x.WorkShopId,
                        Work_Shop_Name = y.Name,
                        Factory_Id = x.FactoryId,
                        Process_Tech_Type_Id = x.ProcessTechTypeId,
                        Algorithm_Marking = x.AlgorithmMarking,
                        Automation_Type = x.AutomationType,
                        Sequence = x.Sequence,
                        Is_Out_Made = x.IsOutMade,
                        Resource_State = x.ResourceState,
                        Parent_Resource_Id = x.ParentResourceId,
                        Resource_Type = x.ResourceType
                    }).ToQuery());
            // Each property is matched against the projected columns, whose aliases follow the
            // property names in underscore form, such as Work_Shop_Id for WorkShopId and
            // Resource_State for ResourceState. FactoryName and the group values are not selected,
            // so this entity cannot carry them.
            Meta.MapView(facilityQuery).MapAllProperties();
            // ParentResourceId is mapped as an ordinary column, and with the tree flag off the
            // rows are treated as a flat list rather than built into parents and children.
            Meta.IsTreeEntity = false;
        }
    }
}

/*
 * Defines a route node entity and how it is stored. Each node belongs to a parent ProcessTechRoute
 * through ProcessTechRouteId and points at a ProcessTech. It may also point at one following node
 * of its own type through NextRouteNodeId, so the nodes of a route can be chained one after
 * another. Every value lives in a registered static Property field, which the instance accessors
 * read and write through GetProperty/SetProperty or the reference helpers; the attributes on those
 * fields carry the validation rules. ProcessTechRouteNodeConfig maps the stored properties to a
 * table, adjusts two columns and leaves the two temporary ids out of it.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Domain;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 制程工艺路线节点实体类
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("制程工艺路线节点")]
    [DisplayMember("Code")]
    public class ProcessTechRouteNode : DataEntity
    {
        /// <summary>
        /// 节点编号属性
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("节点编号")]
        public static readonly Property<string> CodeProperty = P<ProcessTechRouteNode>.Register(e => e.Code);
        /// <summary>
        /// 节点编号
        /// </summary>
        public string Code
        {
            // Code must be present and must not be duplicated; validation caps it at 80
            // characters.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 节点序号属性
        /// </summary>
        [Label("节点序号")]
        public static readonly Property<int> NoProperty = P<ProcessTechRouteNode>.Register(e => e.No);
        /// <summary>
        /// 节点序号
        /// </summary>
        public int No
        {
            // No carries no validation attribute, so the rules shown accept any int for it,
            // including negative values.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        /// <summary>
        /// 批量系数属性
        /// </summary>
        [Label("批量系数")]
        [MinValue(0)]
        public static readonly Property<decimal> BatchRatioProperty = P<ProcessTechRouteNode>.Register(e => e.BatchRatio);
        /// <summary>
        /// 批量系数
        /// </summary>
        public decimal BatchRatio
        {
            // BatchRatio is a decimal with a lower bound of 0 from MinValue, so fractional ratios
            // such as 0.5 pass and negative ones fail validation.
            get { return GetProperty(BatchRatioProperty); }
            set { SetProperty(BatchRatioProperty, value); }
        }
        /// <summary>
        /// 转运批量属性
        /// </summary>
        [Label("转运批量")]
        [MinValue(0)]
        public static readonly Property<int> TransferBatchProperty = P<ProcessTechRouteNode>.Register(e => e.TransferBatch);
        /// <summary>
        /// 转运批量
        /// </summary>
        public int TransferBatch
        {
            // TransferBatch is a whole-number quantity, also bounded below by 0.
            get { return GetProperty(TransferBatchProperty); }
            set { SetProperty(TransferBatchProperty, value); }
        }
        /// <summary>
        /// 运输时间属性
        /// </summary>
        [Label("运输时间(s/单位)")]
        [MinValue(0)]
        public static readonly Property<int> TransportTimeProperty = P<ProcessTechRouteNode>.Register(e => e.TransportTime);
        /// <summary>
        /// 运输时间
        /// </summary>
        public int TransportTime
        {
            // The label gives the unit as seconds per unit; only the lower bound of 0 is enforced.
            get { return GetProperty(TransportTimeProperty); }
            set { SetProperty(TransportTimeProperty, value); }
        }
        /// <summary>
        /// 生产关系属性
        /// </summary>
        [Label("生产关系")]
        public static readonly Property<ProductRelation?> ProductRelationProperty = P<ProcessTechRouteNode>.Register(e => e.ProductRelation);
        /// <summary>
        /// 产品关系
        /// </summary>
        public ProductRelation? ProductRelation
        {
            // ProductRelation is nullable, so null stands for no relation chosen, separate from
            // every enum value.
            get { return GetProperty(ProductRelationProperty); }
            set { SetProperty(ProductRelationProperty, value); }
        }
        /// <summary>
        /// 后一个节点Id属性
        /// </summary>
        public static readonly IRefIdProperty NextRouteNodeIdProperty = P<ProcessTechRouteNode>.RegisterRefId(e => e.NextRouteNodeId, ReferenceType.Weak);
        /// <summary>
        /// 制程路线节点
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechRouteNode> NextRouteNodeProperty = P<ProcessTechRouteNode>.RegisterRef(e => e.NextRouteNode, NextRouteNodeIdProperty);
        /// <summary>
        /// 制程路线节点Id
        /// </summary>
        public double? NextRouteNodeId
        {
            // The id is a weak, nullable reference cast to double?, so null leaves the node with
            // no following node; the reference targets this same entity type, which is what links
            // nodes in sequence.
            get { return (double?)GetRefNullableId(NextRouteNodeIdProperty); }
            set { SetRefNullableId(NextRouteNodeIdProperty, value); }
        }
        /// <summary>
        /// 后一个节点
        /// </summary>
        public ProcessTechRouteNode NextRouteNode
        {
            // NextRouteNodeProperty is registered against NextRouteNodeIdProperty, so the entity
            // read or set here and the id above describe the same link.
            get { return GetRefEntity(NextRouteNodeProperty); }
            set { SetRefEntity(NextRouteNodeProperty, value); }
        }
        /// <summary>
        /// 制程工艺属性
        /// </summary>
        public static readonly IRefIdProperty ProcessTechIdProperty = P<ProcessTechRouteNode>.RegisterRefId(d => d.ProcessTechId, ReferenceType.Weak);
        /// <summary>
        /// 制程工艺
        /// </summary>
        public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty = P<ProcessTechRouteNode>.RegisterRef(e => e.ProcessTech, ProcessTechIdProperty);
        /// <summary>
        /// 制程工艺Id
        /// </summary>
        public double? ProcessTechId
        {
            get
            {
                // ProcessTech is also a weak, nullable reference, so a node can exist with no
                // ProcessTech assigned.
                return (double?)GetRefNullableId(ProcessTechIdProperty);
            }
            set
            {
                SetRefNullableId(ProcessTechIdProperty, value);
            }
        }
        /// <summary>
        /// 制程工艺
        /// </summary>
        public ProcessTech ProcessTech
        {
            get { return GetRefEntity(ProcessTechProperty); }
            set { SetRefEntity(ProcessTechProperty, value); }
        }
        /// <summary>
        /// 层级编码属性
        /// </summary>
        [Required]
        [Label("层级编码")]
        public static readonly Property<int> HierarchyCodeProperty = P<ProcessTechRouteNode>.Register(e => e.HierarchyCode);
        /// <summary>
        /// 层级编码（预留）
        /// </summary>
        public int HierarchyCode
        {
            // HierarchyCode carries Required but no range rule.
            get { return GetProperty(HierarchyCodeProperty); }
            set { SetProperty(HierarchyCodeProperty, value); }
        }

        /// <summary>
        /// 制程工艺名称属性
        /// </summary>
        [Label("制程工艺名称")]
        public static readonly Property<string> ProcessTechNameProperty = P<ProcessTechRouteNode>.RegisterView(e => e.ProcessTechName,
            p => p.ProcessTech.Name);
        /// <summary>
        /// 制程工艺名称
        /// </summary>
        public string ProcessTechName
        {
            // ProcessTechName is a view property taken from ProcessTech.Name through RegisterView,
            // so it has only a getter; to change it, change the name on the ProcessTech.
            get { return GetProperty(ProcessTechNameProperty); }
        }
        /// <summary>
        /// 制程路线Id属性
        /// </summary> 
        public static readonly IRefIdProperty ProcessTechRouteIdProperty = P<ProcessTechRouteNode>.RegisterRefId(e => e.ProcessTechRouteId, ReferenceType.Parent);
        /// <summary>
        /// 制程路线Id
        /// </summary>
        public double ProcessTechRouteId
        {
            // ProcessTechRouteId is registered as a Parent reference and is not nullable, so every
            // node belongs to exactly one ProcessTechRoute.
            get { return (double)GetRefId(ProcessTechRouteIdProperty); }
            set { SetRefId(ProcessTechRouteIdProperty, value); }
        }
        /// <summary>
        /// 制程路线属性
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechRoute> ProcessTechRouteProperty = P<ProcessTechRouteNode>.RegisterRef(e => e.ProcessTechRoute, ProcessTechRouteIdProperty);
        /// <summary>
        /// 制程路线
        /// </summary>
        public ProcessTechRoute ProcessTechRoute
        {
            get { return GetRefEntity(ProcessTechRouteProperty); }
            set { SetRefEntity(ProcessTechRouteProperty, value); }
        }

        /// <summary>
        /// 间隔天数
        /// </summary>  
        [Label("间隔天数")]
        public static readonly Property<decimal?> IntervalDaysProperty = P<ProcessTechRouteNode>.Register(e => e.IntervalDays);
        /// <summary>
        /// 间隔天数
        /// </summary>
        public decimal? IntervalDays
        {
            // IntervalDays is a nullable decimal, so null is kept apart from zero days.
            get { return GetProperty(IntervalDaysProperty); }
            set { SetProperty(IntervalDaysProperty, value); }
        }

        //临时Id属性
        public static readonly Property<double> TempIdProperty = P<ProcessTechRouteNode>.Register(e => e.TempId);
        /// <summary>
        /// 临时Id
        /// </summary>
        public double TempId
        {
            // TempId is not mapped to a column (see ProcessTechRouteNodeConfig), so its value
            // exists only on the in-memory object and is not stored with the node.
            get { return GetProperty(TempIdProperty); }
            set { SetProperty(TempIdProperty, value); }
        }
        //下级临时Id属性
        public static readonly Property<double?> NextTempIdProperty = P<ProcessTechRouteNode>.Register(e => e.NextTempId);
        /// <summary>
        /// 下级临时Id
        /// </summary>
        public double? NextTempId
        {
            // NextTempId is likewise unmapped and nullable, so null is a valid value here.
            get { return GetProperty(NextTempIdProperty); }
            set { SetProperty(NextTempIdProperty, value); }
        }
    }
    //实体元数据配置
    class ProcessTechRouteNodeConfig : EntityConfig<ProcessTechRouteNode>
    {
        /// <summary>
        /// MapAllProperties runs first because the later calls adjust or remove columns that it has
        /// set up.
        /// </summary>
        protected override void ConfigMeta()
        {
            // 映射数据库
            Meta.MapTable("APS_PROTECH_ROUTE_NODE").MapAllProperties();
            // The column allows 160 characters, wider than the 80-character validation limit on
            // Code, so values that pass validation fit the column.
            Meta.Property(p => p.Code).ColumnMeta.HasLength(160);
            // NextRouteNodeId may be empty in the database, matching the nullable property.
            Meta.Property(p => p.NextRouteNodeId).ColumnMeta.IsRequired = false;
            // No foreign key is created for the self-reference, so the database does not check
            // that NextRouteNodeId names an existing node.
            Meta.Property(p => p.NextRouteNodeId).ColumnMeta.IgnoreFK();
            Meta.Property(p => p.TempId).DontMapColumn();
            Meta.Property(p => p.NextTempId).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}

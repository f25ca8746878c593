/*
 * Defines a line changeover record as a queryable root entity. It stores an optional production
 * line (WipResource) and an optional operator (Employee), each as a nullable id paired with its
 * entity through RegisterRef, plus the LineChangeType used. Two read-only view properties,
 * ResourceName and OperateByName, expose the names of those referenced entities.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources.WipResources;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech.Processs;
using CYVIVO.MES.WorkOrders;
using System;
using System.Linq.Expressions;
using CYVIVO.MES;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.Reports
{
    /// <summary>
    /// 产线换型记录
    /// </summary>
    [Serializable]
    [RootEntity, CriteriaQuery]
    [Label("产线换型记录")]
    public class LineChangeRecord : DataEntity
    {
        /// <summary>
        /// ResourceId
        /// </summary>        
        [Label("产线")]
        public static readonly IRefIdProperty ResourceIdProperty = P<LineChangeRecord>.RegisterRefId<double>(e => e.ResourceId);
        /// <summary>
        /// Nullable line id read and written with GetRefNullableId and SetRefNullableId, so a
        /// record may have no line.
        /// </summary>
        public double? ResourceId
        {
            get { return (double?)GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }

        /// <summary>
        /// Resource
        /// </summary>
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<LineChangeRecord>.RegisterRef<WipResource>(e=>e.Resource, ResourceIdProperty);
        /// <summary>
        /// Entity for ResourceId; it is the source that ResourceNameProperty reads Name from.
        /// </summary>
        public WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { this.SetRefEntity(ResourceProperty, value); }
        }

        /// <summary>
        /// ChangeType
        /// </summary>        
        [Label("换型方式")]
        public static readonly Property<LineChangeType> ChangeTypeProperty = P<LineChangeRecord>.Register<LineChangeType>(e => e.ChangeType);
        /// <summary>
        /// Change method as a LineChangeType value; being a non-nullable enum, it always holds some
        /// value even when never set.
        /// </summary>
        public LineChangeType ChangeType
        {
            get { return GetProperty(ChangeTypeProperty); }
            set { this.SetProperty(ChangeTypeProperty, value); }
        }

        /// <summary>
        /// OperateById
        /// </summary>        
        [Label("作业工")]
        public static readonly IRefIdProperty OperateByIdProperty = P<LineChangeRecord>.RegisterRefId<double>(e => e.OperateById);
        /// <summary>
        /// Nullable operator id; null means no operator is linked.
        /// </summary>
        public double? OperateById
        {
            get { return (double?)GetRefNullableId(OperateByIdProperty); }
            set { SetRefNullableId(OperateByIdProperty, value); }
        }

        /// <summary>
        /// OperateBy
        /// </summary>
        public static readonly RefEntityProperty<Employee> OperateByProperty = P<LineChangeRecord>.RegisterRef<Employee>(e=>e.OperateBy, OperateByIdProperty);
        public Employee OperateBy
        {
            get { return GetRefEntity(OperateByProperty); }
            set { this.SetRefEntity(OperateByProperty, value); }
        }
        

        /// <summary>
        /// 产线
        /// </summary>        
        [Label("产线")]
        public static readonly Property<string> ResourceNameProperty = P<LineChangeRecord>.RegisterView<string>(e => e.ResourceName, p => p.Resource.Name);
        /// <summary>
        /// 产线
        /// </summary>
        public string ResourceName
        {
            // Getter only: the value is derived by RegisterView from Resource.Name, so it follows
            // the linked line and cannot be set directly.
            get
            {
                return GetProperty(ResourceNameProperty);
            }
        }
    

        /// <summary>
        /// 操作人
        /// </summary>        
        [Label("操作人")]
        public static readonly Property<string> OperateByNameProperty = P<LineChangeRecord>.RegisterView<string>(e => e.OperateByName, p => p.OperateBy.Name);
        /// <summary>
        /// 操作人
        /// </summary>
        public string OperateByName
        {
            // Getter only, derived from OperateBy.Name through RegisterView; change OperateById or
            // OperateBy to change it.
            get
            {
                return GetProperty(OperateByNameProperty);
            }
        }
   
    }
}

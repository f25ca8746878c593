/*
 * Query criteria for model inspection standards. Inspection type, customer, state, standard name
 * and product model are held as registered properties. Fetch hands the whole criteria object to
 * the standards controller, which returns the matching list.
 */
namespace CYVIVO.QMS.Standards
{
    using CYVIVO.Core.Inspections;
    using CYVIVO.CSM.Customers;
    using CYVIVO.Domain;
    using CYVIVO.ObjectModel;
    using System;

    /// <summary>
    /// 检验模板条件
    /// </summary>
    [Serializable, QueryEntity]
    public class ModelInspectionStandardCriteria : Criteria
    {
        /// <summary>检验类型条件</summary>
        [Label("检验类型")]
        public static readonly Property<InspectionType?> InspectionTypeProperty = P<ModelInspectionStandardCriteria>.Register(e => e.InspectionType);

        /// <summary>客户条件属性</summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<ModelInspectionStandardCriteria>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Normal);

        /// <summary>客户条件属性</summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ModelInspectionStandardCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);

        /// <summary>状态属性</summary>
        [Label("状态")]
        public static readonly Property<State?> StateProperty = P<ModelInspectionStandardCriteria>.Register(e => e.State);

        /// <summary>检验标准名称属性</summary>
        [Label("检验标准名称")]
        public static readonly Property<string> NameProperty = P<ModelInspectionStandardCriteria>.Register(e => e.Name);

        /// <summary>产品型号属性</summary>
        [Label("产品型号")]
        public static readonly Property<string> ModelProperty = P<ModelInspectionStandardCriteria>.Register(e => e.Model);

        /// <summary>检验类型</summary>
        public InspectionType? InspectionType
        {
            // Nullable, so the criterion can be left without a value; how an empty criterion
            // filters is decided in the controller's query.
            get { return GetProperty(InspectionTypeProperty); }
            set { SetProperty(InspectionTypeProperty, value); }
        }

        /// <summary>客户id</summary>
        public double? CustomerId
        {
            // Customer is stored as a nullable reference id, so reading gives null when no
            // customer is chosen. Setting the id here or the Customer entity below works on the
            // same pair of reference properties.
            get { return GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>客户</summary>
        public Customer Customer
        {
            // Resolves the customer entity through CustomerIdProperty, the id property it was
            // registered with.
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>状态</summary>
        public State? State
        {
            // State is nullable like the inspection type, so both can stay unset.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>检验标准名称</summary>
        public string Name
        {
            // Name and Model are plain strings; how they are matched is left to the controller
            // query.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>产品型号</summary>
        public string Model
        {
            get { return GetProperty(ModelProperty); }
            set { SetProperty(ModelProperty, value); }
        }

        /// <summary>
        /// 查询
        /// </summary>
        protected override EntityList Fetch()
        {
            // Delegates the query: the controller receives this criteria instance and returns the
            // EntityList for the caller.
            return Service.Resolve<StandardsController>().GetModelInspectionStandards(this);
        }
    }
}

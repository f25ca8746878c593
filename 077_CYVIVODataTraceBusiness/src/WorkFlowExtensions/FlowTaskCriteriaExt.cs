/*
 * Adds item code, work order number, enterprise and WIP resource filter fields to flow task query
 * criteria as extension properties. Enterprise and WIP resource each pair a nullable reference id
 * with an entity reference registered on that id, which gives accessors for both the id and the
 * entity. Item code has a setter, while work order number has only a getter.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.MetaModel;
using CYVIVO.WorkFlow.Base.FlowDefinitions;

namespace CYVIVO.DataTrace.Business.WorkFlowExtensions
{
    [CompiledPropertyDeclarer]
    public static class FlowTaskCriteriaExt
    {
        [Label("产品编号")]
        public static readonly Property<string> ItemCodeProperty = P<FlowTaskCriteria>.RegisterExtension<string>("ItemCode", typeof(FlowTaskCriteriaExt));
        public static string GetItemCode(this FlowTaskCriteria me) => me.GetProperty(ItemCodeProperty);
        public static void SetItemCode(this FlowTaskCriteria me, string value) => me.SetProperty(ItemCodeProperty, value);

        [ObjectModel.Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<FlowTaskCriteria>.RegisterExtension<string>("WorkOrderNo", typeof(FlowTaskCriteriaExt));
        public static string GetWorkOrderNo(this FlowTaskCriteria me) => me.GetProperty(WorkOrderNoProperty);

        /// <summary>
        /// Strong reference whose id is typed double. The getter reads through GetRefNullableId, so
        /// a criteria with no enterprise chosen returns null instead of a number.
        /// </summary>
        public static readonly IRefIdProperty EnterpriseIdProperty = P<FlowTaskCriteria>.RegisterExtensionRefId<double>
            ("EnterpriseId", typeof(FlowTaskCriteriaExt), ReferenceType.Strong, true);
        public static double? GetEnterpriseId(this FlowTaskCriteria me) => me.GetRefNullableId(EnterpriseIdProperty);

        /// <summary>
        /// Registered on EnterpriseIdProperty, so SetEnterprise and SetEnterpriseId write the same
        /// link, and GetEnterprise resolves whichever id is set.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<FlowTaskCriteria>.RegisterExtensionRef<Enterprise>(
          "Enterprise", typeof(FlowTaskCriteriaExt), EnterpriseIdProperty);
        public static Enterprise GetEnterprise(this FlowTaskCriteria me) => me.GetRefEntity(EnterpriseProperty);
        public static void SetEnterpriseId(this FlowTaskCriteria me, double? value) => me.SetRefNullableId(EnterpriseIdProperty, value);
        public static void SetEnterprise(this FlowTaskCriteria me, Enterprise value) => me.SetRefEntity(EnterpriseProperty, value);

        /// <summary>
        /// Same pattern as the enterprise pair: a strong reference read and written as a nullable
        /// double id.
        /// </summary>
        public static readonly IRefIdProperty WipResourceIdProperty = P<FlowTaskCriteria>.RegisterExtensionRefId<double>
           ("WipResourceId", typeof(FlowTaskCriteriaExt), ReferenceType.Strong, true);
        public static double? GetWipResourceId(this FlowTaskCriteria me) => me.GetRefNullableId(WipResourceIdProperty);

        /// <summary>
        /// Registered on WipResourceIdProperty, so SetWipResource and SetWipResourceId write the
        /// same link.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<FlowTaskCriteria>.RegisterExtensionRef<WipResource>(
          "WipResource", typeof(FlowTaskCriteriaExt), WipResourceIdProperty);
        public static WipResource GetWipResource(this FlowTaskCriteria me) => me.GetRefEntity(WipResourceProperty);
        public static void SetWipResourceId(this FlowTaskCriteria me, double? value) => me.SetRefNullableId(WipResourceIdProperty, value);
        public static void SetWipResource(this FlowTaskCriteria me, WipResource value) => me.SetRefEntity(WipResourceProperty, value);
    }
}

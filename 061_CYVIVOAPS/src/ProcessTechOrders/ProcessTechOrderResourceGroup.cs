/*
 * Child row that assigns a resource group to one process tech order. It carries two references,
 * each as an id property plus an entity property registered on top of that id.
 */
using CYVIVO;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProcessTechOrders
{
    /// <summary>
    /// 制程工艺单资源组
    /// </summary>
    [Serializable]
    [Label("制程工艺单资源组")]
    [ChildEntity()]
    public class ProcessTechOrderResourceGroup : DataEntity
    {
        #region 属性
        #region 资源组
        /// <summary>
        /// Registered with a double key but exposed as double?, so a row may exist with no resource
        /// group yet. The getter casts the nullable id read from the store.
        /// </summary>
        [Label("分配资源组")]
        public static readonly IRefIdProperty ResourceGroupIdProperty = P<ProcessTechOrderResourceGroup>.RegisterRefId<double>(e => e.ResourceGroupId, ReferenceType.LinkedParent);
        public double? ResourceGroupId
        {
            get { return (double?)GetRefNullableId(ResourceGroupIdProperty); }
            set { SetRefNullableId(ResourceGroupIdProperty, value); }
        }

        /// <summary>
        /// Registered on ResourceGroupIdProperty, so the ResourceGroup it returns is the one
        /// identified by that id.
        /// </summary>
        public static readonly RefEntityProperty<ResourceGroup> ResourceGroupProperty = P<ProcessTechOrderResourceGroup>.RegisterRef<ResourceGroup>(e => e.ResourceGroup, ResourceGroupIdProperty);
        public ResourceGroup ResourceGroup
        {
            get { return GetRefEntity(ResourceGroupProperty); }
            set { SetRefEntity(ResourceGroupProperty, value); }
        }

        #endregion
        #endregion
        /// <summary>
        /// Uses ReferenceType.Parent, unlike the LinkedParent resource group link, and ties this
        /// row to its owning ProcessTechOrder. The id is non-nullable, so every row needs an owner.
        /// </summary>
        public static readonly IRefIdProperty ProcessTechOrderIdProperty = P<ProcessTechOrderResourceGroup>.RegisterRefId<double>(e => e.ProcessTechOrderId, ReferenceType.Parent);
        public double ProcessTechOrderId
        {
            get { return (double)GetRefId(ProcessTechOrderIdProperty); }
            set { SetRefId(ProcessTechOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProcessTechOrder> ProcessTechOrderProperty = P<ProcessTechOrderResourceGroup>.RegisterRef<ProcessTechOrder>(e => e.ProcessTechOrder, ProcessTechOrderIdProperty);
        public ProcessTechOrder ProcessTechOrder
        {
            get { return GetRefEntity(ProcessTechOrderProperty); }
            set { SetRefEntity(ProcessTechOrderProperty, value); }
        }
    }
}

/*
 * Defines a child row that links a device purchase to an enterprise serving as its management
 * department. The parent link and the enterprise link each pair a numeric id property with a
 * reference property built on it, and the department code and name are read-only views taken from
 * the referenced enterprise.
 */
using CYVIVO.Domain;
using CYVIVO.Resources.Enterprises;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.EMS.DevicePurs
{
    /// <summary>
    /// 管理部门
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("管理部门")]
    public partial class DeviceManageDepartment : DataEntity
    {
        #region DevicePur

        /// <summary>
        /// Registered as a Parent reference, which ties each row to its owning DevicePur; the id is
        /// typed Double, so the getter casts the stored value.
        /// </summary>
        public static readonly IRefIdProperty DevicePurIdProperty = P<DeviceManageDepartment>.RegisterRefId(e => e.DevicePurId, ReferenceType.Parent);

        public Double DevicePurId
        {
            get => (Double)GetRefId(DevicePurIdProperty);
            set => SetRefId(DevicePurIdProperty, value);
        }

        /// <summary>
        /// Built on DevicePurIdProperty, so the id and the entity describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<EMS.DevicePurs.DevicePur> DevicePurProperty = P<DeviceManageDepartment>.RegisterRef(e => e.DevicePur, DevicePurIdProperty);

        public EMS.DevicePurs.DevicePur DevicePur
        {
            get => GetRefEntity(DevicePurProperty);
            set => SetRefEntity(DevicePurProperty, value);
        }

        #endregion

        #region 部门

        /// <summary>
        /// A Normal reference, unlike the Parent link to DevicePur above.
        /// </summary>
        [Label("管理部门")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<DeviceManageDepartment>.RegisterRefId(e => e.EnterpriseId, ReferenceType.Normal);
        public Double EnterpriseId
        {
            get { return (Double)GetRefId(EnterpriseIdProperty); }
            set { SetRefId(EnterpriseIdProperty, value); }
        }

        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<DeviceManageDepartment>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);
        public Enterprise Enterprise
        {
            get { return GetRefEntity(EnterpriseProperty); }
            set { SetRefEntity(EnterpriseProperty, value); }
        }

        /// <summary>
		/// 部门编码
		/// </summary>
		[Label("部门编码")]
        public static readonly Property<string> EnterpriseCodeProperty = P<DeviceManageDepartment>.RegisterView(e => e.EnterpriseCode, p => p.Enterprise.Code);
        /// <summary>
        /// Has no setter; the value comes from the view registered on Enterprise.Code, so it
        /// changes only through the Enterprise reference.
        /// </summary>
        public string EnterpriseCode
        {
            get { return GetProperty(EnterpriseCodeProperty); }
        }

        /// <summary>
		/// 部门名称
		/// </summary>
		[Label("部门名称")]
        public static readonly Property<string> EnterpriseNameProperty = P<DeviceManageDepartment>.RegisterView(e => e.EnterpriseName, p => p.Enterprise.Name);
        /// <summary>
        /// Likewise read-only, taken from Enterprise.Name.
        /// </summary>
        public string EnterpriseName
        {
            get { return GetProperty(EnterpriseNameProperty); }
        }

        #endregion
    }
}

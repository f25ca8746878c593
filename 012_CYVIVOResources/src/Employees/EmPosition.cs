/*
 * Defines the position root entity: a position name plus an optional reference to a Role. The
 * reference is registered twice, once as a nullable id property and once as an entity property
 * linked to that id. The CLR properties read and write through these descriptors. EmPositionConfig
 * maps the entity to the EM_POS_ITION table with phantoms enabled.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Roles;

namespace CYVIVO.Resources.Employees
{
    /// <summary>
    /// 职位
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [CYVIVO.ObjectModel.Label("职位")]
    [DisplayMember("Position")]
    public class EmPosition : DataEntity
    {
        #region 属性定义
        /// <summary>
        /// 职位
        /// </summary>
        [Label("职位")]
        public static readonly Property<string> PositionProperty = P<EmPosition>.Register(e => e.Position);

        /// <summary>
        /// 角色
        /// </summary>
        [Label("角色")]
        public static readonly IRefIdProperty RoleIdProperty = P<EmPosition>.RegisterRefId(e => e.RoleId, ReferenceType.Normal);
        /// <summary>
        /// RegisterRef receives RoleIdProperty, which ties the Role entity property to the id held
        /// by that descriptor.
        /// </summary>
        public static readonly RefEntityProperty<Role> RoleProperty = P<EmPosition>.RegisterRef(e => e.Role, RoleIdProperty);

        #endregion
        public string Position
        {
            get { return GetProperty(PositionProperty); }
            set { SetProperty(PositionProperty,value); }
        }

        /// <summary>
        /// A null id means no role is assigned. The getter casts the nullable id returned by
        /// GetRefNullableId to double?.
        /// </summary>
        public double? RoleId
        {
            get { return (double?)GetRefNullableId(RoleIdProperty); }
            set { SetRefNullableId(RoleIdProperty,value); }
        }

        public Role Role
        {
            get { return GetRefEntity(RoleProperty); }
            set { SetRefEntity(RoleProperty, value); }
        }
    }

    internal class EmPositionConfig : EntityConfig<EmPosition>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("EM_POS_ITION").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

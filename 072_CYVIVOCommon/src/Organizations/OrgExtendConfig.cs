/*
 * Attaches two list properties, Org2Employee and Org2Positions, to Organization from outside that
 * class, and excludes both from column mapping. The static OrgExtend fields are the property keys,
 * and the getter and setter methods read and write through them. OrgExtendConfig refers to the
 * same fields, so the registration and the column exclusion stay tied to one key per list.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.Common.Organizations
{
    [CompiledPropertyDeclarer]
    public static class OrgExtend
    {
        public static readonly ListProperty<EntityList<Org2Employee>> Org2EmployeeProperty = P<Organization>.RegisterExtensionList<EntityList<Org2Employee>>("Org2Employee", typeof(OrgExtend));
        public static EntityList<Org2Employee> GetOrg2Employee(Organization me)
        {
            return me.GetProperty(Org2EmployeeProperty);
        }

        public static void SetOrg2Employee(Organization me, EntityList<Org2Employee> value)
        {
            me.SetProperty(Org2EmployeeProperty, value); 
        }
        #region List属性
        public static ListProperty<EntityList<Org2Position>> Org2PositionsProperty = P<Organization>.RegisterExtensionList<EntityList<Org2Position>>("Org2Positions", typeof(OrgExtend));
        public static EntityList<Org2Position> GetOrg2Positions(this Organization me)
        {
            // Unlike GetOrg2Employee, this reads through GetLazyList, and the as cast yields null
            // instead of throwing if the stored value is some other list type.
            return me.GetLazyList(Org2PositionsProperty) as EntityList<Org2Position>;
        }
        public static void SetOrg2Positions(Organization me, EntityList<Org2Position> value)
        {
            me.SetProperty(Org2PositionsProperty, value); 
        }   
        #endregion
    }

    internal class OrgExtendConfig : EntityConfig<Organization>
    {
        protected override void ConfigMeta()
        {
            Meta.Property(OrgExtend.Org2EmployeeProperty).DontMapColumn();
            Meta.Property(OrgExtend.Org2PositionsProperty).DontMapColumn();
        }
    }
}

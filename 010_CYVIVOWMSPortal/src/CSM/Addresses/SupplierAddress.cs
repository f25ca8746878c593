/*
 * Declares an entity with no properties of its own and maps it to a table through its config
 * class, which maps every registered property.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.CSM.Addresses
{
    /// <summary>
    /// 供应商地址
    /// </summary>
    [Serializable]
    [Label("供应商地址")]
    public class SupplierAddress : DataEntity
    {
    }

    internal class SupplierAddressConfig : EntityConfig<SupplierAddress>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}

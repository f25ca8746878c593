/*
 * Declares a fixture inbound order root entity with no properties of its own, mapped by MapTable
 * called without a table name.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Fixtures.InboundOrders
{
    /// <summary>
    /// 治具入库单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("治具入库单")]
    public class InboundOrder : DataEntity
    {
    }

    internal class InboundOrderConfig : EntityConfig<InboundOrder>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}

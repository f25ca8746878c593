/*
 * Defines the logistics-order root entity, whose only own property is its number No. Its
 * configuration class maps the entity to a table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 物流单：收货明细按物流单号（ChargeNo）关联
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("物流单")]
    [DisplayMember(nameof(No))]
    public class Charge : DataEntity
    {
        /// <summary>
        /// 物流单号
        /// </summary>
        [Label("物流单号")]
        public static readonly Property<string> NoProperty = P<Charge>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
    }

    internal class ChargeConfig : EntityConfig<Charge>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property, so No included, to a column of the entity's default
            // table.
            Meta.MapTable().MapAllProperties();
        }
    }
}

using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// Adds a SupplierRequire extension property onto Supplier without changing the Supplier class.
    /// </summary>
    [CompiledPropertyDeclarer]
    public class SupplierRequireDetailProperty
    {
        #region 供应商
        internal partial class SupplierRequireDetailPropertyConfig : EntityConfig<Supplier>
        {
            protected override void ConfigMeta()
            {
                // The extension is not a column on the supplier table; it is saved separately by
                // SupplierRequireSubmitted.
                Meta.Property(SupplierRequireDetailProperty.SupplierRequireProperty).DontMapColumn();
            }
        }
        #endregion

        #region SupplierRequire明细
        public static SupplierRequire GetSupplierRequire(Supplier me)
        {
            return me.GetProperty(SupplierRequireProperty);
        }

        public static void SetSupplierRequire(Supplier me, SupplierRequire value)
        {
            me.SetProperty(SupplierRequireProperty, value);
        }

        public static readonly Property<SupplierRequire> SupplierRequireProperty = P<Supplier>.RegisterExtension<SupplierRequire>("SupplierRequire", typeof(SupplierRequireDetailProperty));
        #endregion
    }
}

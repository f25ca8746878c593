/*
 * Declares a serializable root entity that extends SupplierRequire and adds no members of its own.
 */
namespace CYVIVO.WMS.Portal.Suppliers
{
    using System;

    using CYVIVO.ObjectModel;
    using CYVIVO.WMS.Common;

    [Serializable]
    [RootEntity]
    [Label("发货要求")]
    public class PtSupplierRequire : SupplierRequire
    {
        /// <summary>
        /// Does nothing beyond calling the base constructor.
        /// </summary>
        public PtSupplierRequire()
        {
        }
    }
}

#region 自动生成的代码
// 自动生成
// 如需修改,请扩展该部分类 (partial class)
// 生成时间:2019-09-23 16:50:16
#endregion

using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Resources.WipResources;
using CYVIVO.CSM.Suppliers;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.WipResources
{
    /// <summary>
    /// 生产资源的扩展属性类
    /// </summary>
    [CompiledPropertyDeclarer]
    public static class WipResourceExtSupplier
    {
        /// <summary>
        /// 供应商 的标识属性
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<WipResource>.RegisterExtensionRefId<double>("SupplierId", typeof(WipResourceExtSupplier), isRequired: true);

        /// <summary>
        /// 设置供应商属性的值。
        /// </summary>
        /// <param name='obj'>当前的属性拥有者WipResource 的对象。</param>
        /// <param name='value'>属性的值。</param>
        public static void SetSupplierId(this WipResource obj, double? value)
        {
            ((Entity)obj).SetRefNullableId(SupplierIdProperty, value);
        }

        /// <summary>
        /// 得到供应商属性的值。
        /// </summary>
        /// <param name='obj'>当前的属性拥有者WipResource 的对象。</param>
        /// <returns>属性的值。</returns>
        public static double? GetSupplierId(this WipResource obj)
        {
            // The reference id is stored as a nullable double, so an unset supplier comes back as
            // null instead of zero.
            return (double?)(((Domain.Entity)obj).GetRefNullableId(SupplierIdProperty));
        }


        /// <summary>
        /// 供应商 的引用属性定义
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<WipResource>.RegisterExtensionRef<Supplier>("Supplier", typeof(WipResourceExtSupplier), SupplierIdProperty);

        /// <summary>
        /// 设置供应商属性的值。
        /// </summary>
        /// <param name='obj'>当前的属性拥有者WipResource 的对象。</param>
        /// <param name='value'>属性的值。</param>
        public static void SetSupplier(this WipResource obj, Supplier value)
        {
            ((Domain.Entity)obj).SetRefEntity(SupplierProperty, value);
        }

        /// <summary>
        /// 得到供应商属性的值。
        /// </summary>
        /// <param name='obj'>当前的属性拥有者WipResource 的对象。</param>
        /// <returns>属性的值。</returns>
        public static Supplier GetSupplier(this WipResource obj)
        {
            // This resolves the Supplier entity through SupplierIdProperty, so it follows whatever
            // id was last set there.
            return ((Domain.Entity)obj).GetRefEntity<Supplier>(SupplierProperty);
        }

    }
}

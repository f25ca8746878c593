/*
 * Maps ShippingBillBarcode onto table OQC_SHIP_BILL_BARCODE with all its properties, and enables
 * phantoms for its Bill reference, the same way the other configs here do.
 */
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;

namespace CYVIVO.OQC.ShippingInspBills {
    #region 检验单条码实体配置
    /// <summary>
    /// 检验单条码实体配置类
    /// </summary>
    internal class ShippingBillBarcodeConfig : EntityConfig<ShippingBillBarcode> {
        /// <summary>
        /// 初始化
        /// </summary>
        protected override void ConfigMeta() {
            this.Meta.MapTable("OQC_SHIP_BILL_BARCODE")
                .MapAllProperties();
            this.Meta.EnablePhantoms();//启用引用关系的自动映射
        }
    }
    #endregion
}

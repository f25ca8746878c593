/*
 * Maps the defect-picture entity to table SHIP_DFCT_PIC_DTL with all its properties, and enables
 * phantoms for its picture and detail references.
 */
using CYVIVO.MetaModel;


namespace CYVIVO.OQC.ShippingInspBills
{
    #region 实体配置     
    /// <summary>
    /// 实体类 ShipInspDefectPicConfig
    /// </summary>
    internal class ShipInspDefectPicConfig : EntityConfig<ShipInspDefectPic>
    {
        protected override void ConfigMeta()
        {
            #region ShipInspDefectPic
            //ShipInspDefectPic表
            this.Meta.MapTable("SHIP_DFCT_PIC_DTL")
                .MapAllProperties();
            this.Meta.EnablePhantoms();//启用引用关系的自动映射
            #endregion
        }
    }
    #endregion //实体配置
}

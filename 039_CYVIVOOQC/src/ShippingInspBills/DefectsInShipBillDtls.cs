/*
 * Defines the root entity that links a shipping-inspection detail to defect codes and maps it to
 * table OQC_DEFECT_IN_SHIP_BILL_DTL. On top of the fields inherited from DefectsInOqcDetails it
 * adds only an optional workshop reference. That reference is held as a nullable id property plus
 * an Enterprise reference property registered on that id, so both describe the same stored key.
 * The config class maps all properties, enables phantoms and adds one index over the inherited
 * Year, Month and Day properties.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources;
using CYVIVO.QMS.Common;
using CYVIVO.OQC.Common;

namespace CYVIVO.OQC.ShippingInspBills
{
    #region 实体 DefectsInShipBillDtls
    /// <summary>
    /// WorkShopId is nullable, so a row may carry no workshop at all.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("检验项目明细与缺陷代码关系")]
    public class DefectsInShipBillDtls : DefectsInOqcDetails
    {
        #region WorkShop
        /// <summary>
        /// 属性变量
        /// </summary>
        public static readonly IRefIdProperty WorkShopIdProperty = P<DefectsInShipBillDtls>.RegisterRefId(e => e.WorkShopId);

        /// <summary>
        /// 车间
        /// </summary>
        public double? WorkShopId
        {
            get
            {
                // Uses the nullable accessor, so an unset workshop reads as null instead of
                // needing a cast.
                return this.GetRefNullableId(WorkShopIdProperty);
            }
            set
            {
                this.SetRefNullableId(WorkShopIdProperty, value);
            }
        }//generate by tpl 20181128 9:48:15
        #endregion

        #region WorkShop
        /// <summary>
        /// 属性变量
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<DefectsInShipBillDtls>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);

        /// <summary>
        /// 车间
        /// </summary>
        public Enterprise WorkShop
        {
            // WorkShopProperty is registered on WorkShopIdProperty, so this Enterprise is resolved
            // from the same key that WorkShopId reads and writes.
            get { return this.GetRefEntity<Enterprise>(WorkShopProperty); }
            set { this.SetRefEntity(WorkShopProperty, value); }
        }   //generate by tpl 20181128 9:48:15
        #endregion        

    }

    #endregion //实体

    #region 实体配置 DefectsInShipBillDtls

    /// <summary>
    /// 实体类 DefectsInShipBillDtls
    /// </summary>
    internal class DefectsInShipBillDtlsConfig : EntityConfig<DefectsInShipBillDtls>
    {
        protected override void ConfigMeta()
        {
            #region DefectsInShipBillDtls
            //DefectsInShipBillDtls表
            this.Meta.MapTable("OQC_DEFECT_IN_SHIP_BILL_DTL")
                .MapAllProperties();

            this.Meta.EnablePhantoms();//启用引用关系的自动映射
            // Year, Month and Day come from the base class; they are declared as one index group,
            // in that order.
            this.Meta.IndexGroupOnProperties(
                DefectsInShipBillDtls.YearProperty,
                DefectsInShipBillDtls.MonthProperty,
                DefectsInShipBillDtls.DayProperty
            );
            #endregion
        }
    }

    #endregion //实体配置 DefectsInShipBillDtls
}

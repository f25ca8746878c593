/*
 * Carries an item code and a lot attribute value as a serializable root view model. Each of the
 * two string properties is registered as a managed property and accessed through GetProperty and
 * SetProperty, with no logic of its own.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;


namespace CYVIVO.WMS.Common
{
    [RootEntity]
    [Serializable]
    public class LotAttValueViewModel : ViewModel
    {
        #region  ZH-CN:属性定义
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<LotAttValueViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// 批次属性值
        /// </summary>
        [Label("批次属性值")]
        public static readonly Property<string> LotAttPropValueProperty = P<LotAttValueViewModel>.Register(e => e.LotAttPropValue);
        #endregion

        #region ZH-CN:属性
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get
            {
                // Values live in the managed property store rather than in fields, so they are
                // handled the same way as entity properties.
                return this.GetProperty(LotAttValueViewModel.ItemCodeProperty);
            }
            set
            {
                this.SetProperty(LotAttValueViewModel.ItemCodeProperty, value);
            }
        }
        /// <summary>
        /// 批次属性值
        /// </summary>
        public string LotAttPropValue
        {
            get
            {
                return this.GetProperty(LotAttValueViewModel.LotAttPropValueProperty);
            }
            set
            {
                this.SetProperty(LotAttValueViewModel.LotAttPropValueProperty, value);
            }
        }
        #endregion

    }
}

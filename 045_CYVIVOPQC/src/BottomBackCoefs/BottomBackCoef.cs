/*
 * Defines a root entity holding a base-cloth code, a name and a decimal coefficient, plus its
 * persistence setup. Values are kept under the static Property keys registered through
 * P<BottomBackCoef>.Register, and the instance properties only pass through GetProperty and
 * SetProperty. BottomBackCoefConfig maps the entity to the table BOT_BACK_COEF.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using System;
using CYVIVO.Core;

namespace CYVIVO.PQC.BottomBackCoefs
{
    /// <summary>
    /// 底背组合系数维护
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Serializable]
    [Label("底背组合系数维护")]
    public class BottomBackCoef : DataEntity
    {
        /// <summary>
        /// 底布编码
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("底布编码")]
        public static readonly Property<string> CodeProperty = P<BottomBackCoef>.Register(e => e.Code);
        /// <summary>
        /// Code is the only member here marked both Required and NotDuplicate.
        /// </summary>
        public string Code
        {
            get
            {
                return this.GetProperty(CodeProperty);
            }
            set
            {
                this.SetProperty(CodeProperty, value);
            }
        }
        
        /// <summary>
        /// 名称
        /// </summary>
        [Required]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<BottomBackCoef>.Register(e => e.Name);
        public string Name
        {
            get
            {
                return this.GetProperty(NameProperty);
            }
            set
            {
                this.SetProperty(NameProperty, value);
            }
        }
        
        /// <summary>
        /// 系数
        /// </summary>
        [Label("系数")]
        public static readonly Property<decimal> CoefProperty = P<BottomBackCoef>.Register(e => e.Coef);
        /// <summary>
        /// Coef, unlike Code and Name, carries no Required attribute.
        /// </summary>
        public decimal Coef
        {
            get
            {
                return this.GetProperty(CoefProperty);
            }
            set
            {
                this.SetProperty(CoefProperty, value);
            }
        }
    }

    internal class BottomBackCoefConfig : EntityConfig<BottomBackCoef>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property registered above, so a new Property field joins
            // the BOT_BACK_COEF mapping without a change here.
            Meta.MapTable("BOT_BACK_COEF").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}

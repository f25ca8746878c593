/*
 * Defines a serializable root data entity that holds a required check type, a unit, nullable
 * upper, lower and nominal specification values, and a free-text technical requirement. Each value
 * is declared as a static property registered through P<CheckItemBase>.Register. The matching
 * instance property only forwards to GetProperty and SetProperty, so every value lives in the base
 * entity's managed property storage rather than in a field.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.OQC.CustomerBills
{
    ///<summary>客户验货检验项目 </summary>
    [RootEntity]
    [Serializable]
    [Label("客户验货检验项目")]
    public class CheckItemBase : DataEntity
    {

        #region CustomerCheckType
        ///<summary>检验项目 </summary>
        [Label("检验标识"), Required]
        public static readonly Property<CustomerCheckType> CustomerCheckTypeProperty =
            P<CheckItemBase>.Register(e => e.CustomerCheckType);
        ///<summary>检验项目 </summary>
        public CustomerCheckType CustomerCheckType
        {
            // Reads through the registered property. The Required attribute on
            // CustomerCheckTypeProperty is what marks the value as mandatory, not this accessor.
            get { return GetProperty(CustomerCheckTypeProperty); }
            set { SetProperty(CustomerCheckTypeProperty, value); }
        }
        #endregion

        #region Unit
        ///<summary>单位 </summary>
        [Label("单位")]
        public static readonly Property<string> UnitProperty =
            P<CheckItemBase>.Register(e => e.Unit);
        ///<summary>单位 </summary>
        public string Unit
        {
            // Unit is registered with no length or required attribute, so null and empty strings
            // are both accepted.
            get { return GetProperty(UnitProperty); }
            set { SetProperty(UnitProperty, value); }
        }
        #endregion

        #region SpecificationMax
        ///<summary>规格上限 </summary>
        [Label("规格上限")]
        public static readonly Property<decimal?> SpecificationMaxProperty =
            P<CheckItemBase>.Register(e => e.SpecificationMax);
        ///<summary>规格上限 </summary>
        public decimal? SpecificationMax
        {
            // decimal? lets an unset upper limit (null) stay distinct from an explicit 0.
            get { return GetProperty(SpecificationMaxProperty); }
            set { SetProperty(SpecificationMaxProperty, value); }
        }
        #endregion

        #region SpecificationMin
        ///<summary>规格下限 </summary>
        [Label("规格下限")]
        public static readonly Property<decimal?> SpecificationMinProperty =
            P<CheckItemBase>.Register(e => e.SpecificationMin);
        ///<summary>规格下限 </summary>
        public decimal? SpecificationMin
        {
            // The lower limit is also nullable, and this class never compares it with
            // SpecificationMax, so any ordering between the two is left to callers.
            get { return GetProperty(SpecificationMinProperty); }
            set { SetProperty(SpecificationMinProperty, value); }
        }
        #endregion

        #region SpecificationVal
        ///<summary>规格值 </summary>
        [Label("规格值")]
        public static readonly Property<decimal?> SpecificationValProperty =
            P<CheckItemBase>.Register(e => e.SpecificationVal);
        ///<summary>规格值 </summary>
        public decimal? SpecificationVal
        {
            // Follows the same nullable pattern: null, 0 and 1.5 are all storable and distinct.
            get { return GetProperty(SpecificationValProperty); }
            set { SetProperty(SpecificationValProperty, value); }
        }
        #endregion

        #region TechnicalRequirements
        ///<summary>技术要求 </summary>
        [Label("技术要求")]
        public static readonly Property<string> TechnicalRequirementsProperty =
            P<CheckItemBase>.Register(e => e.TechnicalRequirements);
        ///<summary>技术要求 </summary>
        public string TechnicalRequirements
        {
            // Technical requirements are free text with no registered length limit.
            get { return GetProperty(TechnicalRequirementsProperty); }
            set { SetProperty(TechnicalRequirementsProperty, value); }
        }
        #endregion
    }
}

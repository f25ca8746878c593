/*
 * Describes one selectable cycle option, a number plus its unit text, which
 * EquipChangeController.GetExpectCycle fills in memory. DisplayMember names ExpectCycle, so each
 * option is displayed by its number.
 */
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Equipments;

namespace CYVIVO.Equipments.EquipChanges
{
    ///<summary>周期选择ViewModel</summary>
    [Serializable]
    [RootEntity]
    [CYVIVO.ObjectModel.Label("周期选择")]
    [CYVIVO.ObjectModel.DisplayMember("ExpectCycle")]
    [CriteriaQuery]
    public class ExpectCycleViewModel : ViewModel
    {
        #region Properties

        ///<summary>周期</summary>
        [CYVIVO.ObjectModel.Label("周期")]
        public static readonly Property<decimal> ExpectCycleProperty = P<ExpectCycleViewModel>.Register(e => e.ExpectCycle);
        ///<summary>单位</summary>
        [CYVIVO.ObjectModel.Label("单位")]
        public static readonly Property<string> CycleUProperty = P<ExpectCycleViewModel>.Register(e => e.CycleU);

        /// <summary>
        /// This has the same decimal type as EquipChange.ExpectCycle, so a chosen value carries
        /// over without conversion.
        /// </summary>
        [NotMapped]
        public decimal ExpectCycle
        {
            get { return GetProperty(ExpectCycleProperty); }
            set { SetProperty(ExpectCycleProperty, value); }
        }

        /// <summary>
        /// CycleU holds the unit as text rather than as a CycleUnitEnum: "日" for day options and
        /// "月" for month options.
        /// </summary>
        [NotMapped]
        public string CycleU
        {
            get { return GetProperty(CycleUProperty); }
            set { SetProperty(CycleUProperty, value); }
        }
        #endregion //Properties
    }
}

/*
 * Holds a root view model whose one piece of state is a reference to a DemandAssignProgram. The
 * reference can be read or set either as a numeric id or as the referenced entity, and both forms
 * share one registered reference.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.APS.MRP.DemandAssignPrograms;

namespace CYVIVO.APS.MRP.DemandManagements
{
    [Serializable]
    [RootEntity]
    public class DemandCalculationViewModel : ViewModel
    {
        /// <summary>
        /// 分配方案引用属性
        /// </summary>
        [Label("分配方案")]
        public static readonly IRefIdProperty ProgrammeIdProperty = P<DemandCalculationViewModel>.RegisterRefId<double>(e => e.ProgrammeId);

        /// <summary>
        /// 分配方案对象
        /// </summary>
        public static readonly RefEntityProperty<DemandAssignProgram> ProgrammeProperty = P<DemandCalculationViewModel>.RegisterRef<DemandAssignProgram>(e => e.Programme, ProgrammeIdProperty);

        /// <summary>
        /// The getter casts to double to match the double type given to RegisterRefId, so those two
        /// types must change together.
        /// </summary>
        public double ProgrammeId
        {
            get
            {
                return (double)GetRefId(ProgrammeIdProperty);
            }
            set
            {
                SetRefId(ProgrammeIdProperty, value);
            }
        }


        /// <summary>
        /// ProgrammeProperty was registered against ProgrammeIdProperty, so setting this entity and
        /// setting ProgrammeId act on the same reference.
        /// </summary>
        public DemandAssignProgram Programme
        {
            get
            {
                return GetRefEntity<DemandAssignProgram>(ProgrammeProperty);
            }
            set
            {
                SetRefEntity(ProgrammeProperty, value);
            }
        }

    }
}

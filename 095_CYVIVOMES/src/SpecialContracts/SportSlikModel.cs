/*
 * Entity pairing a SlikModel string with a ModelState value. SpecialContractController.DeleteMode
 * marks rows by setting State to One instead of removing them. SportSlikModelConfig requires
 * SlikModel and rejects two rows with the same model and state.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;

namespace CYVIVO.MES.SpecialContracts
{
    [RootEntity]
    [Label(@"运动草型号维护")]
    [Serializable, CriteriaQuery(), ]
    public class SportSlikModel : DataEntity
    {
        #region 属性
        [Label(@"草坪型号")]
        public static readonly Property<string> SlikModelProperty =
            P<SportSlikModel>.Register(e => e.SlikModel);
        public string SlikModel
        {
            get { return this.GetProperty(SlikModelProperty); }
            set { this.SetProperty(SlikModelProperty, value); }
        }

        [Label(@"状态")]
        public static readonly Property<ModelState> StateProperty =
            P<SportSlikModel>.Register(e => e.State);
        /// <summary>
        /// State is part of the duplicate rule, so one model may exist once per state.
        /// </summary>
        public ModelState State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }
        #endregion
    }
}

/*
 * Defines the child entity for one equipment line of a technical change. Each line holds a weak
 * reference to an EquipAccount and a Parent reference to its owning EquipChange, each as an id
 * property bound to an entity property. Five read-only view properties pull display strings
 * through those references, reaching up to two levels deep, as in EquipAccount.WorkShop.Name. The
 * instance properties only pass through to the registered fields.
 */
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Equipments;

namespace CYVIVO.Equipments.EquipChanges
{
    ///<summary>设备明细</summary>
    [Serializable]
    [ChildEntity]
    [CYVIVO.ObjectModel.Label("设备清单")]
    public class EquipChangeDetail : DataEntity
    {
        #region Properties

        ///<summary>设备</summary>
        [Required, CYVIVO.ObjectModel.Label("设备")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<EquipChangeDetail>.RegisterRefId<double>(e=> e.EquipAccountId, ReferenceType.Weak);
        /// <summary>
        /// This property is bound to EquipAccountIdProperty. Four of the views below read through
        /// this reference: WorkShopName, FactoryName, EquipState and EquipAccountName.
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<EquipChangeDetail>.RegisterRef<EquipAccount>(e => e.EquipAccount, EquipAccountIdProperty);
        ///<summary>所属车间(View)</summary>
        [CYVIVO.ObjectModel.Label("所属车间")]
        public static readonly Property<string> WorkShopNameProperty = P<EquipChangeDetail>.RegisterView(e => e.WorkShopName, p=>p.EquipAccount.WorkShop.Name);
        ///<summary>工厂(View)</summary>
        [CYVIVO.ObjectModel.Label("工厂")]
        public static readonly Property<string> FactoryNameProperty = P<EquipChangeDetail>.RegisterView(e => e.FactoryName, p=>p.EquipAccount.Factory.Name);
        ///<summary>状态(View)</summary>
        [CYVIVO.ObjectModel.Label("状态")]
        public static readonly Property<string> StateProperty = P<EquipChangeDetail>.RegisterView(e => e.State, p=>p.EquipChange.State);
        ///<summary>设备状态(View)</summary>
        [CYVIVO.ObjectModel.Label("设备状态")]
        public static readonly Property<string> EquipStateProperty = P<EquipChangeDetail>.RegisterView(e => e.EquipState, p=>p.EquipAccount.State);
        ///<summary>设备名称(View)</summary>
        [CYVIVO.ObjectModel.Label("设备名称")]
        public static readonly Property<string> EquipAccountNameProperty = P<EquipChangeDetail>.RegisterView(e => e.EquipAccountName, p=>p.EquipAccount.Name);
        ///<summary>设备技改</summary>
        [CYVIVO.ObjectModel.Label("设备技改")]
        public static readonly IRefIdProperty EquipChangeIdProperty = P<EquipChangeDetail>.RegisterRefId<double>(e=> e.EquipChangeId, ReferenceType.Parent);
        /// <summary>
        /// The Parent reference type on the id marks EquipChange as the owner, matching the
        /// Composition list EquipChange.EquipChangeDetailList. The State view reads the owner's
        /// State through this reference.
        /// </summary>
        public static readonly RefEntityProperty<EquipChange> EquipChangeProperty = P<EquipChangeDetail>.RegisterRef<EquipChange>(e => e.EquipChange, EquipChangeIdProperty);

        [NotMapped]
        public double EquipAccountId
        {
            get { return GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }

        [NotMapped]
        public EquipAccount EquipAccount
        {
            get { return GetRefEntity(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }

        /// <summary>
        /// The views here use DirectlySet without Phantom = true, unlike the views on EquipChange.
        /// None of them has a setter; each is filled from its registered path.
        /// </summary>
        [NotMapped, DirectlySet]
        public string WorkShopName
        {
            get { return GetProperty(WorkShopNameProperty); }
        }

        [NotMapped, DirectlySet]
        public string FactoryName
        {
            get { return GetProperty(FactoryNameProperty); }
        }

        /// <summary>
        /// On a detail line, State is the owning change's State read through EquipChange. The
        /// equipment's own state is EquipState.
        /// </summary>
        [NotMapped, DirectlySet]
        public string State
        {
            get { return GetProperty(StateProperty); }
        }

        [NotMapped, DirectlySet]
        public string EquipState
        {
            get { return GetProperty(EquipStateProperty); }
        }

        [NotMapped, DirectlySet]
        public string EquipAccountName
        {
            get { return GetProperty(EquipAccountNameProperty); }
        }

        /// <summary>
        /// Setting EquipChangeId attaches the line to a change by id alone, without assigning an
        /// EquipChange instance.
        /// </summary>
        [NotMapped]
        public double EquipChangeId
        {
            get { return GetRefId(EquipChangeIdProperty); }
            set { SetRefId(EquipChangeIdProperty, value); }
        }

        [NotMapped]
        public EquipChange EquipChange
        {
            get { return GetRefEntity(EquipChangeProperty); }
            set { SetRefEntity(EquipChangeProperty, value); }
        }
        #endregion //Properties
    }
}

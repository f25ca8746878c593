/*
 * Holds a material preparation request for one lawn production note: the note id, the process
 * type, the machine and the list of BOM lines. The machine is an association to a WipResource. The
 * BOM lines are a composition list of PrepMtlLawnProdNoteDtlViewModel, so the lines belong to this
 * header and point back to it through their own composition reference.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.LawnWorkOrders.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("生产通知单--备料ViewModel")]
    public class PrepMtlLawnProdNoteViewModel : ViewModel
    {
        #region Property Regist

        [Label("生产通知单Id")]
        public static readonly Property<double> ProdNoteIdProperty = P<PrepMtlLawnProdNoteViewModel>.Register(e => e.ProdNoteId);
        public double ProdNoteId
        {
            get => GetProperty(ProdNoteIdProperty);
            set => SetProperty(ProdNoteIdProperty, value);
        }

        [Label("工序类型")]
        public static readonly Property<ProcessNameEnum> PrimaryNameProperty = P<PrepMtlLawnProdNoteViewModel>.Register(e => e.PrimaryName);
        public ProcessNameEnum PrimaryName
        {
            get => GetProperty(PrimaryNameProperty);
            set => SetProperty(PrimaryNameProperty, value);
        }

        #endregion

        #region Ref Entity(s)

        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<PrepMtlLawnProdNoteViewModel>.RegisterRefId<double>(e => e.MachineId, ReferenceType.Association);

        public double MachineId
        {
            get => (double)GetRefId(MachineIdProperty);
            set => SetRefId(MachineIdProperty, value);
        }
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<PrepMtlLawnProdNoteViewModel>.RegisterRef(e => e.Machine, MachineIdProperty);
        public WipResource Machine
        {
            get => GetRefEntity(MachineProperty);
            set => SetRefEntity(MachineProperty, value);
        }

        #endregion

        #region Declare & Load & Set List Cache(s)

        /// <summary>
        /// The data provider casts the owner back to this type and calls LoadNoteBomList to fill
        /// the list.
        /// </summary>
        [Label("通知单BOM")]
        public static readonly ListProperty<EntityList<PrepMtlLawnProdNoteDtlViewModel>> NoteBomListProperty = P<PrepMtlLawnProdNoteViewModel>.RegisterList(e => e.NoteBomList,
            new ListPropertyMeta { HasManyType = HasManyType.Composition, DataProvider = new ListLoaderProvider(e => (e as PrepMtlLawnProdNoteViewModel).LoadNoteBomList()) });

        public EntityList<PrepMtlLawnProdNoteDtlViewModel> NoteBomList { get => GetLazyList(NoteBomListProperty); }

        /// <summary>
        /// Returns a new empty list, so loading yields no rows, and BOM lines exist only once a
        /// caller adds them.
        /// </summary>
        private EntityList<PrepMtlLawnProdNoteDtlViewModel> LoadNoteBomList()
        {
            return new EntityList<PrepMtlLawnProdNoteDtlViewModel>();
        }
        #endregion
    }
}

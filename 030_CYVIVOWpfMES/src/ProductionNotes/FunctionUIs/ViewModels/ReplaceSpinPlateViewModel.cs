/*
 * Carries the spinneret plate replacement popup. The old plate code, the production note id and
 * the last replacement time are values set by the caller. The new plate is chosen as a
 * FixtureEncode reference. FixtureEncodeId is a nullable reference id, so the popup can start with
 * no new plate chosen; FixtureEncode is the entity registered against that id. The class holds
 * values only, with no constructor logic or commands.
 */
using System;
using CYVIVO.Domain;
using FixtureEncode = CYVIVO.Fixtures.Models.FixtureEncode;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 喷丝板更换：原喷丝板编码、上次更换时间，录入更换后的喷丝板编码块
    /// </summary>
    [Serializable, RootEntity]
    public class ReplaceSpinPlateViewModel : ViewModel
    {
        [Label("原喷丝板编码")]
        public static readonly Property<string> OldSpinPlateCodeProperty = P<ReplaceSpinPlateViewModel>.Register(e => e.OldSpinPlateCode);
        public string OldSpinPlateCode
        {
            get { return GetProperty(OldSpinPlateCodeProperty); }
            set { SetProperty(OldSpinPlateCodeProperty, value); }
        }

        /// <summary>
        /// A plain double property, not a reference, so no note entity is attached to it.
        /// </summary>
        [Label("生产通知单")]
        public static readonly Property<double> ProductionNoteIdProperty = P<ReplaceSpinPlateViewModel>.Register(e => e.ProductionNoteId);
        public double ProductionNoteId
        {
            get { return GetProperty(ProductionNoteIdProperty); }
            set { SetProperty(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// Nullable, so the time can be left empty.
        /// </summary>
        [Label("上次更换时间")]
        public static readonly Property<DateTime?> LastReplaceDateProperty = P<ReplaceSpinPlateViewModel>.Register(e => e.LastReplaceDate);
        public DateTime? LastReplaceDate
        {
            get { return GetProperty(LastReplaceDateProperty); }
            set { SetProperty(LastReplaceDateProperty, value); }
        }

        [Label("新喷丝板编码")]
        public static readonly IRefIdProperty FixtureEncodeIdProperty = P<ReplaceSpinPlateViewModel>.RegisterRefId(e => e.FixtureEncodeId, ReferenceType.Normal);
        /// <summary>
        /// Uses the nullable reference id accessors, unlike the non-null GetRefId in the loading
        /// screen. A null id means no new plate is chosen.
        /// </summary>
        public double? FixtureEncodeId
        {
            get { return (double?)GetRefNullableId(FixtureEncodeIdProperty); }
            set { SetRefNullableId(FixtureEncodeIdProperty, value); }
        }

        /// <summary>
        /// RegisterRef binds this entity to FixtureEncodeIdProperty, the id it is resolved by.
        /// </summary>
        public static readonly RefEntityProperty<FixtureEncode> FixtureEncodeProperty = P<ReplaceSpinPlateViewModel>.RegisterRef(e => e.FixtureEncode, FixtureEncodeIdProperty);
        public FixtureEncode FixtureEncode
        {
            get { return GetRefEntity(FixtureEncodeProperty); }
            set { SetRefEntity(FixtureEncodeProperty, value); }
        }
    }
}

/*
 * Row type for an ASN detail selection list; the ConditionQueryType attribute binds it to
 * NoBillAsnDetailViewModelCriteria, whose Fetch produces the rows. Beyond what
 * AsnDetailViewModelBase supplies, each row carries an item type, a nullable
 * return-to-original-lot flag, a source lot held both as an id and as a Lot reference, and a
 * free-text lot number. Each value is registered as a static Property and is stored and read
 * through GetProperty/SetProperty rather than in a field.
 */
using System;
using System.Linq.Expressions;


using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Items;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(NoBillAsnDetailViewModelCriteria))]
    [ObjectModel.Label("批量添加采购类型收货明细视图")]
    public class NoBillAsnDetailViewModel : AsnDetailViewModelBase
    {

        #region 构造函数

        public NoBillAsnDetailViewModel()
        {
        }

        #endregion

        #region TypeProperty

        [ObjectModel.Label("基本分类")]
        public static readonly Property<ItemType> TypeProperty = P<NoBillAsnDetailViewModel>.Register(e => e.Type);

        public ItemType Type
        {
            get
            {
                return GetProperty(TypeProperty);
            }
            set
            {
                SetProperty(TypeProperty, value);
            }
        }

        #endregion

        #region IsReturnSourceLotProperty
        /// <summary>
        /// Nullable, so a row can leave the choice unset, which stays distinct from an explicit
        /// false.
        /// </summary>
        [ObjectModel.Label("原批次退")]
        public static readonly Property<bool?> IsReturnSourceLotProperty = P<NoBillAsnDetailViewModel>.Register(e => e.IsReturnSourceLot);

        public bool? IsReturnSourceLot
        {
            get
            {
                return GetProperty(IsReturnSourceLotProperty);
            }
            set
            {
                SetProperty(IsReturnSourceLotProperty, value);
            }
        }

        #endregion

        #region SourceLotIdProperty

        /// <summary>
        /// Registered before SourceLotProperty because RegisterRef takes this id property as the
        /// key of that reference.
        /// </summary>
        [ObjectModel.Label("原批次号")]
        public static readonly IRefIdProperty SourceLotIdProperty = P<NoBillAsnDetailViewModel>.RegisterRefId(e => e.SourceLotId);

        public Double? SourceLotId
        {
            get
            {
                // The cast turns the stored id into double?; null means no source lot is set.
                return (double?)GetRefNullableId(SourceLotIdProperty);
            }
            set
            {
                SetRefNullableId(SourceLotIdProperty, value);
            }
        }


        /// <summary>
        /// Resolves the Lot whose id is held in SourceLotId; both properties describe the same
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<Lot> SourceLotProperty = P<NoBillAsnDetailViewModel>.RegisterRef(e => e.SourceLot, SourceLotIdProperty);

        public Lot SourceLot
        {
            get
            {
                return GetRefEntity(SourceLotProperty);
            }
            set
            {
                SetRefEntity(SourceLotProperty, value);
            }
        }

        #endregion

        #region LotProperty
        /// <summary>
        /// Plain text, independent of SourceLot; nothing in this class copies the source lot's
        /// number into it.
        /// </summary>
        [ObjectModel.Label("批次号")]
        public static readonly Property<string> LotProperty = P<NoBillAsnDetailViewModel>.Register(e => e.Lot);

        public string Lot
        {
            get
            {
                return GetProperty(LotProperty);
            }
            set
            {
                SetProperty(LotProperty, value);
            }
        }


        #endregion

    }
}

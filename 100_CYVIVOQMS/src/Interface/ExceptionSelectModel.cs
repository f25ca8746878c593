/*
 * Holds the values used when an exception is selected: the source bill and source data ids, defect
 * ids, codes and descriptions, the source type and its raw data, a glue-inspection flag, a notice
 * id, and warehouse data. Each value is a static Property descriptor registered with
 * P<ExceptionSelectModel>.Register, paired with an instance property whose getter and setter pass
 * that descriptor to the ViewModel base class's GetProperty and SetProperty. The class therefore
 * keeps no backing fields of its own. The warehouse is a reference pair, where the id property and
 * the entity property share one id descriptor.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using System;
using System.Linq.Expressions;

namespace CYVIVO.QMS.Interface
{
    /// <summary>
    /// Serializable covers instance state only; the static descriptor fields below are never
    /// serialized, since static fields never are.
    /// </summary>
    [Serializable, RootEntity, Label("选择异常")]
    public class ExceptionSelectModel : ViewModel
    {
        #region 属性
        /// <summary>
        /// The lambda given to Register names the CLR property that the descriptor belongs to. The
        /// type is nullable so that the bill id can hold no value at all.
        /// </summary>
        [Label("来源单据Id")]
        public static readonly Property<double?> BillIdProperty = P<ExceptionSelectModel>.Register(e => e.BillId);

        /// <summary>
        /// 来源单据Id
        /// </summary>
        public double? BillId
        {
            // The getter and setter must pass this same descriptor; pointing either one at another
            // descriptor would read or write a different stored value.
            get { return GetProperty(BillIdProperty); }
            set { SetProperty(BillIdProperty, value); }
        }

        /// <summary>
        /// The descriptor stores a whole array of source data ids as one value, so a single
        /// selection can refer to several source records.
        /// </summary>
        [Label("来源数据Id")]
        public static readonly Property<double[]> SourceIdProperty = P<ExceptionSelectModel>.Register(e => e.SourceId);

        /// <summary>
        /// 来源数据Id
        /// </summary>
        public double[] SourceId
        {
            get { return GetProperty(SourceIdProperty); }
            set { SetProperty(SourceIdProperty, value); }
        }

        /// <summary>
        /// Defect ids are kept in one string and not in an array; nothing in this class splits,
        /// parses or checks that string.
        /// </summary>
        [Label("缺陷Id")]
        public static readonly Property<string> DefectIdsProperty = P<ExceptionSelectModel>.Register(e => e.DefectIds);

        /// <summary>
        /// 缺陷Id
        /// </summary>
        public string DefectIds
        {
            get { return GetProperty(DefectIdsProperty); }
            set { SetProperty(DefectIdsProperty, value); }
        }

        [Label("缺陷代码")]
        public static readonly Property<string> DefectCodesProperty = P<ExceptionSelectModel>.Register(e => e.DefectCodes);

        /// <summary>
        /// 缺陷代码
        /// </summary>
        public string DefectCodes
        {
            get { return GetProperty(DefectCodesProperty); }
            set { SetProperty(DefectCodesProperty, value); }
        }

        [Label("缺陷描述")]
        public static readonly Property<string> DefectDescriptionProperty = P<ExceptionSelectModel>.Register(e => e.DefectDescription);

        /// <summary>
        /// 缺陷描述
        /// </summary>
        public string DefectDescription
        {
            get { return GetProperty(DefectDescriptionProperty); }
            set { SetProperty(DefectDescriptionProperty, value); }
        }

        [Label("缺陷代码描述")]
        public static readonly Property<string> JoinDefectCodeDescriptionsProperty = P<ExceptionSelectModel>.Register(e => e.JoinDefectCodeDescriptions);

        /// <summary>
        /// 缺陷代码描述
        /// </summary>
        public string JoinDefectCodeDescriptions
        {
            get { return GetProperty(JoinDefectCodeDescriptionsProperty); }
            set { SetProperty(JoinDefectCodeDescriptionsProperty, value); }
        }

        [Label("缺陷代码分类描述")]
        public static readonly Property<string> JoinCategoryDescProperty = P<ExceptionSelectModel>.Register(e => e.JoinCategoryDesc);

        /// <summary>
        /// 缺陷代码分类描述
        /// </summary>
        public string JoinCategoryDesc
        {
            get { return GetProperty(JoinCategoryDescProperty); }
            set { SetProperty(JoinCategoryDescProperty, value); }
        }

        /// <summary>
        /// The value is typed by the ExceptionSourceType enum and is not nullable, unlike BillId
        /// and ProductionNoteId.
        /// </summary>
        [Label("来源类型")]
        public static readonly Property<ExceptionSourceType> SourceTypeProperty = P<ExceptionSelectModel>.Register(e => e.SourceType);

        /// <summary>
        /// 来源类型
        /// </summary>
        public ExceptionSourceType SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        /// <summary>
        /// Source data is kept as raw text; this class neither parses nor validates it.
        /// </summary>
        [Label("来源数据")]
        public static readonly Property<string> SourceJsonProperty = P<ExceptionSelectModel>.Register(e => e.SourceJson);

        /// <summary>
        /// 来源数据
        /// </summary>
        public string SourceJson
        {
            get { return GetProperty(SourceJsonProperty); }
            set { SetProperty(SourceJsonProperty, value); }
        }

        [Label("是否来源背胶巡检")]
        public static readonly Property<bool> IsFromGlueInspProperty = P<ExceptionSelectModel>.Register(e => e.IsFromGlueInsp);

        /// <summary>
        /// 是否来源背胶巡检
        /// </summary>
        public bool IsFromGlueInsp
        {
            get { return GetProperty(IsFromGlueInspProperty); }
            set { SetProperty(IsFromGlueInspProperty, value); }
        }

        [Label("通知单Id")]
        public static readonly Property<double?> ProductionNoteIdProperty = P<ExceptionSelectModel>.Register(e => e.ProductionNoteId);

        /// <summary>
        /// 通知单Id
        /// </summary>
        public double? ProductionNoteId
        {
            get { return GetProperty(ProductionNoteIdProperty); }
            set { SetProperty(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// WarehouseCode is a plain string stored apart from the WarehouseId/Warehouse reference
        /// below, and no code here keeps the two in step.
        /// </summary>
        [Label("当前所在仓库")]
        public static readonly Property<string> WarehouseCodeProperty = P<ExceptionSelectModel>.Register(e => e.WarehouseCode);

        /// <summary>
        /// 当前所在仓库
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }

        /// <summary>
        /// This is the id side of the warehouse reference, registered with ReferenceType.Normal. It
        /// must stay declared above WarehouseProperty, because static initializers run in textual
        /// order and RegisterRef reads this field.
        /// </summary>
        [Label("调拨仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<ExceptionSelectModel>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);

        /// <summary>
        /// 调拨仓库
        /// </summary>
        public double WarehouseId
        {
            // GetRefId's result is cast to double, so the reference id is exposed as a
            // non-nullable number.
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// RegisterRef ties the Warehouse entity to WarehouseIdProperty, so the id and the entity
        /// are two views of one reference held by the base class.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<ExceptionSelectModel>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        public Warehouse Warehouse
        {
            get
            {
                // The entity is fetched through WarehouseProperty by the base class, not from a
                // field in this class.
                return GetRefEntity(WarehouseProperty);
            }
            set
            {
                SetRefEntity(WarehouseProperty, value);
            }
        }
        #endregion

        #region 构造函数

        /// <summary>
        /// The parameterless constructor is empty, so every value starts as whatever the base
        /// class's property storage yields.
        /// </summary>
        public ExceptionSelectModel()
        {

        }

        #endregion
    }
}

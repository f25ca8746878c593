/*
 * Holds one check line of a customer inspection bill: what was checked, whether the check is
 * mandatory, when and by whom it was inspected and rechecked, and the judgments and defect texts.
 * It is a child entity that inherits from CheckItemBase, and its link to CustomerBill is
 * registered with ReferenceType.Parent. Raw measurements sit in the child list
 * CustomerCheckValList. TestResult is a derived string that CustomerBillDetailController fills
 * from that list and that the config leaves out of column mapping. The inspector and reinspector
 * names are read-only view properties taken from the referenced employees.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.OQC.CustomerBills
{
    using CYVIVO.ObjectModel;
    using CYVIVO.Domain;
    using CYVIVO.Common;
    using CYVIVO.Resources.Employees;

    /// <summary>
    /// 检验明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("检验明细")]
    public class CustomerBillDetail : CheckItemBase
    {
        #region CustomerBill

        /// <summary>
        /// 客户验货
        /// </summary>
        [Label("客户验货")]
        public static readonly IRefIdProperty CustomerBillIdProperty = P<CustomerBillDetail>.RegisterRefId<double>(e => e.CustomerBillId, ReferenceType.Parent);
        /// <summary>
        /// Registered against CustomerBillIdProperty, which was declared with ReferenceType.Parent.
        /// That marks CustomerBill as the owner of each detail row, unlike the plain Inspector and
        /// ReInspection references further down.
        /// </summary>
        public static readonly RefEntityProperty<CustomerBill> CustomerBillProperty = P<CustomerBillDetail>.RegisterRef(e => e.CustomerBill, CustomerBillIdProperty);
        /// <summary>
        /// A plain double through GetRefId/SetRefId, not double?, so the parent link has no null
        /// state. The other references in this class use the nullable getters.
        /// </summary>
        public double CustomerBillId
        {
            get { return GetRefId(CustomerBillIdProperty); }
            set { SetRefId(CustomerBillIdProperty, value); }
        }

        /// <summary>
        /// Entity form of the parent reference, resolved through CustomerBillProperty.
        /// </summary>
        public CustomerBill CustomerBill
        {
            get { return GetRefEntity(CustomerBillProperty); }
            set { SetRefEntity(CustomerBillProperty, value); }
        }
        #endregion

        #region 序号 int? Index

        /// <summary>
        /// 序号
        /// </summary>
        [Label("序号")]
        public static readonly Property<int?> IndexProperty = P<CustomerBillDetail>.Register(e => e.Index);

        /// <summary>
        /// Nullable sequence number. GetCustomerBillDetails orders a bill's rows by this value, so
        /// it sets the order in which details come back.
        /// </summary>
        public int? Index
        {
            get
            {
                return GetProperty(IndexProperty);
            }
            set
            {
                SetProperty(IndexProperty, value);
            }
        }

        #endregion

        #region 检验项目 string CheckItem

        /// <summary>
        /// 检验项目
        /// </summary>
        [Label("检验项目")]
        public static readonly Property<string> CheckItemProperty = P<CustomerBillDetail>.Register(e => e.CheckItem);

        /// <summary>
        /// Name of the check item as free text. Unlike DefectDescription and DefectCodes, it has no
        /// MaxLength.
        /// </summary>
        public string CheckItem
        {
            get
            {
                return GetProperty(CheckItemProperty);
            }
            set
            {
                SetProperty(CheckItemProperty, value);
            }
        }

        #endregion

        #region 是否必检 bool? MustCheck

        /// <summary>
        /// 是否必检
        /// </summary>
        [Label("是否必检")]
        public static readonly Property<bool?> MustCheckProperty = P<CustomerBillDetail>.Register(e => e.MustCheck);

        /// <summary>
        /// Three-state flag: null means not set and is distinct from false.
        /// </summary>
        public bool? MustCheck
        {
            get
            {
                return GetProperty(MustCheckProperty);
            }
            set
            {
                SetProperty(MustCheckProperty, value);
            }
        }

        #endregion

        #region 检验时间 DateTime? CheckDate

        /// <summary>
        /// 检验时间
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateTime?> CheckDateProperty = P<CustomerBillDetail>.Register(e => e.CheckDate);

        /// <summary>
        /// Time of the first inspection. ReDate holds the recheck time separately.
        /// </summary>
        public DateTime? CheckDate
        {
            get
            {
                return GetProperty(CheckDateProperty);
            }
            set
            {
                SetProperty(CheckDateProperty, value);
            }
        }

        #endregion

        #region 测量值 List<CustomerCheckVal> CustomerCheckValList

        /// <summary>
        /// RegisterList gives each detail its own child list of CustomerCheckVal entities. These
        /// are the raw measurements that GetCustomerBillDetails joins into TestResult.
        /// </summary>
        [Label("测量值")]
        public static readonly ListProperty<EntityList<CustomerCheckVal>> CustomerCheckValListProperty = P<CustomerBillDetail>.RegisterList(e => e.CustomerCheckValList);

        /// <summary>
        /// 测量值
        /// </summary>
        public EntityList<CustomerCheckVal> CustomerCheckValList
        {
            get
            {
                // Read-only. The list comes from GetLazyList, so code changes its contents instead
                // of assigning a new list.
                return GetLazyList(CustomerCheckValListProperty);
            }
        }

        #endregion

        #region 测量结果 string TestResult

        /// <summary>
        /// 测量结果
        /// </summary>
        [Label("测量结果")]
        public static readonly Property<string> TestResultProperty = P<CustomerBillDetail>.Register(e => e.TestResult);

        /// <summary>
        /// Comma-joined text of the measured values; for example, values 5 and 7 become "5,7".
        /// GetCustomerBillDetails builds it, and the config excludes it from column mapping, so it
        /// is not a stored column.
        /// </summary>
        public string TestResult
        {
            get
            {
                return GetProperty(TestResultProperty);
            }
            set
            {
                SetProperty(TestResultProperty, value);
            }
        }

        #endregion

        #region 判定 InspectionResult? InspectionResult

        /// <summary>
        /// 判定
        /// </summary>
        [Label("判定")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<CustomerBillDetail>.Register(e => e.InspectionResult);

        /// <summary>
        /// Judgment of the first inspection, kept apart from ReInspectionResult.
        /// </summary>
        public InspectionResult? InspectionResult
        {
            get
            {
                return GetProperty(InspectionResultProperty);
            }
            set
            {
                SetProperty(InspectionResultProperty, value);
            }
        }

        #endregion

        #region 缺陷描述 string DefectDescription

        /// <summary>
        /// 缺陷描述
        /// </summary>
        [Label("缺陷描述")]
        [MaxLength(2000)]
        public static readonly Property<string> DefectDescriptionProperty = P<CustomerBillDetail>.Register(e => e.DefectDescription);

        /// <summary>
        /// MaxLength(2000) caps the free-text defect description.
        /// </summary>
        public string DefectDescription
        {
            get
            {
                return GetProperty(DefectDescriptionProperty);
            }
            set
            {
                SetProperty(DefectDescriptionProperty, value);
            }
        }

        #endregion

        #region 缺陷代码 string DefectCodes

        /// <summary>
        /// 缺陷代码
        /// </summary>
        [Label("缺陷代码")]
        [MaxLength(2000)]
        public static readonly Property<string> DefectCodesProperty = P<CustomerBillDetail>.Register(e => e.DefectCodes);

        /// <summary>
        /// Stored defect codes as one string, capped at 2000 characters like the description.
        /// </summary>
        public string DefectCodes
        {
            get
            {
                return GetProperty(DefectCodesProperty);
            }
            set
            {
                SetProperty(DefectCodesProperty, value);
            }
        }

        #endregion

        #region 缺陷代码 string JoinDefectCodes

        /// <summary>
        /// 缺陷代码
        /// </summary>
        [Label("缺陷代码")]
        public static readonly Property<string> JoinDefectCodesProperty = P<CustomerBillDetail>.Register(e => e.JoinDefectCodes);

        /// <summary>
        /// Shares the label 缺陷代码 with DefectCodes but has no MaxLength. Both are plain stored
        /// strings, and nothing in this class derives one from the other.
        /// </summary>
        public string JoinDefectCodes
        {
            get
            {
                return GetProperty(JoinDefectCodesProperty);
            }
            set
            {
                SetProperty(JoinDefectCodesProperty, value);
            }
        }

        #endregion

        #region 缺陷代码描述 string JoinDefectCodeDescriptions

        /// <summary>
        /// 缺陷代码描述
        /// </summary>
        [Label("缺陷代码描述")]
        public static readonly Property<string> JoinDefectCodeDescriptionsProperty = P<CustomerBillDetail>.Register(e => e.JoinDefectCodeDescriptions);

        /// <summary>
        /// Companion text to JoinDefectCodes and, like it, has no length cap.
        /// </summary>
        [Label("缺陷代码描述")]
        public string JoinDefectCodeDescriptions
        {
            get
            {
                return GetProperty(JoinDefectCodeDescriptionsProperty);
            }
            set
            {
                SetProperty(JoinDefectCodeDescriptionsProperty, value);
            }
        }

        #endregion

        #region 缺陷分类描述 string DefectCategoryDesc

        /// <summary>
        /// 缺陷分类描述
        /// </summary>
        [Label("缺陷分类描述")]
        public static readonly Property<string> DefectCategoryDescProperty = P<CustomerBillDetail>.Register(e => e.DefectCategoryDesc);

        public string DefectCategoryDesc
        {
            get
            {
                return GetProperty(DefectCategoryDescProperty);
            }
            set
            {
                SetProperty(DefectCategoryDescProperty, value);
            }
        }

        #endregion

        #region Inspector

        /// <summary>
        /// 检验员
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<CustomerBillDetail>.RegisterRefId<double>(e => e.InspectorId);
        public static readonly RefEntityProperty<Employee> InspectorProperty = P<CustomerBillDetail>.RegisterRef(e => e.Inspector, InspectorIdProperty);
        /// <summary>
        /// Optional inspector: the id is nullable and registered without a ReferenceType, so this
        /// is an ordinary lookup rather than a parent link like CustomerBill.
        /// </summary>
        public double? InspectorId
        {
            get { return GetRefNullableId(InspectorIdProperty); }
            set { SetRefNullableId(InspectorIdProperty, value); }
        }

        /// <summary>
        /// Employee entity behind InspectorId. InspectorName reads its Name.
        /// </summary>
        public Employee Inspector
        {
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }
        #endregion

        #region 复检 InspectionResult? ReInspectionResult

        /// <summary>
        /// 复检
        /// </summary>
        [Label("复检")]
        public static readonly Property<InspectionResult?> ReInspectionResultProperty = P<CustomerBillDetail>.Register(e => e.ReInspectionResult);

        public InspectionResult? ReInspectionResult
        {
            get
            {
                return GetProperty(ReInspectionResultProperty);
            }
            set
            {
                SetProperty(ReInspectionResultProperty, value);
            }
        }

        #endregion

        #region ReInspection

        /// <summary>
        /// 复检员
        /// </summary>
        [Label("复检员")]
        public static readonly IRefIdProperty ReInspectionIdProperty = P<CustomerBillDetail>.RegisterRefId<double>(e => e.ReInspectionId);
        public static readonly RefEntityProperty<Employee> ReInspectionProperty = P<CustomerBillDetail>.RegisterRef(e => e.ReInspection, ReInspectionIdProperty);
        /// <summary>
        /// A second, independent Employee reference for the reinspector, built like Inspector but
        /// on its own id, so the two people can differ.
        /// </summary>
        public double? ReInspectionId
        {
            get { return GetRefNullableId(ReInspectionIdProperty); }
            set { SetRefNullableId(ReInspectionIdProperty, value); }
        }

        public Employee ReInspection
        {
            get { return GetRefEntity(ReInspectionProperty); }
            set { SetRefEntity(ReInspectionProperty, value); }
        }
        #endregion

        #region 复检时间 DateTime? ReDate

        /// <summary>
        /// 复检时间
        /// </summary>
        [Label("复检时间")]
        public static readonly Property<DateTime?> ReDateProperty = P<CustomerBillDetail>.Register(e => e.ReDate);

        /// <summary>
        /// Time of the recheck, separate from CheckDate.
        /// </summary>
        public DateTime? ReDate
        {
            get
            {
                return GetProperty(ReDateProperty);
            }
            set
            {
                SetProperty(ReDateProperty, value);
            }
        }

        #endregion

        #region 备注 string Remark

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<CustomerBillDetail>.Register(e => e.Remark);

        public string Remark
        {
            get
            {
                return GetProperty(RemarkProperty);
            }
            set
            {
                SetProperty(RemarkProperty, value);
            }
        }

        #endregion

        #region 检验员 string InspectorName

        /// <summary>
        /// 检验员
        /// </summary>
        [Label("检验员")]
        public static readonly Property<string> InspectorNameProperty = P<CustomerBillDetail>.RegisterView(e => e.InspectorName, p => p.Inspector.Name);

        /// <summary>
        /// Read-only view property. RegisterView maps it to Inspector.Name, and
        /// GetCustomerBillDetails loads it with LoadWithViewProperty. To change it, set
        /// InspectorId, since there is no setter.
        /// </summary>
        public string InspectorName
        {
            get
            {
                return GetProperty(InspectorNameProperty);
            }
        }

        #endregion

        #region 复检员 string ReInspectionName

        /// <summary>
        /// 复检员
        /// </summary>
        [Label("复检员")]
        public static readonly Property<string> ReInspectionNameProperty = P<CustomerBillDetail>.RegisterView(e => e.ReInspectionName, p => p.ReInspection.Name);

        /// <summary>
        /// Same view pattern over ReInspection.Name; to change it, set ReInspectionId.
        /// </summary>
        public string ReInspectionName
        {
            get
            {
                return GetProperty(ReInspectionNameProperty);
            }
        }

        #endregion
    }
}

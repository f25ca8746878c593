/*
 * Models one row of the failed-inspection detail grid as seventeen text fields. Each field is a
 * static Property<string> registered through P<DisqualifiedDtlViewModle>.Register, with an
 * instance wrapper whose getter and setter pass that key to the ViewModel base's GetProperty and
 * SetProperty. Values therefore live in the base's property store, not in backing fields. The
 * ColumnOrder attributes number the fields 1 to 17 in declaration order. The report header model
 * collects rows of this type in its Details list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.PQC.ViewModels
{
  /// <summary>
  /// 检验不合格明细ViewModle
  /// </summary>
  [Serializable]
  [RootEntity]
  [Label("检验不合格明细")]
  public class DisqualifiedDtlViewModle : ViewModel
  {

    /// <summary>
    /// The lambda e =&gt; e.InspectionNo ties this static key to the wrapper below. Adding a field
    /// needs both a registered static Property and a wrapper that passes this same key to
    /// GetProperty and SetProperty, or reads and writes land under different keys.
    /// </summary>
    [Label("检验单")]
    [ColumnOrder(1)]
    public static readonly Property<string> InspectionNoProperty = P<DisqualifiedDtlViewModle>.Register(e => e.InspectionNo);
    public string InspectionNo
    {
      // Reads straight from the base store by key with no local copy, so each read returns
      // whatever the last SetProperty stored.
      get { return GetProperty(InspectionNoProperty); }
      // Writes go through the base store, so any base-class handling of a changed value applies to
      // every field alike.
      set { SetProperty(InspectionNoProperty, value); }
    }
    [Label("工单")]
    [ColumnOrder(2)]
    public static readonly Property<string> WOProperty = P<DisqualifiedDtlViewModle>.Register(e => e.WO);
    public string WO
    {
      get { return GetProperty(WOProperty); }
      set { SetProperty(WOProperty, value); }
    }
    [Label("物料编码")]
    [ColumnOrder(3)]
    public static readonly Property<string> MaterialCodeProperty = P<DisqualifiedDtlViewModle>.Register(e => e.MaterialCode);
    public string MaterialCode
    {
      get { return GetProperty(MaterialCodeProperty); }
      set { SetProperty(MaterialCodeProperty, value); }
    }
    [Label("检验人")]
    [ColumnOrder(4)]
    public static readonly Property<string> InspectorProperty = P<DisqualifiedDtlViewModle>.Register(e => e.Inspector);
    public string Inspector
    {
      get { return GetProperty(InspectorProperty); }
      set { SetProperty(InspectorProperty, value); }
    }
    [Label("工序")]
    [ColumnOrder(5)]
    public static readonly Property<string> ProcessProperty = P<DisqualifiedDtlViewModle>.Register(e => e.Process);
    public string Process
    {
      get { return GetProperty(ProcessProperty); }
      set { SetProperty(ProcessProperty, value); }
    }
    [Label("检验标识")]
    [ColumnOrder(6)]
    public static readonly Property<string> InspectionMarkProperty = P<DisqualifiedDtlViewModle>.Register(e => e.InspectionMark);
    public string InspectionMark
    {
      get { return GetProperty(InspectionMarkProperty); }
      set { SetProperty(InspectionMarkProperty, value); }
    }
    [Label("检验项目")]
    [ColumnOrder(7)]
    public static readonly Property<string> InspectionItemProperty = P<DisqualifiedDtlViewModle>.Register(e => e.InspectionItem);
    public string InspectionItem
    {
      get { return GetProperty(InspectionItemProperty); }
      set { SetProperty(InspectionItemProperty, value); }
    }
    [Label("技术要求")]
    [ColumnOrder(8)]
    public static readonly Property<string> TechnicalRequirementProperty = P<DisqualifiedDtlViewModle>.Register(e => e.TechnicalRequirement);
    public string TechnicalRequirement
    {
      get { return GetProperty(TechnicalRequirementProperty); }
      set { SetProperty(TechnicalRequirementProperty, value); }
    }
    /// <summary>
    /// The sample value is kept as text, so a reading such as "0.35" is stored as typed and nothing
    /// here checks it against TechnicalRequirement.
    /// </summary>
    [Label("样本值")]
    [ColumnOrder(9)]
    public static readonly Property<string> SampleValueProperty = P<DisqualifiedDtlViewModle>.Register(e => e.SampleValue);
    public string SampleValue
    {
      get { return GetProperty(SampleValueProperty); }
      set { SetProperty(SampleValueProperty, value); }
    }
    [Label("不良数")]
    [ColumnOrder(10)]
    public static readonly Property<string> DefectiveCountProperty = P<DisqualifiedDtlViewModle>.Register(e => e.DefectiveCount);
    public string DefectiveCount
    {
      get { return GetProperty(DefectiveCountProperty); }
      set { SetProperty(DefectiveCountProperty, value); }
    }
    [Label("缺陷描述")]
    [ColumnOrder(11)]
    public static readonly Property<string> DefectDescriptionProperty = P<DisqualifiedDtlViewModle>.Register(e => e.DefectDescription);
    public string DefectDescription
    {
      get { return GetProperty(DefectDescriptionProperty); }
      set { SetProperty(DefectDescriptionProperty, value); }
    }
    [Label("缺陷代码")]
    [ColumnOrder(12)]
    public static readonly Property<string> DefectCodeProperty = P<DisqualifiedDtlViewModle>.Register(e => e.DefectCode);
    public string DefectCode
    {
      get { return GetProperty(DefectCodeProperty); }
      set { SetProperty(DefectCodeProperty, value); }
    }
    [Label("缺陷代码描述")]
    [ColumnOrder(13)]
    public static readonly Property<string> DefectCodeDescriptionProperty = P<DisqualifiedDtlViewModle>.Register(e => e.DefectCodeDescription);
    public string DefectCodeDescription
    {
      get { return GetProperty(DefectCodeDescriptionProperty); }
      set { SetProperty(DefectCodeDescriptionProperty, value); }
    }
    [Label("不良问题描述/备注")]
    [ColumnOrder(14)]
    public static readonly Property<string> DefectRemarkProperty = P<DisqualifiedDtlViewModle>.Register(e => e.DefectRemark);
    public string DefectRemark
    {
      get { return GetProperty(DefectRemarkProperty); }
      set { SetProperty(DefectRemarkProperty, value); }
    }
    [Label("问题类型")]
    [ColumnOrder(15)]
    public static readonly Property<string> IssueTypeProperty = P<DisqualifiedDtlViewModle>.Register(e => e.IssueType);
    public string IssueType
    {
      get { return GetProperty(IssueTypeProperty); }
      set { SetProperty(IssueTypeProperty, value); }
    }
    [Label("缺陷等级")]
    [ColumnOrder(16)]
    public static readonly Property<string> DefectLevelProperty = P<DisqualifiedDtlViewModle>.Register(e => e.DefectLevel);
    public string DefectLevel
    {
      get { return GetProperty(DefectLevelProperty); }
      set { SetProperty(DefectLevelProperty, value); }
    }
    /// <summary>
    /// This is column 17, the last. A new trailing field would take 18, while inserting one
    /// mid-list means renumbering every later ColumnOrder.
    /// </summary>
    [Label("抽样过程")]
    [ColumnOrder(17)]
    public static readonly Property<string> SamplingProcessProperty = P<DisqualifiedDtlViewModle>.Register(e => e.SamplingProcess);
    public string SamplingProcess
    {
      get { return GetProperty(SamplingProcessProperty); }
      set { SetProperty(SamplingProcessProperty, value); }
    }

  }
}

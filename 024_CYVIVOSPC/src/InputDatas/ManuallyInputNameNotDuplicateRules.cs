/*
 * Declares the uniqueness rule for manually entered data sources: no two may share type,
 * inspection station, monitor item and name, and a clash is reported with a localized message.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.SPC.Common;
using CYVIVO.SPC.MonitorItems;

using CYVIVO.Services;

namespace CYVIVO.SPC.InputDatas
{
    [DisplayName("数据手工录入非重验证规则")]
    [Description("同一监控类型、检验站台、项目下，数据源名称不允许重复")]
    public class ManuallyInputNameNotDuplicateRules : NotDuplicateRule<ManuallyInputData>
    {
        public ManuallyInputNameNotDuplicateRules()
        {
            // Together these four properties form the duplicate key, so an equal name under a
            // different type, station or item is allowed.
            this.Properties.Add(ManuallyInputData.TypeProperty);
            this.Properties.Add(ManuallyInputData.InspectionStationIdProperty);
            this.Properties.Add(ManuallyInputData.MonitorItemIdProperty);
            this.Properties.Add(ManuallyInputData.NameProperty);
            MessageBuilder = 
               (e) => "同一监控类型、检验站台、项目下，数据源名称不允许重复".L10N();
        }
    }
}

/*
 * Imports sub-resource barcode rows. CreaetColumnValid registers the column validators; the
 * sub-resource code validator caches code-to-Id in subResourceDic and checks the name cell.
 * ProcessBusinessDataHandle refuses barcodes that already exist. For new ones it builds a
 * SubResourceBar from the row and saves it inside a per-row transaction scope, appending any error
 * to the row's message column. Start and end dates are parsed first by ValidColumn.TransferDate
 * and then by a local format with a literal 月 in the month part.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CYVIVO.APS.Common;
using CYVIVO.APS.Kitting;
using CYVIVO.APS.SubResources.ViewModel;
using CYVIVO.Common;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Resources.WipResources;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using System.Globalization;
using CYVIVO.Common.Catalogs;

namespace CYVIVO.APS.SubResources.ImportSubResourceBar
{
    /// <summary>
    /// 导入副资源条码处理类
    /// </summary>
    [CYVIVO.Services.Service(FallbackType = typeof(ImportSubResourceBarHandle), ServiceLifeStyle = CYVIVO.Services.ServiceLifeStyle.Transient)]
    public class ImportSubResourceBarHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// ColIndex returns positions in this list; ValidSubResource reads the name cell at
        /// ItemArray position 2, which matches 副资源名称 here.
        /// </summary>
        private List<string> columnNameList = new List<string>()
        {           
            "副资源条码号",   
            "副资源编码",
            "副资源名称",
            "开始日期",
            "结束日期"  
        };

        /// <summary>
        /// One constant keys both the validator table and the row reads, so the barcode column name
        /// stays the same in both.
        /// </summary>
        private const string VICERESOURCES = "副资源条码号";

        /// <summary>
        /// 导入列名
        /// </summary>
        public List<string> ColumnNameList
        {
            get { return columnNameList; }
            set { columnNameList = value; }
        }

        /// <summary>
        /// 导入列属性
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Filled by ValidSubResource through the helper and read by GetSubResourceId.
        /// </summary>
        private Dictionary<string, double> subResourceDic = new Dictionary<string, double>();

        /// <summary>
        /// 导入列功能组合
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            ((IBusinessImport)this).ColumnValidList = new Dictionary<string, ValidColumn>()
            {   
                {VICERESOURCES, new ValidColumn(ImportDataType.Text, true, 80)},
                {"副资源编码", new ValidColumn(ImportDataType.Custom, true, new Validation(ValidSubResource))},
                {"副资源名称", new ValidColumn(ImportDataType.Text, false, 80)},
                {"开始日期", new ValidColumn(ImportDataType.Text, false,true)},
                {"结束日期", new ValidColumn(ImportDataType.Text, false, true)}
            };
            return this;
        }

        //验证副资源编码
        private bool ValidSubResource(object obj, out string messageTip, DataRow dr)
        {
            var value = obj.ToString();
            bool isSuccess = ValidSubResourceBarDataHelper.ValidSubResource(ref subResourceDic, value, out  messageTip);
            if (isSuccess)
            {
                var subResource = AppRuntime.Service.Resolve<SubResourceController>().GetSubResourceByCode(value);
                // An empty name cell skips the check; a filled-in name must equal the stored
                // sub-resource name exactly.
                if (Convert.ToString(dr.ItemArray[2]) != string.Empty && subResource.Name != Convert.ToString(dr.ItemArray[2]))
                {
                    messageTip = "和副资源名称要对应".L10N();
                    isSuccess = false;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// 释放对象所占用的资源
        /// </summary>
        public void Dispose()
        {
            // GetSubResourceId reads this field without a null check, so the import must finish
            // before Dispose.
            if (subResourceDic != null)
            {
                subResourceDic.Clear();
                subResourceDic = null;
            }
            
        }

        /// <summary>
        /// 导入数据处理方法
        /// </summary>
        /// <param name="drs">导入的数据行</param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Resolved once and reused for every row.
            var subResBarController = AppRuntime.Service.Resolve<SubResourceController>();
            foreach (DataRow dr in drs)
            {
                var subResourceBarCode = dr.Field<string>(ColIndex(VICERESOURCES));
                // The existing-barcode lookup runs before the row's scope is opened.
                var subResourceBar = subResBarController.GetSubResourceBarByCode(subResourceBarCode);
                using (var scope = DbAccesserFactory.AutonomousTransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
                {
                    try
                    {
                        //重复性检查
                        if (subResourceBar == null)
                        {
                            subResourceBar = this.InitSubResourceBar(dr);
                        }
                        else
                        {
                            // An existing barcode is turned into a ValidationException so the
                            // shared catch writes it to the row message and skips both Save and
                            // scope.Complete.
                            throw new ValidationException("副资源条码号{0}重复！".L10nFormat( subResourceBar.Code));                           
                        }
                        RepositoryFactory.Save(subResourceBar);
                    }
                    catch (Exception ex)
                    {
                        // Same message choice as elsewhere: the exception's own message on a
                        // direct connection, otherwise the inner one when present.
                        string errorMessage = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException ?? ex).Message;
                        dr[ImportDataHandle.MessageColumnName] = dr[ImportDataHandle.MessageColumnName]?.ToString() + errorMessage;
                        continue;
                    }
                    // Reached only after Save succeeded for a new barcode.
                    scope.Complete();
                }
            }
        }

        private SubResourceBar InitSubResourceBar(DataRow dataItem)
        {
           
            var subResourceBarCode = dataItem.Field<string>(ColIndex(VICERESOURCES));
            var subResourceCode = dataItem.Field<string>(ColIndex("副资源编码"));
            var subResourceName = dataItem.Field<string>(ColIndex("副资源名称"));
            var startTime = dataItem.Field<string>(ColIndex("开始日期"));
            var endTime = dataItem.Field<string>(ColIndex("结束日期"));
            
            SubResourceBar addData = new SubResourceBar();
            
            //除去副资源条码号，因为他是唯一的，同一副资源可以存在多个不同条码号一一对应
            var subResourceId = GetSubResourceId(subResourceCode);
            
            addData.Code = subResourceBarCode;
            addData.SubResourceId = subResourceId;
            addData.SubResource.Name = subResourceName;
            DateTime resultTime;
            //转换导入时的日期格式，可以导入如‘01-1月-2016’这样格式的日期
            if (ValidColumn.TransferDate(startTime, out resultTime))
                addData.StartTime = resultTime;
            else if (TransferDate(startTime, out resultTime))
                addData.StartTime = resultTime;
            // End date uses the same two-step parsing; if both parsers fail the property is left
            // unset and no error is raised.
            if (ValidColumn.TransferDate(endTime, out resultTime))
                addData.EndTime = resultTime;
            else if (TransferDate(endTime, out resultTime))
                addData.EndTime = resultTime;
            return addData;


        }

        //根据副资源编码返回副资源Id
        private double GetSubResourceId(string key)
        {
            if (subResourceDic.ContainsKey(key))
                return subResourceDic[key];
            // 0 stands for not found and becomes the SubResourceId unchanged.
            return 0;
        }

        //获取列索引
        private int ColIndex(string columnName)
        {
            // Returns -1 for a name not in columnNameList.
            return columnNameList.IndexOf(columnName);
        }

        //转换日期格式
        private bool TransferDate(string tdate, out DateTime outdate)
        {
            // Day, month number and year separated by dashes, with 月 copied literally after the
            // month. For example, 15-12月-2016 parses to 15 December 2016 under the invariant
            // culture.
            string[] formats = { "dd-M月-yyyy" };
            // TryParseExact returns false instead of throwing, which lets InitSubResourceBar fall
            // through quietly.
            bool success = DateTime.TryParseExact(tdate, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out outdate);

            return success;
        }
    }
}

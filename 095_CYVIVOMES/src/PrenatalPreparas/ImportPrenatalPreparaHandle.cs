/*
 * Imports prenatal-preparation rows from a spreadsheet into PrenatalPrepara entities. The import
 * first gets column rules from CreaetColumnValid. Its validators check each cell and, as a side
 * effect, fill the department and type label dictionaries and the process list held on this
 * instance. ProcessBusinessDataHandle then reads those same caches, so validation must have run on
 * the same instance first. Rows are grouped, checked for repeated process/department/project keys,
 * then each group is looked up or created, filled, and saved in its own transaction.
 */
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common.ImportHelper;
using CYVIVO.MES.PrenatalPreparas.Controllers;
using CYVIVO.MES.PrenatalPreparas.Enums;
using CYVIVO.Tech.Processs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Data;

namespace CYVIVO.MES.PrenatalPreparas
{
    [Service(FallbackType = typeof(ImportPrenatalPreparaHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportPrenatalPreparaHandle : IBusinessImport
    {
        /// <summary>
        /// 部门
        /// </summary>
        private Dictionary<string, Enum> dicPrenatalPreparaDept { get; set; } = new Dictionary<string, Enum>();

        /// <summary>
        /// 确认类型
        /// </summary>
        private Dictionary<string, Enum> dicPrenatalPreparaType { get; set; } = new Dictionary<string, Enum>();

        /// <summary>
        /// 工序
        /// </summary>
        private EntityList<Process> processList { get; set; } = new EntityList<Process>();

        /// <summary>
        /// 空格式
        /// </summary>
        private const string EMPTY_FORMAT = "{0}为空";

        /// <summary>
        /// Throws on a null cell. Otherwise it checks the text against the labels of
        /// ConfirmEnterpriseEnum, and the first call fills dicPrenatalPreparaDept for later rows
        /// and for the save step.
        /// </summary>
        public bool ValidPrenatalPreparaDept(object obj, out string messageTip, DataRow dr)
        {
            if (obj == null)
                throw new ValidationException(EMPTY_FORMAT.L10nFormat("obj"));

            return ValidEnum<ConfirmEnterpriseEnum>(dicPrenatalPreparaDept, obj.ToString(), out messageTip);
        }

        /// <summary>
        /// Same check as the department validator, but against ConnfirmTypeEnum labels, filling
        /// dicPrenatalPreparaType for use when records are saved.
        /// </summary>
        public bool ValidPrenatalPreparaType(object obj, out string messageTip, DataRow dr)
        {
            if (obj == null)
                throw new ValidationException(EMPTY_FORMAT.L10nFormat("obj"));

            return ValidEnum<ConnfirmTypeEnum>(dicPrenatalPreparaType, obj.ToString(), out messageTip);
        }

        /// <summary>
        /// 验证枚举是否有效，确保checkTagRange中包含要验证的context
        /// </summary>
        /// <typeparam name="T">枚举类型</typeparam>
        /// <param name="checkTagRange">数值范围</param>
        /// <param name="context">要验证的内容</param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidEnum<T>(Dictionary<string, Enum> checkTagRange, string context, out string messageTip)
        {
            bool result;
            // The dictionary is filled only while it is empty, from the enum's labels. Because
            // callers pass instance fields, later rows reuse the same label-to-value map.
            if (!checkTagRange.Any())
            {
                var enumLabels = ImportExtension.GetEnumLabel(typeof(T), string.Empty);
                if (enumLabels.Any())
                    enumLabels.ForEach(item => checkTagRange.Add(item.Key, item.Value));
            }

            result = true;
            messageTip = string.Empty;

            // If the enum yields no labels, the dictionary stays empty, and this is thrown as an
            // error instead of being reported for the row.
            if (checkTagRange.Count == 0)
                throw new ValidationException("验证枚举是否有效时，{0}为空".L10nFormat("checkTagRange"));

            // Matching is exact and case-sensitive on the label text. Example: if the map held
            // labels X and Y, input Z returns false with the tip 只能选择 followed by X、Y.
            if (!checkTagRange.ContainsKey(context))
            {
                messageTip = "只能选择".L10N() + string.Join("、", checkTagRange.Keys);
                result = false;
            }
            return result;
        }

        public bool ValidProcess(object obj, out string messageTip, DataRow dr)
        {
            bool result = true;
            messageTip = string.Empty;
            // An empty process cell passes this check.
            if (obj == null || obj.ToString().IsNullOrEmpty())
                return result;

            var processName = obj.ToString();
            // The process list is loaded from the controller once per instance, on the first
            // non-empty cell, and reused for later rows and by ProcessBusinessDataHandle.
            if (processList == null || processList.Count == 0)
            {
                processList = AppRuntime.Service.Resolve<PrenatalPreparaController>().Getprocesss_Import();
            }
            Process process = processList.FirstOrDefault(p => p.Name == processName);
            if (process == null)
            {
                messageTip = "不存在于系统".L10N();
                result = false;
            }
            return result;
        }

        public bool ValidRequire(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            // Unlike the other validators, an empty value throws instead of returning false with a
            // message.
            if (obj == null || obj.ToString().IsNullOrEmpty())
                throw new ValidationException(EMPTY_FORMAT.L10nFormat("obj"));

            return true;
        }

        /// <summary>
        /// Turns a header name into a position in ColumnNameList, so DataRow columns must come in
        /// the same order as that list; an unknown name gives -1.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return ColumnNameList.IndexOf(columnName);
        }

        public List<string> ColumnNameList { get; set; } = new List<string>()
        {
            "工序",
            "确认部门",
            "确认项目",
            "标准",
            "确认类别"
        };

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Builds the per-column rules and returns this so calls can be chained; 标准 is the only
        /// column with no validator method.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>
            {
                {
                    "工序",
                    new ValidColumn(
                        ImportDataType.Text,
                        true,
                        ValidProcess,
                        true
                        )
                },
                {
                    "确认部门",
                    new ValidColumn(
                        ImportDataType.Text,
                        true,
                        ValidPrenatalPreparaDept,
                        true
                        )
                },
                {
                    "确认项目",
                    new ValidColumn(
                        ImportDataType.Text,
                        true,
                        ValidRequire,
                        true
                        )
                },
                {
                    "标准",
                    new ValidColumn(
                        ImportDataType.Text,
                        false,
                        true
                        )
                },
                {
                    "确认类别",
                    new ValidColumn(
                        ImportDataType.Text,
                        true,
                        ValidPrenatalPreparaType,
                        true
                        )
                }
            };

            return this;
        }

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Rows equal in all five cells fall into one group and are saved once. DetailInfo
            // keeps the original rows so errors can be written back to each of them. The query is
            // deferred, so each foreach below runs the grouping again.
            var grouped = drs
               .GroupBy(g => new
               {
                   Process = g.Field<string>(ColIndex("工序")),
                   ConfirmEnterprise = g.Field<string>(ColIndex("确认部门")),
                   ConfirmProject = g.Field<string>(ColIndex("确认项目")),
                   Standard = g.Field<string>(ColIndex("标准")),
                   ConfirmType = g.Field<string>(ColIndex("确认类别")),
               })
               .Select(inst => new
               {
                   inst.Key.Process,
                   inst.Key.ConfirmEnterprise,
                   inst.Key.ConfirmProject,
                   inst.Key.Standard,
                   inst.Key.ConfirmType,
                   DetailInfo = inst
               });

            PrenatalPreparaController controller = AppRuntime.Service.Resolve<PrenatalPreparaController>();

            Dictionary<string, string> seenKeys = new Dictionary<string, string>();
            // Starts at 2 and rises once per group, so the number in the message counts groups,
            // not raw sheet rows.
            int sheetRowNumber = 2;
            foreach (var item in grouped)
            {
                // Groups that share process, department and project but differ in standard or
                // category hit this. Example: two rows with the same first three cells and
                // standards S1 and S2 form two groups, and the second stops the import before
                // anything is saved.
                if (seenKeys.ContainsKey(item.Process + ";" + item.ConfirmEnterprise + ";" + item.ConfirmProject))
                {
                    throw new ValidationException("导入失败，第" + sheetRowNumber + "行【工序】+【确认部门】+ 【确认项目】重复".L10nFormat());
                }
                seenKeys.Add(item.Process + ";" + item.ConfirmEnterprise + ";" + item.ConfirmProject, item.Process + ";" + item.ConfirmEnterprise + ";" + item.ConfirmProject);
                sheetRowNumber++;
            }

            foreach (var mainDataItem in grouped)
            {
                // Uses the list cached by ValidProcess; if no name matched, null is passed to the
                // controller.
                Process process = processList.FirstOrDefault(p => p.Name == mainDataItem.Process);

                // Gets an existing record for this process, department and project, or null, so
                // matching records are updated and the rest inserted.
                var prenatalPrepara = controller.GetPrenatalPrepara(process, dicPrenatalPreparaDept, mainDataItem.ConfirmEnterprise, mainDataItem.ConfirmProject);

                if (prenatalPrepara == null)
                {
                    prenatalPrepara = new PrenatalPrepara();
                    prenatalPrepara.GenerateId();
                }

                if (!mainDataItem.Process.IsNullOrEmpty())
                {
                    Process processSingle = processList.FirstOrDefault(p => p.Name == mainDataItem.Process);
                    if (processSingle != null)
                    {
                        prenatalPrepara.Process = processSingle;
                    }
                }
                // The label must already be in the dictionary filled during validation; otherwise
                // this throws. Records saved for earlier groups stay committed, since each was
                // saved in its own transaction.
                if (dicPrenatalPreparaDept != null && !mainDataItem.ConfirmEnterprise.IsNullOrEmpty() && dicPrenatalPreparaDept.ContainsKey(mainDataItem.ConfirmEnterprise))
                {
                    prenatalPrepara.ConfirmEnterprise = (ConfirmEnterpriseEnum)dicPrenatalPreparaDept[mainDataItem.ConfirmEnterprise];
                }
                else
                {
                    throw new ValidationException("确认部门:[{0}]不存在".L10nFormat(mainDataItem.ConfirmEnterprise));
                }
                prenatalPrepara.ConfirmProject = mainDataItem.ConfirmProject;

                prenatalPrepara.Standard = mainDataItem.Standard;

                if (dicPrenatalPreparaType != null && !mainDataItem.ConfirmType.IsNullOrEmpty() && dicPrenatalPreparaType.ContainsKey(mainDataItem.ConfirmType))
                {
                    prenatalPrepara.ConfirmType = (ConnfirmTypeEnum)dicPrenatalPreparaType[mainDataItem.ConfirmType];
                }
                else
                {
                    throw new ValidationException("确认类型:[{0}]不存在".L10nFormat(mainDataItem.ConfirmType));
                }

                try
                {
                    // Each record is saved in its own transaction on the MES connection, so one
                    // failure does not undo the others.
                    using (var trans = DbAccesserFactory.TransactionScope("MES"))
                    {
                        RepositoryFactory.Save(prenatalPrepara);
                        trans.Complete();
                    }
                }
                catch (Exception ex)
                {
                    // Prefers the inner exception's text and writes it into the message column of
                    // every row in the group, then goes on to the next group.
                    var errmessage = ex.InnerException != null ? ex.InnerException.Message : ex.Message;

                    mainDataItem.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, errmessage);
                }
            }
        }
    }
}

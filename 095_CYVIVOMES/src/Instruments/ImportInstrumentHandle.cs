/*
 * Validates instrument rows from an imported table and saves them as Instrument entities.
 * CreaetColumnValid maps each of the 17 column headers to a ValidColumn, mostly with one of the
 * validator methods below. When called, those validators fill this instance's lookup caches: enum
 * labels, resources, equipment accounts, units, workshops and processes. ProcessBusinessDataHandle
 * then groups the rows, reads cells by position and resolves values through the same caches, so it
 * depends on the validators having run first on the same instance. Each instrument is saved in its
 * own transaction, and a save failure is written onto that group's source rows rather than ending
 * the import.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Data;
using CYVIVO.Core;
using CYVIVO.CSM;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.Core.Items;
using CYVIVO.Core.Lib;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Items.Units;
using CYVIVO.SO;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.MES.Instruments.Enum;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Items;

namespace CYVIVO.MES.Instruments
{
    /// <summary>
    /// Registered with a transient lifestyle. The caches below are instance fields, so only calls
    /// made on the same resolved instance share their contents.
    /// </summary>
    [Service(FallbackType = typeof(ImportInstrumentHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportInstrumentHandle : IBusinessImport
    {
        #region 常量

        /// <summary>
        /// Label-to-enum maps, filled by ValidEnum the first time the matching validator runs.
        /// ProcessBusinessDataHandle casts their values back to the enum types, so an empty map at
        /// import time makes the first row throw.
        /// </summary>
        private Dictionary<string, System.Enum> dicEnergyType { get; set; } = new Dictionary<string, System.Enum>();
        private Dictionary<string, System.Enum> dicInstrumentRegion { get; set; } = new Dictionary<string, System.Enum>();
        private Dictionary<string, System.Enum> dicInstrumentState { get; set; } = new Dictionary<string, System.Enum>();

        /// <summary>
        /// Resources keyed by Code and loaded by ValidResourceCode. The import looks up the 产线 cell
        /// here and throws when the code is absent, including when the map was never loaded.
        /// </summary>
        private Dictionary<string, WipResource> dicResource { get; set; } = new Dictionary<string, WipResource>();

        /// <summary>
        /// Equipment accounts keyed by Code and loaded by ValidEquipAccountCode. The import throws
        /// on an unknown 设备编码 in the same way as for resources.
        /// </summary>
        private Dictionary<string, EquipAccount> dicEquipAccount { get; set; } = new Dictionary<string, EquipAccount>();

        /// <summary>
        /// Units are matched by Name. The list starts empty, so if ValidUnit has not loaded it, the
        /// import finds no unit and leaves Instrument.Unit as it was.
        /// </summary>
        private EntityList<Unit> unitList { get; set; } = new EntityList< Unit>();

        /// <summary>
        /// Workshops and processes use the same name-based lookup and are filled by ValidWorkShop
        /// and ValidProcess.
        /// </summary>
        private EntityList<Enterprise> workshopList { get; set; } = new EntityList<Enterprise>();
        private EntityList<Process> processList { get; set; } = new EntityList<Process>();
        /// <summary>
        /// Formatted with nameof(obj), so the localized message names "obj" rather than the
        /// offending column.
        /// </summary>
        private const string EMPTY_FORMAT = "{0}为空";
        #endregion

        /// <summary>
        ///检查是否输入不为空，不需要数据库验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool ValidInstrumentState(object obj, out string messageTip, DataRow dr)
        {
            // A null cell throws instead of returning false. An empty string goes on to ValidEnum
            // and fails the key lookup, which returns the allowed-values message.
            if (obj == null) throw new ValidationException(EMPTY_FORMAT.L10nFormat(nameof(obj)));
            return ValidEnum<InstrumentState>(dicInstrumentState, obj.ToString(), out messageTip);
        }
        public bool ValidInstrumentRegion(object obj, out string messageTip, DataRow dr)
        {
            // Same contract as ValidInstrumentState, checked against the InstrumentRegion labels.
            if (obj == null) throw new ValidationException(EMPTY_FORMAT.L10nFormat(nameof(obj)));
            return ValidEnum<InstrumentRegion>(dicInstrumentRegion, obj.ToString(), out messageTip);
        }

        public bool ValidEnergyType(object obj, out string messageTip, DataRow dr)
        {
            // Same contract, checked against the EnergyType labels.
            if (obj == null) throw new ValidationException(EMPTY_FORMAT.L10nFormat(nameof(obj)));
            return ValidEnum<EnergyType>(dicEnergyType, obj.ToString(), out messageTip);
        }

        /// <summary>
        /// 验证枚举是否有效
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidEnum<T>(Dictionary<string, System.Enum> checkTagRange, string context, out string messageTip)
        {
            // The caller's dictionary is filled in place, so only the first call per dictionary
            // reads the enum labels and later calls reuse them. The keys are the labels from
            // GetEnumLabel and the values are the enum members.
            if (!checkTagRange.Any())
            {
                var enumList = typeof(T).GetEnumLabel(string.Empty);
                if (enumList.Any())
                {
                    enumList.ForEach(item => checkTagRange.Add(item.Key, item.Value));
                }
            }

            var isValid = true;
            messageTip = string.Empty;

            // Reached only when the enum yielded no labels at all.
            if (checkTagRange.Count == 0)
            {
                throw new ValidationException("验证枚举是否有效时，{0}为空".L10nFormat(nameof(checkTagRange)));
            }

            // An exact key match with the default string comparer, so case and whitespace must
            // match. Example: with keys A and B, the input "C" returns false, and the tip is the
            // localized "只能选择" followed by "A、B".
            if (!checkTagRange.ContainsKey(context))
            {
                messageTip = "只能选择".L10N() + string.Join("、", checkTagRange.Keys);
                isValid = false;
            }

            return isValid;
        }

        public bool ValidResourceCode(object obj,out string messageTip, DataRow dr)
        {
            var isValid = true;
            messageTip = string.Empty;
            // A blank cell counts as valid, because this column is optional and emptiness is not
            // checked here.
            if (obj == null || obj.ToString().IsNullOrEmpty()) return isValid;
            var cn = obj.ToString();
            // Loads the resources once, when the map is missing or empty. ToDictionary throws if
            // two resources share a Code.
            if (dicResource ==null || dicResource.Count==0)
            {
                dicResource = AppRuntime.Service.Resolve<WipResourceController>().GetWipResources().ToDictionary(c => c.Code);
            }

            // The cell text must equal a resource Code exactly. The import later resolves the same
            // key from this map.
            if (!dicResource.ContainsKey(cn))
            {
                messageTip = "不存在于系统".L10N();
                isValid = false;
            }
            return isValid;
        }
        /// <summary>
        /// Same pattern as ValidResourceCode, for equipment accounts keyed by Code.
        /// </summary>
        public bool ValidEquipAccountCode(object obj, out string messageTip, DataRow dr)
        {
            var isValid = true;
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty()) return isValid;
            var cn = obj.ToString();
            if (dicEquipAccount != null || dicEquipAccount.Count == 0)
            {
                dicEquipAccount = AppRuntime.Service.Resolve<EquipAccountController>().GetEquipAccounts().ToDictionary(c => c.Code);
            }

            if (!dicEquipAccount.ContainsKey(cn))
            {
                messageTip = "不存在于系统".L10N();
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Checks that the cell names an existing unit, using an exact Name comparison on the first
        /// match.
        /// </summary>
        public bool ValidUnit(object obj, out string messageTip,DataRow dr)
        {
            var isValid = true;
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty()) return isValid;
            var name = obj.ToString();
            if (unitList != null || unitList.Count == 0)
            {
                unitList = AppRuntime.Service.Resolve<UnitsController>().GetUnitList();
            }
            var unit = unitList.FirstOrDefault(p => p.Name == name);
            if (unit is null)
            {
                messageTip = "不存在于系统".L10N();
                isValid = false;
            }
            return isValid;
        }
        /// <summary>
        /// Checks the cell against workshop names returned by GetWorkShops_Import.
        /// </summary>
        public bool ValidWorkShop(object obj, out string messageTip, DataRow dr)
        {
            var isValid = true;
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty()) return isValid;
            var name = obj.ToString();
            if (workshopList != null || workshopList.Count == 0)
            {
                workshopList = AppRuntime.Service.Resolve<EnterpriseController>().GetWorkShops_Import();
            }
            var workshop = workshopList.FirstOrDefault(p => p.Name == name);
            if (workshop is null)
            {
                messageTip = "不存在于系统".L10N();
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Checks the cell against process names returned by
        /// Instrumentcontroller.Getprocesss_Import.
        /// </summary>
        public bool ValidProcess(object obj, out string messageTip,DataRow dr)
        {
            var isValid = true;
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty()) return isValid;
            var name = obj.ToString();
            if (processList != null || processList.Count == 0)
            {
                processList = AppRuntime.Service.Resolve<Instrumentcontroller>().Getprocesss_Import();
            }
            var workshop = processList.FirstOrDefault(p => p.Name == name);
            if (workshop is null)
            {
                messageTip = "不存在于系统".L10N();
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// 必输验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool ValidRequire(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            // Failure throws a ValidationException instead of returning false, so the out message
            // is only ever the empty string.
            if (obj == null || obj.ToString().IsNullOrEmpty()) throw new ValidationException(EMPTY_FORMAT.L10nFormat(nameof(obj)));
            return true;
        }



        #region 列名
        /// <summary>
        /// The order of this list matters, because CreaetColumnValid and ProcessBusinessDataHandle
        /// address columns by index. For example, 0 is the serial number and 2 is the instrument
        /// code. Reordering or inserting a header shifts both places.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>()
        {
            "序号",
            "监测回路编号",
            "仪表编码",
            "仪表名称",
            "能源类型",
            "区域",
            "车间",
            "工序",
            "产线",
            "仪表状态" ,
            "设备编码",
            "设备名称",
            "覆盖范围",
            "站点编号",
            "计量最大值",
            "计量单位",
            "备注",
        };


        /// <summary>
        /// Returns -1 when the name is absent. Callers pass names taken from this list, and the
        /// names are unique, so ColIndex(ColumnNameList[4]) is 4.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return ColumnNameList.IndexOf(columnName);
        }
        /// <summary>
        /// 验证数据
        /// 不可为空值
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        /// <summary>
        /// Replaces any previous map, and Add throws on a duplicate header name. It returns this so
        /// a caller can chain the call.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            // Columns 0–3 only require a non-empty value. Columns 4, 5 and 9 are checked against
            // enum labels, and columns 6–8, 10 and 15 against the lookup caches.
            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.Text, true, ValidRequire));
            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.Text, true, ValidRequire));
            ColumnValidList.Add(ColumnNameList[2], new ValidColumn(ImportDataType.Text, true, ValidRequire));
            ColumnValidList.Add(ColumnNameList[3], new ValidColumn(ImportDataType.Text, true, ValidRequire));
            ColumnValidList.Add(ColumnNameList[4], new ValidColumn(ImportDataType.Text, true, ValidEnergyType));
            ColumnValidList.Add(ColumnNameList[5], new ValidColumn(ImportDataType.Text, true, ValidInstrumentRegion));
            ColumnValidList.Add(ColumnNameList[6], new ValidColumn(ImportDataType.Text, false, ValidWorkShop));
            ColumnValidList.Add(ColumnNameList[7], new ValidColumn(ImportDataType.Text, false, ValidProcess));
            ColumnValidList.Add(ColumnNameList[8], new ValidColumn(ImportDataType.Text, false,ValidResourceCode));
            ColumnValidList.Add(ColumnNameList[9], new ValidColumn(ImportDataType.Text, true, ValidInstrumentState));
            ColumnValidList.Add(ColumnNameList[10], new ValidColumn(ImportDataType.Text, false,ValidEquipAccountCode));
            ColumnValidList.Add(ColumnNameList[11], new ValidColumn(ImportDataType.Text, false));
            ColumnValidList.Add(ColumnNameList[12], new ValidColumn(ImportDataType.Text, false));
            ColumnValidList.Add(ColumnNameList[13], new ValidColumn(ImportDataType.Text, false,80));
            ColumnValidList.Add(ColumnNameList[14], new ValidColumn(ImportDataType.Number, false));
            ColumnValidList.Add(ColumnNameList[15], new ValidColumn(ImportDataType.Text, false,ValidUnit));
            ColumnValidList.Add(ColumnNameList[16], new ValidColumn(ImportDataType.Text, false,200));
            return this;
        }
        #endregion

        #region 数据处理
        /// <summary>
        /// 数据处理
        /// </summary>
        /// <param name="drs"></param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Every column is part of the grouping key, so only rows identical in all 17 cells
            // merge into one group. Two rows with the same code but different serial numbers form
            // two groups, and both update the same instrument, with the later group's values
            // winning. Field<string>(index) reads each cell by position.
            var dts = drs.GroupBy(g => new
            {
                SerialNumber = g.Field<string>(ColIndex(ColumnNameList[0])),
                CircuitNo = g.Field<string>(ColIndex(ColumnNameList[1])),
                Code = g.Field<string>(ColIndex(ColumnNameList[2])),
                Name = g.Field<string>(ColIndex(ColumnNameList[3])),
                EnergyType = g.Field<string>(ColIndex(ColumnNameList[4])),
                Region = g.Field<string>(ColIndex(ColumnNameList[5])),
                WorkShop = g.Field<string>(ColIndex(ColumnNameList[6])),
                Process = g.Field<string>(ColIndex(ColumnNameList[7])),
                ResourceCode = g.Field<string>(ColIndex(ColumnNameList[8])),
                InstrumentState = g.Field<string>(ColIndex(ColumnNameList[9])), 
                EquipCode=g.Field<string>(ColIndex(ColumnNameList[10])),//设备编码
                EquipName=g.Field<string>(ColIndex(ColumnNameList[11])),//设备名称
                Coverage = g.Field<string>(ColIndex(ColumnNameList[12])),//覆盖范围
                WorkstationCode=g.Field<string>(ColIndex(ColumnNameList[13])),//站点编号
                MeterMaxValue=g.Field<string>(ColIndex(ColumnNameList[14])),//计量最大值
                UnitName = g.Field<string>(ColIndex(ColumnNameList[15])),//计量单位
                Remark= g.Field<string>(ColIndex(ColumnNameList[16]))//备注
            }).Select(inst => new
            {
                SerialNumber = inst.Key.SerialNumber,
                CircuitNo = inst.Key.CircuitNo,
                Code = inst.Key.Code,
                Name = inst.Key.Name,
                EnergyType = inst.Key.EnergyType,
                Region = inst.Key.Region,
                WorkShop = inst.Key.WorkShop,
                Process = inst.Key.Process,
                ResourceCode = inst.Key.ResourceCode,
                InstrumentState = inst.Key.InstrumentState,
                EquipCode = inst.Key.EquipCode,//设备编码
                EquipName = inst.Key.EquipName,//设备名称
                Coverage = inst.Key.Coverage,//覆盖范围
                WorkstationCode = inst.Key.WorkstationCode,//站点编号
                MeterMaxValue = inst.Key.MeterMaxValue,//计量最大值
                UnitName = inst.Key.UnitName,//计量单位
                Remark = inst.Key.Remark,//备注
                DetailInfo = inst
            });
            // DetailInfo holds the source rows of each group, so a save error can be written back
            // to every row that produced that instrument.
            var instrumentController = AppRuntime.Service.Resolve<Instrumentcontroller>();
            foreach (var mainDataItem in dts)
            {
                // An existing instrument with this code is updated in place. Otherwise a new one
                // is created with a generated id and the code.
                Instrument Instrument = instrumentController.GetInstrument(mainDataItem.Code);
                if (Instrument == null)
                {
                    Instrument = new Instrument();
                    Instrument.GenerateId();
                    Instrument.Code = mainDataItem.Code;
                }
                Instrument.Name = mainDataItem.Name;
                Instrument.SerialNumber = mainDataItem.SerialNumber.ToInt32();
                Instrument.CircuitNo = mainDataItem.CircuitNo;
                // This check and the ones for region, resource, equipment and state throw outside
                // the try block below. An unknown value therefore leaves the loop, and later
                // groups are not processed, instead of being recorded on the rows.
                if (dicEnergyType != null && !mainDataItem.EnergyType.IsNullOrEmpty() && dicEnergyType.ContainsKey(mainDataItem.EnergyType))
                {
                    Instrument.EnergyType = (CYVIVO.MES.Instruments.Enum.EnergyType)dicEnergyType[mainDataItem.EnergyType];
                }
                else
                {
                    throw new ValidationException("能源类型:[{0}]不存在".L10nFormat(mainDataItem.EnergyType));
                }
                if (dicInstrumentRegion != null && !mainDataItem.Region.IsNullOrEmpty() && dicInstrumentRegion.ContainsKey(mainDataItem.Region))
                {
                    Instrument.Region = (CYVIVO.MES.Instruments.Enum.InstrumentRegion)dicInstrumentRegion[mainDataItem.Region];
                }
                else
                {
                    throw new ValidationException("区域:[{0}]不存在".L10nFormat(mainDataItem.Region));
                }
                // A blank resource code leaves Instrument.Resource unchanged, so an updated
                // instrument keeps its previous link.
                if (!mainDataItem.ResourceCode.IsNullOrEmpty())
                {
                    if (dicResource.ContainsKey(mainDataItem.ResourceCode))
                    {
                        Instrument.Resource = dicResource[mainDataItem.ResourceCode];
                    }
                    else
                    {
                        throw new ValidationException("产线编码:[{0}]不存在".L10nFormat(mainDataItem.ResourceCode));
                    }
                }

                if (!mainDataItem.EquipCode.IsNullOrEmpty())
                {
                    if (dicEquipAccount.ContainsKey(mainDataItem.EquipCode))
                    {
                        Instrument.EquipAccount = dicEquipAccount[mainDataItem.EquipCode];
                    }
                    else
                    {
                        throw new ValidationException("设备编码:[{0}]不存在".L10nFormat(mainDataItem.EquipCode));
                    }
                }
                // Coverage, WorkstationCode and Remark are copied as they are, so a blank cell
                // clears the stored value when an instrument is updated.
                Instrument.Coverage = mainDataItem.Coverage;

                // Unlike resource and equipment, an unknown unit, workshop or process name is
                // skipped without an error, and the prior value is kept.
                if (!mainDataItem.UnitName.IsNullOrEmpty())
                {
                    var unit = unitList.FirstOrDefault(p => p.Name == mainDataItem.UnitName);
                    if (unit != null)
                    {
                        Instrument.Unit = unit;
                    }
                }
                if (!mainDataItem.WorkShop.IsNullOrEmpty())
                {
                    var workshop = workshopList.FirstOrDefault(p => p.Name == mainDataItem.WorkShop);
                    if (workshop != null)
                    {
                        Instrument.WorkShop = workshop;
                    }
                }
                if (!mainDataItem.Process.IsNullOrEmpty())
                {
                    var process = processList.FirstOrDefault(p => p.Name == mainDataItem.Process);
                    if (process != null)
                    {
                        Instrument.Process = process;
                    }
                }
                // The state is mandatory at import, even though ValidInstrumentState already
                // rejected unknown labels.
                if (dicInstrumentState != null && !mainDataItem.InstrumentState.IsNullOrEmpty() && dicInstrumentState.ContainsKey(mainDataItem.InstrumentState))
                {
                    Instrument.State = (CYVIVO.MES.Instruments.Enum.InstrumentState)dicInstrumentState[mainDataItem.InstrumentState];
                }
                else
                {
                    throw new ValidationException("仪表状态:[{0}]不存在".L10nFormat(mainDataItem.InstrumentState));
                }
                Instrument.WorkstationCode = mainDataItem.WorkstationCode;
                // Parsed with the current culture. Example: "12.5" sets 12.5, while "abc" fails
                // TryParse and leaves the previous value, or the default for a new instrument.
                if (!mainDataItem.MeterMaxValue.IsNullOrEmpty())
                {
                    decimal val = 0;
                    var result = decimal.TryParse(mainDataItem.MeterMaxValue, out val);
                    if (result)
                    {
                        Instrument.MeterMaxValue = val;
                    }
                }
                Instrument.Remark = mainDataItem.Remark;
                try
                {
                    // Each instrument gets its own transaction on the "MES" connection, so one
                    // failed save does not affect the others. An exception from Save skips
                    // Complete.
                    using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))//需保证原子性
                    {

                        RepositoryFactory.Save(Instrument);
                        ts.Complete();
                    }
                }
                catch (Exception ex)
                {
                    // The inner exception's message is used when present. It is appended to the
                    // message column of every row in the group, and the loop continues with the
                    // next instrument.
                    var msg = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                    mainDataItem.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, msg);
                }
            }
        }
        #endregion
    }
}

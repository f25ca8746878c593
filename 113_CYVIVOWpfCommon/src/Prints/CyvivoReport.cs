/*
 * Builds Stimulsoft report templates from printable definitions, writes the CSV data those
 * templates read, and opens the designer or prints. Template generation and data generation walk
 * the same type tree. Each type becomes a data source named after the type and a CSV file named
 * '<TypeName>.csv' in GetPath(), and list properties become relations from parent to child. Print
 * and ShowDesigner first rewrite every PathData in the template to the template's own folder, then
 * load it. FilePath is set by ShowDesigner and read by the static designer event handlers, which
 * it subscribes only for the duration of that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.ComponentModel;
using CYVIVO.Common;
using System.Reflection;
using System.Drawing.Printing;
using Stimulsoft.Report;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf.Common.Prints
{
    /// <summary>
    /// Stimulsoft报表帮助类
    /// </summary>
    public class CyvivoReport : Report
    {
        #region 模板文件编写
        /// <summary>
        /// Relation entry, with these placeholders: {0} is the parent type name (also the element
        /// tag and alias), {1} this entry's Ref, {2} the child key column, {3} the child data
        /// source Ref, {4} the parent name followed by the child name, {5} the parent key column,
        /// and {6} the parent data source Ref.
        /// </summary>
        private const string Relation = 
        @"      <{0} Ref=""{1}"" type=""DataRelation"" isKey=""true"">
        <Alias>{0}</Alias>
        <ChildColumns isList=""true"" count=""1"">
          <value>{2}</value>
        </ChildColumns>
        <ChildSource isRef=""{3}"" />
        <Dictionary isRef=""1"" />
        <Name>{0}</Name>
        <NameInSource>{4}</NameInSource>
        <ParentColumns isList=""true"" count=""1"">
          <value>{5}</value>
        </ParentColumns>
        <ParentSource isRef=""{6}"" />
      </{0}>
";
        /// <summary>
        /// Data source entry for one type: {0} is the type name, {1} its Ref and {2} the
        /// concatenated Column lines. NameInSource points it at the database aliased DataSource.
        /// </summary>
        private const string DataSource =
        @"      <{0} Ref=""{1}"" type=""DataTableSource"" isKey=""true"">
        <Alias>{0}</Alias>
        <Columns isList=""true"" count=""3"">
{2}
        </Columns>
        <Dictionary isRef=""1"" />
        <Name>{0}</Name>
        <NameInSource>DataSource.{0}</NameInSource>
      </{0}>
";
        /// <summary>
        /// One column line, giving the column name and then the type name; both callers pass
        /// System.String because every value comes from CSV text.
        /// </summary>
        private const string Column =
        @"          <value>{0},{1}</value>
";
        /// <summary>
        /// The single CSV database of a bill template: {0} is its Ref (the only caller passes 2),
        /// {1} the folder holding the CSV files and {2} the field separator.
        /// </summary>
        private const string Databases =
        @"      <DataSource Ref=""{0}"" type=""Stimulsoft.Report.Dictionary.StiCsvDatabase"" isKey=""true"">
        <Alias>DataSource</Alias>
        <CodePage>0</CodePage>
        <Key />
        <Name>DataSource</Name>
        <PathData>{1}</PathData>
        <Separator>{2}</Separator>
      </DataSource>";
        /// <summary>
        /// Bill template skeleton: {0} is the database, {1} all data sources, {2} all relations,
        /// and {3} to {5} the Refs of the page, watermark and printer settings. Those three Refs
        /// must follow the last Ref used in the dictionary so that none collide. Braces of the
        /// embedded script are doubled because the text goes through the same composite formatting
        /// as the placeholders.
        /// </summary>
        private const string NewBillTemplate =
@"<?xml version=""1.0"" encoding=""utf-8"" standalone=""yes""?>
<StiSerializer version=""1.02"" type=""Net"" application=""StiReport"">
  <Dictionary Ref=""1"" type=""Dictionary"" isKey=""true"">
    <BusinessObjects isList=""true"" count=""0"" />
    <Databases isList=""true"" count=""1"">
{0}
    </Databases>
    <DataSources isList=""true"" count=""2"">
{1}
    </DataSources>
    <Relations isList=""true"" count=""1"">
{2}
    </Relations>
    <Report isRef=""0"" />
    <Variables isList=""true"" count=""0"" />
  </Dictionary>
  <EngineVersion>EngineV2</EngineVersion>
  <GlobalizationStrings isList=""true"" count=""0"" />
  <MetaTags isList=""true"" count=""0"" />
  <Pages isList=""true"" count=""1"">
    <Page1 Ref=""{3}"" type=""Page"" isKey=""true"">
      <Border>None;Black;2;Solid;False;4;Black</Border>
      <Brush>Transparent</Brush>
      <Components isList=""true"" count=""0"" />
      <Conditions isList=""true"" count=""0"" />
      <Guid>e26222f071e04b70b5d63d985ea87506</Guid>
      <Margins>1,1,1,1</Margins>
      <Name>Page1</Name>
      <PageHeight>29.7</PageHeight>
      <PageWidth>21</PageWidth>
      <Report isRef=""0"" />
      <Watermark Ref=""{4}"" type=""Stimulsoft.Report.Components.StiWatermark"" isKey=""true"">
        <Font>Arial,100</Font>
        <TextBrush>[50:0:0:0]</TextBrush>
      </Watermark>
    </Page1>
  </Pages>
  <PreviewSettings>268435455</PreviewSettings>
  <PrinterSettings Ref=""{5}"" type=""Stimulsoft.Report.Print.StiPrinterSettings"" isKey=""true"" />
  <ReferencedAssemblies isList=""true"" count=""8"">
    <value>System.Dll</value>
    <value>System.Drawing.Dll</value>
    <value>System.Windows.Forms.Dll</value>
    <value>System.Data.Dll</value>
    <value>System.Xml.Dll</value>
    <value>Stimulsoft.Controls.Dll</value>
    <value>Stimulsoft.Base.Dll</value>
    <value>Stimulsoft.Report.Dll</value>
  </ReferencedAssemblies>
  <ReportAlias>Report</ReportAlias>
  <ReportChanged>3/23/2017 7:34:22 PM</ReportChanged>
  <ReportCreated>3/23/2017 5:03:41 PM</ReportCreated>
  <ReportFile>C:\Users\ReportUser\Desktop\111\Report.mrt</ReportFile>
  <ReportGuid>b2919b038ce340b2981b0ce40b10769f</ReportGuid>
  <ReportName>Report</ReportName>
  <ReportUnit>Centimeters</ReportUnit>
  <ReportVersion>2016.1.0</ReportVersion>
  <Script>using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Stimulsoft.Controls;
using Stimulsoft.Base.Drawing;
using Stimulsoft.Report;
using Stimulsoft.Report.Dialogs;
using Stimulsoft.Report.Components;

namespace Reports
{{
    public class Report : Stimulsoft.Report.StiReport
    {{
        public Report()        {{
            this.InitializeComponent();
        }}

        #region StiReport Designer generated code - do not modify
		#endregion StiReport Designer generated code - do not modify
    }}
}}
</Script>
  <ScriptLanguage>CSharp</ScriptLanguage>
  <Styles isList=""true"" count=""0"" />
</StiSerializer>";
        /// <summary>
        /// Label template with fixed Refs, holding one CSV database and one data source, both named
        /// data. {0} is the CSV folder, {1} the separator and {2} the column lines.
        /// </summary>
        private const string NewTemplate =
            @"<?xml version=""1.0"" encoding=""utf-8"" standalone=""yes""?>
<StiSerializer version=""1.02"" type=""Net"" application=""StiReport"">
  <Dictionary Ref=""1"" type=""Dictionary"" isKey=""true"">
    <BusinessObjects isList=""true"" count=""0"" />
    <Databases isList=""true"" count=""1"">
      <data Ref=""2"" type=""Stimulsoft.Report.Dictionary.StiCsvDatabase"" isKey=""true"">
        <Alias>data</Alias>
        <CodePage>0</CodePage>
        <Key />
        <Name>data</Name>
        <PathData>{0}</PathData>
        <Separator>{1}</Separator>
      </data>
    </Databases>
    <DataSources isList=""true"" count=""1"">
      <data Ref=""3"" type=""DataTableSource"" isKey=""true"">
        <Alias>data</Alias>
        <Columns isList=""true"" count=""2"">
          {2}
        </Columns>
        <Dictionary isRef=""1"" />
        <Name>data</Name>
        <NameInSource>data.data</NameInSource>
      </data>
    </DataSources>
    <Relations isList=""true"" count=""0"" />
    <Report isRef=""0"" />
    <Variables isList=""true"" count=""0"" />
  </Dictionary>
  <EngineVersion>EngineV2</EngineVersion>
  <GlobalizationStrings isList=""true"" count=""0"" />
  <MetaTags isList=""true"" count=""0"" />
  <Pages isList=""true"" count=""1"">
    <Page1 Ref=""4"" type=""Page"" isKey=""true"">
      <Border>None;Black;2;Solid;False;4;Black</Border>
      <Brush>Transparent</Brush>
      <Components isList=""true"" count=""0"" />
      <Conditions isList=""true"" count=""0"" />
      <Guid>95cae9cb3c6f4c30b79bbee27674b790</Guid>
      <Margins>1,1,1,1</Margins>
      <Name>Page1</Name>
      <PageHeight>8</PageHeight>
      <PageWidth>10</PageWidth>
      <Report isRef=""0"" />
      <Watermark Ref=""5"" type=""Stimulsoft.Report.Components.StiWatermark"" isKey=""true"">
        <Font>Arial,100</Font>
        <TextBrush>[50:0:0:0]</TextBrush>
      </Watermark>
    </Page1>
  </Pages>
  <PreviewSettings>268435455</PreviewSettings>
  <PrinterSettings Ref=""6"" type=""Stimulsoft.Report.Print.StiPrinterSettings"" isKey=""true"" />
  <ReferencedAssemblies isList=""true"" count=""8"">
    <value>System.Dll</value>
    <value>System.Drawing.Dll</value>
    <value>System.Windows.Forms.Dll</value>
    <value>System.Data.Dll</value>
    <value>System.Xml.Dll</value>
    <value>Stimulsoft.Controls.Dll</value>
    <value>Stimulsoft.Base.Dll</value>
    <value>Stimulsoft.Report.Dll</value>
  </ReferencedAssemblies>
  <ReportAlias>Report</ReportAlias>
  <ReportChanged>3/15/2017 2:07:29 PM</ReportChanged>
  <ReportCreated>3/15/2017 2:06:15 PM</ReportCreated>
  <ReportFile />
  <ReportGuid>a765f6380ab14581a23c762cb3aec8ce</ReportGuid>
  <ReportName>Report</ReportName>
  <ReportUnit>Centimeters</ReportUnit>
  <ReportVersion>2016.1.0</ReportVersion>
  <Script>using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Stimulsoft.Controls;
using Stimulsoft.Base.Drawing;
using Stimulsoft.Report;
using Stimulsoft.Report.Dialogs;
using Stimulsoft.Report.Components;

namespace Reports
{{
    public class Report : Stimulsoft.Report.StiReport
    {{
        public Report()        {{
            this.InitializeComponent();
        }}

        #region StiReport Designer generated code - do not modify
        #endregion StiReport Designer generated code - do not modify
    }}
}}
</Script>
  <ScriptLanguage>CSharp</ScriptLanguage>
  <Styles isList=""true"" count=""0"" />
</StiSerializer>";
  #endregion

        
        /// <summary>
        /// 生成新的模板
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public override string GenerateNewTemplate(IPrintable printable, string fileName)
        {
            // A printable that implements both interfaces is treated as a label.
            if (printable is ILabelPrintable)
            {
                return GenerateNewTemplate(printable as ILabelPrintable, fileName);
            }
            else if (printable is IBillPrintable)
            {
                return GenerateNewTemplate(printable as IBillPrintable, fileName);
            }
            // For a printable of neither kind, no file is written and an empty string is returned.
            return "";
        }

        private string GenerateNewTemplate(ILabelPrintable printable, string fileName)
        {
            string columns = string.Empty;
            // Labels are flat, so the property list is requested without an entity type.
            foreach (var property in printable.GetPropertys(null))
            {
                columns += Column.FormatArgs(property, "System.String");
            }

            string path = GetPath();
            string file = System.IO.Path.Combine(path, GetFileFullName(fileName));
            // PathData receives the current data folder here, but UpdateCsvDataPath replaces it
            // with the template's folder before each use.
            string templateContent = NewTemplate.FormatArgs(path, printable.Separator, columns);
            System.IO.File.WriteAllText(file, templateContent);
            return file;
        }

        private string GenerateNewTemplate(IBillPrintable billPrintSource, string fileName)
        {
            //创建列表
            string dataSources = string.Empty;
            string relations = string.Empty;
            string path = GetPath();
            // Refs 0 and 1 belong to the report and the dictionary inside the template, so the
            // database takes 2 and GenerateTemplate numbers everything after it.
            int databasePathIndex = 2;
            string database = Databases.FormatArgs(databasePathIndex, path, billPrintSource.Separator);
            GenerateTemplate(ref dataSources, ref relations, billPrintSource, billPrintSource.EntityType, ref databasePathIndex);
            // After the recursion, index holds the last Ref used. Example: a bill with one child
            // list, whose type has no lists of its own, gives database 2, parent source 3, child
            // source 4 and relation 5, so the page, watermark and printer settings get 6, 7 and 8.
            string templateContent = NewBillTemplate.FormatArgs(database, dataSources, relations, databasePathIndex + 1, databasePathIndex + 2, databasePathIndex + 3);
            string file = System.IO.Path.Combine(path, GetFileFullName(fileName));
            System.IO.File.WriteAllText(file, templateContent);
            return file;
        }

        /// <summary>
        /// Depth-first walk of entityType and its list properties. It appends one data source per
        /// type and one relation per list, and advances index so every Ref is unique. A data source
        /// is numbered before its children, but a relation only after its child subtree, which is
        /// why childIndex is read before recursing.
        /// </summary>
        private void GenerateTemplate(ref string dataSources, ref string relations, IBillPrintable billPrintSource, Type entityType, ref int index)
        {
            #region 数据源
            // This is the Ref of this type's data source; parentIndex keeps it for the relations
            // that are built after the children have consumed more numbers.
            index++;
            var parentIndex = index;
            string columns = string.Empty;
            foreach (var property in billPrintSource.GetPropertys(entityType))
            {
                columns += Column.FormatArgs(property, "System.String");
            }
            // The data source is named by the type name, which is also the CSV file name
            // GenerateDataFiles writes, so the two must stay in step.
            dataSources += DataSource.FormatArgs(entityType.Name, index, columns);
            #endregion
            #region 创建列表与实体的关联关系
            // Managed entities take their lists and parent links from entity metadata; other types
            // fall back to reflection and key attributes.
            if (entityType.IsSubclassOf(typeof(DataEntity)))
            {
                var listDefineProperties = ((IServiceResolver)AppRuntime.Service).Resolve<PrintableController>().GetListManagedPropertys(entityType);
                // Only names that the printable requests and that are also defined as managed list
                // properties produce a data source; the others are skipped silently.
                foreach (var listPropertyName in billPrintSource.GetListPropertys(entityType))
                {
                    var listDefine = listDefineProperties.FirstOrDefault(p => p.Name == listPropertyName);
                    if (listDefine != null)
                    {
                        // The child type's repository metadata supplies the property that points
                        // back to the parent. Any missing link in this chain yields null and the
                        // ValidationException below.
                        var refPropertyInfo = ((RepositoryBase)RepositoryFactory.Find(listDefine.ItemType))?.EntityMeta?.FindParentReferenceProperty()?.ManagedProperty as IRefEntityProperty;

                        if (refPropertyInfo == null)
                        {
                            throw new ValidationException("实体类型：{0} 找不到父（Parent）的托管属性".L10nFormat(listDefine.ItemType.FullName));
                        }

                        //从属列名
                        var column = refPropertyInfo.RefIdProperty.Name;

                        // The child's data source takes the next Ref, because the recursive call
                        // increments index before doing anything else.
                        int childIndex = index + 1;
                        GenerateTemplate(ref dataSources, ref relations, billPrintSource, listDefine.ItemType, ref index);
                        #region 创建实体与复杂列表的关联关系
                        index++;
                        // The relation links the child's reference id column to the parent's Id
                        // column.
                        relations += Relation.FormatArgs(entityType.Name, index, column, childIndex, entityType.Name + listDefine.ItemType.Name, nameof(DataEntity.Id), parentIndex);
                        #endregion
                    }
                }
            }
            #endregion
            #region 创建普遍对象列表项关联关系
            else
            {
                // Collects the element types already used, because data sources and CSV files are
                // named by type, so two lists of one type would clash.
                List<string> relationNames = new List<string>();
                foreach (var listPropertyName in billPrintSource.GetListPropertys(entityType))
                {
                    // Names without a matching public property, or whose property type has no
                    // generic argument, are skipped.
                    PropertyInfo listProperty = entityType.GetProperty(listPropertyName);
                    if (listProperty == null)
                        continue;

                    // The first generic argument is taken as the item type, e.g. Order for
                    // List<Order>.
                    var relationType = listProperty.PropertyType.GetGenericArguments().FirstOrDefault();
                    if (relationType == null)
                        continue;

                    if (relationNames.Any(p => p == relationType.FullName))
                        throw new Exception("实体：{0} 不允许存在多个类型：{1} 的子列表".L10nFormat(entityType.FullName, relationType.FullName));
                    relationNames.Add(relationType.FullName);

                    int childIndex = index + 1;
                    GenerateTemplate(ref dataSources, ref relations, billPrintSource, relationType, ref index);
                    #region 创建实体与简单列表的关联关系

                    // Key columns come from attributes: KeyAttribute on the parent type and
                    // ParentKeyAttribute on the child type. Their Name values become the parent
                    // and child columns of the relation.
                    var parentKeyAttribute = entityType.GetCustomAttribute<KeyAttribute>();
                    if (parentKeyAttribute == null)
                        throw new Exception("实体：{0} 未标记主键特性：{1}".L10nFormat(entityType.FullName, nameof(KeyAttribute)));

                    var childKeyAttribute = relationType.GetCustomAttribute<ParentKeyAttribute>();
                    if (childKeyAttribute == null)
                        throw new Exception("实体：{0} 未标记父主键特性：{1}".L10nFormat(relationType.FullName, nameof(ParentKeyAttribute)));

                    // The relation's Ref is taken only after the whole child subtree has been
                    // numbered.
                    index++;
                    relations += Relation.FormatArgs(entityType.Name, index, childKeyAttribute.Name, childIndex, entityType.Name + relationType.Name, parentKeyAttribute.Name, parentIndex);
                    #endregion
                }
            }
            #endregion
        }

        public override string Extension => ".sied";
        /// <summary>
        /// Template path of the current designer session, set by ShowDesigner and used by the
        /// static Stimulsoft event handlers, which receive no path of their own.
        /// </summary>
        protected string FilePath { get; private set; }
        /// <summary>
        /// 展示设计器
        /// </summary>
        /// <param name="filePath"></param>
        public override void ShowDesigner(string filePath, Action completeCallBack)
        {
            // Opens the template in the Stimulsoft WPF designer inside a workbench dialog. Saving
            // from the designer writes to FilePath. Closing with result 0 saves the report and
            // calls completeCallBack; any other close asks for confirmation and then deletes the
            // template file.
            ValidateFilePath(filePath);
            FilePath = filePath;
            try
            {
                // PathData is pointed at the template's folder before loading, so the designer
                // reads the CSV files from there.
                UpdateCsvDataPath(filePath);
                Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();
                report.Load(FilePath);
                // These events are static and shared by every designer, so they are unsubscribed
                // in the finally block.
                Stimulsoft.Report.StiOptions.Engine.GlobalEvents.SavingReportInDesigner += GlobalEvents_SavingReportInDesigner;
                Stimulsoft.Report.StiOptions.Engine.GlobalEvents.LoadingReportInDesigner += GlobalEvents_LoadingReportInDesigner;
                Stimulsoft.Report.StiOptions.Engine.GlobalEvents.ClosingDesigner += GlobalEvents_ClosingDesigner;
                //展示
                var designer = new Stimulsoft.Report.WpfDesign.StiWpfDesignerControl();
                designer.Report = report;
                // The culture comes from the DevCulture setting, with zh-CN used when the setting
                // is absent.
                report.Culture = AppRuntime.Config.Get<string>("DevCulture", "zh-CN");
                ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), designer, w =>
                {
                    w.Title = "设计模板";
                    w.Width = System.Windows.SystemParameters.PrimaryScreenWidth - 100;
                    w.Height = System.Windows.SystemParameters.PrimaryScreenHeight - 100;
                    w.Closing += (o, e) =>
                    {
                        // Result 0 is handled as the confirming close: the report is saved back to
                        // filePath, and only then is completeCallBack called.
                        if (w.Result == 0)
                        {
                            try
                            {
                                report.Save(filePath);
                                completeCallBack();
                            }
                            catch (Exception ex) 
                            {
                                ex.Alert();
                                // A failed save keeps the window open, so the design is not lost.
                                e.Cancel = true;
                                return;
                            }
                        }
                        else
                        {
                            if (!ClientRuntime.MessageService.AskQuestion("直接退出将不会保存数据，是否退出？"))
                            {
                                e.Cancel = true;
                                return;
                            }
                            else
                            {
                                // A confirmed exit detaches the report from the designer and
                                // deletes the template file at filePath.
                                designer.Report = null;
                                System.IO.File.Delete(filePath);
                                e.Cancel = false;
                            }
                        }
                    };
                });
            }
            catch (Exception)
            {
                // Any failure while preparing or showing the designer ends the call quietly,
                // without calling completeCallBack.
                return;
            }
            finally
            {
                Stimulsoft.Report.StiOptions.Engine.GlobalEvents.SavingReportInDesigner -= GlobalEvents_SavingReportInDesigner;
                Stimulsoft.Report.StiOptions.Engine.GlobalEvents.LoadingReportInDesigner -= GlobalEvents_LoadingReportInDesigner;
                Stimulsoft.Report.StiOptions.Engine.GlobalEvents.ClosingDesigner -= GlobalEvents_ClosingDesigner;
            }
        }

        private void GlobalEvents_LoadingReportInDesigner(object sender, Stimulsoft.Report.Design.StiLoadingObjectEventArgs e)
        {
            // Marks the loading as handled by this class.
            e.Processed = true;
        }

        private void GlobalEvents_SavingReportInDesigner(object sender, Stimulsoft.Report.Design.StiSavingObjectEventArgs e)
        {
            // Marks the saving as handled and writes the designer's current report to FilePath
            // instead.
            e.Processed = true;
            var designer = sender as Stimulsoft.Report.WpfDesign.StiWpfDesignerControl;
            if (designer != null && designer.Report != null)
            {
                designer.Report.Save(FilePath);
            }
        }
        private void GlobalEvents_ClosingDesigner(object sender, CancelEventArgs e)
        {
            var designer = sender as Stimulsoft.Report.WpfDesign.StiWpfDesignerControl;
            if (designer != null && designer.Report != null)
            {
                // A close that another handler has already cancelled saves nothing.
                if (!e.Cancel)
                {
                    designer.Report.Save(FilePath);
                    designer.Report = null;
                }
            }
        }

        /// <summary>
        /// 打印报表
        /// </summary>
        /// <param name="filePath">模板文件</param>
        /// <param name="printerName">打印机</param>
        /// <param name="copies"></param>
        public override void
            Print(IPrintable printable, string filePath, string printerName, Func<IEnumerable<dynamic>> datas, Action completeCallBack, short copies = 1)
        {
            // Runs the print pipeline in order: regenerate the CSV data, point the template at its
            // own folder, then load, compile, render and print. datas is invoked once here.
            ValidateFilePath(filePath);
            PrinterSettings printerSettings = ValidatePrinter(printerName);
            // The copy count comes from the caller; Collate makes a multi-copy print come out as
            // complete sets.
            printerSettings.Copies = copies;
            printerSettings.Collate = true;
            // The data must be written before loading, because the report reads the CSV files when
            // it renders.
            GenerateDataFile(printable, datas.Invoke());
            UpdateCsvDataPath(filePath);
            StiReport report = new StiReport();
            report.Culture = AppRuntime.Config.Get<string>("DevCulture", "zh-CN");
            report.Load(filePath);
            report.Compile();
            report.Render(false);
            report.Print(false, printerSettings);
            report.Dispose();
            // This is reached only when every step has succeeded; exceptions propagate to the
            // caller.
            completeCallBack();
        }

        /// <summary>
        /// 更新模板文件中的数据文件地址为正确的地址
        /// 文件读取时，需要使用和本机相关的文件地址
        /// 在设置模板里选择的文件地址在不同机器上不一定通用
        /// </summary>
        /// <param name="filePath"></param>
        public override void UpdateCsvDataPath(string filePath)
        {
            // Every PathData element is replaced, whatever it held, by the folder containing the
            // template, so the data is read from next to the template itself. The pattern is
            // non-greedy, so several PathData elements are each replaced separately.
            FileInfo mrtFile = new FileInfo(filePath);
            var mrtText = System.IO.File.ReadAllText(filePath);
            var reg = new System.Text.RegularExpressions.Regex("<PathData>(.*?)</PathData>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            mrtText = reg.Replace(mrtText, "<PathData>" + mrtFile.DirectoryName + "</PathData>");
            System.IO.File.WriteAllText(filePath, mrtText);
        }

        /// <summary>
        /// 根据当前数据生成数据
        /// </summary>
        public override string GenerateDataFile(IPrintable printable, IEnumerable<dynamic> datas)
        {
            // Old CSV files are cleared first, so no data from a previous print survives.
            ClearCsvFile();
            string path = GetPath();
            if (printable is ILabelPrintable)
            {
                return base.GenerateDataFile(printable, datas);
            }
            else if (printable is IBillPrintable)
            {
                return GenerateDataFile(printable as IBillPrintable, datas);
            }
            // For a printable of neither kind, nothing is written and the data folder is returned.
            return path;
        }

        /// <summary>
        /// 生成打印数据（单据类）
        /// </summary>
        /// <param name="printable"></param>
        /// <param name="datas"></param>
        protected virtual string GenerateDataFile(IBillPrintable printable, IEnumerable<dynamic> datas)
        {
            // Returns the data folder rather than a single file, because a bill writes one CSV
            // file per type.
            string file = GetPath();

            if (printable == null)
                throw new ArgumentNullException(nameof(printable));

            if (datas == null)
                throw new ArgumentNullException(nameof(datas));

            GenerateDataFiles(printable, datas);
            return file;
        }
        
        /// <summary>
        /// Writes '&lt;TypeName&gt;.csv' for datas, then recurses into each list property. The
        /// children of all entities are merged into one list per property, so each child type gets
        /// one file. dataType is the fallback type for an empty list; when datas has items, the
        /// first item's runtime type replaces it.
        /// </summary>
        protected virtual void GenerateDataFiles(IBillPrintable printable, IEnumerable<dynamic> datas, Type dataType = null)
        {
            if (datas.Count() > 0)
            {
                dataType = datas.FirstOrDefault().GetType();
            }

            if (datas == null || dataType == null)
                return;

            string data = string.Empty;
            #region 数据
            // The header is built from these names after the rows are assembled, but it is written
            // above them.
            var properties = printable.GetPropertys(dataType);
            foreach (object entity in datas)
            {
                data += printable.ConverterData(entity);
                // Trailing separators are trimmed before each newline; earlier rows already end in
                // a newline, so only the current row is affected.
                data = data.TrimEnd(printable.Separator);
                data += "\n";
            }
            #endregion
            #region 表头
            string header = string.Empty;
            properties.ForEach(p => header += p + printable.Separator);
            header = header.TrimEnd(printable.Separator);
            header += "\n";
            #endregion

            // The file name matches the data source name that GenerateTemplate gives the type.
            System.IO.File.WriteAllText(System.IO.Path.Combine(GetPath(), "{0}.csv".FormatArgs(dataType.Name)), header + data, System.Text.Encoding.UTF8);

            #region 解析列表属性
            if (dataType.IsSubclassOf(typeof(DataEntity)))
            {
                var listDefineProperties = ((IServiceResolver)AppRuntime.Service).Resolve<PrintableController>().GetListManagedPropertys(dataType);
                foreach (var listPropertyName in printable.GetListPropertys(dataType))
                {
                    var listDefine = listDefineProperties.FirstOrDefault(p => p.Name == listPropertyName);
                    if (listDefine != null)
                    {
                        var listValue = new List<dynamic>();
                        foreach (dynamic entity in datas)
                        {
                            // The children of every parent are appended in parent order, so one
                            // child CSV holds all of them and the relation column tells them
                            // apart.
                            var childEntities = (entity as DataEntity).GetLazyList(listDefine, null);
                            listValue.AddRange(childEntities.Cast<dynamic>());
                        }

                        // ItemType is passed as the fallback, so an empty child list still
                        // produces a header-only file.
                        GenerateDataFiles(printable, listValue, listDefine.ItemType);
                    }
                }
            }
            #endregion
            #region 解析复杂对象类型列表属性
            else
            {
                foreach (var listPropertyName in printable.GetListPropertys(dataType))
                {
                    var listProperty = dataType.GetProperty(listPropertyName);
                    List<dynamic> listValue = new List<dynamic>();
                    foreach (var entity in datas)
                    {
                        // Null values, and values that cannot be converted to
                        // IEnumerable<dynamic>, are skipped.
                        var propertyValue = listProperty.GetValue(entity) as IEnumerable<dynamic>;
                        if (propertyValue != null)
                        {
                            listValue.AddRange(propertyValue);
                        }
                    }
                    // The child type is taken from the first child item. If no entity has items,
                    // the list's element type is used, so a header-only file is still written.
                    GenerateDataFiles(printable, listValue, listProperty?.PropertyType.GetGenericArguments().FirstOrDefault());
                }
            }
            #endregion
        }
    }
}

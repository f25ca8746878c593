/*
 * Prepares label template files before printing and maps delimited text data onto BarTender
 * substrings. SupplementPrintTemplate leaves .btw files alone and passes any other file to
 * PrintByXml. PrintByXml adds a CSV data source entry to an empty Databases element and saves the
 * file in place. PullDataFromCsv reads a header row and data rows split on '|' and assigns the
 * matching values to named substrings of a label format.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace CYVIVO.Wpf.MES.Security;

public partial class PrintTemplateHelper
{
    /// <summary>
    ///补充模板打印字段
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public static bool SupplementPrintTemplate(string filePath, char separator = '|')
    {
        // The extension check ignores case, so ".BTW" is skipped as well.
        if (!Path.GetExtension(filePath).Equals(".btw", StringComparison.OrdinalIgnoreCase))
        {
            //xml
            PrintByXml(filePath, separator);
        }
        return false;
    }

    /// <summary>
    /// 补充模板打印字段(Xml)
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="separator"></param>
    private static void PrintByXml(string filePath, char separator = '|')
    {
        var document = XDocument.Load(filePath);
        XElement databasesElement = document.Descendants("Databases").FirstOrDefault();
        //databases元素存在，且没有数据库
        if (databasesElement != null && databasesElement.Elements().Count() == 0)
        {
            // The separator passed in is written as the CSV separator; the certificate helper
            // passes its printable's own Separator.
            XElement dataElement = new XElement("data",
                new XAttribute("Ref", "-1"),
                new XAttribute("type", "Stimulsoft.Report.Dictionary.StiCsvDatabase"),
                new XAttribute("isKey", "true"),
                new XElement("Alias", "data"),
                new XElement("Key"),
                new XElement("Name", "data"),
                new XElement("PathData", @"E:\...\Templates"),
                new XElement("Separator", separator));

            databasesElement.Add(dataElement);
            // Keeps the count attribute in step with the single element just added.
            databasesElement.SetAttributeValue("count", "1");
            document.Save(filePath);
        }
    }



    /// <summary>
    /// btw估计模板 根据csv数据填入
    /// </summary>
    /// <param name="format"></param>
    /// <param name="dataPath"></param>
    /// <returns></returns>
    private static Seagull.BarTender.Print.LabelFormatDocument PullDataFromCsv(string dataPath, Seagull.BarTender.Print.LabelFormatDocument format)
    {
        // The file needs at least a header line, since index 0 is read unconditionally.
        var csvLines = File.ReadAllLines(dataPath);

        var headers = csvLines[0].Split('|');
        var dataDictionary = new Dictionary<string, string>();

        for (int i = 1; i < csvLines.Length; i++)
        {
            var values = csvLines[i].Split('|');
            // Values beyond the header count are ignored, and later rows overwrite earlier ones,
            // so the last row wins for each column.
            for (int j = 0; j < headers.Length && j < values.Length; j++)
            {
                dataDictionary[headers[j]] = values[j];
            }
        }

        // 遍历标签格式中的块名和变量数据
        foreach (var blockFormat in format.SubStrings)
        {
            // 遍历传入变量集合，替换对应的变量内容
            if (blockFormat != null && dataDictionary.TryGetValue(blockFormat.Name, out var data))
            {
                blockFormat.Value = data;
            }
        }
        return format;
    }
}

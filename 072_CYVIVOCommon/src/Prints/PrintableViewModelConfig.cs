/*
 * Adds validation to PrintableViewModel: the report name, name and file name are required, and a
 * handler rule checks that the file name can really be used. The handler resolves the name against
 * the application base directory and, if the result stays in that directory, creates and then
 * deletes a throwaway .txt file so the file system itself rejects unusable names.
 */
using System;
using System.IO;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
namespace CYVIVO.Common.Prints
{
    /// <summary>
    /// 表格模型打印模板编辑模型
    /// </summary>
    internal class PrintableViewModelConfig : EntityConfig<PrintableViewModel>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            //模板编辑类型不为空
            rules.AddRule(PrintableViewModel.ReportNameProperty,new RequiredRule());
            //模板名称不为空
            rules.AddRule(PrintableViewModel.NameProperty,new RequiredRule());
            //模板文件名不为空
            rules.AddRule(PrintableViewModel.FileNameProperty,new RequiredRule());
            //避免文件名中含有不合法的字符
            rules.AddRule(new HandlerRule
            {
                Handler = (o,e) =>
                {
                    var target = o as PrintableViewModel;
                    var path = string.Empty;
                    try
                    {
                        var baseDir = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
                        var candidate = Path.GetFullPath(Path.Combine(baseDir, target.FileName + ".txt"));
                        var candidateDir = Path.GetDirectoryName(candidate) ?? string.Empty;
                        // Trailing separators are trimmed because BaseDirectory may end in one
                        // while GetDirectoryName's result does not; for example FileName "sub/a"
                        // resolves under baseDir/sub, which differs from baseDir, so the rule
                        // fails.
                        if (!string.Equals(
                                candidateDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar),
                                baseDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar),
                                StringComparison.Ordinal))
                        {
                            e.BrokenDescription = StringExtension.L10N("文件名不能包含下列任何字符：\n\\/:*?\" <>| ");
                            return;
                        }
                        // An existing file already proves the name is valid; it is left untouched.
                        if (File.Exists(candidate))
                        {
                            return;
                        }
                        // path is assigned only here, after the existence check, so the finally
                        // block deletes a file this handler created and never one that was already
                        // there.
                        path = candidate;
                        using (var fs = File.Create(path))
                        { }
                    }
                    catch (Exception ex)
                    {
                        // Any failure to resolve or create the path, such as a name the file
                        // system refuses, is reported with the same character hint followed by the
                        // exception's own message.
                        e.BrokenDescription = StringExtension.L10N("文件名不能包含下列任何字符：\n\\/:*?\" <>| ") + ex.Message;
                    }
                    finally
                    {
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }
                    }
                }
            });
        }
    }
}

/*
 * Adds validation rules for ProdNoteFileProcess and maps it to the PROD_NOTE_F_PROC table with
 * phantoms enabled.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Common;
using System.Linq.Expressions;

namespace CYVIVO.ESop.ProdNoteFiles
{
	public class ProdNoteFileProcessConfig : EntityConfig<ProdNoteFileProcess>
	{

		protected override void AddValidations(IValidationDeclarer rules)
		{
			rules.AddRule(ProdNoteFileProcess.ProcessProperty, new Domain.Validation.RequiredRule());

			// This rule fails when the combination of ProdNoteFileId and ProcessId repeats, for
			// example file 5 with process 12 added twice. The message goes through L10N.
			rules.AddRule(new Domain.Validation.NotDuplicateRule
			{
				Properties = { ProdNoteFileProcess.ProdNoteFileIdProperty,ProdNoteFileProcess.ProcessIdProperty },
				MessageBuilder=e=>"通知文件与工序关系不能重复添加。".L10N()
			});
		}

		protected override void ConfigMeta()
		{
			Meta.MapTable("PROD_NOTE_F_PROC").MapAllProperties();

			Meta.EnablePhantoms();
		}
	}
}

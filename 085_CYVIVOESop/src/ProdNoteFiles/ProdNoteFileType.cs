/*
 * Lists two kinds of production note file, with fixed underlying values 0 and 1.
 */
using System.ComponentModel.DataAnnotations;
using CYVIVO.ObjectModel;

using CYVIVO.Common;

namespace CYVIVO.ESop.ProdNoteFiles
{
	public enum ProdNoteFileType
	{
		[Label("通用")]
		General=0,

		[Label("专用")]
		Special=1,
	}
}

/*
 * Serializable label-printing type for StandardDocument that adds no members to its LabelPrintable
 * base.
 */
using System;
using System.ComponentModel;
using CYVIVO.Core.Inspections;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;

namespace CYVIVO.QMS.StandardDocuments
{
	[DisplayName("标准文档编号打印")]
	[Serializable]
	public class DocPrintable : LabelPrintable<StandardDocument>
	{
	}
}

/*
 * Declares the document template as a serializable root entity with no members beyond those of
 * DocumentBase.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.ReportServerCore.Documents;
using CYVIVO.Documents;

namespace CYVIVO.ReportServerCore.DocumentTemplates
{
    [Serializable]
    [RootEntity]
    [Label("文档模板")]
    public class DocumentTemplate : DocumentBase
    {
    }
}

/*
 * Defines a child row belonging to a StandardDocument and maps it to a table. The row stores its
 * parent's id through a parent-kind reference property and exposes the parent entity through a
 * second property registered on that id, so both read and write through the base class's ref
 * helpers. StandardDocRecordConfig maps every property to QMS_STD_DOC_RECORD.
 */
using CYVIVO.Items;
using CYVIVO.Tech;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Core;
using CYVIVO.Equipments;
using CYVIVO.QMS.Standards;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.QMS.Configs;

namespace CYVIVO.QMS.StandardDocuments
{
    [ChildEntity()]
    [Serializable]
    public class StandardDocRecord : StandardDocBaseRecord
    {
        [Label("标准文档")]
        public static readonly IRefIdProperty StandardDocumentIdProperty = P<StandardDocRecord>.RegisterRefId(e => e.StandardDocumentId, ReferenceType.Parent);
		    public double StandardDocumentId
        {
            // Unlike the nullable ids on StandardDocument, this is cast to a non-nullable double,
            // so a record is expected to always carry its parent's id.
            get { return (double)GetRefId(StandardDocumentIdProperty); }
            set { SetRefId(StandardDocumentIdProperty, value); }
        }

        public static readonly RefEntityProperty<StandardDocument> StandardDocumentProperty = P<StandardDocRecord>.RegisterRef(e => e.StandardDocument, StandardDocumentIdProperty);
        public StandardDocument StandardDocument
        {
            get { return GetRefEntity(StandardDocumentProperty); }
            set { SetRefEntity(StandardDocumentProperty, value); }
        }
    }

    internal class StandardDocRecordConfig : EntityConfig<StandardDocRecord>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_STD_DOC_RECORD")
                .MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

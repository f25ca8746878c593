/*
 * Declares a child entity that inherits every property of LawnDetail and stores it in the same
 * QUALITY_EXCEPTIONS_LAWN_DEL table, using the same column rules as the LawnDetail configuration,
 * so both types share one table layout.
 */
using System;
using CYVIVO.Core;
using CYVIVO.Domain;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.QualityExceptions.Lawns
{
    [Serializable]
    [ChildEntity]
    [Label("日报卷号明细")]
    public class LawnDetailAll : LawnDetail
    {
        public LawnDetailAll()
            : base()
        {

        }
    }

    class QualityExceptionsLawnDetailAllConfig : EntityConfig<LawnDetailAll>
    {
        protected override void ConfigMeta()
        {
            // The four work-group and tufting-machine properties get no column, and the tufting
            // work-group code and name below are also left unmapped, so none of these six values
            // is persisted through this table.
            Meta.MapTable("QUALITY_EXCEPTIONS_LAWN_DEL")
                .MapAllPropertiesExcept(LawnDetail.WorkGroupNameProperty, LawnDetail.WorkGroupCodeProperty, LawnDetail.TuftingMachineCodeProperty, LawnDetail.TuftingMachineNameProperty);
            Meta.Property(LawnDetail.TuftingWorkGroupCodeProperty).DontMapColumn();
            Meta.Property(LawnDetail.TuftingWorkGroupNameProperty).DontMapColumn();
            Meta.Property(LawnDetail.LabelNoProperty).ColumnMeta.HasLength(4000);
            Meta.Property(LawnDetail.DefectDescriptionProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }

    }
}

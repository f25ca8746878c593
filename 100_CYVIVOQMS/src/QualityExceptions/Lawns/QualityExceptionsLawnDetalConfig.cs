/*
 * Maps LawnDetail to the QUALITY_EXCEPTIONS_LAWN_DEL table, leaving the work-group and
 * tufting-machine properties and the tufting work-group code and name without columns, and giving
 * label number and defect description a length of 4000.
 */
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Common;

namespace CYVIVO.QMS.QualityExceptions.Lawns
{
    class QualityExceptionsLawnDetalConfig : EntityConfig<LawnDetail>
    {
        protected override void ConfigMeta()
        {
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

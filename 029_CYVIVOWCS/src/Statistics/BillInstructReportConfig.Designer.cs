using System;
using System.Data.Common;
using System.Linq.Expressions;

using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.ObjectModel;

using CYVIVO.WCS.Statistics;
using CYVIVO.WCS.Instructs;

namespace CYVIVO.WCS.Statistics
{
    // Config for BillInstructReport
    internal class BillInstructReportConfig : EntityConfig<BillInstructReport>
    {
      // 配置实体的元数据
        protected override void ConfigMeta()
        {
            var pile_code = RepositoryFactory.Find<InstructOperate>().EntityMeta.Property(InstructOperate.PalletBarcodeProperty).ColumnMeta.ColumnName;
            var length_time = RepositoryFactory.Find<CYVIVO.Inventory.Task.TaskManagement>().EntityMeta.Property(CYVIVO.Inventory.Task.TaskManagement.LengthTimeProperty).ColumnMeta.ColumnName;
            var func = new Func<IQuery>(() =>
            {
                return Query("wcs_billinstructreport", "BillInstructReport", null);
            });
            Meta.MapView(func).MapAllProperties();
        }
    }
}

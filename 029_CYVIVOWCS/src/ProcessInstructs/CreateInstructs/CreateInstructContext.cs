using Newtonsoft.Json;

using CYVIVO.Core.Common;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;
using CYVIVO.WCS.Commom;
using CYVIVO.WCS.Commom.Datas;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CYVIVO.WCS.ProcessInstructs.CreateInstructs
{
    /// <summary>
    /// 创建指令上下文
    /// </summary>
    public class CreateInstructContext
    {
        /// <summary>
        /// 创建指令
        /// </summary>
        private readonly CreateInstructStrategy _createInstructStrategy;

        /// <summary>
        /// 根据操作类型创建对应创建指令逻辑
        /// </summary>
        /// <param name="operationType"></param>
        public CreateInstructContext(OperationType operationType, double warehouseId, string lpn, string startAddr, Pile pile)
        {
            // The strategy is found by naming convention: operation type Move resolves to
            // CreateMove in this namespace, through any name of the operation type (the enum has
            // aliases, e.g. Putaway and PutOn). A type without a matching class leaves type null
            // and the constructor fails.
            string nameSpace = MethodBase.GetCurrentMethod().DeclaringType.Namespace;
            Type type = Enum.GetNames(typeof(OperationType)).Where(n => Enum.Parse<OperationType>(n) == operationType)
                .Select(n => System.Type.GetType($"{nameSpace}.Create{n}")).FirstOrDefault(t => t != null);
            // Every strategy must expose a public constructor taking (double, string, string,
            // Pile) in this order, or Activator cannot build it.
            _createInstructStrategy = Activator.CreateInstance(type, new object[] { warehouseId, lpn, startAddr, pile
            }) as CreateInstructStrategy;
        }

        public void CreateInstruct(List<TaskManagement> tasks, InstructRequestData instructData = null)
        {
            _createInstructStrategy.HandleInstruct(tasks, instructData);
        }


    }
}

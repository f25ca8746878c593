using CYVIVO.Inventory.Task;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace CYVIVO.WCS.ProcessInstructs.FinishInstructs
{
	/// <summary>
	/// 完成指令上下文
	/// </summary>
	public class FinishInstructContext
	{
		private readonly FinihsInstructStrategy _finishInstructStrategy;

		public FinishInstructContext(OperationType operationType, double warehouseId, string lpn, string actualDestAddr)
		{
			// The type name is built from this namespace, for example ".FinishCheckBack" for
			// CheckBack; a missing class makes Type.GetType return null and construction fails.
			var strategyName = MethodBase.GetCurrentMethod().DeclaringType.Namespace + ".Finish" + operationType.ToString();//从枚举中获取指令的类型
			var strategy = Type.GetType(strategyName);
			// The strategy must have a public constructor taking (double, string, string).
			_finishInstructStrategy = Activator.CreateInstance(strategy, warehouseId, lpn, actualDestAddr) as FinihsInstructStrategy;
		}

		public void FinishInstruct(double instructId,List<TaskManagement>tasks)
		{
			_finishInstructStrategy.HandleInstruct(instructId, tasks);
		}
	}
}

using CYVIVO.Inventory.Task;
using System;
using System.Collections.Generic;
using System.Linq;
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
			// CheckBack, from whichever of the value's names (the enum has aliases) has a class; a
			// missing class leaves strategy null and construction fails.
			var strategy = Enum.GetNames(typeof(OperationType)).Where(n => Enum.Parse<OperationType>(n) == operationType)//从枚举中获取指令的类型
				.Select(n => Type.GetType(MethodBase.GetCurrentMethod().DeclaringType.Namespace + ".Finish" + n)).FirstOrDefault(t => t != null);
			// The strategy must have a public constructor taking (double, string, string).
			_finishInstructStrategy = Activator.CreateInstance(strategy, warehouseId, lpn, actualDestAddr) as FinihsInstructStrategy;
		}

		public void FinishInstruct(double instructId,List<TaskManagement>tasks)
		{
			_finishInstructStrategy.HandleInstruct(instructId, tasks);
		}
	}
}

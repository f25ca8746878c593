using System;

namespace CYVIVO.Wpf.Behaviors
{
    /// <summary>
    /// 视图的操作步骤记录：每个改动是一步；MultipleStep 之内的改动（如排序命令的移动与保存）合为一步
    /// </summary>
    public class MementoViewBehavior : ViewBehavior
    {
        private int _multipleStep;

        /// <summary>记录的步数</summary>
        public int StepsCount { get; private set; }

        /// <summary>是否在合并的一步之中</summary>
        public bool IsInMultipleStep => _multipleStep > 0;

        /// <summary>记录一步（合并的一步之内只在结束时记一次）</summary>
        public void RecordStep()
        {
            if (_multipleStep == 0) this.StepsCount++;
        }

        /// <summary>开始合并的一步，释放时结束并记录</summary>
        public IDisposable MultipleStep()
        {
            _multipleStep++;
            return new Step(this);
        }

        private sealed class Step : IDisposable
        {
            private MementoViewBehavior _owner;

            public Step(MementoViewBehavior owner) { _owner = owner; }

            public void Dispose()
            {
                if (_owner == null) return;
                if (--_owner._multipleStep == 0) _owner.RecordStep();
                _owner = null;
            }
        }
    }
}

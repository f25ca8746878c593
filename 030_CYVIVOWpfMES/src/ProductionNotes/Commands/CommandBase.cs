using System;
using System.CodeDom.Compiler;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.Commands {
    public class CommandBase : ICommand {

        /// <summary>
        /// Check if you can execute this command.
        /// </summary>
        private readonly Func<object, bool> _canExecute;

        /// <summary>
        /// Create an execution action.
        /// </summary>
        private readonly Action<object> _execute;

        public CommandBase(Action<object> execute) : this(execute, null) { }

        public CommandBase(Action<object> execute, Func<object, bool> canExecute) {
            if (execute == null) { throw new ArgumentNullException("execute"); }

            _execute = execute;

            // A null canExecute becomes an always-true predicate, so CanExecute never needs a null
            // check.
            _canExecute = canExecute ?? (x => true);
        }

        /// <summary>
        /// After refreshing the command: If false is returned, the control is not available.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public virtual bool CanExecute(object parameter) {
            return _canExecute(parameter);
        }

        /// <summary>
        /// Click and execute the command logic.
        /// </summary>
        /// <param name="parameter"></param>
        public virtual void Execute(object parameter) {
            _execute(parameter);
        }

        /// <summary>
        /// Refresh instruction
        /// </summary>
        public event EventHandler CanExecuteChanged {
            // Handlers go to CommandManager.RequerySuggested, so WPF re-queries CanExecute on its
            // own input and focus changes; this class keeps no handler list.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Refresh instruction
        /// </summary>
        public void Refresh() {
            // This asks every command hooked to RequerySuggested to re-query, not only this one.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}

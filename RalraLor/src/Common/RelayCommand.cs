/*
 * ICommand types that wrap delegates for WPF command bindings. The plain form ignores the command
 * parameter when executing, while the generic form casts it to T for both execute and can-execute.
 * Without a predicate a command can always execute.
 */
using System;
using System.Windows.Input;

namespace RalraLor.Common
{
    public class RelayCommand : ICommand
    {
        private readonly Action _Execute;
        private readonly Predicate<object> _CanExecute;

        public RelayCommand(Action execute) : this(execute, null) { }

        public RelayCommand(Action execute, Predicate<object> canExecute)
        {
            // A null action is rejected at construction, so Execute never invokes null.
            _Execute = execute ?? throw new ArgumentNullException("execute");
            _CanExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        { return _CanExecute == null || _CanExecute(parameter); }

        /// <summary>
        /// Raised only through OnCanExecuteChanged from a subclass; bound controls query CanExecute
        /// again when it fires.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// The parameter is discarded here; only the predicate receives it.
        /// </summary>
        public void Execute(object parameter)
        { _Execute(); }

        protected void OnCanExecuteChanged()
        { CanExecuteChanged?.Invoke(this, EventArgs.Empty); }
    }

    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _Execute;
        private readonly Predicate<T> _CanExecute;

        public RelayCommand(Action<T> execute) : this(execute, null) { }

        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
        {
            _Execute = execute ?? throw new ArgumentNullException("execute");
            _CanExecute = canExecute;
        }

        /// <summary>
        /// A parameter not of type T throws on the cast, and null throws for a non-nullable
        /// value-type T.
        /// </summary>
        public bool CanExecute(object parameter)
        { return _CanExecute == null || _CanExecute((T)parameter); }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        { _Execute((T)parameter); }

        protected void OnCanExecuteChanged()
        { CanExecuteChanged?.Invoke(this, EventArgs.Empty); }
    }
}

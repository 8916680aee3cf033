using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RENDALOR.Tasks
{
    /// <summary>
    /// Command that runs an asynchronous action with a typed parameter. It cannot run again while a run is in
    /// progress; a failure goes to the error handler when one is given, and is thrown otherwise.
    /// </summary>
    public class AsyncCommand<T> : IAsyncCommand<T>
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;
        private readonly Action<Exception> _errorHandler;
        private bool _isExecuting;

        public AsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, Action<Exception> errorHandler = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
            _errorHandler = errorHandler;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(T parameter) => !_isExecuting && (_canExecute?.Invoke(parameter) ?? true);

        public async Task ExecuteAsync(T parameter)
        {
            if (!CanExecute(parameter))
                return;

            try
            {
                _isExecuting = true;
                CommandManager.InvalidateRequerySuggested();
                await _execute(parameter);
            }
            catch (Exception e) when (_errorHandler != null)
            {
                _errorHandler(e);
            }
            finally
            {
                _isExecuting = false;
                CommandManager.InvalidateRequerySuggested();
            }
        }

        bool ICommand.CanExecute(object parameter) => CanExecute(parameter is T value ? value : default);

        async void ICommand.Execute(object parameter) => await ExecuteAsync(parameter is T value ? value : default);
    }
}

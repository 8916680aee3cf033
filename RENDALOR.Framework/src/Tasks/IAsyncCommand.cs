/*
 * ICommand variants whose execution returns a Task, in parameterless and typed-parameter forms of
 * CanExecute and ExecuteAsync.
 */
using System.Threading.Tasks;
using System.Windows.Input;

namespace RENDALOR.Tasks
{
    #region Interfaces
    public interface IAsyncCommand : ICommand
    {
        bool CanExecute();
        Task ExecuteAsync();
    }
    public interface IAsyncCommand<T> : ICommand
    {
        bool CanExecute(T parameter);
        Task ExecuteAsync(T parameter);
    }
    #endregion
}

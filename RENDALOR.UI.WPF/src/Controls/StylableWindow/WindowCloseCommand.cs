/*
 * Closes a Window passed as the command parameter; any other parameter, including null, is
 * ignored, and the command always reports itself executable.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace RENDALOR.UI.WPF.Controls.StylableWindow
{
    public class WindowCloseCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            switch (parameter)
            {
                case Window win:
                    win.Close();
                    break;
            }
        }

        public event EventHandler CanExecuteChanged;
    }
}

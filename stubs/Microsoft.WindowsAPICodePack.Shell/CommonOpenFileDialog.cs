// Stand-in for the Windows API Code Pack's Microsoft.WindowsAPICodePack.Dialogs (CommonOpenFileDialog, CommonFileDialogResult).
using System;
using System.IO;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2
    }

    /// <summary>
    /// Open dialog for a file, or for a folder when <see cref="IsFolderPicker"/> is set; shown with the
    /// framework's own file and folder dialogs.
    /// </summary>
    public class CommonOpenFileDialog : IDisposable
    {
        private string[] _fileNames = new string[0];

        public string Title { get; set; }

        public string InitialDirectory { get; set; }

        public string DefaultDirectory { get; set; }

        public bool IsFolderPicker { get; set; }

        public bool Multiselect { get; set; }

        /// <summary>
        /// The chosen file or folder; only valid after the dialog returned Ok.
        /// </summary>
        public string FileName
        {
            get
            {
                if (_fileNames.Length == 0)
                    throw new InvalidOperationException("The dialog has no selected file or folder.");
                return _fileNames[0];
            }
        }

        public CommonFileDialogResult ShowDialog()
        {
            var startDirectory = Directory.Exists(InitialDirectory ?? string.Empty) ? InitialDirectory : DefaultDirectory;

            if (IsFolderPicker)
            {
                using (var dialog = new System.Windows.Forms.FolderBrowserDialog { Description = Title, SelectedPath = startDirectory ?? string.Empty })
                {
                    if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        return CommonFileDialogResult.Cancel;
                    _fileNames = new[] { dialog.SelectedPath };
                    return CommonFileDialogResult.Ok;
                }
            }

            var fileDialog = new Microsoft.Win32.OpenFileDialog { Title = Title, InitialDirectory = startDirectory, Multiselect = Multiselect };
            if (fileDialog.ShowDialog() != true)
                return CommonFileDialogResult.Cancel;
            _fileNames = fileDialog.FileNames;
            return CommonFileDialogResult.Ok;
        }

        public void Dispose()
        {
        }
    }
}

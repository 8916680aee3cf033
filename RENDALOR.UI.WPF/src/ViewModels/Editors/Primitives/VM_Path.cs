/*
 * Edits path-like properties whose underlying value is a FileInfo, DirectoryInfo or Uri, while
 * exposing the path as text. The runtime type of the current value decides three things: how a
 * typed string is wrapped on write, what the tooltip says, and which browse action the
 * extended-editor button runs. That action is a file picker, a folder picker or launching the URI.
 * It is recomputed when the property is attached and after every write, so IsExtensible follows
 * the value.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.IO;
using RENDALOR.UI.Shells;
using Prism.Commands;
using Microsoft.WindowsAPICodePack.Dialogs;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Primitives
{
    public class VM_Path : VM_String
    {
        private Action _browseAction;
        private Action BrowseAction
        {
            get => _browseAction;
            set
            {
                if (!object.Equals(_browseAction, value))
                {
                    _browseAction = value;
                    OnPropertyChanged("IsExtensible");
                    OnPropertyChanged("BrowseAction");
                }
            }
        }

        /// <summary>
        /// The extended editor is offered only when GetBrowseAction found an action for the current
        /// value.
        /// </summary>
        public override bool IsExtensible => BrowseAction != null;

        public override string ShowExtendedEditorTooltip
        {
            get
            {
                string label;
                // The label follows the value's type, so a null value falls through to "Select
                // Path".
                var value = PropertyItem.PropertyDescriptor.GetValue(EditedParent);
                if (value is FileInfo)
                {
                    label = "Select File";
                }
                else if (value is DirectoryInfo)
                {
                    label = "Select Folder";
                }
                else if (value is Uri)
                {
                    label = "Select URI";
                }
                else
                {
                    label = "Select Path";
                }
                return label;
            }
        }

        /// <summary>
        /// Starts at the user's documents folder and then remembers the last directory used, across
        /// dialog openings.
        /// </summary>
        private string _initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        public override void OnPropertySet()
        {
            GetBrowseAction();

            base.OnPropertySet();
        }

        public override void SetDefault()
        {
            // The current value becomes the default, so the editor reports itself as default right
            // away.
            DefaultValue = Value;
            IsDefault = true;
        }
        
        public override void SetValue(object value)
        {
            try
            {
                _isValueBeingSet = true;

                var currentValue = PropertyItem.PropertyDescriptor.GetValue(EditedParent);
                // If the current value is null or of another type, no branch writes anything, but
                // the default flag and browse action are still recomputed.
                if (currentValue is FileInfo)
                {
                    // The incoming value must be a string; the cast throws otherwise.
                    PropertyItem.PropertyDescriptor.SetValue(EditedParent, new FileInfo((string)value));
                }
                else if (currentValue is DirectoryInfo)
                {
                    PropertyItem.PropertyDescriptor.SetValue(EditedParent, new DirectoryInfo((string)value));
                }
                else if (currentValue is Uri)
                {
                    PropertyItem.PropertyDescriptor.SetValue(EditedParent, new Uri((string)value));
                }
                
                IsDefault = object.Equals(this.Value, DefaultValue);
                // Recomputed because a Uri value gains or loses its browse action depending on
                // whether Value is null.
                GetBrowseAction();
            }
            finally
            {
                // Runs even when a constructor throws, for instance a malformed Uri string. That
                // keeps the flag cleared and the display refreshed while the exception propagates.
                _isValueBeingSet = false;
                Keyboard.ClearFocus();
                Refresh();
            }
        }

        private void GetBrowseAction()
        {
            var value = PropertyItem.PropertyDescriptor.GetValue(EditedParent);
            if (value is FileInfo)
            {
                BrowseAction = () => OpenExplorer(true);
            }
            else if (value is DirectoryInfo)
            {
                BrowseAction = () => OpenExplorer(false);
            }
            else if (value is Uri)
            {
                // A Uri without a value has nothing to open, so no button is offered.
                BrowseAction = (Value != null) ? OpenWebBrowser : null;
            }
            else
            {
                BrowseAction = null;
            }
        }

        private void OpenExplorer(bool restrictToFile)
        {
            CommonOpenFileDialog dialog;

            if (Value != null)
            {
                // A value with an extension is treated as a file. For example,
                // "C:\Data\report.txt" opens the dialog in "C:\Data", while "C:\Data" is used as
                // is.
                _initialDirectory = string.IsNullOrEmpty(Path.GetExtension(Value))
                ? Value
                : Path.GetDirectoryName(Value);
            }

            dialog = new CommonOpenFileDialog()
            {
                InitialDirectory = _initialDirectory,
                IsFolderPicker = !restrictToFile,
                Multiselect = false,
                Title = PropertyItem.DisplayName
            };
            // Only a confirmed choice is written, and it goes through SetValue so the wrapping and
            // browse-action refresh apply.
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                SetValue(dialog.FileName);
            }
        }

        private void OpenWebBrowser()
        {
            Process.Start(Value);
        }

        protected override void ShowExtendedEditor(IShell shell)
        {
            // Runs whichever action GetBrowseAction last chose for the current value's type.
            BrowseAction();
        }
    }
}

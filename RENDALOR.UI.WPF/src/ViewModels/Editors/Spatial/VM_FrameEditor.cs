/*
 * Edits a frame through a VM_EditableFrameProxy and keeps the two EditedObject values in sync in
 * both directions. Setting this editor's object pushes it into the proxy. A PropertyChanged for
 * EditedObject raised by the proxy copies the proxy's rebuilt frame back here. The
 * _discardFrameChange flag stops the push from echoing back.
 */
using RENDALOR.Spatial;
using System;
using System.ComponentModel;
using RENDALOR.Numerics;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Spatial
{
    public class VM_FrameEditor : VM_EditorBase, IDisposable
    {
        private VM_EditableFrameProxy _frameEditor;        
        public VM_EditableFrameProxy FrameEditor
        {
            get => _frameEditor;
            protected set
            {
                if (!Equals(_frameEditor, value))
                {
                    if (_frameEditor != null) _frameEditor.PropertyChanged -= OnFrameChanged;
                    _frameEditor = value; OnPropertyChanged(nameof(FrameEditor));
                    if (_frameEditor != null) _frameEditor.PropertyChanged += OnFrameChanged;
                }
            }
        }

        public override bool AutoSize { get; } = true;

        bool _discardFrameChange = false;
        protected override void OnEditedObjectSet()
        {
            base.OnEditedObjectSet();
            if (FrameEditor is null)
            {
                // The proxy receives its object before it is assigned to FrameEditor, so the
                // subscription starts afterwards and this first load is not echoed back.
                FrameEditor = new VM_EditableFrameProxy { EditedObject = EditedObject };
            }
            else
            {
                try
                {
                    _discardFrameChange = true;
                    FrameEditor.EditedObject = EditedObject;
                }
                finally
                {
                    // Cleared in finally so that a throwing load does not leave later proxy edits
                    // ignored.
                    _discardFrameChange = false;
                }
            }
        }

        private void OnFrameChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_discardFrameChange && e.PropertyName.Equals(nameof(EditedObject)))
                EditedObject = FrameEditor.EditedObject;
        }

        public override void Dispose()
        {
            if (_frameEditor != null)
                _frameEditor.PropertyChanged -= OnFrameChanged;
            base.Dispose();
        }
    }
}

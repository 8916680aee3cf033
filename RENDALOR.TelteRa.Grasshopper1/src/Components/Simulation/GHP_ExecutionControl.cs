/*
 * Represents the one execution control object of a Grasshopper document and registers it with the
 * current session, so simulated procedures are started, stopped, stepped and looped from one
 * place. When added to a document, it either defers to a control already known, removing itself
 * and focusing that one, or becomes the session's control and wires itself as the only source of
 * the executor's execution control input. Its output is one wrapper around its ExecutionControl.
 * Loop and time ratio are saved with the document, held in fields when read, and copied into the
 * control only when FinalizeDeserialization runs, at most once per instance.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Simulation;
using RENDALOR.TelteRa.Grasshopper1.Reflection;
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.TelteRa.Grasshopper1.UI;
using RENDALOR.Runtime;

namespace RENDALOR.TelteRa.Grasshopper1.Components.Simulation
{
    public class GHP_ExecutionControl : GH_Param<ExecutionControlWrapper>, IGH_FloatingParameter
    {
        /// <summary>
        /// Returned as ComponentGuid; Grasshopper identifies this object type in saved files by
        /// this value, so it must stay fixed.
        /// </summary>
        internal static readonly Guid Identity = new Guid("{3A607C7C-FAD9-4209-AB2A-933C9457DBCA}");
        private static readonly ExecutionControlWrapper _proto = new ExecutionControlWrapper();
        private static Bitmap _icon;
        private bool _canExecute;
        private GHPA_ExecutionControl _attributes;

        /// <summary>
        /// Loop here and time ratio in _serializedTimeRatio hold the values read from a file until
        /// FinalizeDeserialization copies them into Control.
        /// </summary>
        internal bool _serializedLoop;
        private bool _isDeserializing;
        /// <summary>
        /// Set by FinalizeDeserialization so that later calls leave the control's current settings
        /// alone.
        /// </summary>
        private bool _isDeserializationComplete;
        internal double _serializedTimeRatio;

        internal ExecutionControl Control { get; private set; }

        internal bool CanExecute
        {
            get => _canExecute;
            set
            {
                // Every assignment, true or false, also makes this instance the session's
                // execution control.
                _canExecute = value;
                ((GrasshopperSession) Session.Current).ExecutionControl = this;
            }
        }

        internal bool IsBeingUndone { get; set; }

        public GHP_ExecutionControl() : base(new GH_InstanceDescription("Execution Control", "Control", "Controls the execution of the simulated procedures.", Toolbar.ToolbarName_Main, Toolbar.CategoryName_Simulation))
        {
            ComponentGuid = Identity;
            Control = new ExecutionControl();
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        public override Guid ComponentGuid { get; }
        protected override Bitmap Icon => _icon;

        public override string NickName
        {
            get => base.NickName;
            set
            {
                // A null or empty nickname is stored as a single space, other values as given; the
                // layout is then expired so the attributes are measured again for the new text.
                base.NickName = string.IsNullOrEmpty(value) ? " " : base.NickName = value;
                Attributes.ExpireLayout();
            }
        }

        public override GH_ParamData DataType => GH_ParamData.remote;

        protected override void CollectVolatileData_Custom()
        {
            // Clearing first keeps the output at exactly one wrapper, whose Value is this
            // parameter's Control.
            m_data.Clear();
            m_data.Append(new ExecutionControlWrapper {Value = Control});
        }

        public override void CreateAttributes()
        {
            _attributes = new GHPA_ExecutionControl(this);
            Attributes = _attributes;
        }

        public override bool Write(GH_IWriter writer)
        {
            // Only these two settings of the control are saved; its running state is not.
            writer.SetBoolean("Loop", Control.Loop);
            writer.SetDouble("TimeRatio", Control.TimeRatio);

            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            if (Control == null)
            {
                Control = new ExecutionControl();
            }

            bool read;

            try
            {
                // The flag stays true while base data and nickname are read and is cleared in
                // finally even if reading throws.
                _isDeserializing = true;

                read = base.Read(reader);
                // The empty value goes through the NickName setter, so the stored nickname becomes
                // a single space.
                NickName = string.Empty;

                // Both values are only stored here; Control keeps its settings until
                // FinalizeDeserialization applies them.
                _serializedLoop = reader.GetBoolean("Loop");
                _serializedTimeRatio = reader.GetDouble("TimeRatio");
            }
            finally
            {
                _isDeserializing = false;
            }

            return read;
        }

        internal void UpdateSubscriptions()
        {
            // Forwards to the attributes made by CreateAttributes; before that call _attributes is
            // null.
            _attributes.UpdateSubscriptions();
        }

        public override void AddedToDocument(GH_Document document)
        {
            var session = (GrasshopperSession) Session.Current;

            // In a placeholder session the object is added without any single-instance handling.
            if (session.IsPlaceholder)
            {
                base.AddedToDocument(document);
                return;
            }

            // Only an enabled document is searched; if it already holds another control, that one
            // becomes the session's control.
            if (document.Enabled)
            {
                var existing = document.Objects.OfType<GHP_ExecutionControl>().FirstOrDefault();

                if (existing != null && !Equals(this, existing))
                    session.ExecutionControl = existing;
            }

            // Any control the session already knows wins: this instance removes itself and the
            // canvas focuses the existing control's bounds.
            if (session.ExecutionControl != null)
            {
                document.RemoveObject(this, false);

                var attributes = (GHPA_ExecutionControl) session.ExecutionControl.Attributes;
                DisplayHelpers.Focus(attributes.Pivot, attributes.Bounds, 250);
                return;
            }

            session.ExecutionControl = this;
            base.AddedToDocument(document);

            // Without an executor there is no input to wire.
            if (session.Executor == null)
                return;

            // The executor's execution control input is rewired so this instance is its only
            // source, replacing any earlier wire.
            var param = session.Executor.Params.Input.Find(p => p is ExecutionControlParameter);

            if (param != null)
            {
                param.RemoveAllSources();
                param.AddSource(this);
            }
        }

        internal void FinalizeDeserialization()
        {
            if (_isDeserializationComplete)
                return;

            Control.Loop = _serializedLoop;
            Control.TimeRatio = _serializedTimeRatio;
            _isDeserializationComplete = true;
        }

        public override void RemovedFromDocument(GH_Document document)
        {
            var session = (GrasshopperSession) Session.Current;

            // The session reference is cleared only when it points to this instance, so removing a
            // duplicate keeps the registered control.
            if (Equals(session.ExecutionControl, this))
                session.ExecutionControl = null;

            var attributes = Attributes as GHPA_ExecutionControl;

            // An open shell window of the attributes is closed together with the object.
            if (attributes?.Shell != null)
            {
                attributes.Shell.Close();
            }

            base.RemovedFromDocument(document);
        }

        public override void DocumentContextChanged(GH_Document document, GH_DocumentContext context)
        {
            var attr = Attributes as IGHA_ChildWindow;

            switch (context)
            {
                // On close or unload the child window is hidden before the base handling runs.
                case GH_DocumentContext.Close:
                case GH_DocumentContext.Unloaded:
                    if (attr != null)
                    {
                        attr.HideWindow(false);
                    }

                    break;
            }

            base.DocumentContextChanged(document, context);
        }

        public override bool AppendMenuItems(ToolStripDropDown menu)
        {
            Menu_AppendWireDisplay(menu);

            // The disconnect item is offered only when at least one wire comes in.
            if (Sources != null && Sources.Count > 0)
                Menu_AppendDisconnectWires(menu);

            var attr = Attributes as IGHA_ChildWindow;

            if (attr != null)
            {
                AppendChildWindowMenuItems(menu, attr);
            }

            Menu_AppendSeparator(menu);
            Menu_AppendObjectHelp(menu);

            return true;
        }

        protected void AppendChildWindowMenuItems(ToolStripDropDown menu, IGHA_ChildWindow attributes)
        {
            // The item opens the child window of the given attributes.
            Menu_AppendItem(menu, Captions.Component_ShowChildWindow, (a, b) => attributes.ShowWindow());
        }
    }
}

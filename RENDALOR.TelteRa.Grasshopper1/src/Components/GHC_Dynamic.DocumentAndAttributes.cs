/*
 * Handles how a dynamic component switches overloads, joins and leaves a Grasshopper document,
 * picks its canvas attributes, builds its Message text and names its fixed parameters.
 * ChangeOverload records undo state, reverts the old overload's undoable effects, swaps Overload
 * and clears per-instance data. The document add and remove handlers share a frontend agent
 * registry keyed by the method's declaring type, so an agent stays tied to the component that owns
 * it. Notify feeds DisplayMessage and redraws. RenameParameters rebuilds parameter names from the
 * current overload's signatures.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Undo;
using RENDALOR.Catalogs;
using RENDALOR.Catalogs.Items;
using RENDALOR.TelteRa.Grasshopper1.Components.History;
using RENDALOR.TelteRa.Grasshopper1.Properties;
using RENDALOR.TelteRa.Grasshopper1.Reflection;
using RENDALOR.TelteRa.Grasshopper1.UI;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends.Components;
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.TelteRa.Grasshopper1.Components
{
    /// <summary>
    /// A Dynamic takes a method and builds a Grasshopper Component from that method's inputs and outputs.
    /// Note: DynamicComponents don't really try to support being directly constructed, 
    /// their constructors are public so they can be invoked via Reflection.
    /// Only one instance each exists per overload, 
    /// AssignSessionInstance invokes the constructor and configures the Dynamics.
    /// </summary>
    public partial class GHC_Dynamic : GHC_BackgroundWorker<object>, IGH_VariableParameterComponent, IGH_InitCodeAware
    {
        /// <summary>
        /// Always returns true. The undo action is built while the old overload is still assigned.
        /// With canUndo false, no undo record is made and the old overload's effects are not
        /// reverted either.
        /// </summary>
        internal bool ChangeOverload(Function overload, bool canUndo = true)
        {
            // License is read from Overload, so the checked flag is cleared before the overload
            // changes.
            _isLicenseChecked = false;
            GH_UndoRecord undo;

            if (canUndo)
            {
                // record overload change
                undo = new GH_UndoRecord("Overload Change");
                undo.Actions.Add(new GHU_DynamicComponentStateChange(this));
                RecordUndoEvent(undo);

                // Reverts only what the outgoing overload marks as undoable, and only in the
                // undo-recording path.
                if (Overload != null && Overload.CanBeUndone)
                    Undo();
            }

            Overload = overload;

            // clear instance stuff
            ClearInstanceObjects();
            ClearConverterRecommendations();

            Redraw(true, true, true);

            return true;
        }
        /// <summary>
        /// This is null when no overload is assigned.
        /// </summary>
        protected internal override LicensedAttribute License => Overload?.License;

        /// <summary>
        /// Components whose frontend is already tied to another component are not added to the document.
        /// </summary>
        public override void AddedToDocument(GH_Document document)
        {
            // If an agent is already registered for the declaring type and belongs to another
            // component, the method returns before base.AddedToDocument, so this instance is not
            // registered with the document.
            if (Overload.FrontendAgent != null)
            {
                var session = (RENDALOR.TelteRa.Grasshopper1.Runtime.GrasshopperSession)RENDALOR.Runtime.Session.Current;

                var type = Overload.Method.DeclaringType;
                FrontendAgentBase agent;
                if (RENDALOR.TelteRa.Grasshopper1.Runtime.GrasshopperClient.Instance.Frontends.Agents.TryGetValue(type, out agent)
                    && !this.Equals(agent.Component))
                {
                    var component = agent.Component as GHC_Dynamic;
                    if (component != null)
                    {
                        var count = component.OverloadCount;
                    }
                    return;
                }
            }
            base.AddedToDocument(document);
        }

        public override void RemovedFromDocument(GH_Document document)
        {
            try
            {
                // Background work is cancelled before any state is undone or cleared.
                Cancel(false);

                // Undo is skipped while the document is unloading, so the reverted state is only
                // produced for a live removal.
                if (document.Context != GH_DocumentContext.Unloaded && Overload.CanBeUndone)
                    // Undo handles restoring param values and sets, 
                    // and the simple string message update
                    Undo();

                CatalogItemInstance = null;
                CatalogItem = null;
            }
            finally
            {
                // The finally block runs the modifier notifications, agent cleanup and base
                // removal even if cancelling or undoing throws.
                if (ModifiesHostDocument)
                {
                    // Cached objects that are signature-to-value dictionaries are scanned, and
                    // every value implementing IGH_DocumentModifier is told about the removal.
                    foreach (var obj in CachedObjects.Values.OfType<Dictionary<ParameterSignature, object>>())
                        foreach (var setter in obj.Values.OfType<IGH_DocumentModifier>())
                            setter.OnRemovedFromDocument(document, this);
                }

                // notify components ui is deleted
                if (this.Overload.FrontendAgent != null)
                {
                    var agents = RENDALOR.TelteRa.Grasshopper1.Runtime.GrasshopperClient.Instance.Frontends.Agents;
                    var type = Overload.Method.DeclaringType;
                    FrontendAgentBase agent;
                    if (agents.TryGetValue(type, out agent))
                    {
                        // The registry entry is removed only when this component owns the agent,
                        // but the agent is notified in either case.
                        if (this.Equals(agent.Component))
                            agents.Remove(type);
                        agent.OnRemovedFromDocument(document, this);
                    }
                }

                base.RemovedFromDocument(document);
            }
        }

        /// <summary>
        /// Choose an attributes override based on Overload.View
        /// </summary>
        public override void CreateAttributes()
        {
            IDisposable disposer;

            // With no overload, the plain dynamic attributes are the only choice.
            if (Overload == null)
            {
                Attributes = CreateDynamicComponentAttributes();
                return;
            }

            // The old attributes are kept so they can be disposed after the new ones are assigned.
            var previousAttributes = base.Attributes;
            GH_ComponentAttributes attributes;

            // Order of precedence: a View gives child-window attributes, a missing catalog
            // parameter gives plain attributes, and anything else gives catalog attributes.
            if (Overload.View != null)
                attributes = CreateChildWindowAttributes();
            else if (CatalogItemParameter is null)
                attributes = CreateDynamicComponentAttributes();
            else
                attributes = CreateCatalogComponentAttributes();

            Attributes = attributes;

            if (previousAttributes != null)
            {
                // dispose the replaced Attributes
                disposer = previousAttributes as IDisposable;
                if (disposer != null)
                    disposer.Dispose();
            }
        }
        GH_ComponentAttributes CreateChildWindowAttributes()
        {
            // The existing pivot is copied so swapping attributes keeps the component's canvas
            // position.
            var result =
                base.Attributes is null ?
                new GHCA_DynamicChildWindow(this) :
                new GHCA_DynamicChildWindow(this) { Pivot = Attributes.Pivot };

            // A child-window component is switched to single-job work.
            IsSingleJobWorker = true;

            return result;
        }
        GH_ComponentAttributes CreateDynamicComponentAttributes() => base.Attributes switch
        {
            null => new GHCA_Dynamic(this),

            _ => new GHCA_Dynamic(this) { Pivot = Attributes.Pivot },
        };
        /// <summary>
        /// The catalog attributes take the catalog parameter's type and the tags from its
        /// FromCatalogAttribute.
        /// </summary>
        GH_ComponentAttributes CreateCatalogComponentAttributes() =>
            base.Attributes is null ?
            new GHCA_Catalog(this, CatalogItemParameter.Type, CatalogItemParameter.FromCatalogAttribute.Tags) :
            new GHCA_Catalog(this, CatalogItemParameter.Type, CatalogItemParameter.FromCatalogAttribute.Tags) { Pivot = Attributes.Pivot }
            ;

        /// <summary>
        /// Used to update the Component's Message field.
        /// Effectively, you may assign a breaking-changes bool property for RENDALORGrasshopperOneParameter instances so that they stand out.
        /// </summary>
        protected override void DisplayMessage(string message = null)
        {
            string overloadLine, templateLine;

            // Obsolete components return early, so overload, template, catalog and caller text are
            // all dropped.
            if (IsObsolete)
            {
                if (Parameters.Signatures.Any(p => p.Value.IsBroken))
                {
                    // The header is followed by one line for each broken signature's
                    // BreakingChanges text.
                    base.Message = "BROKEN - PLEASE UPDATE!";
                    foreach (var broken in Parameters.Signatures.Where(s => s.Value.IsBroken))
                        base.Message += "\n" + broken.Value.BrokenAttribute.BreakingChanges;
                }
                else
                    base.Message = "OBSOLETE - PLEASE UPDATE";
                return;
            }

            overloadLine = "";
            if (OverloadCount > 1)
            {
                // The arrow shows which way the overload index can still move. With 3 overloads,
                // index 0 gives "Shift + ↑ (1/3)", index 1 gives "↕ (2/3)" and index 2 gives "↓
                // (3/3)".
                char arrow = '↕';
                if (OverloadIndex == 0)
                    arrow = '↑';
                else if (OverloadIndex == OverloadCount - 1)
                    arrow = '↓';
                overloadLine = $"Shift + {arrow} ({OverloadIndex + 1}/{OverloadCount})";
            }

            if (TemplateCount > 1)
                templateLine = $"Template {TemplateIndex + 1}/{TemplateCount}";
            else
                templateLine = "";

            // Lines run in the order template, overload, catalog message, caller message. Null or
            // empty entries are dropped so no blank lines appear.
            var lines = new[] { templateLine, overloadLine, _catalogMessage, message }.Where(s => !string.IsNullOrEmpty(s));
            base.Message = string.Join("\n", lines);
        }

        protected override void Notify(string message)
        {
            // The message is only shown for components that can run in the background.
            if (CanRunInBackground)
                DisplayMessage(message);

            // A nested call during Redraw still updates the message but does not redraw again.
            if (IsNotifying)
                return;

            try
            {
                // try to avoid unnecessary destroy/create events
                IsNotifying = true;

                Redraw();
            }
            finally
            {
                // The flag is cleared and HandleEscape runs even if Redraw throws.
                IsNotifying = false;

                HandleEscape();
            }
        }

        #region IGH_VariableParameteComponent

        /// <summary>
        /// No parameters are registered here, and the variable-parameter members below refuse every
        /// insert, remove, create and destroy request, so the parameter list cannot be edited from
        /// the canvas.
        /// </summary>
        protected override void RegisterInputs(GH_InputParamManager inputs) { }
        protected override void RegisterOutputs(GH_OutputParamManager outputs) { }
        public bool CanInsertParameter(GH_ParameterSide side, int index) => false;
        public bool CanRemoveParameter(GH_ParameterSide side, int index) => false;
        public IGH_Param CreateParameter(GH_ParameterSide side, int index) => null;
        public bool DestroyParameter(GH_ParameterSide side, int index) => false;
        public void VariableParameterMaintenance() { }
        protected override void RenameParameters()
        {
            // A nickname is shortened when its side has exactly one parameter.
            bool hasSingleInput = Params.Input.Count == 1, hasSingleOutput = Params.Output.Count == 1;
            bool isInputParam;
            IReadOnlyList<ParameterSignature> signatures;
            string name, nickname;

            foreach (var param in Params)
            {
                // The decoration is stripped first so the plain name can be matched against the
                // signature names.
                ComponentHelpers.Undecorate(param, out name, out nickname);

                isInputParam = Params.IsInputParam(param);
                if (isInputParam)
                    signatures = Overload.Inputs;
                else
                    signatures = Overload.Outputs;

                // First throws InvalidOperationException if no signature of the current overload
                // has this name.
                var signature = signatures.First(ps => ps.Name == name);

                // Without full names, the only parameter on its side gets the first character of
                // CondensedName, for example "P" for "Pt". Other parameters get the whole
                // CondensedName.
                ComponentHelpers.Decorate(
                    param,
                    isInputParam,
                    signature.Name,
                    UseFullNames ? name : isInputParam && hasSingleInput || !isInputParam && hasSingleOutput ? signature.CondensedName.First().ToString() : signature.CondensedName,
                    UseFullNames);
            }

            // Change listeners are notified once, after every parameter has been renamed.
            Params.OnParametersChanged();
        }
        #endregion
    }
}

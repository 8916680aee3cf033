using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using RENDALOR.TelteRa.Grasshopper1.Components.ObjectBuilders.Inputs;

namespace RENDALOR.TelteRa.Grasshopper1.Components.ObjectBuilders
{
    /// <summary>
    /// A cluster that builds objects of type T: it wraps a document (a cluster's, or the one its
    /// selected output hook stands in), offers the groups of that document as inputs in its window,
    /// and outputs what the document's cluster output hooks receive once it is solved.
    /// </summary>
    public abstract class GHC_ObjectBuilderBase<T> : GH_Cluster, IGH_ObjectBuilder
    {
        private readonly GH_Document _wrappedDocument;

        protected GHC_ObjectBuilderBase()
        {
        }

        protected GHC_ObjectBuilderBase(GH_Document document)
        {
            _wrappedDocument = document;
            CreateOutputs();
        }

        protected GHC_ObjectBuilderBase(GH_Cluster cluster) : this(cluster.GetDocument())
        {
        }

        #region IGH_ObjectBuilder

        public Type BuiltType => typeof(T);

        public GH_Document WrappedDocument => _wrappedDocument ?? GetDocument();

        public List<IObjectBuilderElement> Elements { get; } = new List<IObjectBuilderElement>();

        public bool IsUpdatingFromChildWindow { get; set; }

        public bool IsBeingEdited => EditedDocument != null;

        public GH_Document EditedDocument { get; private set; }

        public IGH_ObjectBuilder Builder { get; set; }

        public RectangleF Boundary => Attributes?.Bounds ?? RectangleF.Empty;

        /// <summary>
        /// Shows the wrapped document on the canvas for editing; closing the editor reads it again.
        /// </summary>
        public void Edit()
        {
            EditedDocument = WrappedDocument;
            if (!Instances.DocumentServer.Contains(EditedDocument))
                Instances.DocumentServer.AddDocument(EditedDocument);
            if (Instances.ActiveCanvas != null)
                Instances.ActiveCanvas.Document = EditedDocument;
        }

        public void Recompute() => ExpireSolution(true);

        /// <summary>
        /// Every group that no other group holds becomes an element of the builder.
        /// </summary>
        public void AnalyzeDocument()
        {
            Elements.Clear();
            var document = WrappedDocument;
            var groups = document.Objects.OfType<GH_Group>().ToList();
            foreach (var group in groups)
            {
                if (groups.Any(other => other != group && other.ObjectIDs.Contains(group.InstanceGuid)))
                    continue;
                Elements.Add(new ObjectBuilderGroup(this, document, group));
            }
        }

        public void OnEditorClosed()
        {
            EditedDocument = null;
            AnalyzeDocument();
            Recompute();
        }

        #endregion

        #region IObjectBuilderElement

        public void RegisterReferencedRhinoObjects(GH_GuidTable table, IGH_ObjectBuilder builder)
        {
            foreach (var element in Elements)
                element.RegisterReferencedRhinoObjects(table, builder);
        }

        public void OnLiveEditEnabled()
        {
            foreach (var element in Elements)
                element.OnLiveEditEnabled();
        }

        public void OnLiveEditDisabled()
        {
            foreach (var element in Elements)
                element.OnLiveEditDisabled();
        }

        public void Expire(bool recompute)
        {
            if (recompute)
                Recompute();
            else
                ExpirePreview(true);
        }

        #endregion

        public override void CreateAttributes()
        {
            Attributes = new GHCA_ObjectBuilder(this);
        }

        /// <summary>
        /// One output per cluster output hook of the wrapped document, of the type of the parameter
        /// that feeds the hook.
        /// </summary>
        private void CreateOutputs()
        {
            foreach (var hook in WrappedDocument.Objects.OfType<GH_ClusterOutputHook>())
            {
                var source = hook.Sources.FirstOrDefault();
                var output = source == null ? null : Instances.ComponentServer.EmitObject(source.ComponentGuid) as IGH_Param;
                if (output == null) continue;
                output.Name = hook.Name;
                output.NickName = hook.NickName;
                output.Description = hook.Description;
                Params.RegisterOutputParam(output);
            }
            Params.OnParametersChanged();
            AnalyzeDocument();
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            WrappedDocument.NewSolution(false);

            var hooks = WrappedDocument.Objects.OfType<GH_ClusterOutputHook>().Where(h => h.Sources.Count > 0).ToList();
            for (int i = 0; i < hooks.Count && i < Params.Output.Count; i++)
                DA.SetDataTree(i, hooks[i].Sources[0].VolatileData);
        }
    }
}

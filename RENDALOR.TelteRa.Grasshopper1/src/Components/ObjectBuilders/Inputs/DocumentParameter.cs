/*
 * Links one floating Grasshopper parameter, and optionally a modifier accessor, to a builder input
 * so its value can be read and written from outside the canvas. GetValue finds the live parameter
 * in the builder's edited document. It then either reads the modifier's own parameter or passes
 * the main value through the modifier, and applies visual constraints to the result. SetValue runs
 * the incoming value through the modifier, writes it and expires the parameter's solution. While
 * live edit is enabled, resolved parameters are cached and SolutionExpired pushes fresh values
 * into the extension property, with _isUpdating muting that push during SetValue.
 */
using Grasshopper.Kernel;
using RENDALOR.Extensibility;
using System.ComponentModel;
using RENDALOR.TelteRa.Grasshopper1.Runtime;

namespace RENDALOR.TelteRa.Grasshopper1.Components.ObjectBuilders.Inputs
{
    internal class DocumentParameter : ObjectBuilderInputBase
    {
        /// <summary>
        /// Fixed at construction; its EditedType becomes the input's type and its parameter's
        /// attribute bounds become Boundary.
        /// </summary>
        internal RENDALOR_FloatingParameterAccessor Parameter { get; }

        private RENDALOR_FloatingParameterAccessor modifier;

        internal RENDALOR_FloatingParameterAccessor Modifier
        {
            get { return modifier; }

            set
            {
                // The Equals check means assigning the same modifier again raises no
                // property-change notification.
                if (!Equals(modifier, value))
                {
                    modifier = value;
                    OnPropertyChanged(nameof(Modifier));
                }
            }
        }

        private GHC_Metadata metadata;
        internal GHC_Metadata Metadata
        {
            get { return metadata; }

            set
            {
                if (!Equals(metadata, value))
                {
                    metadata = value;
                    OnPropertyChanged(nameof(Metadata));
                }
            }
        }


        public DocumentParameter(
            IGH_ObjectBuilder builder,
            RENDALOR_FloatingParameterAccessor parameter,
            GHC_Metadata metadata,
            string alias = default,
            string description = default,
            int order = -1,
            string category = default)
            : base(builder, parameter.EditedType, alias, description, order, category)
        {
            Parameter = parameter;
            this.metadata = metadata;

            // Bounds are read once here, so Boundary holds the parameter's canvas rectangle as it
            // was when the input was built.
            Boundary = Parameter.Parameter.Attributes.Bounds;
        }

        public override string ToString()
        {
            // With parameter P and modifier M this yields "P => M"; without a modifier it is just
            // "P".
            return $"{Parameter}{(Modifier != null ? (" => " + Modifier) : string.Empty)}";
        }

        /// <summary>
        /// True only while SetValue runs, so OnLiveEdit ignores the SolutionExpired that SetValue's
        /// own ExpireSolution call raises.
        /// </summary>
        bool _isUpdating;

        /// <summary>
        /// Looks up the object with the same InstanceGuid in the given document, falling back to
        /// the passed instance when the document is null or the lookup is not a parameter.
        /// </summary>
        internal static IGH_Param Find(GH_Document document, IGH_Param defaultInstance)
            => document?.FindObject(defaultInstance.InstanceGuid, true) as IGH_Param ?? defaultInstance;

        /// <summary>
        /// Set only while live edit is enabled; when null, GetValue and SetValue resolve the
        /// parameter again on each call.
        /// </summary>
        IGH_Param _monitoredParam = default;
        IGH_Param _monitoredModifier = default;

        public override object GetValue()
        {
            IGH_Param parameter = _monitoredParam ?? Find(Builder.EditedDocument, Parameter.Parameter);
            object value = default;

            if (Modifier != null)
            {
                // A non-converter modifier supplies the value from its own parameter, so the main
                // parameter's value is not read on this path.
                if (!Modifier.IsConverter)
                {
                    IGH_Param modifier = _monitoredModifier ?? Find(Builder.EditedDocument, Modifier.Parameter);
                    value = Modifier.GetValue(modifier);

                    return Parameter.ApplyVisualConstraints(parameter, value, Modifier);
                }
                else
                {
                    // A converter instead transforms the main parameter's value, and is handed its
                    // accessor's parameter directly rather than one found in the document.
                    return Parameter.ApplyVisualConstraints(parameter, Modifier.Modify(Modifier.Parameter, Parameter.GetValue(parameter)), Modifier);
                }
            }

            // Without a modifier the raw value is constrained, with no modifier passed along.
            return Parameter.ApplyVisualConstraints(parameter, Parameter.GetValue(parameter), default);
        }

        public override void SetValue(object value)
        {
            // Don't waste a lot of time if we don't have a parent
            if (Builder.WrappedDocument == null)
                return;

            try
            {
                _isUpdating = true;

                if (Modifier != null)
                {
                    // We don't want to infuriate headless documents
                    var modifierParam = Find(Builder.WrappedDocument, Modifier.Parameter);

                    // The modifier is resolved in WrappedDocument, whereas the target parameter
                    // below is resolved in EditedDocument.
                    value = Modifier.Modify(modifierParam, value);
                }

                // Grab the wrapped parameter
                var param = _monitoredParam ?? Find(Builder.EditedDocument, Parameter.Parameter);
                Parameter.SetValue(param, value);
                try
                {
                    // The builder flag is raised only around the recompute and is cleared in
                    // finally even if ExpireSolution throws.
                    Builder.IsUpdatingFromChildWindow = true;
                    param.ExpireSolution(true);
                }
                finally
                {
                    Builder.IsUpdatingFromChildWindow = false;
                }
            }
            finally
            {
                // Resetting in finally keeps a failed write from muting live edit for good.
                _isUpdating = false;
            }
        }

        /// <summary>
        /// Stores the property as well as returning it; OnLiveEdit pushes values only after this
        /// has run.
        /// </summary>
        public override Extensibility.ExtensionProperty AsExtensionProperty() =>
            ExtensionProperty = new Extensibility.ExtensionProperty(Parameter.EditedType, Alias, Description, Order, Category, CategoryOrder);

        public override void OnLiveEditEnabled()
        {
            // Modifier parameters are never monitored, and disabling skips them in the same way.
            if (Parameter.IsModifier)
            {
                return;
            }

            var editedDocument = Builder.EditedDocument;

            _monitoredParam = Find(editedDocument, Parameter.Parameter);
            // Removing the handler first keeps repeated enabling from attaching it twice.
            _monitoredParam.SolutionExpired -= OnLiveEdit;

            _monitoredParam.SolutionExpired += OnLiveEdit;

            // The modifier is cached but not subscribed, so its own changes do not trigger
            // OnLiveEdit.
            if (Modifier != null)
                _monitoredModifier = Find(editedDocument, Modifier.Parameter);
        }

        public override void OnLiveEditDisabled()
        {
            if (!Parameter.IsModifier)
            {
                if (_monitoredParam != null)
                    _monitoredParam.SolutionExpired -= OnLiveEdit;

                _monitoredParam = default;

                _monitoredModifier = default;
            }
        }

        void OnLiveEdit(IGH_DocumentObject sender, GH_SolutionExpiredEventArgs e)
        {
            if(ExtensionProperty != null && !_isUpdating)
                ExtensionProperty.SetValue(default, GetValue());
        }

        public override void RegisterReferencedRhinoObjects(GH_GuidTable table, IGH_ObjectBuilder builder)
        {
            // Only geometry selectors register their referenced Rhino objects before the base
            // registration.
            if (Parameter.IsGeometrySelector)
            {
                Parameter.RegisterReferencedRhinoObjects(table, builder);
            }

            base.RegisterReferencedRhinoObjects(table, builder);
        }
    }
}

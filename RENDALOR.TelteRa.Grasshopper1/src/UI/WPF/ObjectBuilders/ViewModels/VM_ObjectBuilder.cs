/*
 * Builds an editable settings tree for an object builder and keeps it in sync with that builder.
 * Initialize walks the builder's elements: inputs become entries in a PropertyBag, top-level
 * categories are flattened into that bag under their alias, and categories inside categories
 * become bags of their own. Nested builders add no properties; their own view model is linked in
 * as a child. Each added property's ValueChanged handler finds its input in InputMap, writes the
 * edited value back and recomputes the builder, while Validate ends an edit by saving the document
 * or closing the editor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using RENDALOR.Extensibility;
using RENDALOR.TelteRa.Grasshopper1.Components.ObjectBuilders;
using RENDALOR.TelteRa.Grasshopper1.Components.ObjectBuilders.Inputs;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.UI.WPF.ViewModels.Editors;
using RENDALOR.Helpers;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.ObjectBuilders.ViewModels
{
    public partial class VM_ObjectBuilder : VM_EditorBase
    {
        private IGH_ObjectBuilder _builder;
        public ObservableCollection<VM_ObjectBuilder> NestedBuilders { get; } = new ObservableCollection<VM_ObjectBuilder>();
        private ObservableCollection<VM_ObjectBuilder> _builders = new ObservableCollection<VM_ObjectBuilder>();
        private string _title;
        private string _instructions;
        private bool _runOnEditedSettings = true;
        private PropertyBag _settings;

        private IGH_ObjectBuilder Builder
        {
            get => _builder;
            set
            {
                // Alias is computed from Builder, so a new builder must re-announce it along with
                // the other builder-facing properties.
                if (Equals(_builder, value))
                    return;
                _builder = value;
                OnPropertyChanged(nameof(Alias));
                OnPropertyChanged(nameof(Title));
                OnPropertyChanged(nameof(Instructions));
                OnPropertyChanged(nameof(Builder));
            }
        }

        /// <summary>
        /// Null when no builder is set, because of the null-conditional access.
        /// </summary>
        public string Alias => ((IGH_InstanceDescription)Builder)?.NickName;

        public string Title
        {
            get => _title;
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                    return;
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public string Instructions
        {
            get => _instructions;
            set
            {
                if (string.Equals(_instructions, value, StringComparison.Ordinal))
                    return;
                _instructions = value;
                OnPropertyChanged(nameof(Instructions));
            }
        }

        public PropertyBag Settings
        {
            get => _settings;
            private set
            {
                if (Equals(_settings, value))
                    return;
                _settings = value;
                OnPropertyChanged(nameof(Settings));
            }
        }

        public ObservableCollection<VM_ObjectBuilder> Builders
        {
            get => _builders;
            set
            {
                if (Equals(_builders, value))
                    return;
                _builders = value;
                OnPropertyChanged(nameof(Builders));
            }
        }

        /// <summary>
        /// Maps each property placed in a bag back to the input it came from, so edits can be
        /// routed to the right input.
        /// </summary>
        private Dictionary<ExtensionProperty, ObjectBuilderInputBase> InputMap { get; } = new Dictionary<ExtensionProperty, ObjectBuilderInputBase>();

        private VM_ObjectBuilder _parentBuilder;
        public VM_ObjectBuilder ParentBuilder
        {
            get => _parentBuilder;
            private set
            {
                if (Equals(_parentBuilder, value))
                    return;
                _parentBuilder = value;
                OnPropertyChanged(nameof(ParentBuilder));
            }
        }

        /// <summary>
        /// Computed rather than stored, so AddElement raises its change itself after adding a
        /// child.
        /// </summary>
        public bool HasNestedBuilders
        {
            get => NestedBuilders?.Count > 0;
        }

        [DataMember]
        public bool RunOnEditedSettings
        {
            get => _runOnEditedSettings;
            set
            {
                if (_runOnEditedSettings == value)
                    return;
                _runOnEditedSettings = value;
                OnPropertyChanged(nameof(RunOnEditedSettings));
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        private bool _isExpanded = true;
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded == value)
                    return;
                _isExpanded = value;

                // Expanding a child expands its parent, and that setter does the same, so the
                // whole ancestor chain opens; collapsing does not propagate.
                if (_isExpanded && ParentBuilder != null)
                    ParentBuilder.IsExpanded = true;

                OnPropertyChanged(nameof(IsExpanded));
            }
        }

        public void Initialize(IGH_ObjectBuilder builder)
        {
            Builder = builder;
            // Clearing first lets Initialize run again without keeping inputs or children from an
            // earlier pass.
            InputMap.Clear();
            NestedBuilders.Clear();

            Builders.Clear();

            // The bag is filled locally and assigned once, so Settings raises a single change,
            // with the bag already complete.
            var settings = new PropertyBag();

            foreach (var element in builder.Elements)
                AddElement(ref settings, null, null, element);

            Settings = settings;

            // After this, Builders holds only this view model.
            Builders.Add(this);

            // Only a view model with no parent at this point starts selected.
            IsSelected = ParentBuilder == null;
        }

        private void AddElement(ref PropertyBag parent, string categoryAlias, int? categoryOrder, IObjectBuilderElement element)
        {
            var group = element as ObjectBuilderGroup;
            if (group != null)
            {
                if (group.IsInput)
                    AddInput(parent, categoryAlias, categoryOrder, group.AsBuilderInput);
                else if (group.IsCategory && !string.IsNullOrEmpty(categoryAlias))
                {
                    var category = AddAsNestedCategory(parent, categoryAlias, categoryOrder, group);
                    foreach (var innerElement in group.Elements)
                        AddElement(ref category, null, null, innerElement);
                }
                else if (group.IsCategory)
                {
                    foreach (var innerElement in group.Elements)
                        AddElement(ref parent, group.Alias, group.Order, innerElement);
                }

                return;
            }

            var input = element as ObjectBuilderInputBase;
            if (input != null)
            {
                AddInput(parent, categoryAlias, categoryOrder, input);
                return;
            }

            var nestedBuilder = element as IGH_ObjectBuilder;
            if (nestedBuilder != null)
            {
                // The child's view model comes from its canvas attributes. The cast throws if
                // those attributes are not GHCA_ObjectBuilder.
                var builder = ((GHCA_ObjectBuilder) ((IGH_DocumentObject) nestedBuilder).Attributes).BuilderViewModel;
                builder.ParentBuilder = this;
                builder.IsSelected = false;
                NestedBuilders.Add(builder);
                OnPropertyChanged(nameof(HasNestedBuilders));
            }
        }

        /// <summary>
        /// A category inside another category becomes a bag of its own, held by the parent as one
        /// property named after the category.
        /// </summary>
        private PropertyBag AddAsNestedCategory(PropertyBag parent, string categoryAlias, int? categoryOrder, ObjectBuilderGroup group)
        {
            var category = new PropertyBag();
            var property = new RENDALOR.Extensibility.ExtensionProperty(typeof(PropertyBag), categoryAlias, group.Description, group.Order, null, categoryOrder);
            parent.ExtensionProperties[property] = category;
            return category;
        }

        private void AddInput(PropertyBag category, string categoryAlias, int? categoryOrder, ObjectBuilderInputBase input)
        {
            input.Category = categoryAlias;
            input.CategoryOrder = categoryOrder;
            // Order is the bag's size before this add, nested-category entries included. In an
            // empty bag the first input gets 0 and the next gets 1; a duplicate is still given an
            // order before it is rejected.
            input.Order = category.ExtensionProperties.Count;

            var property = input.AsExtensionProperty();
            // Identity is the property key's equality, so the first input with a given identity
            // wins and later ones are reported and dropped.
            if (category.ExtensionProperties.ContainsKey(property))
            {
                GrasshopperClient.Notify($"{Builder.Name}: An input parameter with the same identity already exists: {property.Signature.Name}. This duplicate will be discarded: {input}.");
                return;
            }

            category.ExtensionProperties[property] = input.Value;
            InputMap[property] = input;
            // The handler captures this bag so that the new value is later read from the bag that
            // holds the property.
            property.ValueChanged += (s, e) => OnPropertyValueChanged(s, e, category);
        }

        private void OnPropertyValueChanged(object sender, EventArgs e, PropertyBag category)
        {
            // Senders that are not mapped properties are ignored.
            if (!(sender is ExtensionProperty property))
                return;
            if (!InputMap.TryGetValue(property, out var input))
                return;

            if (input is DocumentParameter documentParameter)
            {
                // Geometry selectors clear the document's reference table before the new value is
                // applied.
                if (documentParameter.Parameter.IsGeometrySelector)
                {
                    var doc = Builder.OnPingDocument();
                    doc?.ClearReferenceTable();
                }
            }

            // Reads the edited value from the captured bag, hands it to the input, then
            // recomputes. Every accepted edit triggers a recompute here.
            input.SetValue(((PropertyDescriptor)property).GetValue(category));
            Builder.Recompute();
        }

        public override void Validate()
        {
            base.Validate();

            // While the builder is being edited, the document editor's save menu item is fetched
            // by reflection and clicked. A null lookup result means no click happens.
            if (Builder.IsBeingEdited)
                ReflectionHelpers.GetPropertyValue<GH_DocumentEditor, System.Windows.Forms.ToolStripMenuItem>(Instances.DocumentEditor, "mnuSaveDocument", out var __)?.PerformClick();
            else
                Builder.OnEditorClosed();
        }
    }
}

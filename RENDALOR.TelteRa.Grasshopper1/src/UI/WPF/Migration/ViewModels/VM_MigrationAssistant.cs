/*
 * Builds the list of migration operations for a set of obsolete Grasshopper components, each
 * starting as an Update. Initialize also sorts the operations into buckets keyed by the dynamic
 * component's overload id, or else by the component guid. With grouping on, the view shows only
 * the first operation of each bucket, and validating merges every operation in a bucket with that
 * first one before all operations run. Initialize must be called before OperationsView exists;
 * Validate and Cancel both close the shell passed as the command parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;

using Grasshopper.Kernel;

using RENDALOR.TelteRa.Grasshopper1.Components;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.Shells;

using Prism.Commands;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Migration.ViewModels
{
    public class VM_MigrationAssistant : VM_Base
    {
        private ObservableCollection<VM_MigrationOperation> Operations { get; } = new ObservableCollection<VM_MigrationOperation>();
        /// <summary>
        /// Lists keep insertion order, so index 0 is always the first operation Initialize saw for
        /// that id; Filter and Validate both rely on this.
        /// </summary>
        private Dictionary<Guid, List<VM_MigrationOperation>> GroupedOperations { get; } = new Dictionary<Guid, List<VM_MigrationOperation>>();
        private ICollectionView _operationsView;

        public VM_MigrationAssistant()
        {
            CancelCommand = new DelegateCommand<IShell>(Cancel);
            ValidateCommand = new DelegateCommand<IShell>(Validate);
        }

        public ICollectionView OperationsView
        {
            get => _operationsView;
            private set
            {
                if (Equals(_operationsView, value)) return;

                _operationsView = value;

                OnPropertyChanged(nameof(OperationsView));
            }
        }

        private bool _groupSimilarOperations = true;

        public bool GroupSimilarOperations
        {
            get => _groupSimilarOperations;
            set
            {
                if (_groupSimilarOperations == value) return;

                _groupSimilarOperations = value;

                OnPropertyChanged(nameof(GroupSimilarOperations));

                // Refresh reruns Filter over every item; before Initialize the view is null and
                // nothing happens.
                OperationsView?.Refresh();
            }
        }

        public ICommand ValidateCommand { get; }
        public ICommand CancelCommand { get; }

        public void Initialize(IEnumerable<GH_Component> obsoleteComponents)
        {
            Operations.Clear();
            GroupedOperations.Clear();

            foreach (var obsoleteComponent in obsoleteComponents)
            {
                var dynamicComponent = obsoleteComponent as GHC_Dynamic;

                var operation = new VM_MigrationOperation(
                    new VM_ObsoleteComponent(obsoleteComponent),
                    MigrationOperation.Update
                );

                Operations.Add(operation);

                // Dynamic components of one class but different overloads land in separate
                // buckets, since the overload id takes precedence.
                var componentId = dynamicComponent?.Overload.Id ?? obsoleteComponent.ComponentGuid;

                if (!GroupedOperations.TryGetValue(componentId, out var operations))
                {
                    operations = new List<VM_MigrationOperation>();
                    GroupedOperations[componentId] = operations;
                }

                operations.Add(operation);
            }

            // Initialize clears both collections first, so calling it again rebuilds the buckets
            // rather than adding to them.
            OperationsView = CollectionViewSource.GetDefaultView(Operations);
            // The filter only reruns when the view is refreshed, which the
            // GroupSimilarOperations setter does when the value changes.
            OperationsView.Filter = o => Filter((VM_MigrationOperation)o);
        }

        private bool Filter(VM_MigrationOperation operation)
        {
            // With grouping off, every operation is visible.
            if (!GroupSimilarOperations) return true;
                    
            var component = operation.ObsoleteComponent.Component as GHC_Dynamic;

            var componentId = component?.Overload.Id ?? operation.ObsoleteComponent.Component.ComponentGuid;

            if (!GroupedOperations.TryGetValue(componentId, out var operations)) return true;

            // For an id with three operations, only the first passes; the second and third are
            // hidden.
            return operation.Equals(operations[0]);
        }

        private void Validate(IShell shell)
        {
            if (GroupSimilarOperations)
            {
                foreach (var group in GroupedOperations.Values)
                {
                    var baseOp = group[0];

                    // The first operation is also merged with itself, since it is part of its own
                    // group.
                    foreach (var operation in group)
                        operation.Merge(baseOp);
                }
            }

            // Hidden operations still run here; grouping changes only what is shown and merged,
            // not what executes.
            foreach(var operation in Operations)
                GrasshopperClient.Notify(operation.Execute());

            shell.Close();
        }

        private void Cancel(IShell shell)
        {
            shell.Close();
        }
    }
}

/*
 * View models for composing procedures: each composed procedure pairs an alias with its own graph.
 * The composer keeps them in an observable collection and exposes it to the UI through the
 * collection's default view.
 */
using RENDALOR.Graphs;
using RENDALOR.Procedures;
using RENDALOR.Tasks;
using System;
using System.Threading.Tasks;
using System.Threading;

namespace RENDALOR.UI.WPF.ViewModels.Procedures
{
    public class VM_ComposedProcedure : UI.ViewModels.VM_Base
    {
        #region Private Fields

        private String _alias;

        #endregion

        #region Public Constructors

        public VM_ComposedProcedure()
        {
            // Graph is get-only, so this is the one graph instance each procedure holds for its
            // lifetime.
            Graph = new GenericGraph();
        }

        #endregion

        #region Public Properties

        public String Alias
        {
            get => _alias;
            set
            {
                if (!String.Equals(_alias, value, StringComparison.Ordinal))
                {

                    _alias = value;
                    OnPropertyChanged();
                }
            }
        }

        public GenericGraph Graph { get; }

        #endregion

        #region Public Methods

        public async Task<Procedure> CreateProcedureAsync(BackgroundProgress progress, CancellationToken cancel)
        {
            // Builds the procedure from the current Alias alone; the graph is not passed to it.
            return new Procedure(Alias);
        }

        #endregion
    }

    public class VM_MultiProcedureComposer : UI.ViewModels.VM_Base
    {
        #region Public Constructors

        public VM_MultiProcedureComposer()
        {
            Procedures = new System.Collections.ObjectModel.ObservableCollection<VM_ComposedProcedure>();
            // The default view tracks the collection's changes, so bindings see items added to
            // Procedures without any extra notification.
            ProceduresView = System.Windows.Data.CollectionViewSource.GetDefaultView(Procedures);
        }

        #endregion

        #region Internal Properties

        internal System.Collections.ObjectModel.ObservableCollection<VM_ComposedProcedure> Procedures { get; }

        #endregion

        #region Public Properties

        public System.ComponentModel.ICollectionView ProceduresView { get; }

        #endregion
    }
}

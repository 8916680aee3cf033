/*
 * Wraps an alert raised on an executed action as a tree node for display. The constructor collects
 * child alerts from an inner exception that is an Alert and from an AggregateAlert's inner alerts.
 * It then wraps each child recursively with the same parent action.
 */
using RENDALOR.Alerts;
using RENDALOR.UI.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace RENDALOR.UI.WPF.ViewModels.Simulation
{
    public class VM_ExecutedActionAlert : VM_Base
    {
        protected VM_ExecutedAction ParentAction { get; }
        public Alert Alert { get; }

        public VM_ExecutedActionAlert(VM_ExecutedAction parentAction,  Alert alert)
        {
            ParentAction = parentAction;
            Alert = alert;

            var childAlerts = new List<Alert>();
            if(Alert.InnerException != null)
            {
                if ((Alert.InnerException as Alert) is Alert d)
                    childAlerts.Add(d);
            }

            if(Alert is AggregateAlert c)
            {
                childAlerts.AddRange(c.InnerAlerts);
            }

            InnerAlerts = new ObservableCollection<VM_ExecutedActionAlert>(childAlerts.Select(a => new VM_ExecutedActionAlert(parentAction, a)));
        }

        public ObservableCollection<VM_ExecutedActionAlert> InnerAlerts { get; }
        public bool HasInnerAlerts => InnerAlerts?.Count > 0;

        public ICommand SkipToCommand { get; }

        bool _isExpanded;
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    // AreChildrenVisible depends on IsExpanded, so it is announced too.
                    OnPropertyChanged(nameof(AreChildrenVisible));
                    OnPropertyChanged(nameof(IsExpanded));

                    // Each child's setter repeats this loop, so expanding or collapsing cascades
                    // through the whole subtree.
                    foreach (var inner in InnerAlerts)
                        inner.IsExpanded = IsExpanded;
                }
            }
        }

        /// <summary>
        /// False for a leaf even when it is expanded.
        /// </summary>
        public bool AreChildrenVisible => IsExpanded && InnerAlerts?.Count > 0;
    }
}

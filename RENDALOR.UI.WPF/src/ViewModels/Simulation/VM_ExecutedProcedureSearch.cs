/*
 * Lists a procedure's executed actions that match the search bar's tokens, ranked by match weight.
 * The constructor sorts the view by SearchWeight, highest first, then by Index, and hooks the
 * search bar so each input change calls the base Refresh. Refresh re-runs FilterAction for every
 * action. FilterAction also writes each action's SearchWeight, which the sort then reads. Dispose
 * removes the same handler instance.
 */
using System;
using System.ComponentModel;
using System.Linq;
using RENDALOR.Procedures.Actions;
using RENDALOR.UI.WPF.ViewModels.Filtering;


namespace RENDALOR.UI.WPF.ViewModels.Simulation
{
  public class VM_ExecutedProcedureSearch : VM_ExecutedProcedureUtilityBase, IDisposable
  {
    /// <summary>
    /// Kept in a field so Dispose can remove this exact delegate; a new lambda would not match and
    /// would stay subscribed.
    /// </summary>
    private readonly EventHandler _inputChangedHandler;

    public VM_SearchBar Search { get; } = new VM_SearchBar();


    public VM_ExecutedProcedureSearch(VM_ExecutedProcedure parentProcedure)  : base(parentProcedure)
    {
      _inputChangedHandler = (s, a) => Refresh();

      // Configure sorting in the collection view
      using (ActionsView.DeferRefresh())
      {
        // Within DeferRefresh the view re-sorts only once, when the using block ends, not after
        // each change.
        ActionsView.SortDescriptions.Clear();
        ActionsView.SortDescriptions.Add(new SortDescription(nameof(VM_ExecutedAction.SearchWeight),
                                                             ListSortDirection.Descending
                                                            )
                                        );
        // Breaks ties between equal weights, so matches of the same strength keep their procedure
        // order.
        ActionsView.SortDescriptions.Add(new SortDescription(nameof(VM_ExecutedAction.Index),
                                                             ListSortDirection.Ascending
                                                            )
                                        );
      }

      // Configure filtering
      Search.InputChanged -= _inputChangedHandler; // Just to be sure...
      Search.InputChanged += _inputChangedHandler;
    }

    protected override bool FilterAction(VM_ExecutedAction action)
    {
      // With no tokens and no input, every action is hidden, so an empty search shows an empty
      // list.
      if (Search.Tokens.Count == 0
       && string.IsNullOrEmpty(Search.Input)
      )
      {
        return false;
      }


      var aliasWeight = 0d;
      var descriptionWeight = 0;

      var alias = string.IsNullOrEmpty(action.Alias)
                ? null
                : action.Alias.ToLowerInvariant();
      var description = string.IsNullOrEmpty(action.Description)
                      ? null
                      : action.Description.ToLowerInvariant();

      // Both sides are lowercased, so matching ignores case.
      foreach (var token in Search.Tokens.Select(t => t.ToLowerInvariant()))
      {
        if (alias != null
         && alias.Contains(token)
        )
        {
          // An alias hit weighs 10 and skips the description check, so each token counts once;
          // tokens "pump" and "valve" on alias "main pump" and description "open valve" give 10 +
          // 1 = 11.
          aliasWeight += 10;
          continue;
        }

        if (description != null
         && description.Contains(token)
        )
        {
          descriptionWeight++;
        }
      }


      // Stored on the action for the SearchWeight sort description to read.
      action.SearchWeight = aliasWeight + descriptionWeight;
      
      return action.SearchWeight > 0;
    }


    /// <summary>
    /// Stops input changes from refreshing this view.
    /// </summary>
    public void Dispose()
    {
      Search.InputChanged -= _inputChangedHandler;
    }
  } // VM_ExecutedProcedureSearch
} // RENDALOR.UI.WPF.ViewModels.Simulation

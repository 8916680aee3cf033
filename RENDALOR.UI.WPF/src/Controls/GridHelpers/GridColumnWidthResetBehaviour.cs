/*
 * Resets one column width or row height of the nearest Grid above an Expander to Auto whenever
 * that Expander expands or collapses, so the grid measures that slot again from its current
 * content. The base class subscribes to both events when attached and finds the grid once at that
 * point. Each derived class chooses whether the column or the row at ElementIndex is reset.
 * Dispose removes both handlers.
 */
using System.Windows.Controls;
using System.Windows.Interactivity;

using RENDALOR.Helpers;




namespace RENDALOR.UI.WPF.Controls.GridHelpers
{
	public abstract class GridElementResetBehaviour : Behavior<Expander>, System.IDisposable
	{
		protected Grid Grid { get; private set; }
		public int ElementIndex { get; set; }

		protected override void OnAttached()
		{
			// Removing the handler before adding it means a repeated attach does not subscribe the
			// same handler twice.
			base.AssociatedObject.Expanded -= OnExpanderExpanded;
			base.AssociatedObject.Expanded += OnExpanderExpanded;

			base.AssociatedObject.Collapsed -= OnExpanderCollapsed;
			base.AssociatedObject.Collapsed += OnExpanderCollapsed;
			
			FindParentGrid();
		}

		/// <summary>
		/// Walks up the logical parents and keeps the first Grid it meets; if no ancestor is a
		/// Grid, the Grid property is left unchanged.
		/// </summary>
		private void FindParentGrid()
		{
			var parent = System.Windows.LogicalTreeHelper.GetParent(base.AssociatedObject);

			while (parent != null)
			{
				var grid = parent as Grid;
				if (grid != null)
				{
					Grid = grid;
					break;
				}

				parent = System.Windows.LogicalTreeHelper.GetParent(parent);
			}
		}

		public void Dispose()
		{
			if(base.AssociatedObject != null)
			{
				base.AssociatedObject.Expanded -= OnExpanderExpanded;
				base.AssociatedObject.Collapsed -= OnExpanderCollapsed;
			}
		}

		protected abstract void OnExpanderCollapsed(object sender, System.Windows.RoutedEventArgs e);
		protected abstract void OnExpanderExpanded(object sender, System.Windows.RoutedEventArgs e);
	}

	public class GridColumnWidthResetBehaviour : GridElementResetBehaviour
	{
		protected override void OnExpanderCollapsed(object sender, System.Windows.RoutedEventArgs e)
		{
			Grid.ColumnDefinitions[ElementIndex].Width = System.Windows.GridLength.Auto;
		}

		protected override void OnExpanderExpanded(object sender, System.Windows.RoutedEventArgs e)
		{
			Grid.ColumnDefinitions[ElementIndex].Width = System.Windows.GridLength.Auto;
		}
	}

	public class GridRowHeightResetBehaviour : GridElementResetBehaviour
	{
		protected override void OnExpanderCollapsed(object sender, System.Windows.RoutedEventArgs e)
		{
			Grid.RowDefinitions[ElementIndex].Height = System.Windows.GridLength.Auto;
		}

		protected override void OnExpanderExpanded(object sender, System.Windows.RoutedEventArgs e)
		{
			Grid.RowDefinitions[ElementIndex].Height = System.Windows.GridLength.Auto;
		}
	}
}

/*
 * Dual-list picker in which the user moves columns between an available list and a selected list,
 * then reorders the selected one. Each list box is bound to a plain List held in a field; handlers
 * change those lists in place and then call Items.Refresh, because a List raises no change events.
 * Whenever a column returns to the available list, or a new selection is set, the available list
 * is sorted ascending. A column leaves the available list when it is already selected, matched by
 * ColumnName.
 */
using System;
using System.Collections.Generic;
using TorlaTra.Public;
using Solvofen.Shared;
using System.Windows;

namespace TorlaTra.Dialogs
{
	/// <summary>
	/// Interaction logic for ColumnSelectorUserControl.xaml
	/// </summary>
	public partial class ColumnSelectorUserControl : RenneLorUserControl
	{
		/// <summary>
		/// Same object as lbColumnsAvailable.ItemsSource, so changes made through either reference
		/// reach the list box after a refresh.
		/// </summary>
		private List<ListOfColumnsDOType> availableColumns;
		/// <summary>
		/// Same object as lbColumnsSelected.ItemsSource until the SelectedColumns setter rebinds
		/// it.
		/// </summary>
		private List<ListOfColumnsDOType> selectedColumns;
		
		public ColumnSelectorUserControl(List<ListOfColumnsDOType> availableColumns, List<ListOfColumnsDOType> selectedColumns)
		{
			InitializeComponent();

			this.availableColumns = availableColumns;
			this.selectedColumns = selectedColumns;
			// A null argument becomes an empty list, so the loops below never see null.
			if (this.availableColumns == null)
				this.availableColumns = new List<ListOfColumnsDOType>();
			if (this.selectedColumns == null)
				this.selectedColumns = new List<ListOfColumnsDOType>();
			
			lbColumnsAvailable.ItemsSource = this.availableColumns;
			lbColumnsAvailable.DisplayMemberPath = "ColumnName";
			lbColumnsSelected.ItemsSource = this.selectedColumns;
			lbColumnsSelected.DisplayMemberPath = "ColumnName";
			
			// Must run after ItemsSource is assigned, because the method casts
			// lbColumnsAvailable.ItemsSource back to a List.
			RemoveAlreadySelectedColumnsFromAvailableColumns();
		}

		public List<ListOfColumnsDOType> SelectedColumns 
		{
			set
			{
				// Columns from the old selection go back to the available list first, so replacing
				// the selection does not lose them.
				availableColumns.AddRange(selectedColumns);
				
				selectedColumns = value;
				if (selectedColumns == null)
					selectedColumns = new List<ListOfColumnsDOType>();
				
				lbColumnsSelected.ItemsSource = selectedColumns;
					
				RemoveAlreadySelectedColumnsFromAvailableColumns();
			}
			
			get 
			{
				return selectedColumns;
			}
		
		}
		
		/// <summary>
		/// For each selected column, removes the first available entry with an equal ColumnName,
		/// compared case-sensitively. The break is needed because changing a List while a foreach
		/// runs over it throws on the next step. Each selected column removes at most one match.
		/// </summary>
		private void RemoveAlreadySelectedColumnsFromAvailableColumns()
		{
			// remove already selected columns from available columns
			foreach (ListOfColumnsDOType columnDO1 in selectedColumns)
				foreach (ListOfColumnsDOType columnDO2 in availableColumns)
					if (columnDO2.ColumnName.Equals(columnDO1.ColumnName))
					{
						availableColumns.Remove(columnDO2);
						break;
					}
			
			// This is availableColumns itself, sorted ascending in place.
			List<ListOfColumnsDOType> list = (List<ListOfColumnsDOType>) lbColumnsAvailable.ItemsSource;
			list.Sort(new ListOfColumnsDOComparerType(true));
			lbColumnsAvailable.Items.Refresh();
			lbColumnsSelected.Items.Refresh();
		}

		public override string GetTitle()
		{
			return "Select Columns";
		}
		
		public override string GetInitialMessage()
		{
			return "Use this form to select one/more columns." + 
			       "\rMultiple Columns can be selected by using <Shift> or <Ctrl> key before clicking the left mouse button.";
		}
		
		/// <summary>
		/// Performs no checks and returns null.
		/// </summary>
		public override ErrorType ValidateData()
		{
			return null;
		}

		private void MoveToSelectedListButton_Click(object sender, RoutedEventArgs e)
		{
			MoveToSelectedList();
		}

		private void MoveToAvailableListButton_Click(object sender, RoutedEventArgs e)
		{
			MoveToAvailableList();
		}

		private void SortAscSelectedListButton_Click(object sender, RoutedEventArgs e)
		{
			List<ListOfColumnsDOType> list = (List<ListOfColumnsDOType>) lbColumnsSelected.ItemsSource;
			list.Sort(new ListOfColumnsDOComparerType(true));
			lbColumnsSelected.Items.Refresh();
		}

		private void SortDescSelectedListButton_Click(object sender, RoutedEventArgs e)
		{
			List<ListOfColumnsDOType> list = (List<ListOfColumnsDOType>) lbColumnsSelected.ItemsSource;
			list.Sort(new ListOfColumnsDOComparerType(false));
			lbColumnsSelected.Items.Refresh();
		}
		
		private void MoveUpInSelectedListButton_Click(object sender, RoutedEventArgs e)
		{
			// Walks the selected items in list order and moves each one up one place. Example:
			// A,B,C with B and C selected gives B,A,C, then B,C,A. An item already at index 0
			// stays where it is.
			foreach (ListOfColumnsDOType columnDO in ((List<ListOfColumnsDOType>) lbColumnsSelected.ItemsSource).FindAll(c => lbColumnsSelected.SelectedItems.Contains(c)))
			{
				int index = ((List<ListOfColumnsDOType>) lbColumnsSelected.ItemsSource).IndexOf(columnDO);
				if (index != 0)
				{
					((List<ListOfColumnsDOType>) lbColumnsSelected.ItemsSource).Remove(columnDO);
					((List<ListOfColumnsDOType>) lbColumnsSelected.ItemsSource).Insert(index - 1, columnDO);
				}
			}
			lbColumnsSelected.Items.Refresh();
			lbColumnsSelected.Refresh();
		}

		private void MoveDownInSelectedListButton_Click(object sender, RoutedEventArgs e)
		{
			// Reversed so the lowest item moves first. Example: A,B,C with A and B selected moves
			// B to give A,C,B, then A to give C,A,B. An item already at the end stays where it is.
			List<ListOfColumnsDOType> selectedInOrder = ((List<ListOfColumnsDOType>) lbColumnsSelected.ItemsSource).FindAll(c => lbColumnsSelected.SelectedItems.Contains(c));
			selectedInOrder.Reverse();
			foreach (ListOfColumnsDOType columnDO in selectedInOrder)
			{
				int index = ((List<ListOfColumnsDOType>) lbColumnsSelected.ItemsSource).IndexOf(columnDO);
				if (index != ((List<ListOfColumnsDOType>) lbColumnsSelected.ItemsSource).Count - 1)
				{
					((List<ListOfColumnsDOType>) lbColumnsSelected.ItemsSource).Remove(columnDO);
					((List<ListOfColumnsDOType>) lbColumnsSelected.ItemsSource).Insert(index + 1, columnDO);
				}
			}
			lbColumnsSelected.Items.Refresh();
			lbColumnsSelected.Refresh();
		}

		private void lbColumnsAvailable_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			MoveToSelectedList();
		}

		private void lbColumnsSelected_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			MoveToAvailableList();
		}
		
		private void MoveToSelectedList()
		{
			// Removed items are appended to the end of the selected list, so they are not sorted
			// there.
			foreach (ListOfColumnsDOType columnDO in lbColumnsAvailable.SelectedItems)
			{
				((List<ListOfColumnsDOType>) lbColumnsAvailable.ItemsSource).Remove(columnDO);
				((List<ListOfColumnsDOType>) lbColumnsSelected.ItemsSource).Add(columnDO);
			}
			lbColumnsAvailable.Items.Refresh();
			lbColumnsSelected.Items.Refresh();
		}

		private void MoveToAvailableList()
		{
			foreach (ListOfColumnsDOType columnDO in lbColumnsSelected.SelectedItems)
			{
				((List<ListOfColumnsDOType>) lbColumnsSelected.ItemsSource).Remove(columnDO);
				((List<ListOfColumnsDOType>) lbColumnsAvailable.ItemsSource).Add(columnDO);
			}
			
			// Returned columns are appended, then the whole available list is re-sorted ascending.
			List<ListOfColumnsDOType> list = (List<ListOfColumnsDOType>) lbColumnsAvailable.ItemsSource;
			list.Sort(new ListOfColumnsDOComparerType(true));
			lbColumnsAvailable.Items.Refresh();
			lbColumnsSelected.Items.Refresh();
		}
	}
}

/*
 * Builds a form with one labelled input per distinct query parameter and, on validation, copies
 * what the user entered back into each parameter's AssignedValues. The constructor maps each
 * lower-cased parameter name to the index of its first occurrence. It lays out a grid row only for
 * that first occurrence and names the input "FieldValue_" plus that index. ValidateData rebuilds
 * the same name from the same map and finds the control with FindControlByName, so parameters
 * whose names repeat or differ only in case all read one shared input. The kind of input is chosen
 * per parameter: domain-value list, database lookup, Yes/No, date, or free text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.DataObjects;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for GetQueryParametersUserControl.xaml
    /// </summary>
    public partial class GetQueryParametersUserControl
    {
        /// <summary>
        /// Query being edited; its QueryParameters drive the layout and receive the entered values
        /// in ValidateData.
        /// </summary>
        private QueryData qd;
        /// <summary>
        /// Maps each lower-cased parameter name to the index, as text, of the first parameter with
        /// that name; that index is the suffix of the shared control name.
        /// </summary>
        private Dictionary<string, string> setOfUniqueParamNames = new Dictionary<string, string>();

        public GetQueryParametersUserControl(QueryData queryData)
        {
            InitializeComponent();
            qd = queryData;

            // determine unique parameter names
            for (int i = 0; i < qd.QueryParameters.Count; i++)
            {
                // Names are compared lower-cased, so "Id" and "ID" count as one name and only the
                // first index is stored. For names [Id, Name, ID] the map holds id→0 and name→1.
                if (!setOfUniqueParamNames.ContainsKey(qd.QueryParameters[i].Name.ToLower()))
                {
                    setOfUniqueParamNames.Add(qd.QueryParameters[i].Name.ToLower(), i.ToString());
                }
            }

            // now create a grid layout
            for (int i = 0; i < qd.QueryParameters.Count; i++)
            {
                string k = setOfUniqueParamNames[qd.QueryParameters[i].Name.ToLower()];
                // Only the first occurrence gets a row. With the map above, index 2 (ID) maps to 0
                // and is skipped, so the grid shows two inputs.
                if (i == Convert.ToInt32(k))
                {
                    LayoutControls(i, qd.QueryParameters[i]);
                }
            }
        }

        public override string GetTitle()
        {
            return "Get Query Parameters";
        }

        public override string GetInitialMessage()
        {
            return "Enter query parameters";
        }

        public override Button[] GetButtons(Button[] existingButtons)
        {
            // Relabels the first button supplied by the host dialog, so the array must hold at
            // least one button.
            existingButtons[0].Content = "Execute";
            return existingButtons;
        }

        /// <summary>
        /// Adds one grid row holding a label in column 0 and an input in column 1; sno is the
        /// parameter's first index and names the input. The checks run in priority order and the
        /// first match returns. A parameter with domain values therefore gets a list even if it
        /// also has a table name or a Boolean or Date type, and a parameter matching none of the
        /// checks gets a TextBox.
        /// </summary>
        private void LayoutControls(int sno, QueryParameter queryParameter)
        {
            RowDefinition rd = new RowDefinition();
            contentGrid.RowDefinitions.Add(rd);

            // label
            Label lbl = new Label();
            lbl.Content = queryParameter.Title + ": ";
            lbl.HorizontalContentAlignment = HorizontalAlignment.Left;
            lbl.VerticalContentAlignment = VerticalAlignment.Center;
            // The row index comes from the position of the new RowDefinition, so the label and its
            // input land in the same row.
            lbl.SetValue(Grid.RowProperty, contentGrid.RowDefinitions.IndexOf(rd));
            lbl.SetValue(Grid.ColumnProperty, 0);
            contentGrid.Children.Add(lbl);

            // create the input controls on the fly and dock them
            string inputFieldName = "FieldValue_" + sno;

            if (queryParameter.DomainValues != null && queryParameter.DomainValues.Count > 0)
            {
                CreateListBoxForDomainValues(queryParameter, inputFieldName, rd);
                return;
            }

            if (queryParameter.TableName != null && queryParameter.TableName.Length > 0)
            {
                DataTable dt = GetDataTableForParameter(qd, queryParameter);
                CreateComboBoxOrListBoxForDataTable(queryParameter, dt, inputFieldName, rd);
                return;
            }
            if (queryParameter.Type == QueryParameterType.Boolean)
            {
                CreateComboBoxForBoolean(inputFieldName, rd);
                return;
            }
            if (queryParameter.Type == QueryParameterType.Date)
            {
                CreateDateTimePicker(inputFieldName, rd);
                return;
            }

            // CreateTextBox takes a row index rather than the RowDefinition, so the index is
            // resolved here.
            CreateTextBox(inputFieldName, contentGrid.RowDefinitions.IndexOf(rd));
        }

        /// <summary>
        /// Here sno is a grid row index, not a parameter index.
        /// </summary>
        private void CreateTextBox(string inputFieldName, int sno)
        {
            TextBox txtBox = new TextBox();
            txtBox.Name = inputFieldName;
            txtBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            txtBox.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            txtBox.MinWidth = 200;
            txtBox.SetValue(Grid.RowProperty, sno);
            txtBox.SetValue(Grid.ColumnProperty, 1);
            contentGrid.Children.Add(txtBox);
        }

        private void CreateDateTimePicker(string inputFieldName, RowDefinition rd)
        {
            DatePicker dp = new DatePicker();
            dp.Name = inputFieldName;
            dp.MinWidth = 200;
            dp.SetValue(Grid.RowProperty, contentGrid.RowDefinitions.IndexOf(rd));
            dp.SetValue(Grid.ColumnProperty, 1);
            contentGrid.Children.Add(dp);
        }

        private void CreateComboBoxForBoolean(string inputFieldName, RowDefinition rd)
        {
            ComboBox cb = new ComboBox();
            cb.Name = inputFieldName;
            // ValidateData stores the selected item itself, so the assigned value is the string
            // Yes or No, or null if nothing is chosen.
            cb.Items.Add("Yes");
            cb.Items.Add("No");
            cb.MinWidth = 200;
            cb.SetValue(Grid.RowProperty, contentGrid.RowDefinitions.IndexOf(rd));
            cb.SetValue(Grid.ColumnProperty, 1);
            contentGrid.Children.Add(cb);
        }

        private void CreateComboBoxForDomainValues(QueryParameter queryParameter, string inputFieldName, RowDefinition rd)
        {
            ComboBox cb = new ComboBox();
            cb.Name = inputFieldName;
            // Items keep the DomainValues order, which ValidateData relies on when it indexes
            // DomainValues by the combo box's SelectedIndex.
            cb.ItemsSource = queryParameter.DomainValues;
            cb.DisplayMemberPath = "Name";
            cb.MinWidth = 200;
            cb.SetValue(Grid.RowProperty, contentGrid.RowDefinitions.IndexOf(rd));
            cb.SetValue(Grid.ColumnProperty, 1);
            contentGrid.Children.Add(cb);
        }

        private void CreateListBoxForDomainValues(QueryParameter queryParameter, string inputFieldName, RowDefinition rd)
        {
            // A limit of exactly one value uses a combo box; any other MaxValues, including 0,
            // gives a multi-select list.
            if (queryParameter.MaxValues == 1)
            {
                CreateComboBoxForDomainValues(queryParameter, inputFieldName, rd);
                return;
            }
            ListBox lst = new ListBox();
            lst.Name = inputFieldName;
            lst.ItemsSource = queryParameter.DomainValues;
            lst.DisplayMemberPath = "Name";
            lst.MinWidth = 200;
            lst.MinHeight = 200;
            // Extended selection lets the user pick several items with Shift and Ctrl clicks;
            // ValidateData checks the count against MinValues and MaxValues afterwards.
            lst.SelectionMode = SelectionMode.Extended;
            lst.SetValue(Grid.RowProperty, contentGrid.RowDefinitions.IndexOf(rd));
            lst.SetValue(Grid.ColumnProperty, 1);
            contentGrid.Children.Add(lst);
        }

        /// <summary>
        /// Turns each lookup row into a NameValuePair, sorts the pairs, and binds them to a combo
        /// box when MaxValues is 1 or to a multi-select list otherwise. Each pair's Value is the
        /// ValueColumnName cell and its Name is the display text.
        /// </summary>
        private void CreateComboBoxOrListBoxForDataTable(QueryParameter queryParameter, DataTable dt, string inputFieldName, RowDefinition rd)
        {
            List<NameValuePair> nameValuePairs = new List<NameValuePair>(dt.Rows.Count);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                NameValuePair nameValuePair = new NameValuePair();
                nameValuePair.Value = dr[queryParameter.ValueColumnName];
                // Display columns are joined with single spaces: columns First and Last holding
                // Ann and Lee give the name "Ann Lee". The separator is added only when the text
                // so far is non-empty, so an empty first column gives "Lee" with no leading space.
                if (queryParameter.DisplayColumnNames.Length > 0)
                {
                    nameValuePair.Name = string.Empty;
                    for (int j = 0; j < queryParameter.DisplayColumnNames.Length; j++)
                    {
                        string s = Convert.ToString(dr[queryParameter.DisplayColumnNames[j]]);
                        if (nameValuePair.Name != string.Empty)
                        {
                            nameValuePair.Name = nameValuePair.Name + " " + s;
                        }
                        else
                        {
                            nameValuePair.Name = s;
                        }
                    }
                }
                else
                {
                    // Without display columns, the value itself is shown as text.
                    nameValuePair.Name = Convert.ToString(nameValuePair.Value);
                }

                nameValuePairs.Add(nameValuePair);
            }
            // NameValuePair itself serves as the comparer, so the list order follows its
            // comparison rule.
            IComparer<NameValuePair> n = new NameValuePair();
            nameValuePairs.Sort(n);
            Control ctrl = null;
            if (queryParameter.MaxValues == 1)
            {
                ComboBox cb = new ComboBox();
                ctrl = cb;
                cb.ItemsSource = nameValuePairs;
                cb.DisplayMemberPath = "Name";
            }
            else
            {
                ListBox lb = new ListBox();
                ctrl = lb;
                lb.ItemsSource = nameValuePairs;
                lb.DisplayMemberPath = "Name";
                // Multiple mode toggles each item on click, unlike the Extended mode used for
                // domain-value lists.
                lb.SelectionMode = SelectionMode.Multiple;
            }

            ctrl.Name = inputFieldName;
            ctrl.MinWidth = 200;
            ctrl.SetValue(Grid.RowProperty, contentGrid.RowDefinitions.IndexOf(rd));
            ctrl.SetValue(Grid.ColumnProperty, 1);
            contentGrid.Children.Add(ctrl);
        }

        /// <summary>
        /// Reads the lookup table for a parameter through the current owner's connection. TableName
        /// is split on dots: "Customers" gives no schema, and "sales.Customers" gives schema sales
        /// and table Customers. Any pieces after the second are not used.
        /// </summary>
        private DataTable GetDataTableForParameter(QueryData qd, QueryParameter queryParameter)
        {
            string[] pieces = queryParameter.TableName.Split(".".ToCharArray());
            string fullTableName = string.Empty;
            if (pieces.Length == 1)
            {
                fullTableName = GlobalData.CurrentOwner.GetFullyQualifiedTableName(qd.Catalog, null, pieces[0]);
            }
            else
            {
                fullTableName = GlobalData.CurrentOwner.GetFullyQualifiedTableName(qd.Catalog, pieces[0], pieces[1]);
            }

            // Every column name is wrapped in this prefix and suffix from the current owner before
            // it goes into the SQL text.
            string colNamePrefix = GlobalData.CurrentOwner.GetColumnNamePrefix();
            string colNameSuffix = GlobalData.CurrentOwner.GetColumnNameSuffix();

            string sql = string.Empty;
            // The value column comes last, after the display columns. With display columns First
            // and Last, value column Id and a prefix and suffix of [ and ], the text is "SELECT
            // [First],[Last],[Id] FROM " plus the qualified table name. With no display columns,
            // only the value column is selected.
            if (queryParameter.DisplayColumnNames.Length == 0)
            {
                sql = "SELECT " + colNamePrefix + queryParameter.ValueColumnName + colNameSuffix + " FROM " + fullTableName;
            }
            else
            {
                sql = "SELECT ";
                for (int i = 0; i < queryParameter.DisplayColumnNames.Length; i++)
                {
                    if (i > 0)
                    {
                        sql += ",";
                    }
                    sql += colNamePrefix + queryParameter.DisplayColumnNames[i] + colNameSuffix;
                }
                sql += "," + colNamePrefix + queryParameter.ValueColumnName + colNameSuffix + " FROM " + fullTableName;
            }
            DataTable dt = GlobalData.CurrentOwner.ExecuteSelectSQL(sql, null);
            return dt;
        }

        /// <summary>
        /// Copies each parameter's input into its AssignedValues in parameter order and returns the
        /// first count error found, or null. On an error the loop stops, so parameters before it
        /// keep their new values and later ones keep their old ones.
        /// </summary>
        public override ErrorType ValidateData()
        {
            ErrorType codeError = null;

            for (int i = 0; i < qd.QueryParameters.Count; i++)
            {
                QueryParameter queryParameter = qd.QueryParameters[i];
                // Uses the same first-index map as the constructor, so repeated names resolve to
                // the one shared control and receive the same values.
                string inputFieldName = "FieldValue_" + setOfUniqueParamNames[queryParameter.Name.ToLower()];

                Control ctrl = FindControlByName(inputFieldName);

                // Types are compared exactly; each control created here is exactly one of these
                // four types.
                if (ctrl.GetType() == typeof(TextBox))
                {
                    TextBox tb = (TextBox)ctrl;
                    queryParameter.AssignedValues = new string[1];
                    // Text is stored as typed, including an empty string.
                    queryParameter.AssignedValues[0] = tb.Text;
                    continue;
                }
                if (ctrl.GetType() == typeof(ListBox))
                {
                    ListBox selectedListBox = (ListBox)ctrl;
                    if (selectedListBox.SelectedItems.Count < queryParameter.MinValues)
                    {
                        string s = string.Format("A minimum number of {0} values must be selected for Parameter: {1}", queryParameter.MinValues, queryParameter.Title);
                        codeError = new ErrorType(s, selectedListBox);
                        break;
                    }
                    // A MaxValues of 0 or less means no upper limit, while MinValues is always
                    // checked. With MinValues 1, MaxValues 3 and four items selected, this second
                    // check fails.
                    if (queryParameter.MaxValues > 0 && selectedListBox.SelectedItems.Count > queryParameter.MaxValues)
                    {
                        string s = string.Format("A maximum number of {0} values can be selected for Parameter: {1}", queryParameter.MaxValues, queryParameter.Title);

                        codeError = new ErrorType(s, selectedListBox);
                        break;
                    }
                    // The array is sized to the selection count, and j fills it in selection
                    // order.
                    queryParameter.AssignedValues = new object[selectedListBox.SelectedItems.Count];
                    int j = 0;

                    if (queryParameter.DomainValues != null && queryParameter.DomainValues.Count > 0)
                    {
                        // Selected items are matched back to DomainValues by Name, taking the
                        // Value or falling back to the Name when Value is null. Only the first
                        // entry with a matching name is used.
                        foreach (NameValuePair si in selectedListBox.SelectedItems)
                        {
                            foreach (NameValuePair nameValuePair in queryParameter.DomainValues)
                            {
                                if (si.Name.Equals(nameValuePair.Name))
                                {
                                    if (nameValuePair.Value != null)
                                    {
                                        queryParameter.AssignedValues[j++] = nameValuePair.Value;
                                    }
                                    else
                                    {
                                        queryParameter.AssignedValues[j++] = nameValuePair.Name;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Lookup-table lists hold NameValuePairs built from the query, so the
                        // selected Values are taken directly.
                        foreach (NameValuePair nameValuePair in selectedListBox.SelectedItems)
                        {
                            queryParameter.AssignedValues[j++] = nameValuePair.Value;
                        }
                    }
                }

                // A ListBox falls through to these checks, but the exact type tests stop it from
                // matching again.
                if (ctrl.GetType() == typeof(ComboBox))
                {
                    ComboBox cb = (ComboBox)ctrl;
                    int selIdx = cb.SelectedIndex;
                    queryParameter.AssignedValues = new object[1];
                    // With no selection, the single slot stays null.
                    if (selIdx >= 0)
                    {
                        if (queryParameter.DomainValues != null && queryParameter.DomainValues.Count > 0)
                        {
                            // SelectedIndex can index DomainValues directly because the combo box
                            // is bound to that list in the same order.
                            if (queryParameter.DomainValues[selIdx].Value != null)
                            {
                                queryParameter.AssignedValues[0] = queryParameter.DomainValues[selIdx].Value;
                            }
                            else
                            {
                                queryParameter.AssignedValues[0] = queryParameter.DomainValues[selIdx].Name;
                            }
                        }
                        else
                        {
                            // Lookup-table combo boxes hold NameValuePairs, so their Value is
                            // taken; the Yes/No combo box holds strings, which are stored as they
                            // are.
                            if (cb.SelectedValue.GetType() == typeof(NameValuePair))
                            {
                                queryParameter.AssignedValues[0] = ((NameValuePair)(cb.SelectedValue)).Value;
                            }
                            else
                            {
                                queryParameter.AssignedValues[0] = cb.SelectedValue;
                            }
                        }
                    }
                }

                if (ctrl.GetType() == typeof(DatePicker))
                {
                    DatePicker dp = (DatePicker)ctrl;
                    queryParameter.AssignedValues = new object[1];
                    // SelectedDate is null when no date has been picked, and that null is stored.
                    queryParameter.AssignedValues[0] = dp.SelectedDate;
                }
            }

            return codeError;
        }

        /// <summary>
        /// Searches the grid's children one by one by Name and returns null when nothing matches.
        /// </summary>
        private Control FindControlByName(string ctrlName)
        {
            Control retVar = null;

            foreach (Control control in contentGrid.Children)
            {
                if (control.Name.Equals(ctrlName))
                {
                    retVar = control;
                    break;
                }
            }

            return retVar;
        }

        /// <summary>
        /// Focuses the child at index 1, which is the first input when the grid holds only the
        /// label and input pairs added by LayoutControls. Any exception, such as when there are no
        /// parameters, is ignored.
        /// </summary>
        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                contentGrid.Children[1].Focus();
            }
            catch (Exception)
            {
                // IGNORE
            }
        }
    }
}

/*
 * Shows the user's stored preferences and saves any the user changes: auto-open behaviour,
 * auto-sorting of result grid columns, execution timeout, the maximum records to show while
 * browsing a table, and system font size. The Loaded handler reads each setting from
 * LocalSysDbManager, falling back to a default when none is stored, and fills the radio buttons
 * and text boxes. It keeps the two choice settings in fields. ValidateData later compares the
 * controls against those fields and against numeric bounds, then writes only the accepted values
 * to the settings store, and for the numeric settings also to GlobalData.
 */
using System;
using System.Windows;

using TorlaTra.Public;
using TorlaTra.DataObjects;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for MyPreferencesUserControl.xaml
    /// </summary>
    public partial class MyPreferencesUserControl : RenneLorUserControl
    {
		/// <summary>
		/// Value loaded in the Loaded handler; ValidateData compares the radio buttons against it
		/// so the setting is written only when the choice actually changed.
		/// </summary>
		AutoOpenBehaviourType autoOpenBehaviour;
		Boolean autoSortResultsGridColumns;


        public MyPreferencesUserControl()
        {
			InitializeComponent();
        }

        #region Abstract Methods
        public override String GetTitle()
        {
            return "My Preferences";
        }
        public override String GetInitialMessage()
        {
            return "Use this form to setup your personal preferences";
        }
        public override ErrorType ValidateData()
        {
			Int32 timeout;
			Int64 maxRows;
			Int64 fontsize;

			// Any choice other than "at last close" is saved as AutoOpenAsMarked, so only two
			// states are ever written here.
			if (this.autoOpenBehaviour == AutoOpenBehaviourType.AutoOpenAtLastClose)
			{
				if (!(this.rbAutoOpenAtLastClose.IsChecked == true))
					GlobalData.LocalSysDbManager.SaveUserSettings(SettingID.AutoOpenBehaviour,
							((int)AutoOpenBehaviourType.AutoOpenAsMarked).ToString());
			}
			else
			{
				if (this.rbAutoOpenAtLastClose.IsChecked == true)
					GlobalData.LocalSysDbManager.SaveUserSettings(SettingID.AutoOpenBehaviour,
							((int)AutoOpenBehaviourType.AutoOpenAtLastClose).ToString());
			}

			// Stored as bool.TrueString or bool.FalseString, the text Convert.ToBoolean parses
			// back in the Loaded handler.
			if (this.autoSortResultsGridColumns)
			{
				if (!(this.rbAutoSortResults.IsChecked == true))
					GlobalData.LocalSysDbManager.SaveUserSettings(SettingID.AutoSortResultGridColumns,bool.FalseString); 
			}
			else
			{
				if (this.rbAutoSortResults.IsChecked == true)
					GlobalData.LocalSysDbManager.SaveUserSettings(SettingID.AutoSortResultGridColumns, bool.TrueString);
			}

			// Each number is parsed in its own try block, so text that is not a number or
			// overflows is silently dropped for that field only. The old value stays and the other
			// fields still save.
			try
			{
				timeout = Convert.ToInt32(txtExecutionTimeout.Text);
				// Zero is accepted and negatives are ignored; for example "-5" leaves both the
				// stored setting and GlobalData unchanged.
				if (timeout >= 0)
				{
					GlobalData.LocalSysDbManager.SaveUserSettings(SettingID.ExecutionTimeOut, timeout.ToString());
					GlobalData.ExecutionTimeOut = timeout;
				}
			}
			catch (Exception)
			{
			}
			try
			{
				maxRows = Convert.ToInt64(txtMaxRecordsToShowWhileBrowsingTable.Text);
				if (maxRows >= 0)
				{
					GlobalData.LocalSysDbManager.SaveUserSettings(SettingID.MaxRecordsToShowWhileBrowsingTable, maxRows.ToString());
					GlobalData.MaxRecordsToShowWhileBrowsingTable = maxRows;
				}
			}
			catch (Exception)
			{
			}
			try
			{
				fontsize = Convert.ToInt64(txtSystemFontSize.Text);
				// Values outside 8 to 72 are ignored without any message; "7" or "80" keeps the
				// previous size.
				if (fontsize >= 8 && fontsize <= 72)
				{
					GlobalData.LocalSysDbManager.SaveUserSettings(SettingID.SystemFontSize, fontsize.ToString());
					GlobalData.SystemFontSize = fontsize;
				}
			}
			catch (Exception)
			{
			}

            // Always returns null, even when an entry was rejected above.
            return null;
        }
        #endregion

		#region Event Handlers

		private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
		{
			UserSettingsDOType[] userSettings = null;

			// The stored value is the enum's integer as text, which Enum.Parse accepts. If nothing
			// is stored, the choice falls back to AutoOpenAsMarked.
			userSettings = GlobalData.LocalSysDbManager.GetUserSettings(((int)SettingID.AutoOpenBehaviour).ToString(), null, null);
			if (userSettings == null || userSettings.Length == 0)
			{
				autoOpenBehaviour = AutoOpenBehaviourType.AutoOpenAsMarked;
			}
			else
			{
				autoOpenBehaviour = (AutoOpenBehaviourType) Enum.Parse(typeof(AutoOpenBehaviourType),
															userSettings[0].Value);
			}

			if (autoOpenBehaviour == AutoOpenBehaviourType.AutoOpenAtLastClose)
			{
				rbAutoOpenAtLastClose.IsChecked = true;
			}
			else
			{
				rbAutoOpenAsMarked.IsChecked = true;
			}

			userSettings = GlobalData.LocalSysDbManager.GetUserSettings(SettingID.AutoSortResultGridColumns, null, null);
			if (userSettings == null || userSettings.Length == 0)
			{
				autoSortResultsGridColumns = false;
			}
			else
			{
				autoSortResultsGridColumns = Convert.ToBoolean(userSettings[0].Value);
			}

			if (autoSortResultsGridColumns)
			{
				rbAutoSortResults.IsChecked = true;
			}
			else
			{
				rbDontAutoSortResults.IsChecked = true;
			}

			// These defaults (30, 100, 14) only fill the text boxes. They reach the store and
			// GlobalData only if ValidateData later accepts them.
			userSettings = GlobalData.LocalSysDbManager.GetUserSettings(SettingID.ExecutionTimeOut, null, null);
			if (userSettings == null || userSettings.Length == 0)
			{
				txtExecutionTimeout.Text = "30";
			}
			else
			{
				txtExecutionTimeout.Text = userSettings[0].Value;
			}

			userSettings = GlobalData.LocalSysDbManager.GetUserSettings(SettingID.MaxRecordsToShowWhileBrowsingTable, null, null);
			if (userSettings == null || userSettings.Length == 0)
			{
				txtMaxRecordsToShowWhileBrowsingTable.Text = "100";
			}
			else
			{
				txtMaxRecordsToShowWhileBrowsingTable.Text = userSettings[0].Value;
			}

			userSettings = GlobalData.LocalSysDbManager.GetUserSettings(SettingID.SystemFontSize, null, null);
			if (userSettings == null || userSettings.Length == 0)
			{
				txtSystemFontSize.Text = "14";
			}
			else
			{
				txtSystemFontSize.Text = userSettings[0].Value;
			}
		}
		#endregion
    }
}

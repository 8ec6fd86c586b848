/*
 * Asks the RenneLor web service for the version data of every published plugin and of the main
 * application, compares it with the running assembly and with the plugins listed in
 * GlobalData.PlugInDOs, and shows the result as rows in a grid. When the control loads, it takes
 * its hosting BaseDialog from Tag, and CheckForUpdates then fetches the data once and builds rows
 * in three passes: the main application, each installed plugin, then each published entry that is
 * not installed. Rows are matched to service entries by GUID string. A newer major.minor or an
 * uninstalled entry sets a flag that enables the dialog's OK button; otherwise a no-updates
 * message is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TorlaTra.Public;
using Microsoft.Win32;
using TorlaTra.DataObjects;
using TorlaTra.RenneLorWebServices;
using Ionic.Zip;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for CheckForUpdatesUserControl.xaml
    /// </summary>
    public partial class CheckForUpdatesUserControl : RenneLorUserControl
    {
        /// <summary>
        /// The hosting dialog, read from Tag in the Loaded handler; every message and the OK button
        /// go through it, so it must be set before CheckForUpdates runs.
        /// </summary>
        BaseDialog dlg;

        /// <summary>
        /// Everything the service returned; GetVersionData searches this array, so it is filled
        /// before any lookup, and CheckForUpdates returns early if the fetch fails.
        /// </summary>
        VersionData[] versionDataObjs;
        List<VersionInfoDOType> versionInfoDOs = new List<VersionInfoDOType>();

        /// <summary>
        /// The main application's installed major.minor, used as the framework version that plugin
        /// minimums are compared against; it stays 0.0 when the service lists no entry for the main
        /// application.
        /// </summary>
        private System.Version frameworkInstalledVersion = new System.Version(0, 0);

        public CheckForUpdatesUserControl()
        {
            InitializeComponent();
        }

        public override string GetTitle()
        {
            return "Check for Updates";
        }

        public override System.Windows.Controls.Button[] GetButtons(System.Windows.Controls.Button[] existingButtons)
        {
            // Use the first button to run the setup
            existingButtons[0].Content = "Run Setup";
            // The button starts disabled and is only enabled once CheckForUpdates finds a newer or
            // uninstalled entry.
            existingButtons[0].IsEnabled = false;
            
            return existingButtons;
        }

        public override string GetInitialMessage()
        {
            return "TorlaTra will automatically close if you chose to 'Run Setup'";
        }

        public override ErrorType ValidateData()
        {
            return null;
        }

        private void CheckForUpdates()
        {
            bool availableUpdate = false;

            RenneLorWebServicesSoap renneLorWebServicesSoap = new RenneLorWebServicesSoapClient();

            try
            {
                // A single call fetches all entries; any exception shows an error and leaves the
                // grid empty and the button disabled.
                versionDataObjs = renneLorWebServicesSoap.getVersionDataForAllAvailablePlugIns();
            }
            catch (Exception)
            {
                dlg.ShowMessage("Version information could not be retrieved. Please try again after some time.", MessageType.Error);
                return;
            }


            

            // First create the main application version information data object
            string DbExplorerGUID = Utils.AssemblyGuidString(System.Reflection.Assembly.GetExecutingAssembly());

            // Null when the service has no entry for this GUID, in which case no row is added for
            // the main application.
            VersionData vd = GetVersionData(DbExplorerGUID);

            if (vd != null)
            {
                VersionInfoDOType versionInfoDO = new VersionInfoDOType();
                versionInfoDOs.Add(versionInfoDO);

                versionInfoDO.PlugIn = vd.Title;

                System.Version installedVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                versionInfoDO.InstalledVersion = installedVersion.Major.ToString() + "." + installedVersion.Minor.ToString();

                versionInfoDO.AvailableVersion = vd.VersionMajor.ToString() + "." + vd.VersionMinor.ToString();
                
                // The main application row is the framework itself, so it has no framework minimum
                // to show.
                versionInfoDO.FrameworkMinVersionRequired = "NA";
                
                versionInfoDO.PlugInGUID = vd.Guid;

                // This is set before the plugin passes because both of them compare plugin
                // minimums against it.
                frameworkInstalledVersion = new System.Version(installedVersion.Major, installedVersion.Minor);

                // Only major and minor are compared, so build and revision are ignored: installed
                // 2.3 against available 2.5 takes the minor branch, while 3.0 against 2.9 matches
                // neither branch.
                if (installedVersion.Major < vd.VersionMajor)
                {
                    availableUpdate = true;
                }
                else if (installedVersion.Major == vd.VersionMajor && installedVersion.Minor < vd.VersionMinor)
                {
                    availableUpdate = true;
                }
            }


            // Next loop through the installed plugIns and see if there is any available updates
            foreach (PlugInDOType pi in GlobalData.PlugInDOs)
            {
                string assemblyGUID =  pi.AssemblyGUID;

                VersionData vd1 = GetVersionData(assemblyGUID);
                if (vd1 != null)
                {
                    VersionInfoDOType versionInfoDO = new VersionInfoDOType();
                    versionInfoDOs.Add(versionInfoDO);

                    versionInfoDO.PlugIn = vd1.Title;

                    System.Version installedVersion = pi.Assembly.GetName().Version;
                    versionInfoDO.InstalledVersion = installedVersion.Major.ToString() + "." + installedVersion.Minor.ToString();

                    versionInfoDO.AvailableVersion = vd1.VersionMajor.ToString() + "." + vd1.VersionMinor.ToString();

                    versionInfoDO.FrameworkMinVersionRequired = vd1.FrameworkMinVersionMajor.ToString() + "." + vd1.FrameworkMinVersionMinor.ToString();
                    
                    versionInfoDO.PlugInGUID = vd1.Guid;

                    // Without an installation URL the row gets an explanation instead of the
                    // framework check, but a newer version still counts toward availableUpdate.
                    if (vd1.InstallationUrl == null)
                    {
                        versionInfoDO.Message = "You can not install this plugin for here since the provider has not specified the URL from where this PlugIn can be installed";
                    }
                    else
                    {
                        System.Version plugInMinFrameworkVersion = new System.Version(vd1.FrameworkMinVersionMajor, vd1.FrameworkMinVersionMinor);

                        // With framework 1.2 and a plugin minimum of 1.3, 1.2 < 1.3 holds, so the
                        // row is marked as needing a framework upgrade.
                        if (frameworkInstalledVersion < plugInMinFrameworkVersion)
                        {
                            versionInfoDO.Message = "You can not install this plugin because it requires a better version of the Framework that you currently have. You will need to upgrade the Framework first.";
                        }

                    }

                    if (installedVersion.Major < vd1.VersionMajor)
                    {
                        availableUpdate = true;
                    }
                    else if (installedVersion.Major == vd1.VersionMajor && installedVersion.Minor < vd1.VersionMinor)
                    {
                        availableUpdate = true;
                    }
                }

            }


            // Finally loop through all the available versions to see if there are any plugIns that are available for install

            foreach (VersionData vd3 in versionDataObjs)
            {
                // IsInstalled also recognises the main application's GUID, so the main application
                // is not listed a second time as a new plugin.
                if (IsInstalled(vd3.Guid) == false)
                {
                    VersionInfoDOType versionInfoDO = new VersionInfoDOType();
                    versionInfoDOs.Add(versionInfoDO);

                    versionInfoDO.PlugIn = vd3.Title;

                    versionInfoDO.InstalledVersion = "Not installed";

                    versionInfoDO.AvailableVersion = vd3.VersionMajor.ToString() + "." + vd3.VersionMinor.ToString();
                    versionInfoDO.FrameworkMinVersionRequired = vd3.FrameworkMinVersionMajor.ToString() + "." + vd3.FrameworkMinVersionMinor.ToString();

                    versionInfoDO.PlugInGUID = vd3.Guid;

                    if (vd3.InstallationUrl == null)
                    {
                        versionInfoDO.Message = "You can not install this plugin for here since the provider has not specified the URL from where this PlugIn can be installed";
                    }
                    else
                    {
                        System.Version plugInMinFrameworkVersion = new System.Version(vd3.FrameworkMinVersionMajor, vd3.FrameworkMinVersionMinor);

                        if (frameworkInstalledVersion < plugInMinFrameworkVersion)
                        {
                            versionInfoDO.Message = "You can not install this plugin because it requires a better version of the Framework that you currently have. You will need to upgrade the Framework first.";
                        }

                    }

                    // Any published plugin that is not installed counts as an available update,
                    // even when its row carries a cannot-install message.
                    availableUpdate = true;
                }
            }



            if (availableUpdate)
            {
                dlg.ShowMessage("Yes! New PlugIns and/or Newer versions of installed plugIns are available", TorlaTra.Public.MessageType.Info);
                dlg.GetOkButton().IsEnabled = true;
            }
            else
            {
                dlg.ShowMessage("The installed versions are the latest. Please check back after some time", TorlaTra.Public.MessageType.Info);
            }

            // The grid is bound to the plain list, and Refresh makes it re-read the rows, because
            // List raises no change notifications.
            dgvAvailableUpdates.ItemsSource = versionInfoDOs;
            dgvAvailableUpdates.Items.Refresh();
        }

        /// <summary>
        /// Linear search returning the first entry with an equal GUID string, or null when none
        /// matches.
        /// </summary>
        private VersionData GetVersionData(string guid)
        {
            VersionData res = null;
            foreach (VersionData vd in versionDataObjs)
            {
                if (vd.Guid == guid)
                {
                    res = vd;
                    break;
                }
            }

            return res;
        }

        private bool IsInstalled(string guid)
        {
            bool res = false;
            foreach (PlugInDOType pi in GlobalData.PlugInDOs)
            {
                if (guid == pi.AssemblyGUID)
                {
                    res = true;
                    break;
                }
            }

            // The main application is not in GlobalData.PlugInDOs, so its GUID is checked
            // separately.
            if (res == false)
            {
                string DbExplorerGUID = Utils.AssemblyGuidString(System.Reflection.Assembly.GetExecutingAssembly());

                if (guid == DbExplorerGUID)
                {
                    res = true;
                }
            }

            return res;
        }

        /// <summary>
        /// Same first-match search over the installed plugins; it returns null when no plugin has
        /// this GUID.
        /// </summary>
        private PlugInDOType GetPlugInDO(string guid)
        {
            PlugInDOType res = null;
            foreach (PlugInDOType pi in GlobalData.PlugInDOs)
            {
                if (guid == pi.AssemblyGUID)
                {
                    res = pi;
                    break;
                }
            }
            return res;
        }

        private bool IsDbExplorerNewVersionAvailable()
        {
            bool res = false;

            RenneLorWebServicesSoap renneLorWebServicesSoap = new RenneLorWebServicesSoapClient();

            string v = renneLorWebServicesSoap.GetVersion();

            // The version string is expected as major.minor: "4.1" splits into "4" and "1".
            // Convert.ToInt32 throws on non-numeric parts, and the minor part is read only when
            // the majors are equal.
            string[] tokens = v.Split(".".ToCharArray());

            System.Version ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

            if (System.Convert.ToInt32(tokens[0]) > ver.Major)
            {
                res = true;
            }
            else if (System.Convert.ToInt32(tokens[0]) == ver.Major && System.Convert.ToInt32(tokens[1]) > ver.Minor)
            {
                res = true;
            }


            return res;
        }

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The cast expects a BaseDialog in Tag; ShowMessage on the next line depends on it.
            dlg = (BaseDialog)this.Tag;

            dlg.ShowMessage("Checking for latest available version...", TorlaTra.Public.MessageType.Info);
            // The check runs synchronously inside the Loaded handler, so the web service call
            // happens on the UI thread.
            CheckForUpdates();
        }

    }
}

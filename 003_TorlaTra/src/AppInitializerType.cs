/*
 * Runs the application's startup sequence behind a splash form, updating the form's message at
 * each step. The sequence checks version support with the web service, with an offline grace
 * period; opens the encrypted local SQLite repository; and works out a run mode from stored
 * version settings. It then loads plug-ins, offers updates, handles registration, the proceed
 * check and license keys, and in Team Edition logs in to a shared repository. Steps pass state
 * through static GlobalData fields, so their order matters: the local repository must exist before
 * any setting is read, and plug-ins must be loaded before license keys are marked. A step that
 * fails sets a message and a flag and returns early. Initialize then shows that message and closes
 * the main window, as it does when any exception escapes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using TorlaTra.DataObjects;
using TorlaTra.DbManager;
using TorlaTra.Dialogs;
using TorlaTra.RenneLorWebServices;
using TorlaTra.Public;
using TorlaTra.Utilities;
using TorlaTra.Xml;
using Solvofen.Shared;
using System.Net;
using System.Data.SQLite;
using System.Data.Common;

namespace TorlaTra
{
    /// <summary>
    /// Holds the outcome of one startup run for its caller: the failure flag and message, plus
    /// values that later steps read, such as the run mode and the customer record.
    /// </summary>
    internal class AppInitializerType
    {
        /// <summary>
        /// Offline grace period in days. It applies only when the version check gets no response,
        /// the connection-error override is off and the edition is not CommunityEdition. For
        /// example, a last recorded check 20 days ago gives 20 &gt; 15 and startup fails. Exactly
        /// 15.0 days still passes, because the test is strictly greater.
        /// </summary>
        private const int MAX_DISCONNECTED_DURATION_IN_DAYS = 15;

        MainWindow _mainWindow = null;
        Dialogs.SplashForm _splashForm = null;
        /// <summary>
        /// Holds the text Initialize shows on failure. It is set either from a caught exception's
        /// message or by a step in DoInitialize just before it returns early.
        /// </summary>
        string _initializationErrorMessage = string.Empty;
        internal string InitializationErrorMessage
        {
            get { return _initializationErrorMessage; }
        }

        /// <summary>
        /// Set by DoInitialize without throwing, or by Initialize's catch block. DoInitialize also
        /// reads it back after the Team Edition repository step.
        /// </summary>
        bool _initializationFailed = false;
        internal bool InitializationFailed
        {
            get { return _initializationFailed; }
        }
        bool _newerVersionIsAvailable = false;
        /// <summary>
        /// Customer record. It is filled from the web service in RegisterIfNotAlreadyRegistered or
        /// from the registration dialog in RegisterThisCopy. It stays null when neither ran or the
        /// service returned nothing, and the rejection check and the registry date update are then
        /// skipped.
        /// </summary>
        CustomerDOType _customerDO = null;
        /// <summary>
        /// Starts as NoChange and is replaced by DetermineRunMode. RegisterIfNotAlreadyRegistered
        /// reads it to decide whether a customer with an unverified email must register again.
        /// </summary>
        RunMode _runMode = RunMode.NoChange;
        internal AppInitializerType(MainWindow mainWindow, Dialogs.SplashForm form)
        {
            _mainWindow = mainWindow;
            _splashForm = form;
        }

        /// <summary>
        /// The finally block runs for both failure paths: a thrown exception and a flag set by an
        /// early return in DoInitialize. In either case the stored message is shown and the current
        /// main window, if any, is closed.
        /// </summary>
        internal void Initialize()
        {
            try
            {
                DoInitialize();
            }
            catch (Exception excp)
            {
                // Only the exception message is logged and kept; the stack trace is not.
                Utils.LogIt(LogCategory.Exception, excp.Message);
                _initializationErrorMessage = excp.Message;
                _initializationFailed = true;
            }
            finally
            {
                if (_initializationFailed)
                {
                    ShowMessage.ShowError(_initializationErrorMessage);
                    if (Application.Current.MainWindow != null)
                        Application.Current.MainWindow.Close();
                }
            }
        }

        /// <summary>
        /// The steps run in a fixed order, and later ones depend on earlier ones. Each return
        /// before the end either sets the failure flag or, after the user accepts an upgrade,
        /// leaves it clear so that Initialize does not close the window.
        /// </summary>
        internal void DoInitialize()
        {
            string msg = string.Empty;
            // Without logging enabled, GlobalData.LogManager is left as it was and is still passed
            // to each SystemDbManager created later.
            if (GlobalData.LoggingEnabled)
            {
                msg = "Initializing LogManager...";
                _splashForm.Message = msg;
                LogManagerType logMgr = new LogManagerType(new LogConfigType() { LogFileName = NonUIConstants.PATH_TO_DATA_FILES + "RenneLorLog.txt" });
                GlobalData.LogManager = logMgr;
                logMgr.EnableAll();
            }

            msg = "Checking if supported product...";
            _splashForm.Message = msg;
            // A null response is treated as no contact with the service. A response that carries
            // an ErrorMessage is neither an offline case nor a rejection, so startup continues.
            var verResp = WebServicesManager.IsSupportedVersion();
            if (verResp == null)
            {
                // Setting WebSvcIsDown here makes every later step that tests it skip its web
                // call. In the grace-period branch below the flag is left unchanged, so those
                // later web steps still run.
                if (GlobalData.IgnoreConnectionErrors)
                {
                    GlobalData.WebSvcIsDown = true;
                }
                else if (GlobalData.Edition != EditionType.CommunityEdition)
                {
                    var lastCheck = RegistryManager.GetOkToProceedCheckDate();
                    // DateTime.MinValue means no check date has been recorded yet, so no limit is
                    // applied. For example, a first start with no connection continues.
                    if (lastCheck != DateTime.MinValue)
                    {
                        System.TimeSpan elapsed = DateTime.Now - lastCheck;
                        if (elapsed.TotalDays > MAX_DISCONNECTED_DURATION_IN_DAYS)
                        {
                            _initializationErrorMessage = "Please ensure you are connected to Internet and then restart the application.";
                            _initializationFailed = true;
                            return;
                        }
                    }
                }
            }
            // A version is refused only on a clean response, meaning non-null with an empty
            // ErrorMessage, whose VersionIsSupported is false.
            if ((!GlobalData.WebSvcIsDown) && verResp != null && string.IsNullOrEmpty(verResp.ErrorMessage))
            {
                if (!verResp.VersionIsSupported)
                {
                    _initializationErrorMessage = "This version has expired. Please download and install the currently supported version from http://www.downloads.example/";
                    _initializationFailed = true;
                    return;
                }
            }

            msg = "Connecting to Local Repository...";
            _splashForm.Message = msg;
            Utils.LogIt (LogCategory.Info,msg);
            // This must come before DetermineRunMode and every GetUserSettings call, because it
            // creates GlobalData.LocalSysDbManager.
            ConnectToLocalRepository();

            msg = "Determining Run Mode...";
            _splashForm.Message = msg;
            Utils.LogIt(LogCategory.Info, msg);
            _runMode = DetermineRunMode();
            Utils.LogIt(LogCategory.Info, "RunMode: " + _runMode.ToString());

            // NewInstall returns from DetermineRunMode before any Previous* value is set, so
            // previous-version details are saved only when an earlier version was actually found.
            if (_runMode != RunMode.NoChange && _runMode != RunMode.NewInstall)
            {
                Utils.LogIt(LogCategory.Info, "Previous Version Found: " + GlobalData.PreviousEdition.ToString() + " " + GlobalData.PreviousMajorVersion + "." + GlobalData.PreviousMinorVersion);
                msg = "Saving Previous version details...";
                _splashForm.Message = msg;
                Utils.LogIt(LogCategory.Info, msg);
                SavePreviousVersionInfoInLocalRepository();
            }
            // This also runs for NewInstall. On the next start DetermineRunMode then finds the
            // stored edition and version equal to the current ones and returns NoChange.
            if (_runMode != RunMode.NoChange)
            {
                msg = "Saving Current Software Version Info...";
                _splashForm.Message = msg;
                Utils.LogIt(LogCategory.Info, msg);
                SaveVersionInfoInLocalRepository();
            }

            msg = "Discovering and Installing PlugIns...";
            _splashForm.Message = msg;
            Utils.LogIt(LogCategory.Info, msg);
            // This must come before MarkLicenseKeysInUse, which walks the GlobalData.PlugInDOs
            // array that this step replaces.
            InstallAllPlugInsFromAppDirectory();

            if (!GlobalData.WebSvcIsDown)
            {
                // Updates are checked only when nothing changed since the last run, so no update
                // offer appears on the first start after an install, upgrade or downgrade.
                if (_runMode == RunMode.NoChange)
                {
                    msg = "Checking for program updates...";
                    _splashForm.Message = msg;
                    Utils.LogIt(LogCategory.Info, msg);
                    _newerVersionIsAvailable = WebServicesManager.CheckForUpdates();
                    if (_newerVersionIsAvailable && (!GlobalData.WebSvcIsDown))
                    {
                        // The splash form is hidden so it does not cover the question. It is shown
                        // again only if the user declines.
                        _splashForm.Hide();
                        bool proceed = AskIfOkToUpGrade();
                        if (proceed)
                        {
                            // The return leaves the failure flag clear, so Initialize neither
                            // shows an error nor closes the window. Every remaining step,
                            // including registration and settings, is skipped.
                            _mainWindow.RunSetup();
                            return;
                        }
                        else
                        {
                            _splashForm.Show();
                        }
                    }
                }
            }

            if (!GlobalData.WebSvcIsDown)
            {
                msg = "Refreshing Help System...";
                _splashForm.Message = msg;
                Utils.LogIt(LogCategory.Info, msg);
                UIManager.Instance.ExecuteUseCase(UseCaseID.RefreshHelpLinks);
            }

            if (!GlobalData.WebSvcIsDown)
            {
                msg = "Determining Registration Status...";
                _splashForm.Message = msg;
                Utils.LogIt(LogCategory.Info, msg);
                // With the service down, this returns true after marking the copy as unregistered,
                // and this branch is not entered anyway. A false result therefore always comes
                // from a cancelled or incomplete registration.
                bool registered = RegisterIfNotAlreadyRegistered();
                if (!registered)
                {
                    _initializationErrorMessage = "TorlaTra will now shutdown as you did not complete the registration process";
                    _initializationFailed = true;
                    return;
                }
            }

            // Positive IDs other than long.MaxValue get the account checks below. Zero, negative
            // values and long.MaxValue skip them, and the same test guards the license and
            // hardware steps further down.
            if (GlobalData.CustomerId > 0 && GlobalData.CustomerId != long.MaxValue)
            {
                if (GlobalData.Edition == EditionType.TeamEdition)
                {
                    // The rejection test needs the record fetched during registration. When
                    // _customerDO is null the test is skipped and the proceed check still runs.
                    if (_customerDO != null && _customerDO.Status == AccountStatus.RejectedByCorpAdmin)
                    {
                        _initializationErrorMessage = "Your account has been rejected by your Corporate owner or an administrator.";
                        _initializationFailed = true;
                        return;
                    }
                }

                // A non-null response is counted as contact. The stored check date is updated,
                // which restarts the 15-day grace period used at the top of this method, but only
                // when a customer record is at hand.
                OkToProceedResponse resp = WebServicesManager.OkToProceed();
                if (resp != null)
                {
                    if(_customerDO!=null)
                        RegistryManager.UpdateOkToProceedCheckDate(_customerDO);

                    // Responses with a failure status or an error message are ignored, and startup
                    // continues as if proceeding were allowed.
                    if (resp.StatusCode == STATUS_CODE.Success && string.IsNullOrEmpty(resp.ErrorMessage))
                    {
                        if (!string.IsNullOrEmpty(resp.ShutdownMessage))
                        {
                            ShowMessage.ShowInfo(resp.ShutdownMessage);
                        }
                        // When proceeding is refused, the shutdown text becomes the failure
                        // message, so Initialize shows it again as an error after the info box
                        // above.
                        if (!resp.YesProceed)
                        {
                            _initializationErrorMessage = resp.ShutdownMessage;
                            _initializationFailed = true;
                            return;
                        }
                        if (!string.IsNullOrEmpty(resp.ShutdownMessage))
                        {
                            ShowMessage.ShowInfo(resp.ShutdownMessage);
                        }
                    }
                }
            }

            if ((!GlobalData.WebSvcIsDown) && GlobalData.CustomerId > 0 && GlobalData.CustomerId != long.MaxValue)
            {
                msg = "Acquiring and Validating License Keys...";
                _splashForm.Message = msg;
                Utils.LogIt(LogCategory.Info, msg);
                MarkLicenseKeysInUse();
            }

            if ((!GlobalData.WebSvcIsDown) && GlobalData.CustomerId > 0 && GlobalData.CustomerId != long.MaxValue)
            {
                // The same guard as the license step: the service must be up and the customer ID
                // must be a positive value other than long.MaxValue.
                WebServicesManager.StoreHardwareInfo();
            }

            //In the Team Edition, we always try to connect to the default repository first.
            //If that does not succeed, the user is asked to pick a shared repository.
            if (GlobalData.Edition == EditionType.TeamEdition)
            {
                // Starts as false, so an exception swallowed below leads to the same dialog path
                // as a default repository that could not be logged in to.
                bool loggedInToDefaultRepository = false;
                try
                {
                    loggedInToDefaultRepository = LoginToDefaultRepository();
                }
                catch (Exception)
                {
                    //This could throw an error the very first time user installs a corp copy
                    //So we will just ignore
                }

                if (!loggedInToDefaultRepository)
                {
                        // The splash form is hidden while the repository and login dialogs are
                        // open and is shown again whatever the outcome.
                        _splashForm.Hide();
                    // A failure here sets the flag without returning. The splash form is still
                    // re-shown, and the check that follows then stops before the settings are
                    // read.
                    if (!ConnectToSharedRepository())
                    {
                        _initializationErrorMessage = "TorlaTra will shotdown as you did not connect to a shared repository";
                        _initializationFailed = true;
                    }
                    _splashForm.Show();
                }
            }
            if (_initializationFailed)
                return;

            // Each of the three settings falls back to a default when it has no row: 30 for the
            // execution timeout, 100 for browse rows and 14 for font size. A stored value that
            // does not convert to a number throws, and Initialize turns that into a failed start.
            UserSettingsDOType[] usArr = GlobalData.LocalSysDbManager.GetUserSettings(SettingID.ExecutionTimeOut, null, null);
            if (usArr == null || usArr.Length == 0)
                GlobalData.ExecutionTimeOut = 30;
            else
                GlobalData.ExecutionTimeOut = Convert.ToInt32(usArr[0].Value);

            usArr = GlobalData.LocalSysDbManager.GetUserSettings(SettingID.MaxRecordsToShowWhileBrowsingTable, null, null);
            if (usArr == null || usArr.Length == 0)
                GlobalData.MaxRecordsToShowWhileBrowsingTable = 100;
            else
                GlobalData.MaxRecordsToShowWhileBrowsingTable = Convert.ToInt64(usArr[0].Value);
            usArr = GlobalData.LocalSysDbManager.GetUserSettings(SettingID.SystemFontSize, null, null);
            if (usArr == null || usArr.Length == 0)
                GlobalData.SystemFontSize = 14;
            else
                GlobalData.SystemFontSize = Convert.ToInt64(usArr[0].Value);

            // The font size is converted from the long setting to the window's double FontSize.
            // Controls that inherit FontSize follow it.
            _mainWindow.FontSize = GlobalData.SystemFontSize;
        }

        /// <summary>
        /// Creates GlobalData.LocalSysDbManager over the fixed local repository file and makes sure
        /// its folder and system tables exist. Callers rely on this manager for every user-setting
        /// read that follows.
        /// </summary>
        private void ConnectToLocalRepository()
        {
            ConnectionParamsType connectionParams = new ConnectionParamsType(GlobalData.LocalSysDbConnectionType);
            connectionParams.FilePath = NonUIConstants.LOCAL_REPOSITORY_FILE_PATH_AND_NAME;
            connectionParams.ConnectionString = SystemDbManager.GetConnectionString(connectionParams);
            // A second connection string is built with the display flag set and kept next to the
            // real one.
            connectionParams.ConnectionStringForDisplay = SystemDbManager.GetConnectionString(connectionParams, true);
            // The folder is created first so the SQLite file can be created inside it on first
            // use.
            FileInfo fi = new FileInfo(connectionParams.FilePath);
            if (!Directory.Exists(fi.DirectoryName))
                Directory.CreateDirectory(fi.DirectoryName);
            GlobalData.LocalSysDbManager = new SystemDbManager(connectionParams, SetupDbConfigForSQLite(), GlobalData.LogManager, isLocalRepository:true);
            // The key is set only on a repository the manager reports as new, by opening a
            // connection and calling SQLiteConnection.ChangePassword before the system tables are
            // created. An existing file keeps the key it already has.
            if (GlobalData.LocalSysDbManager.IsNewRepository)
            {
                using (SQLiteConnection sqlConn = (SQLiteConnection)GlobalData.LocalSysDbManager.GetConnection())
                {
                    sqlConn.Open();
                    sqlConn.ChangePassword(NonUIConstants.LOCAL_SQLITE_ENC_KEY);
                }
            }
            // This step runs on every start, for new and existing files alike. The manager decides
            // which tables are missing.
            _splashForm.Message = "Creating System Tables in Local Repository...";
            GlobalData.LocalSysDbManager.CreateSystemTablesIfRequired();
        }

        /// <summary>
        /// Rebuilds the plug-in list on every start from every .dll under the application folder
        /// and its subfolders. A file that LoadPlugIn marks as disabled is left out. For example, a
        /// folder holding two plug-in assemblies and one native library gives an array of two.
        /// </summary>
        private void InstallAllPlugInsFromAppDirectory()
        {
            List<PlugInDOType> plugInDOs = new List<PlugInDOType>();
            string pluginPath = GetApplicationPath();
            // A missing or unreadable folder makes GetFiles throw. That exception is not caught
            // here and fails the start.
            string[] files = System.IO.Directory.GetFiles(pluginPath, "*.dll", System.IO.SearchOption.AllDirectories);
            System.IO.FileInfo fileInfo = null;
            PlugInDOType plugInDO = null;
            foreach (string file in files)
            {
                fileInfo = new FileInfo(file);
                plugInDO = new PlugInDOType();
                plugInDO.PlugInNameAndPath = fileInfo.FullName;
                plugInDO.IsDisabled = false;
                LoadPlugIn(plugInDO);
                if (!plugInDO.IsDisabled)
                    plugInDOs.Add(plugInDO);
            }
            // The array replaces any earlier GlobalData.PlugInDOs contents, so only plug-ins found
            // in this pass remain.
            GlobalData.PlugInDOs = plugInDOs.ToArray();
        }

        private string GetApplicationPath()
        {
            string path = Assembly.GetExecutingAssembly().Location;

            // This keeps everything before the last backslash; for example, C:\App\RenneLor.exe gives
            // C:\App. A location with no backslash makes Remove throw.
            return path.Remove(path.LastIndexOf("\\"));
        }

        /// <summary>
        /// Loads one assembly and fills the record from the first concrete class that implements an
        /// interface named exactly PlugInInterface. The instance is created only to read the
        /// plug-in's name and description and is not kept. Each failure marks the record as
        /// disabled, so the caller drops it.
        /// </summary>
        private void LoadPlugIn(PlugInDOType plugInDO)
        {
            try
            {
                Assembly plugInAssembly = Assembly.LoadFrom(plugInDO.PlugInNameAndPath);
                // GetTypes throws ReflectionTypeLoadException when some types cannot load. The
                // general handler below then disables the file and shows the message.
                Type[] types = plugInAssembly.GetTypes();
                PlugInInterface plugIn = null;
              
                foreach (Type type in types)
                {
                    
                    // The interface is matched by its name with ignoreCase false, not by type
                    // identity. Only the first matching class is used because of the break.
                    if (type.IsClass && !type.IsAbstract && type.GetInterface("PlugInInterface", false) != null)
                    {
                        plugInDO.Assembly = plugInAssembly;
                        // CreateInstance uses the type's parameterless constructor. A type without
                        // one yields null, and the calls below then throw into the general
                        // handler.
                        plugIn = (PlugInInterface)plugInAssembly.CreateInstance(type.FullName);
                       
                        plugInDO.AssemblyGUID = Utils.AssemblyGuidString(plugInAssembly);
                        plugInDO.ClassName = type.FullName;
                        plugInDO.Description = plugIn.GetDescription();
                        plugInDO.Name = plugIn.GetName();
                       
                        _splashForm.Message = "Found PlugIn: " + plugInDO.Name;
             

                        break;
                    }
                }
                // The handle stays null when no class qualified, for example in an ordinary
                // library assembly, so the file is dropped without any message.
                if (plugIn == null)
                { 
                    plugInDO.IsDisabled = true;
                }
            }
            catch (FileLoadException)
            {
                //ignore
                plugInDO.IsDisabled = true;
            }
            catch (BadImageFormatException)
            {
                // a native library, not an assembly
                plugInDO.IsDisabled = true;
            }
            catch (Exception excp)
            {
                plugInDO.IsDisabled = true;
                // Paths containing either of two fixed substrings are dropped silently. Every
                // other unexpected load error shows its message in a box during startup.
                if ((plugInDO.PlugInNameAndPath.Contains("Ionic")) || (plugInDO.PlugInNameAndPath.Contains("iText")))
                    return;
                MessageBox.Show(excp.Message);
            }
        }

        private static bool AskIfOkToUpGrade()
        {
            // Only OK counts as consent. Cancel, or closing the box, returns false.
            if (MessageBox.Show("A new version of TorlaTra is available. \n\rWe strongly recommend that you upgrade. \n\rIf you do decide to upgrade, the application will close and the Upgrade Setup will launch in your browser. \n\r\n\rDo you want to upgrade?", "Upgrade Notification", MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
                return false;
            return true;
        }

        /// <summary>
        /// Finds the customer ID first in the local repository, then in the registry. A registry ID
        /// the service reports as invalid is discarded. It returns true without a dialog when the
        /// service is down, or when a fetched customer either has no run-mode change or has a
        /// verified email. Otherwise it shows the registration dialog. For example, a customer with
        /// an unverified email registers again after an upgrade, but not on a NoChange start.
        /// </summary>
        private bool RegisterIfNotAlreadyRegistered()
        {
            UserSettingsDOType[] usArr = GlobalData.LocalSysDbManager.GetUserSettings(SettingID.CustomerId, null, GlobalData.WindowsUserName);
            if (usArr != null && usArr.Length > 0)
            {
                // long.Parse throws on a non-numeric stored value. The exception ends
                // initialization through Initialize's catch block.
                GlobalData.CustomerId = long.Parse(usArr[0].Value);
                usArr = GlobalData.LocalSysDbManager.GetUserSettings(SettingID.CorpId, null, GlobalData.WindowsUserName);
                if(usArr !=null && usArr.Length >0)
                    GlobalData.CorpId = long.Parse(usArr[0].Value);
            }
            else
            {
                //if we are here it means that we have not installed in this User's account, so the CustomerID will be saved in Registry if present
                //so Read the CustomerID from registry
                GlobalData.CustomerId = RegistryManager.GetCustomerIdFromRegistry();
                // The registry holds no corporate ID, so it is reset here.
                GlobalData.CorpId = 0;

                //Now check if the customer id in registry is still valid.  If not, we must delete CustomerID from registry and prompt for registration

                if ((!GlobalData.WebSvcIsDown) && GlobalData.CustomerId > 0 && (!WebServicesManager.IsValidCustomerId()))
                {
                    RegistryManager.RemoveCustomerIdFromRegistry();
                    GlobalData.CustomerId = 0;
                    GlobalData.CorpId = 0;
                }
            }

            if (GlobalData.CustomerId > 0 && (!GlobalData.WebSvcIsDown))
            {
                _customerDO = WebServicesManager.GetCustomerDetails(GlobalData.CustomerId);
                if (_customerDO != null)
                {
                    if (String.IsNullOrEmpty(_customerDO.ComputerName))
                    {
                        // A missing computer name is filled from the local host name and sent back
                        // to the service before the return decisions below.
                        _customerDO.ComputerName = Dns.GetHostName();
                        WebServicesManager.CreateOrUpdateAccount3(_customerDO,dontSendInfoUpdatedEmail:false);
                    }
                    if (_runMode == RunMode.NoChange)
                        return true;
                    if (_customerDO.IsEmailVerified)
                        return true;
                }
            }

            // With the service down there is no way to register, so the copy is marked
            // unregistered and startup continues, even with no customer ID at all.
            if (GlobalData.WebSvcIsDown)
            {
                GlobalData.RunningUnRegisteredCopy = true;
                return true;
            }
            else
            {
            // On the false return paths the splash form stays hidden. The caller then fails the
            // start.
            _splashForm.Hide();
            bool registrationSuccessful = RegisterThisCopy("Thank you for installing TorlaTra. Please enter the following information in order to proceed.");
            if (!registrationSuccessful)
                return false;
            }
            
            EnterLicenseKey();

            // The ID is read again after the dialog. If no row is stored, the value found earlier
            // is kept, and a value of zero or less ends the registration as failed.
            usArr = GlobalData.LocalSysDbManager.GetUserSettings(SettingID.CustomerId, null, GlobalData.WindowsUserName);
            if (usArr != null && usArr.Length > 0)
            {
                GlobalData.CustomerId = long.Parse(usArr[0].Value);
            }
            if (GlobalData.CustomerId <= 0)
                return false;

            // Free-trial registry entries are written for every valid ID except long.MaxValue, and
            // any error doing so is ignored. _customerDO may be null here when the service
            // returned no details.
            if (GlobalData.CustomerId != long.MaxValue)
            {
                try
                {
                    RegistryManager.CreateFreeTrialEntriesInRegistry(_customerDO);
                }
                catch (Exception)
                {
                }
            }
            _splashForm.Show();
            return true;
        }

        private void EnterLicenseKey()
        {
        }

        private void GetNumOfLicensesRequired()
        { 
        }

        /// <summary>
        /// Shows the registration dialog and returns true only on an explicit true result. The
        /// dialog's AccountInfo then replaces _customerDO, which later feeds the free-trial
        /// registry entries.
        /// </summary>
        internal bool RegisterThisCopy(string message)
        {
            TorlaTra.Dialogs.RegistrationDLG dlg = new TorlaTra.Dialogs.RegistrationDLG();
            bool? response = dlg.ShowDialog();
            if (response == null || (!response.Value) )
                return false;
            _customerDO = dlg.AccountInfo;
            return true;
        }

        /// <summary>
        /// Copies saved connections, saved queries and column sets from local files into the
        /// repository, then re-saves the email configuration. Connections go first because column
        /// sets look up their connection GUID among the stored connections.
        /// </summary>
        private void TransferLocalFilesToRepository()
        {
            TransferSavedConnectionsToRepository();
            TransferSavedQueriesToRepository();
            TransferSavedColumnSetsToRepository();
            EmailConfig emailCfg = PlugInConfigManager.ReadEmailConfigFromXMLDoc();
            PlugInConfigManager.SaveEmailConfig(emailCfg);
        }

        /// <summary>
        /// Each saved line is split on ';', skipping empty parts. The keys GUID=, CONGUID=,
        /// CONTITLE= and AUTOOPEN= are matched case-insensitively, and every other part is rejoined
        /// into the connection string. For example, "GUID=a; Server=x; CONGUID=b; CONTITLE=T; Db=y"
        /// gives GUIDs a and b, title T and the connection string "Server=x;Db=y".
        /// </summary>
        private void TransferSavedConnectionsToRepository()
        {
            List<string> connectionStrings = LoadSavedConnectionsFromFile();
            if (connectionStrings == null)
                return;

            for (int i = 0; i < connectionStrings.Count; i++)
            {
                string str = connectionStrings[i];
                string[] strArr = str.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                ConnectionDOType connDO = new ConnectionDOType();
                connDO.IsPublic = false;
                bool isAutoOpen = false;
                foreach (string field in strArr)
                {
                    string trimmedField = field.Trim();
                    if (trimmedField.ToLower().StartsWith("GUID=".ToLower()))
                    {
                        connDO.AssemblyGuid = trimmedField.Substring("GUID=".Length);
                        continue;
                    }
                    else if (trimmedField.ToLower().StartsWith("CONGUID=".ToLower()))
                    {
                        connDO.ConnectionGuid = trimmedField.Substring("CONGUID=".Length);
                        continue;
                    }
                    else if (trimmedField.ToLower().StartsWith("CONTITLE=".ToLower()))
                    {
                        connDO.Title = trimmedField.Substring("CONTITLE=".Length);
                        continue;
                    }
                    else if (trimmedField.ToLower().StartsWith("AUTOOPEN=".ToLower()))
                    {
                        string autoOpen = trimmedField.Substring("AUTOOPEN=".Length);
                        // Convert.ToBoolean accepts only text such as "True" or "False" in any
                        // case. Any other value throws out of this method, because only the
                        // repository calls below are guarded.
                        isAutoOpen = Convert.ToBoolean(autoOpen);
                        continue;
                    }

                    if (!string.IsNullOrEmpty(connDO.ConnectionString))
                        connDO.ConnectionString += ";";
                    connDO.ConnectionString += trimmedField;
                }
                // The auto-open entry is added before the connection itself, and it is added even
                // when the connection is skipped below for missing fields.
                if (isAutoOpen)
                {
                    AutoOpenConnectionDOType aoDO = new AutoOpenConnectionDOType();
                    aoDO.ConnectionGuid = connDO.ConnectionGuid;
                    try
                    {
                        GlobalData.DbManager.AddAutoOpenConnection(aoDO);
                    }
                    catch (Exception)
                    {
                        //do nothing
                    }
                }
                // A connection is stored only when its assembly GUID, connection GUID and title
                // are all present. Repository errors, such as a duplicate, are ignored.
                if (!string.IsNullOrEmpty(connDO.AssemblyGuid) && !string.IsNullOrEmpty(connDO.ConnectionGuid) && !string.IsNullOrEmpty(connDO.Title))
                {
                    try
                    {
                        GlobalData.DbManager.AddConnection(connDO);
                    }
                    catch (Exception)
                    {
                        //do nothing
                    }
                }
            }
        }

        /// <summary>
        /// Builds one query record per block from the saved-queries file. Keys are matched
        /// case-insensitively, and unknown parts are ignored. Empty parts are not removed here, and
        /// Trim strips the line breaks that LoadSavedQueriesFromFile appends to each line.
        /// </summary>
        private void TransferSavedQueriesToRepository()
        {
            List<string> queryStrings = LoadSavedQueriesFromFile();
            if (queryStrings == null)
                return;

            for (int i = 0; i < queryStrings.Count; i++)
            {
                string str = queryStrings[i];
                string[] strArr = str.Split(";".ToCharArray());
                QueryDOType qry = new QueryDOType();
                string dataSourceGuid = string.Empty;
                foreach (string field in strArr)
                {
                    string trimmedField = field.Trim();
                    if (trimmedField.ToLower().StartsWith("QryDatabase=".ToLower()))
                    {
                        qry.CatalogName = trimmedField.Substring("QryDatabase=".Length);
                    }
                    else if (trimmedField.ToLower().StartsWith("QryTitle=".ToLower()))
                    {
                        qry.Title = trimmedField.Substring("QryTitle=".Length);
                    }
                    else if (trimmedField.ToLower().StartsWith("QryDesc=".ToLower()))
                    {
                        qry.Description = trimmedField.Substring("QryDesc=".Length);
                    }
                    else if (trimmedField.ToLower().StartsWith("QrySql=".ToLower()))
                    {
                        qry.SQLCmd = trimmedField.Substring("QrySql=".Length);
                    }
                    else if (trimmedField.ToLower().StartsWith("QryGuid=".ToLower()))
                    {
                        qry.QueryGuid = trimmedField.Substring("QryGuid=".Length);
                    }
                    else if (trimmedField.ToLower().StartsWith("CONGUID=".ToLower()))
                    {
                        qry.ConnectionGuid = trimmedField.Substring("CONGUID=".Length);
                    }
                    else if (trimmedField.ToLower().StartsWith("GUID=".ToLower()))
                    {
                        dataSourceGuid = trimmedField.Substring("GUID=".Length);
                    }
                }
                // A data source GUID moves the database name into the right place for that
                // plug-in. For example, a plug-in with schemas but no catalogs turns
                // QryDatabase=SALES into SchemaName SALES with an empty CatalogName. A plug-in
                // with neither keeps no catalog name. A MicrosoftSqlServer data source with both
                // keeps the catalog and gets the schema "dbo".
                if (!string.IsNullOrEmpty(dataSourceGuid))
                {
                    PlugInDOType plugInDO = GlobalData.FindPlugInDOByGUID(dataSourceGuid);
                    PlugInInterface plugIn = plugInDO.CreateImplementation();
                    if (!plugIn.HasCapability(DataSourceCapability.SupportsCatalogs))
                    {
                        if (plugIn.HasCapability(DataSourceCapability.SupportsSchemas))
                            qry.SchemaName = qry.CatalogName;
                        qry.CatalogName = string.Empty;
                    }
                    else if (plugIn.HasCapability(DataSourceCapability.SupportsSchemas))
                    {
                        if (plugIn.GetDataSourceType() == DataSourceEnumType.MicrosoftSqlServer)
                            qry.SchemaName = "dbo";
                    }
                }
                try
                {
                    GlobalData.DbManager.AddQuery(qry);
                }
                catch (Exception)
                {
                    //do nothing
                }
            }
        }

        /// <summary>
        /// Rebuilds each column set from the XML store. It resolves the connection GUID by matching
        /// connection strings, wraps each stored column name in a list entry and adds the set,
        /// ignoring repository errors. With no stored sets it does nothing.
        /// </summary>
        private void TransferSavedColumnSetsToRepository()
        {
            ColumnSetDOType[] columnSets = ColumnSetManager.GetAllColumnSetsFromXMLDoc();
            if (columnSets == null)
                return;
            foreach (ColumnSetDOType csDO in columnSets)
            {
                csDO.ConnectionGuid = SetConnectionGuidForConnectionFields(csDO.ConnectionString);
                string[] colArr = ColumnSetManager.GetColumnNamesByColumnSetName(csDO.Name);
                // The list capacity equals the column count, and columns keep the order the
                // manager returns them in.
                csDO.SelectedColumns = new List<ListOfColumnsDOType>(colArr.Length);
                for (int i = 0; i < colArr.Length; i++)
                {
                    ListOfColumnsDOType columnList = new ListOfColumnsDOType();
                    columnList.ColumnName = colArr[i];
                    csDO.SelectedColumns.Add(columnList);
                }
                try
                {
                    GlobalData.DbManager.AddColumnSet(csDO);
                }
                catch (Exception)
                {
                    //do nothing
                }
            }
        }

        /// <summary>
        /// Copies the registry customer ID and six per-plug-in license keys into local user
        /// settings for the current Windows user. One settings object is reused, with SettingID and
        /// Value overwritten before each save. A customer ID of zero or less, and an empty key, are
        /// not saved.
        /// </summary>
        private void TransferRegistryDataToLocalRepository()
        {
            UserSettingsDOType usDO = new UserSettingsDOType();
            usDO.UserID = GlobalData.WindowsUserName;
            usDO.ConnectionGuid = string.Empty;
            long custId = RegistryManager.GetCustomerIdFromRegistry();
            if (custId > 0)
            {
                usDO.SettingID = ((int)SettingID.CustomerId).ToString();
                usDO.Value = custId.ToString();
                GlobalData.LocalSysDbManager.SaveUserSettings(usDO);
            }

            // Each fixed GUID is passed to the registry lookup as it stands, and any key found is
            // stored under the setting ID named in the block.
            string licenseKey = RegistryManager.GetLicenseKeyForPlugInFromRegistry("ba0310c5-6ee0-4114-ad2b-933ae12ec84b");
            if (!string.IsNullOrEmpty(licenseKey))
            {
                usDO.SettingID = ((int)SettingID.SQLServerLicenseKey).ToString();
                usDO.Value = licenseKey;
                GlobalData.LocalSysDbManager.SaveUserSettings(usDO);
            }
            licenseKey = RegistryManager.GetLicenseKeyForPlugInFromRegistry("6c900562-d74c-476d-bbac-ea80f1cba933");
            if (!string.IsNullOrEmpty(licenseKey))
            {
                usDO.SettingID = ((int)SettingID.MySQLLicenseKey).ToString();
                usDO.Value = licenseKey;
                GlobalData.LocalSysDbManager.SaveUserSettings(usDO);
            }

            licenseKey = RegistryManager.GetLicenseKeyForPlugInFromRegistry("98ed16fb-c513-4935-ab7e-c1cedb0eb37a");
            if (!string.IsNullOrEmpty(licenseKey))
            {
                usDO.SettingID = ((int)SettingID.OracleLicenseKey).ToString();
                usDO.Value = licenseKey;
                GlobalData.LocalSysDbManager.SaveUserSettings(usDO);
            }
            licenseKey = RegistryManager.GetLicenseKeyForPlugInFromRegistry("e38544b5-f4fc-4b26-bce9-12359df45138");
            if (!string.IsNullOrEmpty(licenseKey))
            {
                usDO.SettingID = ((int)SettingID.AccessLicenseKey).ToString();
                usDO.Value = licenseKey;
                GlobalData.LocalSysDbManager.SaveUserSettings(usDO);
            }
            licenseKey = RegistryManager.GetLicenseKeyForPlugInFromRegistry("e1256dd8-3076-452c-a496-5c7a0d125ba1");
            if (!string.IsNullOrEmpty(licenseKey))
            {
                usDO.SettingID = ((int)SettingID.Access2007LicenseKey).ToString();
                usDO.Value = licenseKey;
                GlobalData.LocalSysDbManager.SaveUserSettings(usDO);
            }

            licenseKey = RegistryManager.GetLicenseKeyForPlugInFromRegistry("c15d16e7-12e1-4977-9c12-8f618df14b1e");
            if (!string.IsNullOrEmpty(licenseKey))
            {
                usDO.SettingID = ((int)SettingID.SQLiteLicenseKey).ToString();
                usDO.Value = licenseKey;
                GlobalData.LocalSysDbManager.SaveUserSettings(usDO);
            }

        }

        /// <summary>
        /// Returns the GUID of the first stored connection whose string, rewritten by any of five
        /// ConnectionStringHelper formats, equals the given text exactly. The comparison is ordinal
        /// and case-sensitive. When nothing matches, or the input is null, the result is an empty
        /// string.
        /// </summary>
        private string SetConnectionGuidForConnectionFields(string connectionFields)
        {
            ConnectionDOType[] conArr = GlobalData.DbManager.GetAllConnections();
            string connectionFields2 = string.Empty;
            string connectionGuid = string.Empty;
            foreach (ConnectionDOType connDO in conArr)
            {
                connectionFields2 = ConnectionStringHelper.GetConnectionStringForAccess(connDO.ConnectionString);
                // The formats are tried in a fixed order for each connection. The first hit ends
                // the whole search, so an earlier connection wins over later ones.
                if (connectionFields2.Equals(connectionFields))
                {
                    connectionGuid = connDO.ConnectionGuid;
                    break;
                }
                connectionFields2 = ConnectionStringHelper.GetConnectionStringForMySQL(connDO.ConnectionString);
                if (connectionFields2.Equals(connectionFields))
                {
                    connectionGuid = connDO.ConnectionGuid;
                    break;
                }
                connectionFields2 = ConnectionStringHelper.GetConnectionStringForOracle(connDO.ConnectionString);
                if (connectionFields2.Equals(connectionFields))
                {
                    connectionGuid = connDO.ConnectionGuid;
                    break;
                }
                connectionFields2 = ConnectionStringHelper.GetConnectionStringForSQLServer(connDO.ConnectionString);
                if (connectionFields2.Equals(connectionFields))
                {
                    connectionGuid = connDO.ConnectionGuid;
                    break;
                }
                connectionFields2 = ConnectionStringHelper.GetConnectionStringForSQLite(connDO.ConnectionString);
                if (connectionFields2.Equals(connectionFields))
                {
                    connectionGuid = connDO.ConnectionGuid;
                    break;
                }
            }

            return connectionGuid;

        }

        /// <summary>
        /// Returns null when the file is missing, which callers treat as nothing to transfer.
        /// Otherwise it returns only trimmed, non-empty lines that start with "GUID="
        /// (case-sensitive). A read error is swallowed, and the lines read before it are still
        /// returned.
        /// </summary>
        private List<string> LoadSavedConnectionsFromFile()
        {
            List<string> connectionStrings = new List<string>();
            if (!File.Exists(NonUIConstants.SAVED_CONNECTIONS_FILE_PATH_AND_NAME))
                return null;
            StreamReader streamReader = null;

            try
            {
                streamReader = File.OpenText(NonUIConstants.SAVED_CONNECTIONS_FILE_PATH_AND_NAME);
                while (!streamReader.EndOfStream)
                {
                    string lineData = streamReader.ReadLine();
                    if (lineData == null)
                        continue;
                    lineData = lineData.Trim();
                    if (lineData.Length == 0)
                        continue;
                    lineData = lineData.Trim();
                    if (lineData.StartsWith("GUID="))
                        connectionStrings.Add(lineData);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (streamReader != null)
                    streamReader.Close();
            }
            return connectionStrings;
        }

        /// <summary>
        /// Groups the file into query blocks, each starting at a line that begins with "GUID=".
        /// Each line keeps a line break, and lines before the first GUID line join the first block.
        /// For example, the lines GUID=a, QryTitle=x, GUID=b, QryTitle=y give two blocks. An empty
        /// existing file gives one empty block.
        /// </summary>
        private List<string> LoadSavedQueriesFromFile()
        {
            List<string> queryStrings = new List<string>();
            if (!File.Exists(NonUIConstants.SAVED_QUERIES_FILE_PATH_AND_NAME))
                return null;
            StreamReader streamReader = null;

            try
            {
                streamReader = File.OpenText(NonUIConstants.SAVED_QUERIES_FILE_PATH_AND_NAME);
                bool isStart = true;
                string tempStr = string.Empty;
                while (!streamReader.EndOfStream)
                {
                    string lineData = streamReader.ReadLine();
                    // The line break is added before the "GUID=" test, which is made on the
                    // untrimmed line, so leading spaces stop a line from starting a new block.
                    lineData = lineData + System.Environment.NewLine;
                    if (!lineData.StartsWith("GUID="))
                        tempStr += lineData;
                    else if (isStart)
                    {
                        tempStr += lineData;
                        isStart = false;
                    }
                    else
                    {
                        queryStrings.Add(tempStr);
                        tempStr = lineData;
                    }
                }
                // The last block is added after the loop because no later GUID line closes it. A
                // read error skips this add, and the caller still gets the earlier blocks.
                queryStrings.Add(tempStr);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (streamReader != null)
                    streamReader.Close();
            }
            return queryStrings;
        }

        /// <summary>
        /// Stores the current repository login as a local record and marks it as the default, which
        /// is the record LoginToDefaultRepository looks for on the next start. It does nothing
        /// unless a login has completed, and save errors are ignored.
        /// </summary>
        private void SaveLoginCredentials()
        {
            if (!GlobalData.LoggedInToRepository)
                return;
            MyRepositoryDOType myRepDO = new MyRepositoryDOType();
            myRepDO.RepositoryGuid = GlobalData.RepositoryGuid;
            myRepDO.UNCPath = GlobalData.RepositoryUNCPath;
            myRepDO.UserID = GlobalData.CurrentUser;
            myRepDO.Salt = GlobalData.Salt;
            myRepDO.Title = GlobalData.RepositoryTitle;
            try
            {
                GlobalData.LocalSysDbManager.SaveMyRepository(myRepDO);
                // The GUID is copied back from the record after saving, and that value is the one
                // passed to SetDefaultRepository.
                GlobalData.RepositoryGuid = myRepDO.RepositoryGuid;
                GlobalData.LocalSysDbManager.SetDefaultRepository(GlobalData.RepositoryGuid);
            }
            catch (Exception)
            {
                //do nothing since file may already exist
            }
        }

        /// <summary>
        /// For each enabled plug-in, asks the service to mark the locally stored key as in use.
        /// Without a key, keys are generated and saved. When a key is refused, CommunityEdition
        /// generates new keys, while other editions disable the plug-in with a message. Disabled
        /// plug-ins stay in the array with the flag set.
        /// </summary>
        private void MarkLicenseKeysInUse()
        {
            foreach (PlugInDOType plugInDO in GlobalData.PlugInDOs)
            {
                if (plugInDO.IsDisabled)
                    continue;
                string keyToValidate = SystemDbManager.GetLicenseKeyForPlugInFromLocalRepository(plugInDO.AssemblyGUID);
                if (keyToValidate != null)
                {
                    bool markedInUse = WebServicesManager.MarkLicenseKeyForPlugInInUse(plugInDO.AssemblyGUID, keyToValidate);
                    if (!markedInUse)
                    {
                        if (GlobalData.Edition == EditionType.CommunityEdition)
                        {
                            WebServicesManager.GenerateLicenseKeysAndSaveInLocalRepository(plugInDO.AssemblyGUID);
                        }
                        else
                        {
                            plugInDO.Message = "License key is invalid.";
                            plugInDO.IsDisabled = true;
                        }
                    }
                }
                else
                {
                    WebServicesManager.GenerateLicenseKeysAndSaveInLocalRepository(plugInDO.AssemblyGUID);
                }
            }
        }


        /// <summary>
        /// Shows the repository dialog and opens the chosen shared database. It then logs in an
        /// existing user, or creates the first user and logs in as that user. A cancelled first
        /// dialog returns false before any state changes. Every false return after that sets the
        /// flag that makes the finally block restore all saved GlobalData values.
        /// </summary>
        internal bool ConnectToSharedRepository()
        {

            Dialogs.ConnectToRepositoryDLG dlg = new Dialogs.ConnectToRepositoryDLG();
            bool? response = dlg.ShowDialog();
            if (response == null || (!response.Value))
                return false;

            //Backup current objects in case the login does not succeed
            string originalRepositoryGuid = GlobalData.RepositoryGuid;
            string originalRepositoryUNCPath = GlobalData.RepositoryUNCPath;
            string originalRepositoryTitle = GlobalData.RepositoryTitle;
            bool originalConnectedToRepository = GlobalData.ConnectedToRepository;
            bool originalLoggedInToRepository = GlobalData.LoggedInToRepository;
            string originalCurrentUser = GlobalData.CurrentUser;
            string originalSalt = GlobalData.Salt;
            SystemDbManager originalSharedSysDbManager = GlobalData.SharedSysDbManager;
            bool showLoginScr = false;
            try
            {
                GlobalData.RepositoryGuid = dlg.RepositoryGuid;
                GlobalData.RepositoryUNCPath = dlg.UNCPathHostingTheRepository;
                GlobalData.RepositoryTitle = dlg.RepositoryTitle;
                GlobalData.ConnectedToRepository = true;
                GlobalData.LoggedInToRepository = false;
                GlobalData.CurrentUser = string.Empty;
                GlobalData.Salt = string.Empty;

                //Attempt to connect to the shared repository and open a connection
                string uncPath = GlobalData.RepositoryUNCPath;
                // The shared file path is the dialog's UNC path plus a fixed file name. The path
                // is not trimmed here, unlike in LoginToDefaultRepository.
                ConnectionParamsType connectionParams = new ConnectionParamsType(GlobalData.SharedSysDbConnectionType);
                connectionParams.FilePath = uncPath + "\\RenneLorRepository.db";
                connectionParams.ConnectionString = SystemDbManager.GetConnectionString(connectionParams, false);
                connectionParams.ConnectionStringForDisplay = SystemDbManager.GetConnectionString(connectionParams, true);
                GlobalData.SharedSysDbManager = new SystemDbManager(connectionParams, SetupDbConfigForSQLite(), GlobalData.LogManager, isLocalRepository:false);

                // Only a repository the dialog reports as newly created gets the shared key, set
                // before the system tables are created.
                if (dlg.IsNewlyCreated)
                {
                    using (SQLiteConnection sqlConn = (SQLiteConnection)GlobalData.SharedSysDbManager.GetConnection())
                    {
                        sqlConn.Open();
                        sqlConn.ChangePassword(NonUIConstants.SHARED_SQLITE_ENC_KEY);
                    }
                }
                GlobalData.SharedSysDbManager.CreateSystemTablesIfRequired();

                // With no users yet, the first user is created through the dialog and then logged
                // in with the same ID and password passed to the login dialog.
                if (GlobalData.SharedSysDbManager.GetNumberOfUsers() > 0)
                {
                    bool successfulLoggedIn =
                        LoginUser();
                    if (!successfulLoggedIn)
                    {
                        showLoginScr = true;
                        return false;
                    }
                    else
                        return true;
                }
                else
                {
                    CreateRepositoryUserDLG newUserDLG = new CreateRepositoryUserDLG(null);
                    response = newUserDLG.ShowDialog();
                    if (response != null && response.Value)
                    {
                        if (LoginUser(newUserDLG.UserID, newUserDLG.Password) == false)
                        {
                            showLoginScr = true;
                            return false;
                        }
                        else
                            return true;
                    }
                    showLoginScr = true;
                    return false;
                }
            }
            finally
            {
                if (showLoginScr)
                {
                    GlobalData.RepositoryGuid = originalRepositoryGuid;
                    GlobalData.RepositoryUNCPath = originalRepositoryUNCPath;
                    GlobalData.RepositoryTitle = originalRepositoryTitle;
                    GlobalData.ConnectedToRepository = originalConnectedToRepository;
                    GlobalData.LoggedInToRepository = originalLoggedInToRepository;
                    GlobalData.CurrentUser = originalCurrentUser;
                    GlobalData.Salt = originalSalt;
                    GlobalData.SharedSysDbManager = originalSharedSysDbManager;
                }
            }

        }

        /// <summary>
        /// Logs in to the first local repository record marked as default, using its stored user ID
        /// and encrypted password. It returns false when there is no default record or the login
        /// fails. On a failed login the repository GlobalData fields stay pointed at the default;
        /// ConnectToSharedRepository then saves those values and restores them if its own login
        /// fails.
        /// </summary>
        private bool LoginToDefaultRepository()
        {
            List<MyRepositoryDOType> repoList = GlobalData.LocalSysDbManager.GetMyRepositories();
            MyRepositoryDOType defaultRepo = null;
            foreach (MyRepositoryDOType myRepoDO in repoList)
            {
                if (myRepoDO.IsDefault)
                {
                    defaultRepo = myRepoDO;
                    break;
                }
            }
            if (defaultRepo == null)
                return false;
            GlobalData.RepositoryGuid = defaultRepo.RepositoryGuid;
            GlobalData.RepositoryUNCPath = defaultRepo.UNCPath;
            GlobalData.RepositoryTitle = defaultRepo.Title;
            GlobalData.ConnectedToRepository = true;
            GlobalData.LoggedInToRepository = false;
            GlobalData.CurrentUser = string.Empty;
            GlobalData.Salt = string.Empty;
            // A trailing backslash is trimmed so the path has no doubled separator. For example,
            // \\srv\share\ gives \\srv\share\RenneLorRepository.db.
            if (GlobalData.RepositoryUNCPath.EndsWith("\\"))
                GlobalData.RepositoryUNCPath = GlobalData.RepositoryUNCPath.Substring(0, GlobalData.RepositoryUNCPath.Length - 1);
            string filePath = GlobalData.RepositoryUNCPath + "\\RenneLorRepository.db";
            ConnectionParamsType connectionParams = new ConnectionParamsType(GlobalData.SharedSysDbConnectionType);
            connectionParams.FilePath = filePath;
            connectionParams.ConnectionString = SystemDbManager.GetConnectionString(connectionParams);
            connectionParams.ConnectionStringForDisplay = SystemDbManager.GetConnectionString(connectionParams, true);
            GlobalData.SharedSysDbManager = new SystemDbManager(connectionParams, SetupDbConfigForSQLite(), GlobalData.LogManager, isLocalRepository:false);
            GlobalData.SharedSysDbManager.CreateSystemTablesIfRequired();
            UserDOType userDO = new UserDOType();
            userDO.UserID = defaultRepo.UserID;
            userDO.Salt = defaultRepo.Salt;
            // IsAdmin is read from the same userDO object that was passed to the login call.
            bool check = GlobalData.DbManager.LoginUser(userDO);
            if (!check)
                return false;
            GlobalData.LoggedInToRepository = true;
            GlobalData.CurrentUser = defaultRepo.UserID;
            GlobalData.Salt = defaultRepo.Salt;
            GlobalData.IsAdministrator = userDO.IsAdmin;
            return true;
        }
        /// <summary>
        /// Login state is cleared before the dialog, so a cancelled dialog leaves nobody logged in.
        /// LoggedInToRepository is set before SaveLoginCredentials, which returns early when that
        /// flag is false. Salt holds the encrypted password, which LoginToDefaultRepository later
        /// sends back to log in.
        /// </summary>
        private bool LoginUser(string userID = null, string password = null, bool autoLogin = false)
        {

            GlobalData.LoggedInToRepository = false;
            GlobalData.CurrentUser = string.Empty;
            GlobalData.Salt = string.Empty;
            Dialogs.LoginToRepositoryDLG dlg = new Dialogs.LoginToRepositoryDLG(userID, password, autoLogin);
            bool? response = dlg.ShowDialog();
            if (response != null && response.Value)
            {
                GlobalData.LoggedInToRepository = true;
                GlobalData.CurrentUser = dlg.UserID;
                GlobalData.Salt = Utils.EncryptString(dlg.Password);
                SaveLoginCredentials();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stores the running edition and version under the PreviousVersion settings for the
        /// current Windows user, which DetermineRunMode compares against on the next start. The
        /// edition is stored as its integer value, and Enum.Parse accepts that numeric text when it
        /// is read back.
        /// </summary>
        private void SaveVersionInfoInLocalRepository()
        {
            UserSettingsDOType usDO = new UserSettingsDOType();
            usDO.SettingID = ((int)SettingID.PreviousVersionEdition).ToString();
            usDO.UserID = GlobalData.WindowsUserName;
            usDO.Value = ((int)GlobalData.Edition).ToString();
            GlobalData.LocalSysDbManager.SaveUserSettings(usDO);

            usDO = new UserSettingsDOType();
            usDO.SettingID = ((int)SettingID.PreviousVersionMajor).ToString();
            usDO.UserID = GlobalData.WindowsUserName;
            usDO.Value = GlobalData.MajorVersion.ToString();
            GlobalData.LocalSysDbManager.SaveUserSettings(usDO);

            // The same settings object is reused for the minor version, with SettingID and Value
            // overwritten before the save.
            usDO.SettingID = ((int)SettingID.PreviousVersionMinor).ToString();
            usDO.UserID = GlobalData.WindowsUserName;
            usDO.Value = GlobalData.MinorVersion.ToString();
            GlobalData.LocalSysDbManager.SaveUserSettings(usDO);
        }

        /// <summary>
        /// Writes the previous edition and version, read by DetermineRunMode, under the
        /// CurrentVersion settings for the Windows user. It must run after DetermineRunMode has set
        /// the Previous* values.
        /// </summary>
        private void SavePreviousVersionInfoInLocalRepository()
        {
            UserSettingsDOType usDO = new UserSettingsDOType();
            usDO.SettingID = ((int)SettingID.CurrentVersionEdition).ToString();
            usDO.UserID = GlobalData.WindowsUserName;
            usDO.Value = ((int)GlobalData.PreviousEdition).ToString();
            GlobalData.LocalSysDbManager.SaveUserSettings(usDO);

            usDO = new UserSettingsDOType();
            usDO.SettingID = ((int)SettingID.CurrentVersionMajor).ToString();
            usDO.UserID = GlobalData.WindowsUserName;
            usDO.Value = GlobalData.PreviousMajorVersion.ToString();
            GlobalData.LocalSysDbManager.SaveUserSettings(usDO);

            usDO.SettingID = ((int)SettingID.CurrentVersionMinor).ToString();
            usDO.UserID = GlobalData.WindowsUserName;
            usDO.Value = GlobalData.PreviousMinorVersion.ToString();
            GlobalData.LocalSysDbManager.SaveUserSettings(usDO);
        }

        //The RunMode indicates what actions the AppInitializer needs to perform
        private static RunMode DetermineRunMode()
        {
            // With no stored edition, a missing plug-in configuration file means a new install.
            // When that file exists, the previous version is taken as CommunityEdition 2.0.
            // Comparison then goes edition first, by enum order, then major, then minor. For
            // example, the same edition with a stored 3.0 and a running 3.1 gives
            // UpgradingVersion.
            UserSettingsDOType[] usArr = GlobalData.LocalSysDbManager.GetUserSettings(SettingID.PreviousVersionEdition, null, GlobalData.WindowsUserName);
            if (usArr == null || usArr.Length == 0)
            {
                if (!File.Exists(NonUIConstants.PLUGIN_CFG_XML_FILE_PATH_AND_NAME))
                    return RunMode.NewInstall;
                GlobalData.PreviousEdition = EditionType.CommunityEdition;
                GlobalData.PreviousMajorVersion = 2;
                GlobalData.PreviousMinorVersion = 0;
            }
            else
            {
                GlobalData.PreviousEdition = (EditionType)Enum.Parse(typeof(EditionType), usArr[0].Value);
                usArr = GlobalData.LocalSysDbManager.GetUserSettings(SettingID.PreviousVersionMajor, null, GlobalData.WindowsUserName);
                // A missing major row leaves PreviousMajorVersion and PreviousMinorVersion at
                // whatever GlobalData already held, and the minor row is read only when the major
                // row exists.
                if (usArr != null && usArr.Length > 0)
                {
                    GlobalData.PreviousMajorVersion = Convert.ToInt32(usArr[0].Value);
                    usArr = GlobalData.LocalSysDbManager.GetUserSettings(SettingID.PreviousVersionMinor, null, GlobalData.WindowsUserName);
                    if (usArr != null && usArr.Length > 0)
                        GlobalData.PreviousMinorVersion = Convert.ToInt32(usArr[0].Value);
                }
            }
            if (GlobalData.Edition > GlobalData.PreviousEdition)
                return RunMode.UpgradingEdition;
            else if (GlobalData.Edition < GlobalData.PreviousEdition)
                return RunMode.DowngradingEdition;
            else if (GlobalData.MajorVersion != GlobalData.PreviousMajorVersion)
            {
                if (GlobalData.MajorVersion > GlobalData.PreviousMajorVersion)
                    return RunMode.UpgradingVersion;
                else
                    return RunMode.DowngradingVersion;
            }
                
            else if (GlobalData.MinorVersion != GlobalData.PreviousMinorVersion)
            {
                if (GlobalData.MinorVersion > GlobalData.PreviousMinorVersion)
                    return RunMode.UpgradingVersion;
                else
                    return RunMode.DowngradingVersion;
            }
            return RunMode.NoChange;
        }
        private DbConfigType SetupDbConfigForSQLite()
        {
            DbConfigType dbConfig = new DbConfigType();
            dbConfig.SupportsCatalogs = false;
            dbConfig.SupportsSchemas = false;
            dbConfig.SupportsTableComments = false;
            dbConfig.SupportsColumnComments = false;
            dbConfig.SupportsAddingTableColumn = false;
            dbConfig.SupportsEditingTableColumn = false;
            dbConfig.SupportsDeletingTableColumn = false;
            dbConfig.SupportsTruncateTable = false;
            dbConfig.SupportsStoredProcedures = false;
            dbConfig.SupportsTriggers = true;
            dbConfig.SupportsUsers = false;
            dbConfig.SupportsCreateDatabase = false;
            dbConfig.SupportsDropDatabase = false;
            dbConfig.SupportsRenameDatabase = false;
            dbConfig.SupportsBackupRestoreDatabase = false;
            dbConfig.SupportsAttachDetachDatabase = false;
            dbConfig.SupportsChangeDatabasePassword = false;
            dbConfig.SupportsRepairDatabase = false;
            dbConfig.SupportsCompactDatabase = false;

            dbConfig.IdentifierPrefix = "[";
            dbConfig.IdentifierSuffix = "]";
            dbConfig.SqlParameterMarker = "@p";
            dbConfig.AppendSQLParameterPosition = true;
            return dbConfig;

        }
    }
}

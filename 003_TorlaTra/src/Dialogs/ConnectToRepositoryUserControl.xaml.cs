/*
 * Collects the UNC path and title of a shared repository, checks them, and creates an empty
 * repository database file there when none exists yet. On load it fills the path from the global
 * settings or from this machine's host name, and lists the repositories the local database already
 * knows; picking one copies its path and title into the text boxes. ValidateData then normalises
 * the path, looks up a matching known repository's GUID and sets the read-only results that the
 * owning dialog reads after a successful validation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.AccessControl;
using System.Windows;
using TorlaTra.DataObjects;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for ConnectToRepositoryUserControl.xaml
    /// </summary>
    public partial class ConnectToRepositoryUserControl : RenneLorUserControl
    {
        /// <summary>
        /// Taken from Tag on load and used only to show messages, so the dialog must set Tag before
        /// the control loads.
        /// </summary>
        private ConnectToRepositoryDLG owner;
        private string repositoryGuid;
        private string uncPathHostingTheRepository;
        private string title;
        private bool _isNewlyCreated;

        internal string RepositoryGuid
        {
            get { return repositoryGuid; }
        }

        internal string UNCPathHostingTheRepository
        {
            get { return uncPathHostingTheRepository; }
        }

        internal string RepositoryTitle
        {
            get { return title; }
        }

        internal bool IsNewlyCreated
        {
            get { return _isNewlyCreated; }
        }

        /// <summary>
        /// Filled on load and searched by ValidateData for a GUID; before loading it is empty, so
        /// no path matches.
        /// </summary>
        private List<MyRepositoryDOType> myRepositories = new List<MyRepositoryDOType>();

        public ConnectToRepositoryUserControl()
        {
            InitializeComponent();

            txtMessage.Text = "Before proceeding, please make sure that the UNC path you are " +
                              "about to enter already exists. \n\r" +
                              "All TorlaTra users wanting to connect to the shared repository " +
                              "using this UNC path \r" +
                              "must have at least Read/Write permissions on the shared folder.";
        }

        public override string GetTitle()
        {
            return "Connect to a Shared Repository";
        }

        public override string GetInitialMessage()
        {
            return "All TorlaTra Team Edition users connect to a common shared repository." +
                   "\n\rA repository is simply a shared database that can be created in any " +
                   "shared folder on any network computer.";
        }

        public override ErrorType ValidateData()
        {
            uncPathHostingTheRepository = txtUNCPathHostingTheRepository.Text;

            // Whitespace-only input counts as empty, but the untrimmed text is what gets stored
            // and checked below.
            if (string.IsNullOrEmpty(uncPathHostingTheRepository.Trim()))
            {
                return new ErrorType("UNC Path must be entered", txtUNCPathHostingTheRepository);
            }

            if (!uncPathHostingTheRepository.StartsWith(@"\\"))
            {
                return new ErrorType(@"UNC Path has the format '\\ComputerName\ShareName'", txtUNCPathHostingTheRepository);
            }

            // Only one trailing backslash is removed, so `\\Host\Share\` becomes `\\Host\Share`;
            // the comparison below then sees the bare path, and the file path built later gets
            // exactly one separator.
            if (uncPathHostingTheRepository.EndsWith(@"\"))
            {
                uncPathHostingTheRepository = uncPathHostingTheRepository.Substring(0, uncPathHostingTheRepository.Length - 1);
            }

            // Reset on each call so a match from an earlier validation does not persist; an empty
            // GUID means the path is not among the known repositories.
            repositoryGuid = string.Empty;

            foreach (var repository in myRepositories)
            {
                // The comparison ignores case, and the first matching repository wins.
                if (repository.UNCPath.Equals(uncPathHostingTheRepository,StringComparison.CurrentCultureIgnoreCase))
                {
                    repositoryGuid = repository.RepositoryGuid;
                    break;
                }
            }

            // The title is checked after the lookup, so the path and GUID fields are already
            // updated even when this check fails.
            title = txtRepositoryTitle.Text;

            if (string.IsNullOrEmpty(title.Trim()))
            {
                return new ErrorType("Repository Title must be entered", txtRepositoryTitle);
            }

            if (!Directory.Exists(uncPathHostingTheRepository))
            {
                return new ErrorType(string.Format("UNC Path {0} not found", uncPathHostingTheRepository), 
                                     txtUNCPathHostingTheRepository);
            }

            // The database file name is fixed, so every user pointing at the same share resolves
            // to the same file.
            var repositoryFilePath = uncPathHostingTheRepository + @"\RenneLorRepository.db";

            // Reset on each call so the flag reflects only the current validation.
            _isNewlyCreated = false;

            // An existing file is reused as it is; its contents are not examined.
            if (!File.Exists(repositoryFilePath))
            {
                _isNewlyCreated = true;
                
                //Create the shared database
                try
                {
                    // The stream is closed at once, so the file stays empty and is not held open
                    // while its permissions change.
                    var fs = File.Create(repositoryFilePath);
                    fs.Close();
                    SetPermissionsOnFile(repositoryFilePath);
                }
                catch (Exception ex)
                {
                    // A failure in either creating or securing the file becomes an error on the
                    // path box. A file created before a failed permission change stays in place,
                    // so a retry finds it and reports it as not newly created.
                    return new ErrorType(ex.Message, txtUNCPathHostingTheRepository);
                }
            }

            //All entries are valid
            return null;
        }

        /// <summary>
        /// Grants the local Users group full control by reading the file's current access control
        /// list, adding an allow rule and writing the list back, so existing rules are kept.
        /// </summary>
        private void SetPermissionsOnFile(string filePath)
        {
            string user = "Users";
            FileSystemRights rights = FileSystemRights.FullControl;
            AccessControlType ctrlType = AccessControlType.Allow;

            // Get a FileSecurity object that represents the 
            // current security settings.
            var fSecurity = new FileInfo(filePath).GetAccessControl();

            // Add the FileSystemAccessRule to the security settings.
            FileSystemAccessRule accessRule = new FileSystemAccessRule(user, rights, ctrlType);

            fSecurity.AddAccessRule(accessRule);

            // Set the new access settings.
            new FileInfo(filePath).SetAccessControl(fSecurity);
        }

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            owner = (ConnectToRepositoryDLG) Tag;

            // The label shows this machine's share prefix as a hint for the expected path format.
            lblHostName.Content = @"\\" + Dns.GetHostName() + @"\";

            if (string.IsNullOrEmpty(GlobalData.RepositoryUNCPath))
            {
                txtUNCPathHostingTheRepository.Text = @"\\" + Dns.GetHostName() + @"\";
            }
            else
            {
                txtUNCPathHostingTheRepository.Text = GlobalData.RepositoryUNCPath;
                txtRepositoryTitle.Text = GlobalData.RepositoryTitle;
            }

            txtUNCPathHostingTheRepository.Focus();

            myRepositories = GlobalData.LocalSysDbManager.GetMyRepositories();

            cmbAvailableRepositories.ItemsSource = myRepositories;
            cmbAvailableRepositories.DisplayMemberPath = "Title";

            // With no known repositories, the selection panel is hidden and only manual entry
            // remains.
            if(myRepositories.Count == 0)
            {
                pnlCurrentlyAvailableRepositories.Visibility = Visibility.Collapsed;
            }
        }

        private void btnSelectRepository_Click(object sender, RoutedEventArgs e)
        {
            if(cmbAvailableRepositories.SelectedItem == null)
            {
                owner.ShowMessage("Please select a repository first. \r" +
                                  "If the repository you wish to connect to is not in the list, then, \r" +
                                  "enter the UNC Path below to host the repository.", MessageType.Error);

                return;
            }

            // The combo box is bound to myRepositories, so any selected item is a
            // MyRepositoryDOType.
            var selectedItem = (MyRepositoryDOType) cmbAvailableRepositories.SelectedItem;

            txtUNCPathHostingTheRepository.Text = selectedItem.UNCPath;
            txtRepositoryTitle.Text = selectedItem.Title;
        }
    }
}

/*
 * Wraps calls to a SOAP web service and reads and writes per-user registry values that hold the
 * application's account, license and trial state. Most WebServicesManager methods build a request
 * from their arguments and GlobalData values, attach credentials from
 * AppCredentials.GetCredentials, create a new RenneLorWebServicesSoapClient, make one call and map
 * the outcome to a return value. Most of them swallow exceptions and return null, false or a
 * sentinel, but CreateOrUpdateAccount3, CreateCorporateAccount and GetCorpDetails let exceptions
 * reach the caller. Generating a license key first marks it in use on the server, then saves it
 * through SystemDbManager. RegistryManager keeps the customer id and per-plugin license keys under
 * one HKCU key, and trial data under a CLSID subkey; numbers there are stored as subtracted
 * strings that GetOkToProceedCheckDate reverses.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.Dialogs;
using TorlaTra.Utilities;
using TorlaTra.RenneLorWebServices;
using TorlaTra.DbManager;
using TorlaTra.DataObjects;
using System.Reflection;

namespace TorlaTra
{
    /// <summary>
    /// Holds no fields, so nothing is cached between calls; only CheckForUpdates writes shared
    /// state, through GlobalData.WebSvcIsDown.
    /// </summary>
    internal class WebServicesManager
    {
        /// <summary>
        /// Create a new account on the Web service
        /// </summary>
        /// <param name="customerDO"></param>
        /// <returns></returns>
        internal static CreateAccountV3Response CreateOrUpdateAccount3(CustomerDOType customerDO, bool dontSendInfoUpdatedEmail = false)
        {
            RenneLorWebServicesSoapClient proxy = new RenneLorWebServicesSoapClient();

            CreateAccountV3Request request = new CreateAccountV3Request();
            request.Credentials = AppCredentials.GetCredentials();

            request.CustomerDO = customerDO;

            request.DontSendInfoUpdatedEmail = dontSendInfoUpdatedEmail;

            // There is no try/catch here, so a transport or service fault propagates to the
            // caller, unlike most methods in this class.
            CreateAccountV3Response response = proxy.CreateAccount3(request);

            return response;
        }

        /// <summary>
        /// Makes one GenerateLicenseKeys3 call per plugin, in array order; a service failure for
        /// one plugin is swallowed inside the per-GUID overload and does not stop the loop, but a
        /// null array or a null element throws here.
        /// </summary>
        internal static void GenerateLicenseKeysAndSaveInLocalRepository(PlugInDOType[] plugInDOs)
        {
            foreach (PlugInDOType plugInDO in plugInDOs)
                GenerateLicenseKeysAndSaveInLocalRepository(plugInDO.AssemblyGUID);
        }

        /// <summary>
        /// Generate a license key for a single plugin and store it
        /// in the local repository for later use
        /// </summary>
        /// <param name="plugInGUID"></param>
        internal static void GenerateLicenseKeysAndSaveInLocalRepository(string plugInGUID)
        {
            GenerateLicenseKeyV3Request request = new GenerateLicenseKeyV3Request();
            request.Credentials = AppCredentials.GetCredentials();
            // The request carries an array, but only one entry is sent, so response.LicenseKeys[0]
            // below refers to this plugin.
            request.LicenseKeys = new LicenseKeyDOType[1];
            request.LicenseKeys[0] = new LicenseKeyDOType();
            request.LicenseKeys[0].CustomerId = GlobalData.CustomerId;
            request.LicenseKeys[0].PlugInId = plugInGUID;
            request.LicenseKeys[0].VersionMajor = GlobalData.MajorVersion;
            request.LicenseKeys[0].VersionMinor = GlobalData.MinorVersion;
            request.LicenseKeys[0].Edition = GlobalData.Edition;
            request.LicenseKeys[0].ReleaseType = GlobalData.ReleaseType;
            request.LicenseKeys[0].ComputerName = System.Net.Dns.GetHostName();

            // These DNS lookups sit outside the try below, so a resolution failure, or an empty
            // address list that makes ipAddressSet[0] throw, reaches the caller; only the first
            // address returned is sent.
            System.Net.IPAddress[] ipAddressSet = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName());
            request.LicenseKeys[0].IPAddress = ipAddressSet[0].ToString();

            RenneLorWebServicesSoapClient proxy = new RenneLorWebServicesSoapClient();

            try
            {
                GenerateLicenseKeyV3Response response = proxy.GenerateLicenseKeys3(request);

                // A key is kept only when the response exists, has no error message and carries a
                // non-empty key; otherwise nothing is stored and the method returns silently.
                if (response != null && String.IsNullOrEmpty(response.ErrorMessage) &&
                    !String.IsNullOrEmpty(response.LicenseKeys[0].LicenseKey))
                {
                    // The key is marked in use on the server before it is saved locally; the
                    // boolean from the mark call is ignored, so the local save happens either way.
                    MarkLicenseKeyForPlugInInUse(plugInGUID, response.LicenseKeys[0].LicenseKey);

                    //Save newly created license key for the plugin in the local repository
                    SystemDbManager.SaveLicenseKeyForPlugInInLocalRepository(plugInGUID, response.LicenseKeys[0].LicenseKey);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Fetches an already issued key for the plugin instead of generating one, and saves any
        /// non-null key, including an empty string. Unlike the generate path, it does not mark the
        /// key in use. A null LicenseKeyDO in the response throws inside the try and is swallowed.
        /// </summary>
        private static void GetLicenseKeyFromServerAndSaveInLocalRepository(string plugInGUID)
        {
            GetLicenseKeyV3Request request = new GetLicenseKeyV3Request();
            request.Credentials = AppCredentials.GetCredentials();
            request.LicenseKeyDO = new LicenseKeyDOType();
            request.LicenseKeyDO.CustomerId = GlobalData.CustomerId;
            request.LicenseKeyDO.PlugInId = plugInGUID;
            request.LicenseKeyDO.VersionMajor = GlobalData.MajorVersion;
            request.LicenseKeyDO.VersionMinor = GlobalData.MinorVersion;
            request.LicenseKeyDO.Edition = GlobalData.Edition;
            request.LicenseKeyDO.ReleaseType = GlobalData.ReleaseType;
            request.LicenseKeyDO.ComputerName = System.Net.Dns.GetHostName();

            System.Net.IPAddress[] ipAddressSet = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName());
            request.LicenseKeyDO.IPAddress = ipAddressSet[0].ToString();

            RenneLorWebServicesSoapClient proxy = new RenneLorWebServicesSoapClient();

            try
            {
                GetLicenseKeyV3Response response = proxy.GetLicenseKey3(request);

                if (response != null && response.LicenseKeyDO.LicenseKey != null)
                {
                    SystemDbManager.SaveLicenseKeyForPlugInInLocalRepository(plugInGUID, response.LicenseKeyDO.LicenseKey);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns true only when the service reports a newer version for the running major, minor,
        /// edition and release type. Any exception yields false and sets GlobalData.WebSvcIsDown,
        /// which is reset at the start of every call, so the flag reflects only the latest attempt.
        /// </summary>
        internal static bool CheckForUpdates()
        {
            GlobalData.WebSvcIsDown = false;

            RenneLorWebServicesSoapClient proxy = new RenneLorWebServicesSoapClient();

            try
            {
                VersionData currentlyRunningVersionData = new VersionData();
                currentlyRunningVersionData.VersionMajor = GlobalData.MajorVersion;
                currentlyRunningVersionData.VersionMinor = GlobalData.MinorVersion;
                currentlyRunningVersionData.Edition = GlobalData.Edition;
                currentlyRunningVersionData.ReleaseType = GlobalData.ReleaseType;

                bool isBetterVersionAvailable = proxy.IsBetterVersionAvailable(currentlyRunningVersionData);

                return isBetterVersionAvailable;
            }
            catch (Exception)
            {
                GlobalData.WebSvcIsDown = true;
                return false;
            }
        }

        /// <summary>
        /// Linear search that returns the first entry whose Guid equals guid by ordinal string
        /// comparison, or null when none matches; with duplicates the earliest wins, and a null
        /// array throws.
        /// </summary>
        private static VersionData GetVersionData(string guid, VersionData[] versionDataObjs)
        {
            VersionData returnVersionData = null;

            foreach (VersionData versionData in versionDataObjs)
            {
                if (versionData.Guid == guid)
                {
                    returnVersionData = versionData;
                    break;
                }
            }

            return returnVersionData;
        }

        /// <summary>
        /// Mark that license key as being In-Use.
        /// </summary>
        /// <param name="plugInGUID"></param>
        /// <param name="licenseKey"></param>
        internal static bool MarkLicenseKeyForPlugInInUse(string plugInGUID, string licenseKey)
        {
            MarkLicenseKeyInUseRequest request = new MarkLicenseKeyInUseRequest();
            request.Credentials = AppCredentials.GetCredentials();
            request.CustomerId = GlobalData.CustomerId;
            request.PlugInId = plugInGUID;
            request.LicenseKey = licenseKey;

            // Starts as true, so a null response or any exception still reports success; false
            // comes back only when the status is Success and an error message is present at the
            // same time.
            bool returnValue = true;
            
            RenneLorWebServicesSoapClient proxy = new RenneLorWebServicesSoapClient();

            try
            {
                MarkLicenseKeyInUseResponse response = proxy.MarkLicenseKeyInUse(request);

                if (response != null)
                {
                    if (response.StatusCode == STATUS_CODE.Success && response.ErrorMessage != null)
                    {
                        returnValue = false;
                    }
                }
            }
            catch (Exception) { }

            return returnValue;
        }

        /// <summary>
        /// Sends the caller's corporate details together with the current GlobalData.CustomerId;
        /// exceptions from the call propagate to the caller.
        /// </summary>
        internal static CreateCorporateAccountResponse CreateCorporateAccount(CorporateAccountInfoType corporateAccountInfo)
        {
            CreateCorporateAccountRequest request = new CreateCorporateAccountRequest();
            request.Credentials = AppCredentials.GetCredentials();
            request.CorporateAccountInfo = corporateAccountInfo;
            request.CustomerId = GlobalData.CustomerId;

            RenneLorWebServicesSoapClient proxy = new RenneLorWebServicesSoapClient();
            CreateCorporateAccountResponse response = proxy.CreateCorporateAccount(request);
            return response;
        }

        /// <summary>
        /// No try/catch, so a failed call throws to the caller instead of returning null.
        /// </summary>
        internal static GetCorpDetailsResponse GetCorpDetails(long corpId)
        {
            GetCorpDetailsRequest request = new GetCorpDetailsRequest();
            request.Credentials = AppCredentials.GetCredentials();
            request.CorpId = corpId;

            RenneLorWebServicesSoapClient proxy = new RenneLorWebServicesSoapClient();
            GetCorpDetailsResponse response = proxy.GetCorpDetails(request);
            return response;
        }

        /// <summary>
        /// Returns false only when the service answers and the response has no CustomerDO. If the
        /// call throws, including on a null response, the id is treated as valid and true is
        /// returned, so an unreachable service is not reported as an invalid id.
        /// </summary>
        internal static bool IsValidCustomerId()
        {
            GetCustomerDetailsV3Request request = new GetCustomerDetailsV3Request();
            request.Credentials = AppCredentials.GetCredentials();
            request.CustomerId = GlobalData.CustomerId;

            RenneLorWebServicesSoapClient proxy = new RenneLorWebServicesSoapClient();
            try
            {
                GetCustomerDetailsV3Response response = proxy.GetCustomerDetails3(request);

                return response.CustomerDO != null;
            }
            catch (Exception){ }

            return true;
        }

        /// <summary>
        /// Returns null on a null response or on any exception, writing the exception message to
        /// the console; otherwise it returns the service's CustomerDO, which may itself be null.
        /// </summary>
        internal static CustomerDOType GetCustomerDetails(long customerId)
        {
            GetCustomerDetailsV3Request request = new GetCustomerDetailsV3Request();
            request.Credentials = AppCredentials.GetCredentials();
            request.CustomerId = customerId;

            RenneLorWebServicesSoapClient proxy = new RenneLorWebServicesSoapClient();
            try
            {
                GetCustomerDetailsV3Response response = proxy.GetCustomerDetails3(request);

                if (response == null)
                    return null;

                return response.CustomerDO;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); }

            return null;
        }

        /// <summary>
        /// Reports this machine's name and hardware description. Version numbers come from the
        /// executing assembly here, not from GlobalData as in the other requests. Convert.ToInt16
        /// throws for a version component above 32767, and the catch absorbs that along with any
        /// service failure.
        /// </summary>
        internal static void StoreHardwareInfo()
        {
            try
            {
                Version ver = Assembly.GetExecutingAssembly().GetName().Version;

                HardwareInfoRequest request = new HardwareInfoRequest();
                request.Credentials = AppCredentials.GetCredentials();
                request.CustomerId = GlobalData.CustomerId;
                request.ComputerName = System.Environment.MachineName;
                request.HardwareInfo = SystemInfo.GetSystemInfoAsString();
                request.VersionMajor = Convert.ToInt16(ver.Major);
                request.VersionMinor = Convert.ToInt16(ver.Minor);
                request.Edition = GlobalData.Edition;
                request.ReleaseType = GlobalData.ReleaseType;

                RenneLorWebServicesSoapClient proxy = new RenneLorWebServicesSoapClient();
                proxy.StoreHardwareInfo(request);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns the customer list only when the status is Success and no error message is set; a
        /// null response throws inside the try, so every failure ends in null.
        /// </summary>
        internal static CustomerDOType[] GetPendingApprovals()
        {
            try
            {
                GetPendingApprovalsRequest request = new GetPendingApprovalsRequest();
                request.Credentials = AppCredentials.GetCredentials();
                request.CorpId = GlobalData.CorpId;
                request.CustomerId = GlobalData.CustomerId;

                RenneLorWebServicesSoapClient proxy = new RenneLorWebServicesSoapClient();
                GetPendingApprovalsResponse response = proxy.GetPendingApprovals(request);

                if (response.StatusCode == STATUS_CODE.Success && String.IsNullOrEmpty(response.ErrorMessage))
                {
                    return response.CustomerDOList;
                }
            }
            catch (Exception) { }

            return null;
        }

        /// <summary>
        /// Returns the raw response for the caller to interpret, or null when building the request
        /// or making the call throws.
        /// </summary>
        internal static OkToProceedResponse OkToProceed()
        {
            try
            {
                OkToProceedRequest request = new OkToProceedRequest();
                request.Credentials = AppCredentials.GetCredentials();
                request.CustomerId = GlobalData.CustomerId;
                request.VersionMajor = GlobalData.MajorVersion;
                request.VersionMinor = GlobalData.MinorVersion;
                request.Edition = GlobalData.Edition;
                request.ReleaseType = GlobalData.ReleaseType;

                RenneLorWebServicesSoapClient proxy = new RenneLorWebServicesSoapClient();
                OkToProceedResponse response = proxy.OkToProceed(request);

                return response;
            }
            catch (Exception) { }

            return null;
        }

        /// <summary>
        /// Copies only the id, email and verification code from customerDO; a null customerDO
        /// throws inside the try and gives null.
        /// </summary>
        internal static VerifyEmailResponse VerifyEmail(CustomerDOType customerDO)
        {
            try
            {
                VerifyEmailRequest request = new VerifyEmailRequest();
                request.Credentials = AppCredentials.GetCredentials();
                request.CustomerId = customerDO.CustomerId;
                request.EmailAddress = customerDO.EmailAddress;
                request.VerificationCode = customerDO.VerificationCode;

                RenneLorWebServicesSoapClient proxy = new RenneLorWebServicesSoapClient();
                VerifyEmailResponse response = proxy.VerifyEmail(request);

                return response;
            }
            catch (Exception) { }

            return null;
        }

        /// <summary>
        /// Sends the same version fields as CheckForUpdates but returns the whole response, or null
        /// after any exception.
        /// </summary>
        internal static CheckVersionResponse IsSupportedVersion()
        {
            try
            {
                CheckVersionRequest request = new CheckVersionRequest();
                request.Credentials = AppCredentials.GetCredentials();
                request.ClientVersionInfo = new VersionData();
                request.ClientVersionInfo.VersionMajor = GlobalData.MajorVersion;
                request.ClientVersionInfo.VersionMinor = GlobalData.MinorVersion;
                request.ClientVersionInfo.Edition = GlobalData.Edition;
                request.ClientVersionInfo.ReleaseType = GlobalData.ReleaseType;

                RenneLorWebServicesSoapClient proxy = new RenneLorWebServicesSoapClient();
                CheckVersionResponse response = proxy.IsSupportedVersion(request);

                return response;
            }
            catch (Exception) { }

            return null;
        }

        /// <summary>
        /// Copies CorporateUsers into a new List. If that array is null, the List constructor
        /// throws and the catch returns null, the same result as a non-empty ErrorMessage.
        /// </summary>
        internal static List<CustomerDOType> GetAllCorpUsers(long corpId, long customerId)
        {
            try
            {
                GetAllCorpUsersRequest request = new GetAllCorpUsersRequest();
                request.Credentials = AppCredentials.GetCredentials();
                request.CorpId = corpId;
                request.CustomerId = customerId;

                RenneLorWebServicesSoapClient proxy = new RenneLorWebServicesSoapClient();
                GetAllCorpUsersResponse response = proxy.GetAllCorpUsers(request);

                if (response != null && String.IsNullOrEmpty(response.ErrorMessage))
                {
                    return new List<CustomerDOType>(response.CorporateUsers);
                }
            }
            catch (Exception) { }

            return null;
        }

        /// <summary>
        /// Sends no credentials and returns the service's array as it is, or null after an
        /// exception.
        /// </summary>
        internal static IdValuePairType[] GetAllHelpLinks()
        {
            try
            {
                RenneLorWebServicesSoapClient proxy = new RenneLorWebServicesSoapClient();
                IdValuePairType[] allWindowHelpLinkDetails = proxy.GetAllHelpLinks(); 
                return allWindowHelpLinkDetails;
            }
            catch (Exception) { }

            return null;
        }

        internal static float GetHelpVersion()
        {
            try
            {
                RenneLorWebServicesSoapClient proxy = new RenneLorWebServicesSoapClient();
                return proxy.GetHelpVersion();
            }
            catch (Exception) { }

            return -1; // return invalid version
        }
    }

    /// <summary>
    /// Every value lives under HKEY_CURRENT_USER, so each Windows user has a separate customer id,
    /// separate license keys and separate trial data.
    /// </summary>
    internal class RegistryManager
    {
        /// <summary>
        /// Opens the key writable and deletes only the CustomerId value; the false argument makes a
        /// missing value a no-op, and a missing key is skipped by the null check.
        /// </summary>
        internal static void RemoveCustomerIdFromRegistry()
        {
            Microsoft.Win32.RegistryKey currentUser = Microsoft.Win32.Registry.CurrentUser;
            Microsoft.Win32.RegistryKey rennelorKey = currentUser.OpenSubKey("SOFTWARE\\BraleDex\\TorlaTra Framework", true);
            if (rennelorKey != null)
                rennelorKey.DeleteValue("CustomerId", false);
        }

        /// <summary>
        /// Returns 0 when either the key or the value is absent; a stored value that
        /// Convert.ToInt64 cannot parse throws to the caller.
        /// </summary>
        internal static long GetCustomerIdFromRegistry()
        {
            Microsoft.Win32.RegistryKey currentUser = Microsoft.Win32.Registry.CurrentUser;
            Microsoft.Win32.RegistryKey rennelorKey = currentUser.OpenSubKey("SOFTWARE\\BraleDex\\TorlaTra Framework", false);
            object customerIdAsObj = null;
            if (rennelorKey != null)
                customerIdAsObj = rennelorKey.GetValue("CustomerId");
            if (customerIdAsObj == null)
                return 0;
            return Convert.ToInt64(customerIdAsObj);
        }

        internal static string GetLicenseKeyForPlugInFromRegistry(string plugInGUID)
        {
            Microsoft.Win32.RegistryKey currentUser = Microsoft.Win32.Registry.CurrentUser;
            // CreateSubKey is used instead of OpenSubKey, so even a read creates the vendor key
            // and an empty plugin subkey when they are absent; the result is null when no
            // LicenseKey value exists.
            Microsoft.Win32.RegistryKey rennelorKey = currentUser.CreateSubKey("SOFTWARE\\BraleDex\\TorlaTra Framework");
            Microsoft.Win32.RegistryKey plugInKey = rennelorKey.CreateSubKey(plugInGUID);
            object licenseKeyAsObj = plugInKey.GetValue("LicenseKey");
            if (licenseKeyAsObj != null)
                return Convert.ToString(licenseKeyAsObj);
            return null;
        }

        internal static void RemoveLicenseKeyFromRegistry(string plugInGUID)
        {
            Microsoft.Win32.RegistryKey currentUser = Microsoft.Win32.Registry.CurrentUser;
            Microsoft.Win32.RegistryKey rennelorKey = currentUser.OpenSubKey("SOFTWARE\\BraleDex\\TorlaTra Framework", true);
            // DeleteSubKeyTree throws when the plugin subkey does not exist, and nothing here
            // catches it.
            if (rennelorKey != null)
                rennelorKey.DeleteSubKeyTree(plugInGUID);
        }

        /// <summary>
        /// Writes seven string values named k&lt;major&gt;01 to k&lt;major&gt;07 under a fixed
        /// CLSID subkey, each stored as a constant minus the real number. With MajorVersion 3 and
        /// MinorVersion 2, the names are k301 to k307, k302 holds "997" and k303 holds "998".
        /// Values 06 and 07 both start as long.MaxValue minus the current local ticks;
        /// UpdateOkToProceedCheckDate later rewrites only 07. Any exception, including a missing
        /// CLSID key, is swallowed.
        /// </summary>
        internal static void CreateFreeTrialEntriesInRegistry(CustomerDOType customerDO)
        {
            try
            {
                Microsoft.Win32.RegistryKey currentUser = Microsoft.Win32.Registry.CurrentUser;
                Microsoft.Win32.RegistryKey clsIdRegKey = currentUser.OpenSubKey(@"SOFTWARE\Classes\CLSID", true);
                Microsoft.Win32.RegistryKey guidKey = clsIdRegKey.CreateSubKey("7c62489d-35e3-4b53-b98a-125317e05aa5");

                // The major version is part of every value name, so each major version keeps its
                // own set of values.
                string keyNameFormat = "k" + GlobalData.MajorVersion;

                guidKey.SetValue(keyNameFormat + "01",
                    (long.MaxValue - customerDO.CustomerId).ToString(),
                    Microsoft.Win32.RegistryValueKind.String);

                guidKey.SetValue(keyNameFormat + "02",
                    (1000 - GlobalData.MajorVersion).ToString(),
                    Microsoft.Win32.RegistryValueKind.String);

                guidKey.SetValue(keyNameFormat + "03",
                    (1000 - GlobalData.MinorVersion).ToString(),
                    Microsoft.Win32.RegistryValueKind.String);

                guidKey.SetValue(keyNameFormat + "04",
                    (1000 - (int)GlobalData.Edition).ToString(),
                    Microsoft.Win32.RegistryValueKind.String);

                guidKey.SetValue(keyNameFormat + "05",
                    (1000 - (int)GlobalData.ReleaseType).ToString(),
                    Microsoft.Win32.RegistryValueKind.String);

                guidKey.SetValue(keyNameFormat + "06",
                    (long.MaxValue - DateTime.Now.Ticks).ToString(),
                    Microsoft.Win32.RegistryValueKind.String);

                guidKey.SetValue(keyNameFormat + "07",
                    (long.MaxValue - DateTime.Now.Ticks).ToString(),
                    Microsoft.Win32.RegistryValueKind.String);
            }
            catch (Exception) 
            { 
            }
        }

        /// <summary>
        /// Rewrites only value 07 with the current time. If the subkey is missing, OpenSubKey
        /// returns null and SetValue throws; the catch then recreates all seven values, which also
        /// stamps 06 and 07 with the current time.
        /// </summary>
        internal static void UpdateOkToProceedCheckDate(CustomerDOType customerDO)
        {
            try
            {
                Microsoft.Win32.RegistryKey currentUser = Microsoft.Win32.Registry.CurrentUser;
                Microsoft.Win32.RegistryKey clsIdRegKey = currentUser.OpenSubKey(@"SOFTWARE\Classes\CLSID\7c62489d-35e3-4b53-b98a-125317e05aa5", true);

                string keyNameFormat = "k" + GlobalData.MajorVersion;

                clsIdRegKey.SetValue(keyNameFormat + "07",
                    (long.MaxValue - DateTime.Now.Ticks).ToString(),
                    Microsoft.Win32.RegistryValueKind.String);
            }
            catch (Exception) 
            {
                CreateFreeTrialEntriesInRegistry(customerDO);
            }
        }

        /// <summary>
        /// Reverses the encoding as ticks = long.MaxValue - stored value; for example, a stored
        /// 9223372036854775707 gives back 100 ticks. A missing key, an unparsable string, or a
        /// missing value (converted to 0, which gives ticks out of DateTime's range) all throw and
        /// yield DateTime.MinValue.
        /// </summary>
        internal static DateTime GetOkToProceedCheckDate()
        {
            try
            {
                Microsoft.Win32.RegistryKey currentUser = Microsoft.Win32.Registry.CurrentUser;
                Microsoft.Win32.RegistryKey clsIdRegKey = currentUser.OpenSubKey(@"SOFTWARE\Classes\CLSID\7c62489d-35e3-4b53-b98a-125317e05aa5", false);
                string keyNameFormat = "k" + GlobalData.MajorVersion;
                long ticks = long.MaxValue - Convert.ToInt64(clsIdRegKey.GetValue(keyNameFormat + "07"));
                return new DateTime(ticks);
            }
            catch (Exception)
            {
            }

            return DateTime.MinValue;
        }
    }
}

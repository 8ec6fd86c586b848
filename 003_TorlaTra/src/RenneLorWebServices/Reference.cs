namespace TorlaTra.RenneLorWebServices {
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public enum EditionType {
        
        CommunityEdition,
        
        PersonalEdition,
        
        TeamEdition,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public enum ReleaseTypeEnum {
        
        Production,
        
        Alpha,
        
        Beta,
        
        RC1,
        
        RC2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public enum STATUS_CODE {
        
        Success,
        
        ExceptionOccurred,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public enum AccountStatus {
        
        Active,
        
        RejectedByCorpAdmin,
    }
    
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.toolvendor.example", ConfigurationName="RenneLorWebServices.RenneLorWebServicesSoap")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface RenneLorWebServicesSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/GetVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/getVersionDataForPlugin", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.VersionData getVersionDataForPlugin(string guid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/getVersionDataForAllAvailablePlugIns", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.VersionData[] getVersionDataForAllAvailablePlugIns();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/getVersionDataForDbExplorer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.VersionData getVersionDataForDbExplorer();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/IsBetterVersionAvailable", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        bool IsBetterVersionAvailable(TorlaTra.RenneLorWebServices.VersionData existingVersion);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/IsSupportedVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.CheckVersionResponse IsSupportedVersion(TorlaTra.RenneLorWebServices.CheckVersionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/CreateAccount", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.CreateAccountResponse CreateAccount(TorlaTra.RenneLorWebServices.CreateAccountRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/CreateAccount3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.CreateAccountV3Response CreateAccount3(TorlaTra.RenneLorWebServices.CreateAccountV3Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/VerifyEmail", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.VerifyEmailResponse VerifyEmail(TorlaTra.RenneLorWebServices.VerifyEmailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/ResendAccountDetailsEmail", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.ResendAccountDetailsEmailResponse ResendAccountDetailsEmail(TorlaTra.RenneLorWebServices.ResendAccountDetailsEmailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/GetCustomerDetails3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.GetCustomerDetailsV3Response GetCustomerDetails3(TorlaTra.RenneLorWebServices.GetCustomerDetailsV3Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/GetCustomerDetails", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.GetCustomerDetailsResponse GetCustomerDetails(TorlaTra.RenneLorWebServices.GetCustomerDetailsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/GenerateLicenseKeys", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.GenerateLicenseKeyResponse GenerateLicenseKeys(TorlaTra.RenneLorWebServices.GenerateLicenseKeyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/GenerateLicenseKeys3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.GenerateLicenseKeyV3Response GenerateLicenseKeys3(TorlaTra.RenneLorWebServices.GenerateLicenseKeyV3Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/GetLicenseKey", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.GetLicenseKeyResponse GetLicenseKey(TorlaTra.RenneLorWebServices.GetLicenseKeyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/GetLicenseKey3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.GetLicenseKeyV3Response GetLicenseKey3(TorlaTra.RenneLorWebServices.GetLicenseKeyV3Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/MarkLicenseKeyInUse", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.MarkLicenseKeyInUseResponse MarkLicenseKeyInUse(TorlaTra.RenneLorWebServices.MarkLicenseKeyInUseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/StoreHardwareInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.HardwareInfoResponse StoreHardwareInfo(TorlaTra.RenneLorWebServices.HardwareInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/CreateCorporateAccount", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.CreateCorporateAccountResponse CreateCorporateAccount(TorlaTra.RenneLorWebServices.CreateCorporateAccountRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/GetCorpDetails", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.GetCorpDetailsResponse GetCorpDetails(TorlaTra.RenneLorWebServices.GetCorpDetailsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/GetAllCorpUsers", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.GetAllCorpUsersResponse GetAllCorpUsers(TorlaTra.RenneLorWebServices.GetAllCorpUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/GetPendingApprovals", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.GetPendingApprovalsResponse GetPendingApprovals(TorlaTra.RenneLorWebServices.GetPendingApprovalsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/OkToProceed", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.OkToProceedResponse OkToProceed(TorlaTra.RenneLorWebServices.OkToProceedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/GetHelpVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        float GetHelpVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.toolvendor.example/GetAllHelpLinks", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TorlaTra.RenneLorWebServices.BaseApiResponse))]
        TorlaTra.RenneLorWebServices.IdValuePairType[] GetAllHelpLinks();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class CredentialsType : object, System.ComponentModel.INotifyPropertyChanged {
        private string applicationIdField;
        
        private string developerIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string ApplicationId {
            get {
                return this.applicationIdField;
            }
            set {
                this.applicationIdField = value;
                this.RaisePropertyChanged("ApplicationId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string DeveloperId {
            get {
                return this.developerIdField;
            }
            set {
                this.developerIdField = value;
                this.RaisePropertyChanged("DeveloperId");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class BaseApiRequest : object, System.ComponentModel.INotifyPropertyChanged {
        private CredentialsType credentialsField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public CredentialsType Credentials {
            get {
                return this.credentialsField;
            }
            set {
                this.credentialsField = value;
                this.RaisePropertyChanged("Credentials");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class BaseApiResponse : object, System.ComponentModel.INotifyPropertyChanged {
        private STATUS_CODE statusCodeField;
        
        private string errorMessageField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public STATUS_CODE StatusCode {
            get {
                return this.statusCodeField;
            }
            set {
                this.statusCodeField = value;
                this.RaisePropertyChanged("StatusCode");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ErrorMessage {
            get {
                return this.errorMessageField;
            }
            set {
                this.errorMessageField = value;
                this.RaisePropertyChanged("ErrorMessage");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class AccountInfoType : object, System.ComponentModel.INotifyPropertyChanged {
        private long customerIdField;
        
        private string userIdField;
        
        private string passwordField;
        
        private string firstNameField;
        
        private string middleInitialField;
        
        private string lastNameField;
        
        private string emailAddressField;
        
        private string companyNameField;
        
        private string telephoneNumberField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long CustomerId {
            get {
                return this.customerIdField;
            }
            set {
                this.customerIdField = value;
                this.RaisePropertyChanged("CustomerId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string UserId {
            get {
                return this.userIdField;
            }
            set {
                this.userIdField = value;
                this.RaisePropertyChanged("UserId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
                this.RaisePropertyChanged("Password");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string FirstName {
            get {
                return this.firstNameField;
            }
            set {
                this.firstNameField = value;
                this.RaisePropertyChanged("FirstName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string MiddleInitial {
            get {
                return this.middleInitialField;
            }
            set {
                this.middleInitialField = value;
                this.RaisePropertyChanged("MiddleInitial");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string LastName {
            get {
                return this.lastNameField;
            }
            set {
                this.lastNameField = value;
                this.RaisePropertyChanged("LastName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string EmailAddress {
            get {
                return this.emailAddressField;
            }
            set {
                this.emailAddressField = value;
                this.RaisePropertyChanged("EmailAddress");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string CompanyName {
            get {
                return this.companyNameField;
            }
            set {
                this.companyNameField = value;
                this.RaisePropertyChanged("CompanyName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string TelephoneNumber {
            get {
                return this.telephoneNumberField;
            }
            set {
                this.telephoneNumberField = value;
                this.RaisePropertyChanged("TelephoneNumber");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class VersionData : object, System.ComponentModel.INotifyPropertyChanged {
        private string guidField;
        
        private string titleField;
        
        private int versionMajorField;
        
        private int versionMinorField;
        
        private EditionType editionField;
        
        private ReleaseTypeEnum releaseTypeField;
        
        private int frameworkMinVersionMajorField;
        
        private int frameworkMinVersionMinorField;
        
        private string installationUrlField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Guid {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
                this.RaisePropertyChanged("Guid");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
                this.RaisePropertyChanged("Title");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int VersionMajor {
            get {
                return this.versionMajorField;
            }
            set {
                this.versionMajorField = value;
                this.RaisePropertyChanged("VersionMajor");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int VersionMinor {
            get {
                return this.versionMinorField;
            }
            set {
                this.versionMinorField = value;
                this.RaisePropertyChanged("VersionMinor");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public EditionType Edition {
            get {
                return this.editionField;
            }
            set {
                this.editionField = value;
                this.RaisePropertyChanged("Edition");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public ReleaseTypeEnum ReleaseType {
            get {
                return this.releaseTypeField;
            }
            set {
                this.releaseTypeField = value;
                this.RaisePropertyChanged("ReleaseType");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public int FrameworkMinVersionMajor {
            get {
                return this.frameworkMinVersionMajorField;
            }
            set {
                this.frameworkMinVersionMajorField = value;
                this.RaisePropertyChanged("FrameworkMinVersionMajor");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public int FrameworkMinVersionMinor {
            get {
                return this.frameworkMinVersionMinorField;
            }
            set {
                this.frameworkMinVersionMinorField = value;
                this.RaisePropertyChanged("FrameworkMinVersionMinor");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string InstallationUrl {
            get {
                return this.installationUrlField;
            }
            set {
                this.installationUrlField = value;
                this.RaisePropertyChanged("InstallationUrl");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class LicenseKeyDOType : object, System.ComponentModel.INotifyPropertyChanged {
        private long customerIdField;
        
        private string plugInIdField;
        
        private int versionMajorField;
        
        private int versionMinorField;
        
        private EditionType editionField;
        
        private ReleaseTypeEnum releaseTypeField;
        
        private string computerNameField;
        
        private string iPAddressField;
        
        private string licenseKeyField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long CustomerId {
            get {
                return this.customerIdField;
            }
            set {
                this.customerIdField = value;
                this.RaisePropertyChanged("CustomerId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string PlugInId {
            get {
                return this.plugInIdField;
            }
            set {
                this.plugInIdField = value;
                this.RaisePropertyChanged("PlugInId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int VersionMajor {
            get {
                return this.versionMajorField;
            }
            set {
                this.versionMajorField = value;
                this.RaisePropertyChanged("VersionMajor");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int VersionMinor {
            get {
                return this.versionMinorField;
            }
            set {
                this.versionMinorField = value;
                this.RaisePropertyChanged("VersionMinor");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public EditionType Edition {
            get {
                return this.editionField;
            }
            set {
                this.editionField = value;
                this.RaisePropertyChanged("Edition");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public ReleaseTypeEnum ReleaseType {
            get {
                return this.releaseTypeField;
            }
            set {
                this.releaseTypeField = value;
                this.RaisePropertyChanged("ReleaseType");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string ComputerName {
            get {
                return this.computerNameField;
            }
            set {
                this.computerNameField = value;
                this.RaisePropertyChanged("ComputerName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string IPAddress {
            get {
                return this.iPAddressField;
            }
            set {
                this.iPAddressField = value;
                this.RaisePropertyChanged("IPAddress");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string LicenseKey {
            get {
                return this.licenseKeyField;
            }
            set {
                this.licenseKeyField = value;
                this.RaisePropertyChanged("LicenseKey");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class CorporateAccountInfoType : object, System.ComponentModel.INotifyPropertyChanged {
        private long corpIDField;
        
        private string companyNameField;
        
        private string addressField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long CorpID {
            get {
                return this.corpIDField;
            }
            set {
                this.corpIDField = value;
                this.RaisePropertyChanged("CorpID");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string CompanyName {
            get {
                return this.companyNameField;
            }
            set {
                this.companyNameField = value;
                this.RaisePropertyChanged("CompanyName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
                this.RaisePropertyChanged("Address");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class IdValuePairType : object, System.ComponentModel.INotifyPropertyChanged {
        private int idField;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
                this.RaisePropertyChanged("Id");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
                this.RaisePropertyChanged("Value");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class CheckVersionRequest : BaseApiRequest {
        private VersionData clientVersionInfoField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public VersionData ClientVersionInfo {
            get {
                return this.clientVersionInfoField;
            }
            set {
                this.clientVersionInfoField = value;
                this.RaisePropertyChanged("ClientVersionInfo");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class CheckVersionResponse : BaseApiResponse {
        private bool versionIsSupportedField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool VersionIsSupported {
            get {
                return this.versionIsSupportedField;
            }
            set {
                this.versionIsSupportedField = value;
                this.RaisePropertyChanged("VersionIsSupported");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class CreateAccountRequest : BaseApiRequest {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class CreateAccountResponse : BaseApiResponse {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class CreateAccountV3Response : BaseApiResponse {
        private long customerIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long CustomerId {
            get {
                return this.customerIdField;
            }
            set {
                this.customerIdField = value;
                this.RaisePropertyChanged("CustomerId");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class VerifyEmailResponse : BaseApiResponse {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class ResendAccountDetailsEmailRequest : BaseApiRequest {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class ResendAccountDetailsEmailResponse : BaseApiResponse {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class GetCustomerDetailsRequest : BaseApiRequest {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class GetCustomerDetailsResponse : BaseApiResponse {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class GetCustomerDetailsV3Request : BaseApiRequest {
        private long customerIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long CustomerId {
            get {
                return this.customerIdField;
            }
            set {
                this.customerIdField = value;
                this.RaisePropertyChanged("CustomerId");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class GetCustomerDetailsV3Response : BaseApiResponse {
        private CustomerDOType customerDOField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public CustomerDOType CustomerDO {
            get {
                return this.customerDOField;
            }
            set {
                this.customerDOField = value;
                this.RaisePropertyChanged("CustomerDO");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class GenerateLicenseKeyRequest : BaseApiRequest {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class GenerateLicenseKeyResponse : BaseApiResponse {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class GenerateLicenseKeyV3Request : BaseApiRequest {
        private LicenseKeyDOType[] licenseKeysField;
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        public LicenseKeyDOType[] LicenseKeys {
            get {
                return this.licenseKeysField;
            }
            set {
                this.licenseKeysField = value;
                this.RaisePropertyChanged("LicenseKeys");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class GenerateLicenseKeyV3Response : BaseApiResponse {
        private LicenseKeyDOType[] licenseKeysField;
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        public LicenseKeyDOType[] LicenseKeys {
            get {
                return this.licenseKeysField;
            }
            set {
                this.licenseKeysField = value;
                this.RaisePropertyChanged("LicenseKeys");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class GetLicenseKeyRequest : BaseApiRequest {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class GetLicenseKeyResponse : BaseApiResponse {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class GetLicenseKeyV3Request : BaseApiRequest {
        private LicenseKeyDOType licenseKeyDOField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public LicenseKeyDOType LicenseKeyDO {
            get {
                return this.licenseKeyDOField;
            }
            set {
                this.licenseKeyDOField = value;
                this.RaisePropertyChanged("LicenseKeyDO");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class GetLicenseKeyV3Response : BaseApiResponse {
        private LicenseKeyDOType licenseKeyDOField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public LicenseKeyDOType LicenseKeyDO {
            get {
                return this.licenseKeyDOField;
            }
            set {
                this.licenseKeyDOField = value;
                this.RaisePropertyChanged("LicenseKeyDO");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class MarkLicenseKeyInUseRequest : BaseApiRequest {
        private long customerIdField;
        
        private string plugInIdField;
        
        private string licenseKeyField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long CustomerId {
            get {
                return this.customerIdField;
            }
            set {
                this.customerIdField = value;
                this.RaisePropertyChanged("CustomerId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string PlugInId {
            get {
                return this.plugInIdField;
            }
            set {
                this.plugInIdField = value;
                this.RaisePropertyChanged("PlugInId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string LicenseKey {
            get {
                return this.licenseKeyField;
            }
            set {
                this.licenseKeyField = value;
                this.RaisePropertyChanged("LicenseKey");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class MarkLicenseKeyInUseResponse : BaseApiResponse {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class HardwareInfoRequest : BaseApiRequest {
        private long customerIdField;
        
        private string computerNameField;
        
        private string hardwareInfoField;
        
        private short versionMajorField;
        
        private short versionMinorField;
        
        private EditionType editionField;
        
        private ReleaseTypeEnum releaseTypeField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long CustomerId {
            get {
                return this.customerIdField;
            }
            set {
                this.customerIdField = value;
                this.RaisePropertyChanged("CustomerId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ComputerName {
            get {
                return this.computerNameField;
            }
            set {
                this.computerNameField = value;
                this.RaisePropertyChanged("ComputerName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string HardwareInfo {
            get {
                return this.hardwareInfoField;
            }
            set {
                this.hardwareInfoField = value;
                this.RaisePropertyChanged("HardwareInfo");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public short VersionMajor {
            get {
                return this.versionMajorField;
            }
            set {
                this.versionMajorField = value;
                this.RaisePropertyChanged("VersionMajor");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public short VersionMinor {
            get {
                return this.versionMinorField;
            }
            set {
                this.versionMinorField = value;
                this.RaisePropertyChanged("VersionMinor");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public EditionType Edition {
            get {
                return this.editionField;
            }
            set {
                this.editionField = value;
                this.RaisePropertyChanged("Edition");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public ReleaseTypeEnum ReleaseType {
            get {
                return this.releaseTypeField;
            }
            set {
                this.releaseTypeField = value;
                this.RaisePropertyChanged("ReleaseType");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class HardwareInfoResponse : BaseApiResponse {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class CreateCorporateAccountRequest : BaseApiRequest {
        private long customerIdField;
        
        private CorporateAccountInfoType corporateAccountInfoField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long CustomerId {
            get {
                return this.customerIdField;
            }
            set {
                this.customerIdField = value;
                this.RaisePropertyChanged("CustomerId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public CorporateAccountInfoType CorporateAccountInfo {
            get {
                return this.corporateAccountInfoField;
            }
            set {
                this.corporateAccountInfoField = value;
                this.RaisePropertyChanged("CorporateAccountInfo");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class CreateCorporateAccountResponse : BaseApiResponse {
        private long corpIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long CorpId {
            get {
                return this.corpIdField;
            }
            set {
                this.corpIdField = value;
                this.RaisePropertyChanged("CorpId");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class GetCorpDetailsRequest : BaseApiRequest {
        private long corpIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long CorpId {
            get {
                return this.corpIdField;
            }
            set {
                this.corpIdField = value;
                this.RaisePropertyChanged("CorpId");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class GetCorpDetailsResponse : BaseApiResponse {
        private CorporateAccountInfoType corporateAccountInfoField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public CorporateAccountInfoType CorporateAccountInfo {
            get {
                return this.corporateAccountInfoField;
            }
            set {
                this.corporateAccountInfoField = value;
                this.RaisePropertyChanged("CorporateAccountInfo");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class GetAllCorpUsersRequest : BaseApiRequest {
        private long corpIdField;
        
        private long customerIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long CorpId {
            get {
                return this.corpIdField;
            }
            set {
                this.corpIdField = value;
                this.RaisePropertyChanged("CorpId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public long CustomerId {
            get {
                return this.customerIdField;
            }
            set {
                this.customerIdField = value;
                this.RaisePropertyChanged("CustomerId");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class GetAllCorpUsersResponse : BaseApiResponse {
        private CustomerDOType[] corporateUsersField;
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        public CustomerDOType[] CorporateUsers {
            get {
                return this.corporateUsersField;
            }
            set {
                this.corporateUsersField = value;
                this.RaisePropertyChanged("CorporateUsers");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class GetPendingApprovalsRequest : BaseApiRequest {
        private long corpIdField;
        
        private long customerIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long CorpId {
            get {
                return this.corpIdField;
            }
            set {
                this.corpIdField = value;
                this.RaisePropertyChanged("CorpId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public long CustomerId {
            get {
                return this.customerIdField;
            }
            set {
                this.customerIdField = value;
                this.RaisePropertyChanged("CustomerId");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class GetPendingApprovalsResponse : BaseApiResponse {
        private CustomerDOType[] customerDOListField;
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        public CustomerDOType[] CustomerDOList {
            get {
                return this.customerDOListField;
            }
            set {
                this.customerDOListField = value;
                this.RaisePropertyChanged("CustomerDOList");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class OkToProceedRequest : BaseApiRequest {
        private long customerIdField;
        
        private int versionMajorField;
        
        private int versionMinorField;
        
        private EditionType editionField;
        
        private ReleaseTypeEnum releaseTypeField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long CustomerId {
            get {
                return this.customerIdField;
            }
            set {
                this.customerIdField = value;
                this.RaisePropertyChanged("CustomerId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int VersionMajor {
            get {
                return this.versionMajorField;
            }
            set {
                this.versionMajorField = value;
                this.RaisePropertyChanged("VersionMajor");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int VersionMinor {
            get {
                return this.versionMinorField;
            }
            set {
                this.versionMinorField = value;
                this.RaisePropertyChanged("VersionMinor");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public EditionType Edition {
            get {
                return this.editionField;
            }
            set {
                this.editionField = value;
                this.RaisePropertyChanged("Edition");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public ReleaseTypeEnum ReleaseType {
            get {
                return this.releaseTypeField;
            }
            set {
                this.releaseTypeField = value;
                this.RaisePropertyChanged("ReleaseType");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.toolvendor.example")]
    public partial class OkToProceedResponse : BaseApiResponse {
        private bool yesProceedField;
        
        private string shutdownMessageField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool YesProceed {
            get {
                return this.yesProceedField;
            }
            set {
                this.yesProceedField = value;
                this.RaisePropertyChanged("YesProceed");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ShutdownMessage {
            get {
                return this.shutdownMessageField;
            }
            set {
                this.shutdownMessageField = value;
                this.RaisePropertyChanged("ShutdownMessage");
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class RenneLorWebServicesSoapClient : System.ServiceModel.ClientBase<TorlaTra.RenneLorWebServices.RenneLorWebServicesSoap>, TorlaTra.RenneLorWebServices.RenneLorWebServicesSoap {
        
        // The address is the program's setting RenneLorWebServicesUrl (Properties/Settings.Designer.cs).
        public RenneLorWebServicesSoapClient() : 
                base(new System.ServiceModel.BasicHttpBinding(), new System.ServiceModel.EndpointAddress(TorlaTra.Properties.Settings.Default.RenneLorWebServicesUrl)) {
        }
        
        public string GetVersion() {
            return base.Channel.GetVersion();
        }
        
        public TorlaTra.RenneLorWebServices.VersionData getVersionDataForPlugin(string guid) {
            return base.Channel.getVersionDataForPlugin(guid);
        }
        
        public TorlaTra.RenneLorWebServices.VersionData[] getVersionDataForAllAvailablePlugIns() {
            return base.Channel.getVersionDataForAllAvailablePlugIns();
        }
        
        public TorlaTra.RenneLorWebServices.VersionData getVersionDataForDbExplorer() {
            return base.Channel.getVersionDataForDbExplorer();
        }
        
        public bool IsBetterVersionAvailable(TorlaTra.RenneLorWebServices.VersionData existingVersion) {
            return base.Channel.IsBetterVersionAvailable(existingVersion);
        }
        
        public TorlaTra.RenneLorWebServices.CheckVersionResponse IsSupportedVersion(TorlaTra.RenneLorWebServices.CheckVersionRequest request) {
            return base.Channel.IsSupportedVersion(request);
        }
        
        public TorlaTra.RenneLorWebServices.CreateAccountResponse CreateAccount(TorlaTra.RenneLorWebServices.CreateAccountRequest request) {
            return base.Channel.CreateAccount(request);
        }
        
        public TorlaTra.RenneLorWebServices.CreateAccountV3Response CreateAccount3(TorlaTra.RenneLorWebServices.CreateAccountV3Request request) {
            return base.Channel.CreateAccount3(request);
        }
        
        public TorlaTra.RenneLorWebServices.VerifyEmailResponse VerifyEmail(TorlaTra.RenneLorWebServices.VerifyEmailRequest request) {
            return base.Channel.VerifyEmail(request);
        }
        
        public TorlaTra.RenneLorWebServices.ResendAccountDetailsEmailResponse ResendAccountDetailsEmail(TorlaTra.RenneLorWebServices.ResendAccountDetailsEmailRequest request) {
            return base.Channel.ResendAccountDetailsEmail(request);
        }
        
        public TorlaTra.RenneLorWebServices.GetCustomerDetailsV3Response GetCustomerDetails3(TorlaTra.RenneLorWebServices.GetCustomerDetailsV3Request request) {
            return base.Channel.GetCustomerDetails3(request);
        }
        
        public TorlaTra.RenneLorWebServices.GetCustomerDetailsResponse GetCustomerDetails(TorlaTra.RenneLorWebServices.GetCustomerDetailsRequest request) {
            return base.Channel.GetCustomerDetails(request);
        }
        
        public TorlaTra.RenneLorWebServices.GenerateLicenseKeyResponse GenerateLicenseKeys(TorlaTra.RenneLorWebServices.GenerateLicenseKeyRequest request) {
            return base.Channel.GenerateLicenseKeys(request);
        }
        
        public TorlaTra.RenneLorWebServices.GenerateLicenseKeyV3Response GenerateLicenseKeys3(TorlaTra.RenneLorWebServices.GenerateLicenseKeyV3Request request) {
            return base.Channel.GenerateLicenseKeys3(request);
        }
        
        public TorlaTra.RenneLorWebServices.GetLicenseKeyResponse GetLicenseKey(TorlaTra.RenneLorWebServices.GetLicenseKeyRequest request) {
            return base.Channel.GetLicenseKey(request);
        }
        
        public TorlaTra.RenneLorWebServices.GetLicenseKeyV3Response GetLicenseKey3(TorlaTra.RenneLorWebServices.GetLicenseKeyV3Request request) {
            return base.Channel.GetLicenseKey3(request);
        }
        
        public TorlaTra.RenneLorWebServices.MarkLicenseKeyInUseResponse MarkLicenseKeyInUse(TorlaTra.RenneLorWebServices.MarkLicenseKeyInUseRequest request) {
            return base.Channel.MarkLicenseKeyInUse(request);
        }
        
        public TorlaTra.RenneLorWebServices.HardwareInfoResponse StoreHardwareInfo(TorlaTra.RenneLorWebServices.HardwareInfoRequest request) {
            return base.Channel.StoreHardwareInfo(request);
        }
        
        public TorlaTra.RenneLorWebServices.CreateCorporateAccountResponse CreateCorporateAccount(TorlaTra.RenneLorWebServices.CreateCorporateAccountRequest request) {
            return base.Channel.CreateCorporateAccount(request);
        }
        
        public TorlaTra.RenneLorWebServices.GetCorpDetailsResponse GetCorpDetails(TorlaTra.RenneLorWebServices.GetCorpDetailsRequest request) {
            return base.Channel.GetCorpDetails(request);
        }
        
        public TorlaTra.RenneLorWebServices.GetAllCorpUsersResponse GetAllCorpUsers(TorlaTra.RenneLorWebServices.GetAllCorpUsersRequest request) {
            return base.Channel.GetAllCorpUsers(request);
        }
        
        public TorlaTra.RenneLorWebServices.GetPendingApprovalsResponse GetPendingApprovals(TorlaTra.RenneLorWebServices.GetPendingApprovalsRequest request) {
            return base.Channel.GetPendingApprovals(request);
        }
        
        public TorlaTra.RenneLorWebServices.OkToProceedResponse OkToProceed(TorlaTra.RenneLorWebServices.OkToProceedRequest request) {
            return base.Channel.OkToProceed(request);
        }
        
        public float GetHelpVersion() {
            return base.Channel.GetHelpVersion();
        }
        
        public TorlaTra.RenneLorWebServices.IdValuePairType[] GetAllHelpLinks() {
            return base.Channel.GetAllHelpLinks();
        }
    }
}

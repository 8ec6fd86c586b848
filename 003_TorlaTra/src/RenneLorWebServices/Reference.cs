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
}

namespace TorlaTra.RenneLorWebServices {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.example")]
    public partial class VerifyEmailRequest : BaseApiRequest {
        
        private long customerIdField;
        
        private string emailAddressField;
        
        private long verificationCodeField;
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string EmailAddress {
            get {
                return this.emailAddressField;
            }
            set {
                this.emailAddressField = value;
                this.RaisePropertyChanged("EmailAddress");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public long VerificationCode {
            get {
                return this.verificationCodeField;
            }
            set {
                this.verificationCodeField = value;
                this.RaisePropertyChanged("VerificationCode");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.example")]
    public partial class CreateAccountV3Request : BaseApiRequest {
        
        private CustomerDOType customerDOField;
        
        private bool dontSendInfoUpdatedEmailField;
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool DontSendInfoUpdatedEmail {
            get {
                return this.dontSendInfoUpdatedEmailField;
            }
            set {
                this.dontSendInfoUpdatedEmailField = value;
                this.RaisePropertyChanged("DontSendInfoUpdatedEmail");
            }
        }
    }
}

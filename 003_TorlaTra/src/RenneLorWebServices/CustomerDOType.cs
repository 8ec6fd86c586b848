namespace TorlaTra.RenneLorWebServices {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.torlatra.example")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CustomerDOType : AccountInfoType {
        private long corpIdField;
        
        private bool isPrimaryField;
        
        private bool isAdminField;
        
        private AccountStatus statusField;
        
        private long verificationCodeField;
        
        private bool isEmailVerifiedField;
        
        private string computerNameField;
        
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
        public bool IsPrimary {
            get {
                return this.isPrimaryField;
            }
            set {
                this.isPrimaryField = value;
                this.RaisePropertyChanged("IsPrimary");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool IsAdmin {
            get {
                return this.isAdminField;
            }
            set {
                this.isAdminField = value;
                this.RaisePropertyChanged("IsAdmin");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public AccountStatus Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
                this.RaisePropertyChanged("Status");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public long VerificationCode {
            get {
                return this.verificationCodeField;
            }
            set {
                this.verificationCodeField = value;
                this.RaisePropertyChanged("VerificationCode");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public bool IsEmailVerified {
            get {
                return this.isEmailVerifiedField;
            }
            set {
                this.isEmailVerifiedField = value;
                this.RaisePropertyChanged("IsEmailVerified");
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
    }
}

namespace Daldevel.SpiceworksManagement.Business {
	using System.Xml.Serialization;
	using System.CodeDom.Compiler;

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="SpiceworksDevices", Namespace="", IsNullable=false)]
    public class SpiceworksDevices {
        
        private SpiceworksDevice[] spiceworksDeviceList;
        
        private string typeField;

        [System.Xml.Serialization.XmlElementAttribute("SpiceworksDevice")]
        public SpiceworksDevice[] SpiceworksDeviceList {
            get {
                return this.spiceworksDeviceList;
            }
            set {
                this.spiceworksDeviceList = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
}

namespace Daldevel.SpiceworksManagement.Business {
	using System.Xml.Serialization;

    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class SpiceworksDevice {
        
        private string nameField;
        
        private string usertagField;
        
        private string autoTagField;

        [System.Xml.Serialization.XmlElementAttribute("name")]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("user_tag")]
        public string usertag {
            get {
                return this.usertagField;
            }
            set {
                this.usertagField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("auto_tag")]
        public string AutoTag {
            get {
                return this.autoTagField;
            }
            set {
                this.autoTagField = value;
            }
        }
    }
}

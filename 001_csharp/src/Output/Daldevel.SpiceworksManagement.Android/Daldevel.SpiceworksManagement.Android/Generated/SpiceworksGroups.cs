namespace Daldevel.SpiceworksManagement.Business {
	using System.Xml.Serialization;

    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="groups", Namespace="", IsNullable=false)]
    public class SpiceworksGroups {
        
        private SpiceworksGroup[] spiceworksGroupList;

        [System.Xml.Serialization.XmlElementAttribute("group")]
        public SpiceworksGroup[] SpiceworksGroupList {
            get {
                return this.spiceworksGroupList;
            }
            set {
                this.spiceworksGroupList = value;
            }
        }
    }
}

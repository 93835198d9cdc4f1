using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace EvteNex.ClientInterface.Client.Content.Xml {

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.34209")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlIncludeAttribute(typeof(MetadataRecord))]
    [XmlIncludeAttribute(typeof(MetadataMessage))]
    [XmlIncludeAttribute(typeof(MetadataField))]
    [XmlTypeAttribute(TypeName="node")]
    [XmlRootAttribute(Namespace="", ElementName="node", IsNullable=true)]
    [Localizable(false)]
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE " +
              "Topics, both of which are deprecated in this release. All metadata " +
              "handling will be removed in a future release.", false)]
    public class MetadataNode : INotifyPropertyChanged {
        
        private string nameField;
        
        private string multiplicityField;

        /// <remarks/>
        [XmlAttributeAttribute(AttributeName="name")]
        public virtual string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.RaisePropertyChanged("Name");
            }
        }
        
        /// <remarks/>
        [XmlAttributeAttribute(AttributeName="multiplicity")]
        public virtual string Multiplicity {
            get {
                return this.multiplicityField;
            }
            set {
                this.multiplicityField = value;
                this.RaisePropertyChanged("Multiplicity");
            }
        }

        /// <remarks/>
        [field: NonSerializedAttribute()]
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <remarks/>
        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

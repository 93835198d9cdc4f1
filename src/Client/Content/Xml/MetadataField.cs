using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace EvteNex.ClientInterface.Client.Content.Xml
{

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.34209")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(TypeName="field")]
    [XmlRootAttribute(Namespace="", ElementName="field", IsNullable=false)]
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE " +
              "Topics, both of which are deprecated in this release. All metadata " +
              "handling will be removed in a future release.", false)]
    public class MetadataField : MetadataNode {
        
        private MetadataDataType typeField;
        
        private string defaultField;
        
        private string scaleField;
        
        private bool allowsEmptyField;
        
        private bool allowsEmptyFieldSpecified;
        
        private string customFieldHandlerClassNameField;
        
        /// <remarks/>
        [XmlAttributeAttribute(AttributeName="type")]
        public virtual MetadataDataType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
                this.RaisePropertyChanged("Type");
            }
        }
        
        /// <remarks/>
        [XmlAttributeAttribute(AttributeName="default")]
        public virtual string Default {
            get {
                return this.defaultField;
            }
            set {
                this.defaultField = value;
                this.RaisePropertyChanged("Default");
            }
        }
        
        /// <remarks/>
        [XmlAttributeAttribute(AttributeName="scale", DataType="integer")]
        public virtual string Scale {
            get {
                return this.scaleField;
            }
            set {
                this.scaleField = value;
                this.RaisePropertyChanged("Scale");
            }
        }
        
        /// <remarks/>
        [XmlAttributeAttribute(AttributeName="allowsEmpty")]
        public virtual bool AllowsEmpty {
            get {
                return this.allowsEmptyField;
            }
            set {
                this.allowsEmptyField = value;
                this.RaisePropertyChanged("AllowsEmpty");
                this.AllowsEmptySpecified = true;
            }
        }
        
        /// <remarks/>
        [XmlIgnoreAttribute()]
        public virtual bool AllowsEmptySpecified {
            get {
                return this.allowsEmptyFieldSpecified;
            }
            set {
                this.allowsEmptyFieldSpecified = value;
                this.RaisePropertyChanged("AllowsEmptySpecified");
            }
        }
        
        /// <remarks/>
        [XmlAttributeAttribute(AttributeName="customFieldHandlerClassName")]
        public virtual string CustomFieldHandlerClassName {
            get {
                return this.customFieldHandlerClassNameField;
            }
            set {
                this.customFieldHandlerClassNameField = value;
                this.RaisePropertyChanged("CustomFieldHandlerClassName");
            }
        }
    }
}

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
    [XmlTypeAttribute(TypeName="message")]
    [XmlRootAttribute(Namespace="", ElementName="message", IsNullable=false)]
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE " +
              "Topics, both of which are deprecated in this release. All metadata " +
              "handling will be removed in a future release.", false)]
    public class MetadataMessage : MetadataRecord {
        
        private MetadataTopicDataType topicDataTypeField;
        
        private bool topicDataTypeFieldSpecified;
        
        /// <remarks/>
        [XmlAttributeAttribute(AttributeName="topicDataType")]
        public virtual MetadataTopicDataType TopicDataType {
            get {
                return this.topicDataTypeField;
            }
            set {
                this.topicDataTypeField = value;
                this.RaisePropertyChanged("MetadataTopicDataType");
                this.TopicDataTypeSpecified = true;
            }
        }
        
        /// <remarks/>
        [XmlIgnoreAttribute()]
        public virtual bool TopicDataTypeSpecified {
            get {
                return this.topicDataTypeFieldSpecified;
            }
            set {
                this.topicDataTypeFieldSpecified = value;
                this.RaisePropertyChanged("TopicDataTypeSpecified");
            }
        }
    }
}

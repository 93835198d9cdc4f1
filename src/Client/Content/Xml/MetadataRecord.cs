using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Content.Xml
{

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.34209")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlIncludeAttribute(typeof(MetadataMessage))]
    [XmlTypeAttribute(TypeName="record")]
    [XmlRootAttribute(Namespace="", ElementName="record", IsNullable=false)]
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE " +
              "Topics, both of which are deprecated in this release. All metadata " +
              "handling will be removed in a future release.", false)]
    public class MetadataRecord : MetadataNode {
        
        private List<MetadataNode> recordsAndFields;

        /// <remarks/>
        [XmlElementAttribute("field", typeof(MetadataField), Order=0)]
        [XmlElementAttribute("record", typeof(MetadataRecord), Order=0)]
        public virtual List<MetadataNode> RecordsAndFields {
            get {
                if((this.recordsAndFields == null)) {
                    this.recordsAndFields = new System.Collections.Generic.List<MetadataNode>();
                }
                return this.recordsAndFields;
            }
            set {
                this.recordsAndFields = value;
                this.RaisePropertyChanged("RecordsAndFields");
            }
        }
    }
}

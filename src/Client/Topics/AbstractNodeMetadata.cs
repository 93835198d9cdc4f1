/*
 * Common base for the metadata tree nodes. Subclasses supply the name, node type, multiplicity and
 * display label. This class adds the parent link, a dotted full name and a fixed RECORD data type.
 */
namespace EvteNex.ClientInterface.Client.Topics {

	
	using Client.Content.Metadata;

	using System;
	using System.ComponentModel;
	using System.Text;

	/// <summary>
	/// An abstract Node from the Metadata Model
	/// </summary>
	[Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
	abstract class AbstractNodeMetadata : IMNode {

		public abstract String Name { get;}

		public abstract MetadataNodeType NodeType { get;}

		public abstract Multiplicity Multiplicity { get;}

		public MNodeDataType DataType {
			get {
				return MNodeDataType.RECORD;
			}
		}

		[Localizable(false)]
		public String FullName {
			get {
				if (Parent == null) {
					return Name;
				}
				// Only the direct parent's name is used: a node "Field" under "Record" gives
				// "Record.Field", whatever lies above that parent.
				return new StringBuilder().AppendFormat("{0}.{1}", Parent.Name, Name).ToString();
			}
		}

		protected abstract String DisplayType {
			get;
		}
	

		public IMGroup Parent { get; set; }
	
		protected AbstractNodeMetadata(IMGroup parent) {	
			Parent = parent;
		}
	
		[Localizable(false)]
		public override String ToString() {
			// Produces text such as "String 'Field'.", using the subclass's display label.
			StringBuilder builder = new StringBuilder().AppendFormat("{0} '{1}'.", DisplayType, Name);
			if (Parent != null) {
				builder.Append("(0..n");
			}
			return builder.ToString();
		}
	
	}

}

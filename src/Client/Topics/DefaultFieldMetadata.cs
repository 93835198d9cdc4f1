/*
 * A string field node of the metadata tree that has an empty-string default, allows empty values
 * and uses the "String" display label.
 */
namespace EvteNex.ClientInterface.Client.Topics {

	
	using Client.Content.Metadata;

	using System;
	using System.ComponentModel;

	[Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
	class DefaultFieldMetadata : AbstractNodeMetadata, IMString {

		public const String NAME = "Field";

		/// <summary>
		/// The parent given here decides the multiplicity below and the prefix of FullName.
		/// </summary>
		public DefaultFieldMetadata(IMGroup parent) : base(parent) {}
	
		public override String Name {
			get {
				return NAME;
			}
		}

		public override MetadataNodeType NodeType {
			get {
				return MetadataNodeType.FIELD;
			}
		}

		public override Multiplicity Multiplicity {
			get {
				// A field inside a group may repeat without limit, while a field with no parent
				// reports no multiplicity.
				if (Parent != null) {
					return Multiplicity.UNBOUNDED;
				} else {
					return Multiplicity.NONE;
				}
			}
		}
	
		[Localizable(false)]
		protected override String DisplayType {
			get {
				return "String";
			}
		}
		
		public MFieldType FieldType {
			get {
				return MFieldType.STRING;
			}
		}

		public String DefaultValue {
			get {
				return String.Empty;
			}
		}

		public Boolean AllowsEmpty {
			get {
				return true;
			}
		}
	}
}

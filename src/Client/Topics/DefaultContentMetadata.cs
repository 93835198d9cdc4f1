/*
 * Root content node of the metadata tree, with no parent and exactly one child. That child is a
 * record node created in the constructor with this node as its parent, and every lookup and child
 * access resolves either to that child or to nothing.
 */
namespace EvteNex.ClientInterface.Client.Topics {

	
	using Client.Content.Metadata;
	using Utils;

	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;

	[Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
	class DefaultContentMetadata : AbstractNodeMetadata, IMContent {

		public const String NAME = "Content";
	
		// For now assume we only have a single record

		private readonly IMNode theChild;
	
		public DefaultContentMetadata() : base (null) {
			theChild = new DefaultRecordMetadata(this);
		}

		public override String Name {
			get {
				return NAME;
			}
		}

		public override MetadataNodeType NodeType {
			get {
				return MetadataNodeType.CONTENT;
			}
		}

		public override Multiplicity Multiplicity {
			get {
				return Multiplicity.NONE;
			}
		}

		[Localizable(false)]
		protected override String DisplayType {
			get {
				return NAME;
			}
		}
	
		public List<IMNode> ChildNodes {
			get {
				// A new list holding the single child is built on every read.
				return new List<IMNode>().SingletonList(theChild).ToList();
			}
		}
	
		public int ChildCount {
			get {
				return 1;
			}
		}
	
		public IMRecord GetRecord(String name) {
			// Matching is exact and case-sensitive, and any other name, including null, returns
			// null.
			if ("Record".Equals(name)) {
				return theChild as IMRecord;
			}
			return null;
		}
	
		public IMField GetField(String name) {
			return null;
		}

		public IMNode GetChild(int index) {
			if (index == 0) {
				return theChild;
			}
			// Index 0 is the only valid one, matching ChildCount.
			throw new IndexOutOfRangeException();
		}
	
	}
}

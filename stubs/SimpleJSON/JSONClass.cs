/*
 * Stand-in replacement for the SimpleJSON library, written for this project's callers:
 * a JSON object, its keys kept in the order they were first set.
 */
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	public class JSONClass : JSONNode {
		private Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey] {
			get {
				JSONNode node;
				if (items.TryGetValue(aKey, out node))
					return node;
				return new JSONLazyCreator(this, aKey);
			}
			set {
				if (value == null || value is JSONLazyCreator)
					value = new JSONData("");
				items[aKey] = value;
			}
		}

		public override string ToString() {
			StringBuilder sb = new StringBuilder("{");
			foreach (KeyValuePair<string, JSONNode> item in items) {
				if (sb.Length > 1)
					sb.Append(',');
				sb.Append(Quote(item.Key)).Append(':').Append(item.Value.ToString());
			}
			return sb.Append('}').ToString();
		}
	}
}

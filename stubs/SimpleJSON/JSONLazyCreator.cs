/*
 * Stand-in replacement for the SimpleJSON library, written for this project's callers:
 * what a missing key reads as. It is empty (Value "", AsInt 0, ToString ""); assigning a key
 * into it makes it an object in its parent, so node["a"]["b"] = "1" builds the missing "a".
 */
namespace SimpleJSON
{
	internal class JSONLazyCreator : JSONNode {
		private JSONNode parent;
		private string key;
		private JSONClass made;

		public JSONLazyCreator(JSONNode aParent, string aKey) {
			parent = aParent;
			key = aKey;
		}

		public override JSONNode this[string aKey] {
			get {
				if (made != null)
					return made[aKey];
				return new JSONLazyCreator(this, aKey);
			}
			set {
				if (made == null) {
					made = new JSONClass();
					parent[key] = made;
				}
				made[aKey] = value;
			}
		}

		public override string ToString() {
			return made != null ? made.ToString() : "";
		}
	}
}

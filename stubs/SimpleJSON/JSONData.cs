/*
 * Stand-in replacement for the SimpleJSON library, written for this project's callers:
 * a value held as text. Strings are written back quoted; numbers and true/false read from JSON
 * text are written back as they were.
 */
namespace SimpleJSON
{
	public class JSONData : JSONNode {
		private string data;
		private bool literal;

		public JSONData(string aData) : this(aData, false) {
		}

		internal JSONData(string aData, bool aLiteral) {
			data = aData ?? "";
			literal = aLiteral;
		}

		public override string Value {
			get { return data; }
			set {
				data = value ?? "";
				literal = false;
			}
		}

		public override string ToString() {
			return literal ? data : Quote(data);
		}
	}
}

/*
 * Stand-in replacement for the SimpleJSON library, written for this project's callers:
 * JSON.Parse(text) gives the root node of the text.
 */
namespace SimpleJSON
{
	public static class JSON {
		public static JSONNode Parse(string aJSON) {
			return JSONNode.Parse(aJSON);
		}
	}
}

// Stand-in for SimpleJSON: JSON.Parse reads text with System.Text.Json into a JSONNode tree that
// is read by key and index (missing entries read as empty, equal to null), and ToString writes
// the tree back as JSON.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON {
	public class JSONNode {
		/// <summary>
		/// Indexers are read-only here: unlike SimpleJSON, nodes have no setters or Add, so a
		/// JSONLazyCreator never attaches itself to a parent.
		/// </summary>
		public virtual JSONNode this[string key] { get { return new JSONLazyCreator(); } }
		public virtual JSONNode this[int index] { get { return new JSONLazyCreator(); } }
		public virtual string Value { get { return string.Empty; } }
		public virtual int Count { get { return 0; } }

		public int AsInt {
			get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
		}

		public float AsFloat {
			get { float v; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f; }
		}

		public static implicit operator string(JSONNode node) {
			return node == null ? null : node.Value;
		}

		/// <summary>
		/// Unlike SimpleJSON, which compares references, this stub matches a string against the
		/// node's Value, so node == "abc" can be true.
		/// </summary>
		public static bool operator ==(JSONNode a, object b) {
			if (ReferenceEquals(a, b)) return true;
			bool aNull = ReferenceEquals(a, null) || a is JSONLazyCreator;
			bool bNull = b == null || b is JSONLazyCreator;
			if (aNull || bNull) return aNull && bNull;
			return b is string ? a.Value == (string)b : a.Equals(b);
		}

		public static bool operator !=(JSONNode a, object b) {
			return !(a == b);
		}

		public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return string.Empty; }

		internal static JSONNode From(JsonElement e) {
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				JSONClass obj = new JSONClass();
				foreach (JsonProperty p in e.EnumerateObject()) obj.items[p.Name] = From(p.Value);
				return obj;
			case JsonValueKind.Array:
				JSONArray arr = new JSONArray();
				foreach (JsonElement item in e.EnumerateArray()) arr.items.Add(From(item));
				return arr;
			case JsonValueKind.String:
				return new JSONData(e.GetString(), true);
			default:
				return new JSONData(e.GetRawText(), false);
			}
		}
	}

	public class JSONClass : JSONNode {
		internal readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

		public override JSONNode this[string key] {
			get { JSONNode n; return key != null && items.TryGetValue(key, out n) ? n : new JSONLazyCreator(); }
		}

		public override JSONNode this[int index] {
			get {
				if (index < 0 || index >= items.Count) return null;
				int i = 0;
				foreach (JSONNode n in items.Values) if (i++ == index) return n;
				return null;
			}
		}

		public override int Count { get { return items.Count; } }

		public override string ToString() {
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, JSONNode> p in items) parts.Add(JsonSerializer.Serialize(p.Key) + ":" + p.Value.ToString());
			return "{" + string.Join(", ", parts) + "}";
		}
	}

	public class JSONArray : JSONNode {
		internal readonly List<JSONNode> items = new List<JSONNode>();

		public override JSONNode this[int index] {
			get { return index >= 0 && index < items.Count ? items[index] : new JSONLazyCreator(); }
		}

		public override int Count { get { return items.Count; } }

		public override string ToString() {
			List<string> parts = new List<string>();
			foreach (JSONNode n in items) parts.Add(n.ToString());
			return "[" + string.Join(", ", parts) + "]";
		}
	}

	public class JSONData : JSONNode {
		readonly string data;
		readonly bool isString;

		public JSONData(string data, bool isString) {
			this.data = data;
			this.isString = isString;
		}

		public override string Value { get { return data; } }

		public override string ToString() {
			// Numbers, true, false and null keep their raw text here, while SimpleJSON's JSONData
			// quotes every value.
			return isString ? JsonSerializer.Serialize(data) : data;
		}
	}

	// What a missing key or index reads as: empty, and equal to null.
	public class JSONLazyCreator : JSONNode {
		public override string ToString() { return string.Empty; }
	}

	public static class JSON {
		// Like SimpleJSON, text that holds no JSON object or array parses to null.
		public static JSONNode Parse(string aJSON) {
			if (string.IsNullOrEmpty(aJSON)) return null;
			try {
				using (JsonDocument doc = JsonDocument.Parse(aJSON, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip })) {
					JsonValueKind kind = doc.RootElement.ValueKind;
					return kind == JsonValueKind.Object || kind == JsonValueKind.Array ? JSONNode.From(doc.RootElement) : null;
				}
			} catch (JsonException) {
				return null;
			}
		}
	}
}

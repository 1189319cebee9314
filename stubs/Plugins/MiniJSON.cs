// Stand-in for MiniJSON: Serialize hands on to Newtonsoft.Json (Hashtable -> object, ArrayList -> array).
using Newtonsoft.Json;

namespace MiniJSON {
	public static class Json {
		public static string Serialize(object obj) {
			return JsonConvert.SerializeObject(obj);
		}
	}
}

// Beside the LitJson package (NuGet LitJson 0.19.0): the one member the project's files call that this version lacks.
namespace LitJson
{
	public static class JsonDataExtensions
	{
		// true when the object holds the key
		public static bool Contains(this JsonData data, string key)
		{
			return data != null && data.IsObject && data.ContainsKey(key);
		}
	}
}

// Stand-in for Unity's JsonUtility (UnityEngine), written from the game's calls: FromJson fills the
// public fields of a serializable class from JSON text.
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

		/// <summary>A new T whose public fields named in the JSON are set; the others keep their defaults.</summary>
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, s_options); }
	}
}

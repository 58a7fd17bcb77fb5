// Stand-in of the JsonFx.Json plug-in, handed on to System.Text.Json: public fields, nested
// classes and arrays are read and written.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonFx.Json
{
    internal static class JsonOptions
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };
    }

    public static class JsonReader
    {
        public static T Deserialize<T>(string value) { return JsonSerializer.Deserialize<T>(value, JsonOptions.Options); }
    }

    public static class JsonWriter
    {
        public static string Serialize(object value) { return JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType(), JsonOptions.Options); }
    }
}

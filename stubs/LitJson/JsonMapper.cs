// Stand-in for LitJson's JsonMapper: maps JSON text to objects and back, handing the work on to Newtonsoft.Json.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson;

public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

public class JsonMapper
{
    static readonly ConcurrentDictionary<(Type json, Type value), Func<object, object>> importers = new();

    static readonly JsonSerializerSettings settings = new()
    {
        DateParseHandling = DateParseHandling.None,
        ObjectCreationHandling = ObjectCreationHandling.Replace,
        Culture = CultureInfo.InvariantCulture,
        Converters = { new ImporterConverter() },
    };

    public static void RegisterImporter<TJson, TValue>(ImporterFunc<TJson, TValue> importer)
        => importers[(typeof(TJson), typeof(TValue))] = v => importer((TJson)v);

    public static JsonData ToObject(string json) => Wrap(() =>
    {
        using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
        return new JsonData(JToken.ReadFrom(reader));
    });

    public static T ToObject<T>(string json) => Wrap(() => JsonConvert.DeserializeObject<T>(json, settings));

    public static string ToJson(object obj)
        => obj is JsonData data ? data.Token.ToString(Formatting.None) : JsonConvert.SerializeObject(obj, settings);

    static T Wrap<T>(Func<T> read)
    {
        try { return read(); }
        catch (Newtonsoft.Json.JsonException e) { throw new JsonException(e.Message, e); }
    }

    // Calls a registered importer when a JSON value of its input type meets a member of its output type.
    class ImporterConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType) => importers.Keys.Any(k => k.value == objectType);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);
            if (token is JValue { Value: not null } v && importers.TryGetValue((v.Value.GetType(), objectType), out var import))
                return import(v.Value);
            return token.ToObject(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
    }
}

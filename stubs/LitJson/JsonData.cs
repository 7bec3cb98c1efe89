// Stand-in for LitJson's JsonData: a parsed JSON value (object, array or plain value), kept as a Newtonsoft JToken.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace LitJson;

public class JsonData : IEnumerable
{
    internal readonly JToken Token;

    internal JsonData(JToken token) { Token = token; }

    public ICollection<string> Keys => ((JObject)Token).Properties().Select(p => p.Name).ToList();

    public JsonData this[string key] => new(((JObject)Token)[key] ?? throw new KeyNotFoundException(key));

    public IEnumerator GetEnumerator()
        => Token.Children().Select(c => new JsonData(c is JProperty p ? p.Value : c)).GetEnumerator();
}

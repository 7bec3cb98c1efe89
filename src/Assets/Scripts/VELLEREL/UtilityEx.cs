using Newtonsoft.Json;

public static class UtilityEx
{
    // a copy that shares nothing with the original (through its JSON)
    public static object DeepCopy(object obj)
    {
        if (obj == null)
            return null;
        return JsonConvert.DeserializeObject(JsonConvert.SerializeObject(obj), obj.GetType());
    }
}

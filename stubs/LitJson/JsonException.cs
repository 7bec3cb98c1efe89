// Stand-in for LitJson's JsonException: thrown when JSON text can't be read or mapped.
using System;

namespace LitJson;

public class JsonException : ApplicationException
{
    public JsonException(string message, Exception inner) : base(message, inner) { }
}

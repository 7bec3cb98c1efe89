// Stand-in for Google Sign-In's Future<T>: the result type that the plugin's internal sign-in interface (Google.Impl.cs) names.
namespace Google
{
    /// <summary>
    /// Empty here, unlike the plugin's Future, which reports a status and a result.
    /// </summary>
    public class Future<T>
    {
    }
}

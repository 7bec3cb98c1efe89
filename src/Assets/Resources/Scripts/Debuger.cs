using UnityEngine;

public static class Debuger
{
    // an error log kept in release builds too
    public static void LogErrorForce(string message)
    {
        Debug.LogError(message);
    }
}

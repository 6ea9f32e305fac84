/*
 * Forwards an error message to Debug.LogError and does nothing else.
 */
using UnityEngine;

public static class EditorDebug
{
    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}

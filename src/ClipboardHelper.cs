/*
 * Reads and writes the system clipboard through Unity's non-public static
 * GUIUtility.systemCopyBuffer property, using reflection. The PropertyInfo is cached after the
 * first successful lookup.
 */
using UnityEngine;
using System.Reflection;

public class ClipboardHelper {
    private static PropertyInfo m_systemCopyBufferProperty = null;

    private static PropertyInfo GetSystemCopyBufferProperty() {
        if (m_systemCopyBufferProperty == null) {
            // The cache is set only when the lookup succeeds, so after a failure every later
            // access searches again and throws again.
            m_systemCopyBufferProperty = typeof(GUIUtility).GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
            if (m_systemCopyBufferProperty == null)
                throw new System.Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
        }
        return m_systemCopyBufferProperty;
    }
    public static string clipBoard {
        get {
            PropertyInfo P = GetSystemCopyBufferProperty();
            // The target is null because the property is static.
            return (string)P.GetValue(null, null);
        }
        set {
            PropertyInfo P = GetSystemCopyBufferProperty();
            P.SetValue(null, value, null);
        }
    }
}

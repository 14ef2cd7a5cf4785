using System;
using UnityEngine;

/// <summary>
/// JsonUtility cannot read a top-level JSON array, so the array is wrapped in an object first.
/// </summary>
public static class JsonHelper
{
    [Serializable]
    private class Wrapper<T>
    {
        public T[] array;
    }

    public static T[] getJsonArray<T>(string json)
    {
        if (string.IsNullOrEmpty(json) || json.Trim() == "null")
        {
            return new T[0];
        }
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>("{\"array\":" + json + "}");
        return (wrapper == null || wrapper.array == null) ? new T[0] : wrapper.array;
    }
}

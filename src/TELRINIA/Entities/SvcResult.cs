/*
 * Serializable service reply with statusCode, message and data, all stored as strings.
 */
using System;

namespace TELRINIA.Entities
{
    [Serializable]
    public class SvcResult
    {
        public string statusCode;
        public string message;
        public string data;
    }
}

/*
 * Serializable reply carrying a statusCode, a list of messages and a UserInfo payload.
 */
using System;
using System.Collections.Generic;

namespace TELRINIA.Entities
{
    [Serializable]
    public class SvcUserResult
    {
        public string statusCode;
        public List<string> messages;
        public UserInfo data;
    }

}

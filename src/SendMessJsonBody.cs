using System;

/// <summary>
/// Body of /user/mail-to-system (SendMessage).
/// </summary>
[Serializable]
public class SendMessJsonBody
{
    public string userId;
    public string subject;
    public string body;
}

// Stand-in for the UniClipboard plug-in (system clipboard): the text is kept in memory for the process.
public static class UniClipboard
{
    private static string text = string.Empty;

    public static void SetText(string value)
    {
        text = value ?? string.Empty;
    }

    public static string GetText()
    {
        return text;
    }
}

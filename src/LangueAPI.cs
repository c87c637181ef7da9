public static class LangueAPI
{
    // Language of the catalogue
    public static string Langue = "Français";

    public static string LangGet()
    {
        return Langue;
    }

    // The written line breaks ("\n") become real ones
    public static string FormatString(string Texte)
    {
        return Texte.Replace("\\n", System.Environment.NewLine);
    }
}

namespace FontAwesome
{
    /// <summary>
    /// Font family aliases of the FontAwesome fonts; the pages name them in FontFamily.
    /// </summary>
    public static class FontAwesomeFonts
    {
        public const string Solid = "FASolid";
        public const string Regular = "FARegular";
    }
}

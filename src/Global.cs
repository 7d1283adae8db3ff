namespace Ixberia
{
    /// <summary>
    /// What the pages hand each other: the image that ImagePage shows, its web page, and the search that
    /// History picked for MainPage to run.
    /// </summary>
    public static class Global
    {
        public static string MediaUrl;
        public static string WebUrl;
        public static string NavegarDeseHistorial;
    }
}

namespace RenvoTro.Model
{
    /// <summary>
    /// A browser of this PC: the name shown and the program that opens links.
    /// </summary>
    public class InstalledBrowser
    {
        public string Name { get; set; }
        public string Path { get; set; }
    }
}

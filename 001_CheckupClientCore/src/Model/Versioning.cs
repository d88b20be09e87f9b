namespace Checkup.Client.Core.Model
{
    /// <summary>
    /// The published version file that the menu compares with the running version.
    /// </summary>
    public class Versioning
    {
        public string Version { get; set; }
    }
}

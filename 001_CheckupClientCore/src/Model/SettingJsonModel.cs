namespace Checkup.Client.Core.Model
{
    /// <summary>
    /// The client's appsettings.json.
    /// </summary>
    public class SettingJsonModel
    {
        public string ServerUrl { get; set; }
    }
}

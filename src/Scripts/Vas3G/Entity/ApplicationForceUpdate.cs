/*
 * Adds to Result's status fields the version, message, path, Force, URL and notification values
 * that ResponseAdapter reads from matching getters.
 */
namespace Scripts.Vas3G.Entity
{
    public class ApplicationForceUpdate : Result
    {
        public int VersionCode { get; set; }
        public string MessageTitle { get; set; }
        public string MessageIconPath { get; set; }
        public string MessageImagePath { get; set; }
        public bool Force { get; set; }
        public string Url { get; set; }
        public string NotificationMessage { get; set; }
    }
}

/*
 * Settings object holding the terminal server address, auth token and terminal id array, with
 * public setters throughout.
 */
using System.Xml.Serialization;

namespace Plugin.App.Models
{
    public class DejavooConfig
    {
        public string Server { get; set; }
        public string AuthToken { get; set; }
        public string[] TerminalIds { get; set; }
    }
}

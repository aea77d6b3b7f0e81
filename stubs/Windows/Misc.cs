// Stand-in for smaller Windows Runtime areas: Windows.Data.Xml.Dom (over System.Xml), Windows.Networking,
// Windows.Globalization, Windows.System, Windows.UI.Popups, Windows.UI.ApplicationSettings, Windows.UI.Notifications.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Popups;

namespace Windows.Data.Xml.Dom
{
    public interface IXmlNode
    {
        string InnerText { get; set; }
        XmlNodeList SelectNodes(string xpath);
    }

    public sealed class XmlNodeList : IEnumerable<IXmlNode>
    {
        readonly List<IXmlNode> _nodes;
        internal XmlNodeList(IEnumerable<IXmlNode> nodes) { _nodes = nodes.ToList(); }
        public IEnumerator<IXmlNode> GetEnumerator() => _nodes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    static class Dom
    {
        internal static IXmlNode Wrap(global::System.Xml.XmlNode node) =>
            node == null ? null : node is global::System.Xml.XmlElement e ? new XmlElement(e) : (IXmlNode)new XmlNode(node);

        internal static XmlNodeList Select(global::System.Xml.XmlNode node, string xpath) =>
            new XmlNodeList(node.SelectNodes(xpath).Cast<global::System.Xml.XmlNode>().Select(Wrap));
    }

    /// <summary>A node other than an element (text, attribute), over global::System.Xml.</summary>
    sealed class XmlNode : IXmlNode
    {
        readonly global::System.Xml.XmlNode _node;
        internal XmlNode(global::System.Xml.XmlNode node) { _node = node; }
        public string InnerText { get { return _node.InnerText; } set { _node.InnerText = value; } }
        public XmlNodeList SelectNodes(string xpath) => Dom.Select(_node, xpath);
    }

    public sealed class XmlElement : IXmlNode
    {
        readonly global::System.Xml.XmlElement _node;
        internal XmlElement(global::System.Xml.XmlElement node) { _node = node; }
        public string NodeName => _node.Name;
        public string InnerText { get { return _node.InnerText; } set { _node.InnerText = value; } }
        public IXmlNode SelectSingleNode(string xpath) => Dom.Wrap(_node.SelectSingleNode(xpath));
        public XmlNodeList SelectNodes(string xpath) => Dom.Select(_node, xpath);
    }

    public sealed class XmlDocument : IXmlNode
    {
        readonly global::System.Xml.XmlDocument _node = new global::System.Xml.XmlDocument();
        public void LoadXml(string xml) => _node.LoadXml(xml);
        public string InnerText { get { return _node.InnerText; } set { _node.InnerText = value; } }
        public IXmlNode SelectSingleNode(string xpath) => Dom.Wrap(_node.SelectSingleNode(xpath));
        public XmlNodeList SelectNodes(string xpath) => Dom.Select(_node, xpath);
    }
}

namespace Windows.Networking
{
    public enum HostNameType { DomainName }

    public sealed class HostName
    {
        public HostName(string hostName) { CanonicalName = hostName; }
        public HostNameType Type { get; internal set; }
        public string CanonicalName { get; }
    }
}

namespace Windows.Networking.Connectivity
{
    public static class NetworkInformation
    {
        /// <summary>The machine's host name, as a DomainName entry.</summary>
        public static IReadOnlyList<HostName> GetHostNames() => new[] { new HostName(Dns.GetHostName()) { Type = HostNameType.DomainName } };
    }
}

namespace Windows.Globalization
{
    public static class ApplicationLanguages
    {
        /// <summary>
        /// Holds just one tag, the current UI culture's name, or en-US when that name is empty.
        /// Windows instead lists the user's ranked language preferences.
        /// </summary>
        public static IReadOnlyList<string> Languages =>
            new[] { CultureInfo.CurrentUICulture.Name.Length == 0 ? "en-US" : CultureInfo.CurrentUICulture.Name };
    }
}

namespace Windows.System
{
    public enum VirtualKey
    {
        Left = 37, Right = 39,
        Number1 = 49, Number2, Number3, Number4, Number5, Number6, Number7, Number8, Number9,
        Add = 107, Subtract = 109,
    }

    public static class Launcher
    {
        /// <summary>Prints "launch: &lt;uri&gt;" (the shell's stand-in for opening the address).</summary>
        public static Task<bool> LaunchUriAsync(Uri uri)
        {
            Console.Out.WriteLine("launch: " + uri);
            return Task.FromResult(true);
        }
    }
}

namespace Windows.UI.Popups
{
    public delegate void UICommandInvokedHandler(IUICommand command);

    public interface IUICommand { }
}

namespace Windows.UI.ApplicationSettings
{
    public enum SettingsEdgeLocation { Right, Left }

    public sealed class SettingsCommand : IUICommand
    {
        public SettingsCommand(object settingsCommandId, string label, UICommandInvokedHandler handler)
        {
            Id = settingsCommandId; Label = label; Invoked = handler;
        }
        public object Id { get; set; }
        public UICommandInvokedHandler Invoked { get; set; }
        public string Label { get; set; }
    }

    public sealed class SettingsPaneCommandsRequest
    {
        public IList<SettingsCommand> ApplicationCommands { get; } = new List<SettingsCommand>();
    }

    public sealed class SettingsPaneCommandsRequestedEventArgs
    {
        public SettingsPaneCommandsRequest Request { get; } = new SettingsPaneCommandsRequest();
    }

    public sealed class SettingsPane
    {
        static SettingsPane _current;

        /// <summary>
        /// There is one pane per process here, unlike UWP, which keeps one per view. Reset drops
        /// it, so the next call makes a new one.
        /// </summary>
        public static SettingsPane GetForCurrentView() => _current ?? (_current = new SettingsPane());
        /// <summary>
        /// Always Right in this stub, whereas Windows gives Left for right-to-left languages.
        /// </summary>
        public static SettingsEdgeLocation Edge => SettingsEdgeLocation.Right;

        public event TypedEventHandler<SettingsPane, SettingsPaneCommandsRequestedEventArgs> CommandsRequested;

        internal static void Reset() => _current = null;

        /// <summary>What opening the pane does: asks the app for its commands.</summary>
        internal static IList<SettingsCommand> RequestCommands()
        {
            var args = new SettingsPaneCommandsRequestedEventArgs();
            var pane = GetForCurrentView();
            pane.CommandsRequested?.Invoke(pane, args);
            return args.Request.ApplicationCommands;
        }
    }
}

namespace Windows.UI.Notifications
{
    public enum PeriodicUpdateRecurrence { HalfHour }

    public static class BadgeUpdateManager
    {
        /// <summary>The badge value last fetched (the shell prints it), or null.</summary>
        internal static volatile string Value;

        public static BadgeUpdater CreateBadgeUpdaterForApplication() => new BadgeUpdater();
    }

    public sealed class BadgeUpdater
    {
        static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>Fetches the badge XML (&lt;badge value="N"/&gt;) once, in the background.</summary>
        public void StartPeriodicUpdate(Uri badgeContent, PeriodicUpdateRecurrence requestedInterval)
        {
            // requestedInterval is ignored, unlike Windows, which keeps polling the address at
            // that interval.
            Task.Run(async () =>
            {
                try
                {
                    var doc = new global::System.Xml.XmlDocument();
                    doc.LoadXml(await _http.GetStringAsync(badgeContent));
                    BadgeUpdateManager.Value = doc.DocumentElement?.GetAttribute("value");
                }
                catch (Exception) { }
            });
        }
    }
}

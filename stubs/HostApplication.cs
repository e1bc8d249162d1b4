// Stand-in for the host application's window state that the plug-in changes: its main
// toolbar, the plug-in's tools and the web pages it is asked to show. The host is not rebuilt;
// this only keeps that state so the plug-in's code can run and be observed.
using System.Collections.Generic;

internal static class HostApplication
{
    internal static bool MainToolBarVisible = true;
    internal static bool PluginToolsOn = true;
    internal static readonly List<string> WebPagesShown = new List<string>();
}

internal static partial class Module1
{
    /// <summary>
    /// How many modal dialogs are up; each CDAXToolbarHider adds one while it lives.
    /// </summary>
    internal static int gModalDialogActive;

    internal enum ShowAppToolBarTypes
    {
        kShowAppToolBarMain
    }

    internal enum ShowAppToolBarPersistence
    {
        kShowAppToolBarSessionOnly
    }

    /// <summary>
    /// Shows or hides the host application's toolbars of the given type. Session-only changes
    /// are not kept in the host's saved settings.
    /// </summary>
    internal static void ShowAppToolBars(long app, bool show, ShowAppToolBarTypes types, ShowAppToolBarPersistence persistence)
    {
        if (types == ShowAppToolBarTypes.kShowAppToolBarMain)
        {
            HostApplication.MainToolBarVisible = show;
        }
    }

    internal static void PluginSetShowToolsOff()
    {
        HostApplication.PluginToolsOn = false;
    }

    internal static void PluginSetShowToolsOn()
    {
        HostApplication.PluginToolsOn = true;
    }
}

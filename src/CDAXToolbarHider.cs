/*
 * Hides the main toolbar for the session and switches plugin tools off while an instance is alive,
 * then restores them through Dispose, sharing the gModalDialogActive counter so that overlapping
 * instances nest.
 */
using System;

internal partial class CDAXToolbarHider : IDisposable
{
    public CDAXToolbarHider()
    {
        // Counting before hiding lets overlapping hiders nest: with two alive, the count reaches
        // 2, and the first Dispose only brings it back to 1.
        Module1.gModalDialogActive++;
        Module1.ShowAppToolBars (0L, false, Module1.ShowAppToolBarTypes.kShowAppToolBarMain, Module1.ShowAppToolBarPersistence.kShowAppToolBarSessionOnly);
        Module1.PluginSetShowToolsOff ();
    }

    private void RestoreToolBars ()
    {
        // The toolbar and the tools come back when the last overlapping hider is disposed.
        Module1.gModalDialogActive--;
        if (Module1.gModalDialogActive == 0)
        {
            Module1.ShowAppToolBars (0L, true, Module1.ShowAppToolBarTypes.kShowAppToolBarMain, Module1.ShowAppToolBarPersistence.kShowAppToolBarSessionOnly);
            Module1.PluginSetShowToolsOn ();
        }
    }

    #region IDisposable Members

    protected virtual void Dispose (bool disposing)
    {
        if (disposing)
        {
            RestoreToolBars ();
        }
    }

    public void Dispose ()
    {
        Dispose (true);


        GC.SuppressFinalize (this);
    }

    #endregion
}

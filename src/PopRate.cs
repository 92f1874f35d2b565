using System;
using UnityEngine;

/// <summary>
/// Rate-the-app popup: the first button opens the store page, the second is "later". The buttons
/// work as PopProfessional's do.
/// </summary>
public class PopRate : PopProfessional
{
    /// <summary>
    /// Each button closes the popup, then runs its action; rating also opens the store page.
    /// </summary>
    public new void SetButtonEvent(Action first, Action second)
    {
        base.SetButtonEvent(() =>
        {
            Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
            if (first != null)
                first();
        }, second);
    }
}

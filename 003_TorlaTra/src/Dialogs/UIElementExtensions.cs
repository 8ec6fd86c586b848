using System;
using System.Windows;
using System.Windows.Threading;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Refresh() on a WPF control: lets the dispatcher render pending changes now, as the callers
    /// update controls while they keep the UI thread busy.
    /// </summary>
    internal static class UIElementExtensions
    {
        internal static void Refresh(this UIElement uiElement)
        {
            uiElement.Dispatcher.Invoke(DispatcherPriority.Render, new Action(delegate { }));
        }
    }
}

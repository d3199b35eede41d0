using System.Windows.Forms;

namespace DraveLia
{
    // Delegates for bubbling up events from an object contained internally.
    public delegate void SubItemEventHandler(object sender, SubItemEventArgs e);
    /// <summary>
    /// The end-of-editing event carries its own event-args type.
    /// </summary>
    public delegate void SubItemEndEditingEventHandler(object sender, SubItemEndEditingEventArgs e);
}

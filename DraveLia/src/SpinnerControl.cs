using System.Windows.Forms;

namespace DraveLia
{
    /// <summary>
    /// A busy indicator: a PictureBox (an animated GIF plays by itself) that can be shown or
    /// hidden from any thread.
    /// </summary>
    public class SpinnerControl : PictureBox
    {
        public void SetVisibility(bool visible)
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(delegate { Visible = visible; }));
            else
                Visible = visible;
        }
    }
}

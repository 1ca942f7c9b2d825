// Stand-in for the Windows CE SDK's soft-keyboard class, which no registry serves. The forms only
// construct it; there is no soft keyboard on the desktop, so it does nothing.
namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel
    {
        public InputPanel() { }
    }
}

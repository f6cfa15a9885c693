using System.Windows.Forms;

namespace MiscLib.Utils
{
    public static class Utils
    {
        public static Control GetFocused(Control.ControlCollection controls)
        {
            // The search is depth-first: a control that holds focus somewhere in its children is
            // searched alone, and its result, null included, is returned without trying its
            // siblings.
            foreach (Control control in controls)
            {
                if (control.Focused)
                    return control;
                if (control.ContainsFocus)
                    return Utils.GetFocused(control.Controls);
            }
            return null;
        }
    }
}

/*
 * Lets a lambda run through Control.Invoke on the control's thread.
 */
using System;
using System.Windows.Forms;

namespace telriLio
{
    static class FormUtils
    {
        public static void Invoke(this Control control, Action action)
        {
            control.Invoke((Delegate)action);
        }
    }
}

/*
 * Event arguments carrying a settable Cancel flag; it starts false.
 */
using System;

namespace ControlToolkit
{
    public class CancelEventArgs : EventArgs
    {
        public Boolean Cancel { get; set; }
    }
}

/*
 * Carries one string from a dialog to its UpdateData handlers.
 */
using System;

namespace DebtManager
{
    public class IOArgs : EventArgs
    {
        public string Data { get; set; }
    }
}

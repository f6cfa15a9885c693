/*
 * Declares a callback that takes a Color and a message string.
 */
using System;
using System.Drawing;

namespace MiscLib.Terminal
{
    public delegate void Delegate_TerminalMessage(Color CC, String MM);

}

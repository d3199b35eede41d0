/*
 * Declares an exception type that adds no members, each constructor just forwarding its arguments
 * to Exception.
 */
using System;

namespace BaseGui
{
    public class GuiException : Exception
    {
        public GuiException() : base() { }
        public GuiException(string message) : base(message) { }
        public GuiException(string message, Exception inner) : base(message, inner) { }
    }
}

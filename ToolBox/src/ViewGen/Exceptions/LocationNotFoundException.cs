/*
 * Signals that BoxElement found no bounding box for an element, neither model-wide nor in the
 * active view.
 */
using System;

namespace ToolBox.ViewGen.Exceptions
{
    public class LocationNotFoundException : Exception
    {
        public LocationNotFoundException() { }
        public LocationNotFoundException(string message) : base(message) { }
        public LocationNotFoundException(string message, Exception inner) : base(message, inner) { }
    }
}

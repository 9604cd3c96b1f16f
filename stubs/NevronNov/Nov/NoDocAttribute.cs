// Stands in for Nevron.Nov.NoDocAttribute: marks a type left out of the toolkit's documentation.
using System;

namespace Nevron.Nov
{
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class NoDocAttribute : Attribute
    {
    }
}

// Stand-in for Microsoft.VisualC.MiscellaneousBitsAttribute, which .NET Framework's Microsoft.VisualC
// assembly holds and .NET lacks. The C++/CLI compiler marks its classes with it; nothing reads it.
using System;

namespace Microsoft.VisualC
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class MiscellaneousBitsAttribute : Attribute
    {
        public int m_dwAttrs;

        public MiscellaneousBitsAttribute(int miscellaneousBits)
        {
            m_dwAttrs = miscellaneousBits;
        }
    }
}

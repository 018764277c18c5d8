// A component whose text changes over time and tells listeners (e.g. text fitters) when it does.
using System;

namespace Fencing
{
    public interface ITextChanger
    {
        event Action EventTextChange;
    }
}

// Stands in for Splat.Drawing's IBitmap: a platform image that callers hold and dispose.
using System;

namespace Splat
{
    public interface IBitmap : IDisposable
    {
    }
}

using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace SmartTracker.Messages
{
    /// <summary>
    /// The icon last chosen for each page type.
    /// </summary>
    public static class IconViewModelHelper
    {
        public static Dictionary<Type, FileImageSource> Icons { get; } = new Dictionary<Type, FileImageSource>();
    }
}

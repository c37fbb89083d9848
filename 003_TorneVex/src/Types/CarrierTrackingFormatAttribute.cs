/*
 * An attribute that stores one tracking-format string, set only by its constructor, on the member
 * it decorates.
 */
using System;

namespace TorneVex.Types
{
    public class CarrierTrackingFormatAttribute : Attribute
    {
        public string TrackingFormat { get; private set; }

        public CarrierTrackingFormatAttribute(string TrackingFormat)
        {
            this.TrackingFormat = TrackingFormat;
        }
    }
}

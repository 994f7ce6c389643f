using System.Globalization;
using UnityEngine;

namespace Hexagon
{
    public static class ColorUtil
    {
        /// <summary>
        /// Parses "RRGGBB" or "RRGGBBAA" (a leading # is allowed); without an alpha pair the colour
        /// is opaque.
        /// </summary>
        public static Color HexToColor(string hex)
        {
            hex = hex.TrimStart('#');
            byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
            byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
            return new Color32(r, g, b, a);
        }
    }
}

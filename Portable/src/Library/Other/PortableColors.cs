/*
 * Named colors for the app, each stored as red, green, blue and alpha float parts between 0 and 1.
 * Every alpha is 1, so all colors are opaque. The fields are static and not readonly, so assigning
 * one changes that color for every later reader.
 */
namespace Portable.Library.Other
{
    public static class PortableColors
    {
        /// <summary>
        /// A half-intensity red for text: red at 0.5, with green and blue at 0.
        /// </summary>
        public static class TextRed
        {
            public static float R = 0.5f;
            public static float G = 0f;
            public static float B = 0f;
            public static float A = 1f;
        }

        /// <summary>
        /// The green counterpart of TextRed, with green at 0.5.
        /// </summary>
        public static class TextGreen
        {
            public static float R = 0f;
            public static float G = 0.5f;
            public static float B = 0f;
            public static float A = 1f;
        }

        /// <summary>
        /// The Night shades are neutral grays that lighten as the number falls: Night4 is 0.8 in
        /// each channel, then 0.85, 0.9, and Night1 is the lightest at 0.95.
        /// </summary>
        public static class Night4
        {
            public static float R = 0.8f;
            public static float G = 0.8f;
            public static float B = 0.8f;
            public static float A = 1f;
        }

        public static class Night3
        {
            public static float R = 0.85f;
            public static float G = 0.85f;
            public static float B = 0.85f;
            public static float A = 1f;
        }

        public static class Night2
        {
            public static float R = 0.9f;
            public static float G = 0.9f;
            public static float B = 0.9f;
            public static float A = 1f;
        }

        public static class Night1
        {
            public static float R = 0.95f;
            public static float G = 0.95f;
            public static float B = 0.95f;
            public static float A = 1f;
        }

        /// <summary>
        /// Red through Brown are the app's accent colors, given as fractions. Red, for example, is
        /// 0.95, 0.39, 0.42.
        /// </summary>
        public static class Red
        {
            public static float R = 0.95f;
            public static float G = 0.39f;
            public static float B = 0.42f;
            public static float A = 1f;
        }

        public static class Green
        {
            public static float R = 0.62f;
            public static float G = 0.84f;
            public static float B = 0.75f;
            public static float A = 1f;
        }

        public static class Blue
        {
            public static float R = 0.15f;
            public static float G = 0.64f;
            public static float B = 0.87f;
            public static float A = 1f;
        }

        public static class Yellow
        {
            public static float R = 0.98f;
            public static float G = 0.76f;
            public static float B = 0.45f;
            public static float A = 1f;
        }

        public static class Magenta
        {
            public static float R = 0.95f;
            public static float G = 0.61f;
            public static float B = 0.76f;
            public static float A = 1f;
        }

        public static class Indigo
        {
            public static float R = 0.20f;
            public static float G = 0.37f;
            public static float B = 0.46f;
            public static float A = 1f;
        }

        /// <summary>
        /// GrayOne, at 0.24 per channel, is darker than GrayTwo, at 0.48 per channel.
        /// </summary>
        public static class GrayOne
        {
            public static float R = 0.24f;
            public static float G = 0.24f;
            public static float B = 0.24f;
            public static float A = 1f;
        }

        public static class GrayTwo
        {
            public static float R = 0.48f;
            public static float G = 0.48f;
            public static float B = 0.48f;
            public static float A = 1f;
        }

        public static class Brown
        {
            public static float R = 0.68f;
            public static float G = 0.35f;
            public static float B = 0.25f;
            public static float A = 1f;
        }
    }
}

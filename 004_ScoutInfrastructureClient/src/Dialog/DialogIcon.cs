using System;

namespace Scout.Infrastructure.Client.Dialog
{
    public class DialogIcon
    {
        public DialogIcon(Uri uri, double width, double height)
        {
            Uri = uri;
            Width = width;
            Height = height;
        }

        public Uri Uri { get; }

        public double Width { get; }

        public double Height { get; }
    }
}

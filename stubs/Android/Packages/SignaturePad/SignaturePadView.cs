// Stands in for Xamarin.Controls SignaturePadView: the strokes the user draws (typed as points),
// IsBlank, Clear, and GetImage as a real bitmap with the strokes drawn on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.StandIn;
using Android.Util;
using Android.Widget;

namespace Xamarin.Controls
{
    public class SignaturePadView : RelativeLayout, ITypeable
    {
        readonly List<List<PointF>> strokes = new List<List<PointF>>();
        public SignaturePadView(Context context) : this(context, null) { }
        public SignaturePadView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Caption = new TextView(context) { IdName = "caption" };
            SignaturePrompt = new TextView(context) { IdName = "signaturePrompt", Text = "X" };
            ClearLabel = new TextView(context) { IdName = "clearLabel", Text = "Clear" };
            ClearLabel.Click += (s, e) => Clear();
            IdName = "signaturePad";
            AddView(SignaturePrompt); AddView(Caption); AddView(ClearLabel);
        }
        public TextView Caption { get; }
        public TextView SignaturePrompt { get; }
        public TextView ClearLabel { get; }
        public float StrokeWidth { get; set; } = 2;
        public Color StrokeColor { get; set; } = Color.Black;
        public new Color BackgroundColor { get; set; } = Color.White;
        public new Drawable Background { get; } = new ColorDrawable(Color.White);
        public bool IsBlank => strokes.All(s => s.Count == 0);
        public event EventHandler StrokeCompleted;
        public event EventHandler Cleared;
        /// <summary>Draws one stroke through the points (view coordinates).</summary>
        public void AddStroke(IEnumerable<PointF> points) { strokes.Add(points.ToList()); StrokeCompleted?.Invoke(this, EventArgs.Empty); Phone.Changed(); }
        public void Clear() { strokes.Clear(); Cleared?.Invoke(this, EventArgs.Empty); Phone.Changed(); }
        /// <summary>Typing draws strokes: "x,y x,y …" with ";" between strokes; "sign" draws a short scribble.</summary>
        public void TypeText(string text)
        {
            if (text == "sign") text = "20,80 60,20 100,90 140,30 180,85";
            foreach (var stroke in text.Split(';', StringSplitOptions.RemoveEmptyEntries))
                AddStroke(stroke.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(','))
                    .Select(p => new PointF(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture))));
        }
        /// <summary>The signature as a bitmap: cropped to the strokes when asked, the background filled.</summary>
        public Bitmap GetImage(bool shouldCrop = true, bool keepAspectRatio = true) => GetImage(StrokeColor, BackgroundColor, shouldCrop, keepAspectRatio);
        public Bitmap GetImage(Color strokeColor, Color fillColor, bool shouldCrop = true, bool keepAspectRatio = true)
        {
            var all = strokes.SelectMany(s => s).ToList();
            float pad = StrokeWidth + 2;
            // An uncropped image starts at a fixed 400 by 200 and grows to fit the strokes, while
            // the control draws at the view's own size.
            float x0 = 0, y0 = 0, w = 400, h = 200;
            if (shouldCrop && all.Count > 0)
            {
                x0 = all.Min(p => p.X) - pad; y0 = all.Min(p => p.Y) - pad;
                w = all.Max(p => p.X) + pad - x0; h = all.Max(p => p.Y) + pad - y0;
            }
            else if (all.Count > 0) { w = Math.Max(w, all.Max(p => p.X) + pad); h = Math.Max(h, all.Max(p => p.Y) + pad); }
            var bmp = Bitmap.CreateBitmap(Math.Max(1, (int)w), Math.Max(1, (int)h), Bitmap.Config.Argb8888);
            var canvas = new Canvas(bmp);
            canvas.DrawColor(fillColor);
            var paint = new Paint { Color = strokeColor, StrokeWidth = StrokeWidth };
            foreach (var s in strokes)
                for (int i = 0; i < s.Count; i++)
                {
                    var a = s[Math.Max(0, i - 1)]; var b = s[i];
                    canvas.DrawLine(a.X - x0, a.Y - y0, b.X - x0, b.Y - y0, paint);
                }
            return bmp;
        }
        public override string Describe() => "signaturePad SignaturePadView" + (IsBlank ? " [blank]" : " [signed: " + strokes.Count + " strokes]");
    }
}
namespace Android.Graphics { public struct PointF { public PointF(float x, float y) { X = x; Y = y; } public float X; public float Y; } }

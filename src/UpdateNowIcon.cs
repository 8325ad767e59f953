/*
 * Draws a fixed "update now" icon as a WPF Shape whose outline is a plain square of side IconSize
 * and whose look comes entirely from a DrawingBrush put into Fill. Each time DefiningGeometry is
 * read, it rebuilds a four-layer drawing: a background square, a LineFill body, a LineFill2 inner
 * panel drawn over it, and a blue downward arrow drawn last. The three dependency properties share
 * one change callback. That callback invalidates the visual, so the geometry and brush are
 * rebuilt, and it also raises PropertyChanged for bindings that listen through
 * INotifyPropertyChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using RibbonTests.ExtensionMethods;

namespace RibbonTests.Icons
{
    public class UpdateNowIcon : Shape, INotifyPropertyChanged
    {
        /// <summary>
        /// Brush for the outer body and its base bar; null by default, so nothing shows for that
        /// layer until a brush is set.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty =
   DependencyProperty.Register("LineFill", typeof(Brush), typeof(UpdateNowIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Brush for the inner panel, which is painted over most of the LineFill body.
        /// </summary>
        public static readonly DependencyProperty LineFill2Property =
   DependencyProperty.Register("LineFill2", typeof(Brush), typeof(UpdateNowIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Side length of the square used both for the background layer and for the geometry the
        /// shape returns; the artwork's coordinates reach at most 29 across and 28 down, so they
        /// fit inside the default of 32.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty =
   DependencyProperty.Register("IconSize", typeof(double), typeof(UpdateNowIcon), new FrameworkPropertyMetadata(32d, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// When called from a property setter, CallerMemberName supplies that member's name;
        /// OnValueChanged passes the dependency property's registered name explicitly instead, for
        /// example "LineFill2".
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shared by all three registrations. d is always an UpdateNowIcon here because the
        /// properties are registered with that owner type.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UpdateNowIcon)d).InvalidateVisual();
            ((UpdateNowIcon)d).OnPropertyChanged(e.Property.Name);
        }

        static UpdateNowIcon()
        {
            // Makes WPF look up a default style keyed to this type rather than to Shape.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UpdateNowIcon), new FrameworkPropertyMetadata(typeof(UpdateNowIcon)));
        }

        /// <summary>
        /// With Stretch.None the returned square is drawn at IconSize and not scaled to the layout
        /// slot.
        /// </summary>
        public UpdateNowIcon() => this.Stretch = Stretch.None;

        public Brush LineFill
        {
            get { return (Brush)this.GetValue(UpdateNowIcon.LineFillProperty); }
            set { this.SetValue(UpdateNowIcon.LineFillProperty, value); }
        }

        public Brush LineFill2
        {
            get { return (Brush)this.GetValue(UpdateNowIcon.LineFill2Property); }
            set { this.SetValue(UpdateNowIcon.LineFill2Property, value); }
        }

        public double IconSize
        {
            get { return (double)this.GetValue(UpdateNowIcon.IconSizeProperty); }
            set { this.SetValue(UpdateNowIcon.IconSizeProperty, value); }
        }

        /// <summary>
        /// Rebuilt on every read: assembles the layered drawing, stores it in Fill through a
        /// DrawingBrush, and returns a square for the shape to fill with that brush.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                var draw_group = new DrawingGroup();

                // The background layer has no stroke, and its hex colour has an alpha byte of
                // zero. It is added first so the drawing's bounds cover the full 0..IconSize
                // square rather than only the extent of the visible artwork.
                draw_group.Children.Add(new GeometryDrawing("#00FFFFFF".FromHexToBrush(), new Pen(null, 0d), new RectangleGeometry(new Rect(0, 0, this.IconSize, this.IconSize))));

                // The first figure is a closed outline from (2,4) to (29,21). Its top edge dips
                // into a notch between x 6 and 24 that reaches down to y 18, and a one-unit stem
                // at x 15..16 runs from y 21 to 27. The second figure is a base bar from (10,27)
                // to (21,28), one unit tall.
                draw_group.Children.Add(new GeometryDrawing(
                    this.LineFill, new Pen(null, 0d), new PathGeometry(
                        new List<PathFigure>
                        {
                            new PathFigure(new Point(2, 4),
                           new List<PathSegment>
                           {
                            new PolyLineSegment(new List<Point>
                            {
                                new Point(13, 4),
                                new Point(13, 9),
                                new Point(10, 6),
                                new Point(6, 6),
                                new Point(6, 9),
                                new Point(14, 18),
                                new Point(16, 18),
                                new Point(24, 9),
                                new Point(24, 6),
                                new Point(20, 6),
                                new Point(17, 9),
                                new Point(17, 4),
                                new Point(29, 4),
                                new Point(29, 21),
                                new Point(16, 21),
                                new Point(16, 27),
                                new Point(15, 27),
                                new Point(15, 21),
                                new Point(2, 21),
                            }, true
                            ),
                           }, true
                           ),
                           new PathFigure(new Point(10, 27),
                           new List<PathSegment>
                           {
                            new PolyLineSegment(new List<Point>
                            {
                                new Point(21, 27),
                                new Point(21, 28),
                                new Point(10, 28),
                            }, true
                            ),
                           }, true
                           ),
                        })));

                // Same outline inset by exactly one unit, with no stem: (2,4) becomes (3,5),
                // (29,21) becomes (28,20), and the notch bottom moves from y 18 to 17. Drawn after
                // the body, so LineFill stays visible only as a one-unit rim, plus the stem and
                // base bar.
                draw_group.Children.Add(new GeometryDrawing(
                    this.LineFill2, new Pen(null, 0d), new PathGeometry(
                        new List<PathFigure>
                        {
                            new PathFigure(new Point(3, 5),
                           new List<PathSegment>
                           {
                            new PolyLineSegment(new List<Point>
                            {
                                new Point(13, 5),
                                new Point(13, 10),
                                new Point(10, 7),
                                new Point(7, 7),
                                new Point(7, 10),
                                new Point(14, 17),
                                new Point(16, 17),
                                new Point(23, 10),
                                new Point(23, 7),
                                new Point(20, 7),
                                new Point(17, 10),
                                new Point(17, 5),
                                new Point(28, 5),
                                new Point(28, 20),
                                new Point(3, 20),
                            }, true
                            ),
                           }, true
                           ),
                        })));

                var pen = Brushes.DodgerBlue.ToPen();

                // Both figures are open and stroke-only. One is a shaft at x 15 from y 0 to 14.5,
                // and the other is a chevron (9,9)-(15,15)-(21,9). The tip at (15,15) lands inside
                // the notch, whose inner bottom is at y 17. Added last so it draws over both
                // fills.
                draw_group.Children.Add(
                    new GeometryDrawing(
                        null, pen, new PathGeometry(
                            new List<PathFigure>
                            {
                                new PathFigure(new Point(15, 0), new List<PathSegment>
                                {
                                    new LineSegment(new Point(15, 14.5), true),
                                }, false),
                                new PathFigure(new Point(9,9), new List<PathSegment>
                                {
                                    new PolyLineSegment(new List<Point>
                                    {
                                        new Point(15, 15),
                                        new Point(21,9),
                                    }, true),
                                }, false),
                            })));

                DrawingBrush drawingBrush = null;
                // On first render the brush is created; afterwards the existing Fill is reused and
                // only its Drawing swapped while it is an unfrozen DrawingBrush, and any other
                // Fill is replaced by a new brush.
                if (!(this.Fill is DrawingBrush) || this.Fill.IsFrozen)
                {
                    // Stretch.None keeps the drawing at its own coordinate size inside the brush's
                    // area.
                    drawingBrush = new DrawingBrush
                    {
                        Drawing = draw_group,
                        Stretch = Stretch.None
                    };
                }
                else
                {
                    drawingBrush = (DrawingBrush)this.GetValue(Shape.FillProperty);
                    drawingBrush.Drawing = draw_group;
                }

                this.SetValue(Shape.FillProperty, drawingBrush);
                
                // The shape fills this square with the brush just stored in Fill; the square's
                // size depends only on IconSize.
                return new RectangleGeometry(new Rect(0, 0, this.IconSize, this.IconSize));
            }
        }
    }
}

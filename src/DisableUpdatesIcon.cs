/*
 * Draws a fixed icon as a WPF Shape whose geometry is an IconSize square (default 32), with the
 * picture supplied by a DrawingBrush that the geometry getter assigns to Fill. Each of the three
 * dependency properties invalidates the visual and raises PropertyChanged on change, so the
 * drawing is rebuilt on the next render. The drawing is layered in order: a base rectangle, a
 * LineFill shape, a slightly inset LineFill2 shape, a circle crossed by a diagonal, and DodgerBlue
 * strokes on top. Only the base rectangle and the returned square follow IconSize, and every path
 * coordinate is fixed.
 */
using RibbonTests.ExtensionMethods;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RibbonTests.Icons
{
    /// <summary>
    /// Unlike the comment-deletion icon, this class does no ancestor lookup and has no quick-access
    /// colour scheme.
    /// </summary>
    public class DisableUpdatesIcon : Shape, INotifyPropertyChanged
    {
        public static readonly DependencyProperty LineFillProperty
            = DependencyProperty.Register("LineFill", typeof(Brush), typeof(DisableUpdatesIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));

        public static readonly DependencyProperty LineFill2Property
            = DependencyProperty.Register("LineFill2", typeof(Brush), typeof(DisableUpdatesIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// The default of 32 matches the fixed coordinates, which reach about x = 29. A value of 16
        /// returns a 16 × 16 square while the figures still extend past it.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty
            = DependencyProperty.Register("IconSize", typeof(double), typeof(DisableUpdatesIcon), new FrameworkPropertyMetadata(32d, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// CallerMemberName fills in the caller's name when no argument is given, while
        /// OnValueChanged always passes the property name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event name passed is the changed property's.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DisableUpdatesIcon).InvalidateVisual();
            (d as DisableUpdatesIcon).OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Overrides the default style key, so implicit style lookup targets this type instead of
        /// Shape.
        /// </summary>
        static DisableUpdatesIcon()
            => FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DisableUpdatesIcon), new FrameworkPropertyMetadata(typeof(DisableUpdatesIcon)));

        /// <summary>
        /// With Stretch set to None, Shape keeps the returned square at its own size instead of
        /// scaling it to the layout slot.
        /// </summary>
        public DisableUpdatesIcon() => Stretch = Stretch.None;

        public Brush LineFill
        {
            get => (Brush)GetValue(LineFillProperty);
            set => SetValue(LineFillProperty, value);
        }

        public Brush LineFill2
        {
            get => (Brush)GetValue(LineFill2Property);
            set => SetValue(LineFill2Property, value);
        }

        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        /// <summary>
        /// Shape reads this whenever it renders. Each read builds a new DrawingGroup from the
        /// current brushes and IconSize.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                // Children paint in the order added, so each later drawing covers the earlier
                // ones. The base rectangle spans the full IconSize square, so the drawing's bounds
                // begin at the origin. LineFill fills the outer outline plus a small bar from (10,
                // 27) to (15, 28). LineFill2 then fills a copy inset by about one unit, such as
                // (3, 5) instead of (2, 4).
                DrawingGroup drawingGroup = new();

                //Base
                drawingGroup.Children.Add(new GeometryDrawing("#00FFFFFF".FromHexToBrush(), new Pen(null, 0), new RectangleGeometry(new System.Windows.Rect(0, 0, IconSize, IconSize))));
                //Fill
                drawingGroup.Children.Add(new GeometryDrawing(LineFill, new Pen(null, 0), new PathGeometry(new List<PathFigure>()
                {
                    new PathFigure(new Point(2, 4),
                        new List<PathSegment>()
                        {
                           new PolyLineSegment(new List<Point>()
                           {

                               new Point(13, 4),
                               new Point(13, 6),
                               new Point(10, 6),
                               new Point(6, 6),
                               new Point(6, 9),
                               new Point(14, 18),
                               new Point(16, 18),
                               new Point(24, 9),
                               new Point(23, 6),
                               new Point(20, 6),
                               new Point(17, 9),
                               new Point(17, 4),
                               new Point(29, 4),
                               new Point(29, 16),
                               new Point(28, 15),
                               new Point(28, 14),
                               new Point(20, 14),
                               new Point(20, 15),
                               new Point(18, 16),
                               new Point(16, 18),
                               new Point(15, 20),
                               new Point(15, 27),
                               new Point(14, 27),
                               new Point(14, 21),

                               new Point(2, 21)

                           }, true)
                        },  true),
                        new PathFigure(new Point(10, 27),
                        new List<PathSegment>()
                        {
                           new PolyLineSegment(new List<Point>()
                           {

                               new Point(15, 27),
                               new Point(15, 28),
                               new Point(10, 28)

                           }, true)
                        },true)
                })));
                //Lines
                drawingGroup.Children.Add(new GeometryDrawing(LineFill2, new Pen(null, 0), new PathGeometry(new List<PathFigure>()
                {
                    new PathFigure(new Point(3, 5),
                        new List<PathSegment>()
                        {
                           new PolyLineSegment(new List<Point>()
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
                               new Point(28, 16),
                               new Point(27, 15),
                               new Point(20, 15),
                               new Point(20, 16),
                               new Point(18, 16),
                               new Point(18, 17),
                               new Point(17, 17),
                               new Point(17, 18),
                               new Point(16, 18),
                               new Point(16, 20),

                               new Point(3, 20)

                           }, true)
                        },  true)
                })));
                // The ellipse is centred at (24, 24) with radius 7. Its diagonal runs from (19,
                // 19) to (29, 29), so both ends lie inside the circle. The group is filled with
                // LineFill2 and outlined with the red pen.
                drawingGroup.Children.Add(new GeometryDrawing(LineFill2, Brushes.Red.ToPen(PenLineCap.Flat, null, PenLineCap.Flat, PenLineJoin.Miter), new GeometryGroup()
                {
                    Children = new GeometryCollection()
                    {
                        new EllipseGeometry(new Point(24, 24), 7, 7),
                        new LineGeometry(new Point(19, 19), new Point(29, 29))
                    }
                }));
                // Both figures are open and have a null fill, so only the stroke shows. One is a
                // vertical line at x = 15 from 0 to 14.5, and the other is a V from (9, 9) through
                // (15, 15) to (21, 9). Added last, they paint over every other layer.
                drawingGroup.Children.Add(new GeometryDrawing(null, Brushes.DodgerBlue.ToPen(PenLineCap.Flat, null, PenLineCap.Square, PenLineJoin.Miter, null, PenLineCap.Square), new PathGeometry(new List<PathFigure>()
                {
                    new PathFigure(new Point(15, 0),
                        new List<PathSegment>()
                        {
                            new LineSegment(new Point(15, 14.5), true)
                        }, false),
                    new PathFigure(new Point(9, 9),
                        new List<PathSegment>()
                         {
                            new PolyLineSegment(new List<Point>()
                            {
                                new Point(15, 15),
                                new Point(21,9)
                            }, true)
                         }, false)
                })));


                // The first call creates the brush; later calls reuse the existing Fill while it
                // is an unfrozen DrawingBrush, and replace any other Fill with a new one.
                DrawingBrush drawingBrush = null;
                if (!(Fill is DrawingBrush) || Fill.IsFrozen) { drawingBrush = new DrawingBrush() { Drawing = drawingGroup, Stretch = Stretch.None }; }
                else { drawingBrush = (DrawingBrush)GetValue(DisableUpdatesIcon.FillProperty); drawingBrush.Drawing = drawingGroup; }

                // Assigning Fill here is what puts the drawing on screen. On a reuse, the same
                // brush object is stored again.
                SetValue(DisableUpdatesIcon.FillProperty, drawingBrush);
                // The shape's own geometry is only the IconSize square, which Shape paints with
                // the Fill brush.
                return new RectangleGeometry(new System.Windows.Rect(0, 0, IconSize, IconSize));
            }
        }

    }
}

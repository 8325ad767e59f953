/*
 * Draws a sheet of paper with a folded top-right corner as the Fill of an IconSize square, turned
 * a quarter turn when Orientation is Horizontal. DefiningGeometry rebuilds a DrawingGroup on each
 * call: a dim gray page silhouette at full size, then two white layers shrunk about the page
 * centre so that a gray rim and gray fold lines stay visible. Every registered dependency property
 * routes through OnValueChanged, which invalidates the visual and raises PropertyChanged, so any
 * change brings a fresh drawing.
 */
using RibbonTests.ExtensionMethods;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RibbonTests.Icons
{
    public class PaperIcon : Shape, INotifyPropertyChanged
    {
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public static readonly DependencyProperty LineFillProperty =
            DependencyProperty.Register("LineFill", typeof(Brush), typeof(PaperIcon),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        public static readonly DependencyProperty LineFill2Property =
            DependencyProperty.Register("LineFill2", typeof(Brush), typeof(PaperIcon),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        /// <summary>
        /// Only the exact value 16 selects the small coordinates and the 0.9 scale; any other value
        /// uses the doubled coordinates and the 0.925 scale.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty =
            DependencyProperty.Register("IconSize", typeof(double), typeof(PaperIcon),
                new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        /// <summary>
        /// Vertical, the default, gives a portrait page; Horizontal rotates the finished drawing.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(PaperIcon),
                new FrameworkPropertyMetadata(Orientation.Vertical, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));

        static PaperIcon()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PaperIcon), new FrameworkPropertyMetadata(typeof(PaperIcon)));
        }

        /// <summary>
        /// Stretch.None keeps Shape from stretching the square; the DrawingBrush does the scaling.
        /// </summary>
        public PaperIcon() : base() => Stretch = Stretch.None;

        /// <summary>
        /// Redraws and raises PropertyChanged with the property's name for any property change.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Shape).InvalidateVisual();
            (d as PaperIcon).OnPropertyChanged(e.Property.Name);
        }

        public Brush LineFill { get => (Brush)GetValue(LineFillProperty); set => SetValue(LineFillProperty, value); }
        public Brush LineFill2 { get => (Brush)GetValue(LineFill2Property); set => SetValue(LineFill2Property, value); }
        public double IconSize { get => (double)GetValue(IconSizeProperty); set => SetValue(IconSizeProperty, value); }
        public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        protected override Geometry DefiningGeometry
        {
            get
            {
                // A null brush with zero thickness, so none of the figures gets a visible stroke;
                // the same pen is shared by all three drawings.
                var outlinePen = new Pen(null, default);
                var fillPen = Brushes.LightGray.ToPen();
                // The origin (0,0), used as the start of every page-shaped figure.
                var point = default(Point);

                var g = new DrawingGroup();
                // Shrinks the white layer about the page centre: at size 16 the page is about
                // 12.36 by 16, its centre is (6.18,8), and scaling by 0.9 leaves about 11.13 by
                // 14.4, so roughly 0.62 of gray shows at each side and 0.8 at top and bottom. The
                // larger set uses 0.925 about (12.36,16), the centre of a 24.73 by 32 page.
                var part1 = new DrawingGroup() { Transform = (IconSize == 16) ? new ScaleTransform(0.9, 0.9, 6.1818181818, 8) : new ScaleTransform(0.925, 0.925, 12.3636363636, 16) };
                // Same transform as part1 so both white layers line up.
                var part2 = new DrawingGroup() { Transform = (IconSize == 16) ? new ScaleTransform(0.9, 0.9, 6.1818181818, 8) : new ScaleTransform(0.925, 0.925, 12.3636363636, 16) };
                // Gray base drawn first at full size; it shows wherever the white layers do not
                // cover. The corner cut runs 3.09 units across and down at size 16.
                g.Children.Add(new GeometryDrawing(
                    Brushes.DimGray,
                    outlinePen,
                    new PathGeometry(new List<PathFigure>()
                        {
                            // PATH: (Diagonal holdback)
                            new PathFigure(
                                point,
                                new PathSegmentCollection()
                                {
                                    new PolyLineSegment(
                                        new PointCollection()
                                        {
                                            new Point((IconSize == 16) ? 9.2727272727 : 18.5454545454, 0),
                                            (IconSize == 16) ? new Point(12.3636363636, 3.0909090909) : new Point(24.7272727272, 6.1818181818),
                                            (IconSize == 16) ? new Point(12.3636363636, 16) : new Point(24.7272727272, 32),
                                            new Point(0, (IconSize == 16) ? 16 : 32)
                                        }, true)
                                }, true)
                        })
                ));
                // White page plus the L-shaped fold figure in one PathGeometry; under the default
                // EvenOdd rule the fold figure, lying inside the page, becomes a gap through which
                // the gray base shows.
                part1.Children.Add(new GeometryDrawing(
                    Brushes.White,
                    outlinePen,
                    new PathGeometry(new List<PathFigure>()
                        {
                            // PATH: (Diagonal holdback)
                            new PathFigure(
                                point,
                                new PathSegmentCollection()
                                {
                                    new PolyLineSegment(
                                        new PointCollection()
                                        {
                                            new Point((IconSize == 16) ? 9.2727272727 : 18.5454545454, 0),
                                            (IconSize == 16) ? new Point(12.3636363636, 3.0909090909) : new Point(24.7272727272, 6.1818181818),
                                            (IconSize == 16) ? new Point(12.3636363636, 16) : new Point(24.7272727272, 32),
                                            new Point(0, (IconSize == 16) ? 16 : 32)
                                        }, true)
                                }, true),

                            // PATH: (Page fold)
                            new PathFigure(
                                new Point((IconSize == 16) ? 9.2727272727 : 18.5454545454, 0),
                                new PathSegmentCollection()
                                {
                                    new PolyLineSegment(
                                        new PointCollection()
                                        {
                                            (IconSize == 16) ? new Point(9.2727272727, 3.0909090909) : new Point(18.5454545454, 6.1818181818),
                                            (IconSize == 16) ? new Point(12.3636363636, 3.0909090909) : new Point(24.7272727272, 6.1818181818),
                                            (IconSize == 16) ? new Point(12.3636363636, 4.0909090909) : new Point(24.7272727272, 7.1818181818),
                                            (IconSize == 16) ? new Point(8.2727272727, 4.0909090909) : new Point(17.5454545454, 7.1818181818),
                                            new Point((IconSize == 16) ? 8.2727272727 : 17.5454545454, 0),
                                        }, true)
                                }, true)
                        })
                    ));
                // part1 goes in before part2 so part2 paints over it.
                g.Children.Add(part1);

                // White page with the block right of x 8.27 and above y 4.09 removed (size 16); it
                // covers the body but leaves the gray L-shaped fold strip and part1's white corner
                // triangle visible.
                part2.Children.Add(new GeometryDrawing(
                    Brushes.White,
                    outlinePen,
                    new PathGeometry(new List<PathFigure>()
                        {
                            // PATH: (Diagonal holdback)
                            new PathFigure(
                                point,
                                new PathSegmentCollection()
                                {
                                    new PolyLineSegment(
                                        new PointCollection()
                                        {
                                            new Point((IconSize == 16) ? 8.2727272727 : 17.5454545454, 0),
                                            (IconSize == 16) ? new Point(8.2727272727, 4.0909090909) : new Point(17.5454545454, 7.1818181818),
                                            (IconSize == 16) ? new Point(12.3636363636, 4.0909090909) : new Point(24.7272727272, 7.1818181818),
                                            (IconSize == 16) ? new Point(12.3636363636, 16) : new Point(24.7272727272, 32),
                                            new Point(0, (IconSize == 16) ? 16 : 32)
                                        }, true)
                                }, true)
                        })
                    ));
                g.Children.Add(part2);

                // Rotates the whole drawing 90 degrees clockwise about the square's centre; at
                // size 16 the 12.36 by 16 page becomes 16 wide and 12.36 tall, and the brush fits
                // those rotated bounds.
                if (Orientation == Orientation.Horizontal) g.Transform = new RotateTransform(90, IconSize / 2, IconSize / 2);

                DrawingBrush drawingBrush = null;
                // Reuses the existing brush so Fill keeps the same instance; a Fill that is not an
                // unfrozen DrawingBrush is replaced by a new one.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen)
                {
                    // A brush created here is unfrozen, so the next call takes the reuse branch.
                    drawingBrush = new DrawingBrush()
                    {
                        Drawing = g,
                        Stretch = Stretch.Uniform
                    };
                }
                else
                {
                    drawingBrush = (DrawingBrush)GetValue(FillProperty);
                    drawingBrush.Drawing = g;
                }

                // Assigns Fill from inside the geometry getter.
                SetValue(FillProperty, drawingBrush);

                // The brush stretches the drawing's bounds uniformly into this IconSize square.
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

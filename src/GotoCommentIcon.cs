/*
 * Paints an icon made of two nested polygons and a stroked arrow by putting a DrawingBrush into
 * Fill, while the shape's own geometry is only an IconSize square. Every dependency property
 * shares OnValueChanged, so any change redraws and raises PropertyChanged. DefiningGeometry then
 * rebuilds the drawing from the current brushes, IconSize and the two quick access flags. On
 * Loaded the icon climbs up to twelve ancestors: a Fluent QuickAccessMenuItem sets
 * IsParentQuickAccess, and a Fluent Ribbon gets IsQuickAccessAbove bound to its
 * ShowQuickAccessToolBarAboveRibbon. When both flags are true, the drawing turns into a
 * QuickAccessFill ring and arrow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using RibbonTests.ExtensionMethods;
namespace RibbonTests.Icons
{
    public class GotoCommentIcon : Shape, INotifyPropertyChanged
    {
        protected void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Brush for the outer polygon when the ring is not shown; a null brush leaves that polygon
        /// unpainted.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty =
            DependencyProperty.Register("LineFill", typeof(Brush), typeof(GotoCommentIcon),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
            );
        /// <summary>
        /// Brush for the inner polygon, which covers the outer one except for a rim about one unit
        /// wide.
        /// </summary>
        public static readonly DependencyProperty LineFill2Property =
            DependencyProperty.Register("LineFill2", typeof(Brush), typeof(GotoCommentIcon),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
            );
        /// <summary>
        /// Exactly 16 selects the small coordinate set in DefiningGeometry and any other value the
        /// large one; it also sets the side of the returned square.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty =
            DependencyProperty.Register("IconSize", typeof(double), typeof(GotoCommentIcon),
            new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
            );
        /// <summary>
        /// Replaces LineFill and the DodgerBlue arrow stroke when the icon is in a quick access
        /// item shown above the ribbon.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty =
            DependencyProperty.Register("QuickAccessFill", typeof(Brush), typeof(GotoCommentIcon),
            new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
            );
        public static readonly DependencyProperty IsQuickAccessAboveProperty =
            DependencyProperty.Register("IsQuickAccessAbove", typeof(bool), typeof(GotoCommentIcon),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
            );
        public static readonly DependencyProperty IsParentQuickAccessProperty =
            DependencyProperty.Register("IsParentQuickAccess", typeof(bool), typeof(GotoCommentIcon),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
            );
        /// <summary>
        /// Stored on the instance, so it outlives repeated Loaded events and prevents a second
        /// binding.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty =
            DependencyProperty.Register("IsBound", typeof(bool), typeof(GotoCommentIcon),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
            );

        /// <summary>
        /// Single callback for every property; the decision about what to draw is made later in
        /// DefiningGeometry.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((GotoCommentIcon)d).InvalidateVisual();
            ((GotoCommentIcon)d).OnPropertyChanged(e.Property.Name);
        }
        /// <summary>
        /// Starts at the visual parent and climbs only with VisualTreeHelper. It ends with a redraw
        /// and PropertyChanged even when NewValue is null, and an exception sets
        /// IsParentQuickAccess false.
        /// </summary>
        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                try
                {
                    DependencyObject p = VisualTreeHelper.GetParent((GotoCommentIcon)d);
                    bool success = false;
                    // Covers x = 0..11; in the else branch at x = 11 with no quick access item
                    // found, the flag is set false instead of climbing.
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (p is Fluent.QuickAccessMenuItem)
                            success = ((GotoCommentIcon)d).IsParentQuickAccess = true;
                        else if (p is Fluent.Ribbon && (((GotoCommentIcon)d).IsBound != true))
                        {
                            Binding b = new Binding();
                            b.Source = p;
                            b.Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                            ((GotoCommentIcon)d).SetBinding(GotoCommentIcon.IsQuickAccessAboveProperty, b);
                        }
                        else
                        {
                            if (x == Enumerable.Range(0, 12).Max() && success.Equals(false))
                                ((GotoCommentIcon)d).IsParentQuickAccess = false;
                            else
                                p = VisualTreeHelper.GetParent(p);
                        }
                    });
                }
                catch
                {
                    ((GotoCommentIcon)d).IsParentQuickAccess = false;
                }
            }
            ((GotoCommentIcon)d).InvalidateVisual();
            ((GotoCommentIcon)d).OnPropertyChanged(e.Property.Name);
        }
        static GotoCommentIcon()
        {
            // Points default style lookup at this type, so a style keyed by GotoCommentIcon
            // applies.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(GotoCommentIcon), new FrameworkPropertyMetadata(typeof(GotoCommentIcon)));
        }

        public GotoCommentIcon()
        {
            this.Stretch = Stretch.None;
            // The walk runs on Loaded, which can fire again after re-attaching; IsBound stops a
            // repeat binding.
            this.Loaded += GotoCommentIcon_Loaded;
        }
        private void GotoCommentIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts at the logical parent and prefers Control.Parent or Grid.Parent, falling
                // back to VisualTreeHelper.GetParent.
                DependencyObject p = this.Parent;
                bool success = false;
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    // A found quick access item sets success and keeps climbing, so a Ribbon above
                    // it can still be bound within the twelve steps.
                    if (p is Fluent.QuickAccessMenuItem) { success = IsParentQuickAccess = true; try { if (p is Control) { p = ((Control)(p)).Parent; } else if (p is Grid) { p = ((Grid)(p)).Parent; } else { p = VisualTreeHelper.GetParent(p); } } catch { p = VisualTreeHelper.GetParent(p); } }
                    else if (p is Fluent.Ribbon && IsBound != true)
                    {
                        Binding binding = new Binding();
                        binding.Source = p;
                        binding.Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                        this.SetBinding(IsQuickAccessAboveProperty, binding);
                        // p stays on the Ribbon, and the next iteration falls into the else
                        // branch, where IsBound returns.
                        IsBound = true;
                        success = true;
                    }
                    else
                    {
                        // With IsBound already true from an earlier Loaded, no iteration climbs,
                        // so that walk marks IsParentQuickAccess only when Parent itself is a
                        // QuickAccessMenuItem.
                        if (IsBound)
                            return;
                        // Checked before the null test, so IsParentQuickAccess is set false on
                        // iteration 11 whenever nothing matched, even if p became null earlier.
                        if (x == Enumerable.Range(0, 12).Max() && success.Equals(false))
                            IsParentQuickAccess = false;
                        else
                        {
                            if (p == null) return;
                            // If the fallback GetParent also throws, for example on a non-Visual,
                            // the exception reaches the outer catch.
                            try { if (p is Control) { p = ((Control)(p)).Parent; } else if (p is Grid) { p = ((Grid)(p)).Parent; } else { p = VisualTreeHelper.GetParent(p); } } catch { p = VisualTreeHelper.GetParent(p); }
                        }
                    }
                });
            }
            catch
            {
                // Any failure leaves the icon treated as outside the quick access menu.
                IsParentQuickAccess = false;
            }
        }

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
        public Brush QuickAccessFill
        {
            get => (Brush)GetValue(QuickAccessFillProperty);
            set => SetValue(QuickAccessFillProperty, value);
        }
        public bool IsQuickAccessAbove
        {
            get => (bool)GetValue(IsQuickAccessAboveProperty);
            set => SetValue(IsQuickAccessAboveProperty, value);
        }
        public bool IsParentQuickAccess
        {
            get => (bool)GetValue(IsParentQuickAccessProperty);
            set => SetValue(IsParentQuickAccessProperty, value);
        }
        /// <summary>
        /// Private wrapper; only this class touches the flag.
        /// </summary>
        bool IsBound
        {
            get => (bool)GetValue(IsBoundProperty);
            set => SetValue(IsBoundProperty, value);
        }
        protected override Geometry DefiningGeometry
        {
            get
            {
                // The icon's real picture is assembled here as drawings and then handed to Fill.
                DrawingGroup drawingGroup = new DrawingGroup();

                // Holds three closed figures: list[0] is the outer polygon, list[1] the same
                // outline inset by about one unit, and list[2] the arrow. Every point is chosen by
                // IconSize == 16, otherwise from the large set, which reaches x = 30 and y = 29
                // without scaling. In list[2], segments with isStroked false move without drawing.
                List<Geometry> list = new List<Geometry>() {
                    new PathGeometry(new PathFigure[] { new PathFigure(
                        IconSize == 16 ? new Point(10.5, 1) : new Point(15.5, 3),
                    new PathSegment[] { new PolyLineSegment(new Point[] {
                    IconSize == 16 ? new Point(15, 1) : new Point(30, 3),
                    IconSize == 16 ? new Point(15, 11) : new Point(30, 22),
                    IconSize == 16 ? new Point(7, 11) : new Point(12, 22),
                    IconSize == 16 ? new Point(3, 15) : new Point(5, 29),
                    IconSize == 16 ? new Point(3, 11) : new Point(5, 22),
                    IconSize == 16 ? new Point(1, 11) : new Point(2, 22),
                    IconSize == 16 ? new Point(1, 5) : new Point(2, 8),
                    IconSize == 16 ? new Point(5.5, 5) : new Point(11.5, 8),
                    IconSize == 16 ? new Point(4, 6.5) : new Point(6.5, 12.5),
                    IconSize == 16 ? new Point(6.5, 9) : new Point(9.5, 15.5),
                    IconSize == 16 ? new Point(13, 3.5) : new Point(19, 6.5),
                }, true) }, true) }),
                new PathGeometry(new PathFigure[] { new PathFigure(
                    IconSize == 16 ? new Point(11.5, 2) : new Point(16.5, 4),
                new PathSegment[] { new PolyLineSegment(new Point[] {
                    IconSize == 16 ? new Point(14, 2) : new Point(29, 4),
                    IconSize == 16 ? new Point(14, 10) : new Point(29, 21),
                    IconSize == 16 ? new Point(6.55, 10) : new Point(11.55, 21),
                    IconSize == 16 ? new Point(4, 12.55) : new Point(6, 26.55),
                    IconSize == 16 ? new Point(4, 10) : new Point(6, 21),
                    IconSize == 16 ? new Point(2, 10) : new Point(3, 21),
                    IconSize == 16 ? new Point(2, 5) : new Point(3, 8),
                    IconSize == 16 ? new Point(5.5, 5) : new Point(11.5, 8),
                    IconSize == 16 ? new Point(4, 6.5) : new Point(6.5, 12.5),
                    IconSize == 16 ? new Point(6.5, 9) : new Point(9.5, 15.5),
                    IconSize == 16 ? new Point(13, 3.5) : new Point(19, 6.5),
                }, true) }, true) }),
                new PathGeometry(new PathFigure[] { new PathFigure(
                    new Point(IconSize == 16 ? 6.5 : 9.5, 0.5), new PathSegment[] { new PolyLineSegment(
                        new Point[] {
                            IconSize == 16 ? new Point(10, 3.5) : new Point(16, 6.5),
                            IconSize == 16 ? new Point(6.5, 6.5) : new Point(9.5, 12.5) }, true),
                        new LineSegment(IconSize == 16 ? new Point(9, 3.5) : new Point(15, 6.5), false),
                        new LineSegment(new Point(0.5, IconSize == 16 ? 3.5 : 6.5), true),
                        new LineSegment(IconSize == 16 ? new Point(6.5, 6.5) : new Point(9.5, 12.5), false),
                        new PolyLineSegment(new Point[] { IconSize == 16 ? new Point(10, 3.5) : new Point(16, 6.5), new Point(IconSize == 16 ? 6.5 : 9.5, 0.5) }, true),
                        new LineSegment(IconSize == 16 ? new Point(10, 3.5) : new Point(16, 6.5), false)
                    }, true) })
                };

                // Exclude cuts the inset polygon out of the outer one, leaving a ring about one
                // unit wide with an empty middle.
                if (IsQuickAccessAbove && IsParentQuickAccess)
                    list[0] = new CombinedGeometry(GeometryCombineMode.Exclude, list[0], list[1]);

                // Pen(null, 0) fills the polygon without an outline. Example: IsQuickAccessAbove
                // true but IsParentQuickAccess false still uses LineFill, because both flags must
                // hold.
                drawingGroup.Children.Add(new GeometryDrawing((IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : LineFill, new Pen(null, 0), list[0]));
                // In every other case the inner polygon is drawn over list[0] with LineFill2, so
                // LineFill shows only as the rim.
                if (!IsQuickAccessAbove || !IsParentQuickAccess)
                    drawingGroup.Children.Add(new GeometryDrawing(LineFill2, new Pen(null, 0), list[1]));
                // The arrow is stroked, not filled, through the ToPen extension, using DodgerBlue
                // except in the quick-access-above case.
                drawingGroup.Children.Add(new GeometryDrawing(null, ((IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : Brushes.DodgerBlue).ToPen(PenLineCap.Flat, null, PenLineCap.Flat, PenLineJoin.Round, null, PenLineCap.Flat, 1.0), list[2]));


                DrawingBrush drawingBrush = null;
                // When Fill is not an unfrozen DrawingBrush, null among them, a fresh
                // DrawingBrush is made. Otherwise the existing Fill is reused. Stretch.None keeps
                // the drawing at its own coordinates inside the square.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen)
                    drawingBrush = new DrawingBrush()
                    {
                        Drawing = drawingGroup,
                        Stretch = Stretch.None
                    };
                else
                {
                    // A frozen brush cannot be modified, so only an unfrozen one is reused;
                    // swapping its Drawing in place updates every holder of that instance.
                    drawingBrush = (DrawingBrush)GetValue(Shape.FillProperty);
                    drawingBrush.Drawing = drawingGroup;
                }
                // Writing Fill from inside the geometry getter is how the drawing reaches the
                // screen; as a local value it takes precedence over a style's Fill.
                SetValue(Shape.FillProperty, drawingBrush);
                // The returned square, 16 × 16 at the default IconSize, is the only area Shape
                // paints with the brush.
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

/*
 * Draws a two-size, layered icon as a WPF Shape whose picture is painted through its own Fill
 * brush, not through its geometry outline. The dependency properties feed DefiningGeometry, which
 * rebuilds four path geometries, layers them into a DrawingBrush, assigns that brush to Fill and
 * returns a square of IconSize. When the control loads, a walk up its parents sets
 * IsParentQuickAccess and binds IsQuickAccessAbove to the enclosing Ribbon. When both flags are
 * true, the icon switches from four colored layers to a single QuickAccessFill color with the
 * inner shapes cut out as holes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using RibbonTests.ExtensionMethods;
using Fluent;
using PropertyPath = System.Windows.PropertyPath;

namespace RibbonTests.Icons
{
    /// <summary>
    /// Also implements INotifyPropertyChanged, so every dependency property change is reported to
    /// PropertyChanged listeners as well as through WPF's own change system.
    /// </summary>
    public class ProtectIcon : Shape, INotifyPropertyChanged
    {
        /// <summary>
        /// Brush for the outer body layer, rootGeometries[0], in normal mode.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty;
        /// <summary>
        /// Brush for the inset inner layer, rootGeometries[1], in normal mode.
        /// </summary>
        public static readonly DependencyProperty LineFill2Property;
        /// <summary>
        /// Defaults to 16. Exactly 16 selects the small coordinate set. Any other value selects the
        /// larger set, which reaches about 27 by 30 units. In both cases IconSize is also the side
        /// of the square the icon fills.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty;
        /// <summary>
        /// Defaults to white. It is the only color used when the icon is in quick-access mode.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty;
        /// <summary>
        /// Set through a binding made in ProtectIcon_Loaded, not by callers, when a Ribbon is found
        /// among the ancestors.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty;
        /// <summary>
        /// Set by the ancestor search in ProtectIcon_Loaded. It must be true together with
        /// IsQuickAccessAbove to switch to the single-color drawing.
        /// </summary>
        public static readonly DependencyProperty IsParentQuickAccessProperty;
        /// <summary>
        /// Guard that lets the Ribbon binding be created only once per instance.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty;

        static ProtectIcon()
        {
            // Every property affects rendering and calls OnValueChanged, which redraws and raises
            // PropertyChanged with the property's name.
            LineFillProperty = DependencyProperty.Register("LineFill", typeof (Brush), typeof (ProtectIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            LineFill2Property = DependencyProperty.Register("LineFill2", typeof (Brush), typeof (ProtectIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            IconSizeProperty = DependencyProperty.Register("IconSize", typeof (double), typeof (ProtectIcon), new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            QuickAccessFillProperty = DependencyProperty.Register("QuickAccessFill", typeof (Brush), typeof (ProtectIcon), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            IsQuickAccessAboveProperty = DependencyProperty.Register("IsQuickAccessAbove", typeof (bool), typeof (ProtectIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            IsParentQuickAccessProperty = DependencyProperty.Register("IsParentQuickAccess", typeof (bool), typeof (ProtectIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            IsBoundProperty = DependencyProperty.Register("IsBound", typeof (bool), typeof (ProtectIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            // Makes a theme or generic style keyed by the ProtectIcon type apply instead of the
            // Shape style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (ProtectIcon), new FrameworkPropertyMetadata(typeof (ProtectIcon)));
        }

        public ProtectIcon()
        {
            // Keeps the rectangle returned by DefiningGeometry at its own size, so the scaling of
            // the picture is done by the Uniform DrawingBrush instead.
            Stretch = Stretch.None;

            // The parent search is deferred to Loaded because Parent and the visual tree are not
            // populated while the constructor runs.
            Loaded += ProtectIcon_Loaded;
        }

        /// <summary>
        /// Walks up at most 12 ancestors, one per iteration, to learn whether the icon sits in a
        /// QuickAccessMenuItem and to bind to the first Ribbon above it. An icon under a
        /// QuickAccessMenuItem at depth 2 is found on iteration 1. The walk keeps climbing until a
        /// Ribbon is met, which is bound, and the iterations after that do nothing because IsBound
        /// is true.
        /// </summary>
        private void ProtectIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The search starts at the logical parent, not the visual one.
                DependencyObject p = Parent;
                // Records a hit on either a QuickAccessMenuItem or a Ribbon. Meeting only a Ribbon
                // therefore also stops the last iteration from resetting IsParentQuickAccess.
                var success = false;
                // The return statements inside the lambda only end the current iteration. All 12
                // iterations always run, and the branch order decides what each one does.
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    if (p is QuickAccessMenuItem)
                    {
                        // The chained assignment sets the property and marks the search as
                        // successful. The walk then keeps climbing so that a Ribbon further up can
                        // still be bound.
                        success = IsParentQuickAccess = true;

                        // A Control or Grid moves to its logical parent. Any other element moves
                        // to its visual parent. If that throws, the visual parent is used as a
                        // fallback.
                        try { p = p is Control ? (p as Control).Parent : p is Grid ? (p as Grid).Parent : VisualTreeHelper.GetParent(p); }
                        catch { p = VisualTreeHelper.GetParent(p); }
                    }
                    else if (p is Ribbon && !IsBound)
                    {
                        // The binding targets Ribbon.ShowQuickAccessToolBarAboveRibbon on the
                        // found Ribbon instance. Toggling the toolbar position then flows into
                        // IsQuickAccessAbove, and OnValueChanged redraws the icon.
                        var b = new System.Windows.Data.Binding();
                        b.Source = p;
                        b.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                        SetBinding(IsQuickAccessAboveProperty, b);
                        // Once this is set, every later iteration takes the IsBound branch and
                        // does nothing, so at most one binding is created.
                        IsBound = true;
                        success = true;

                    }
                    else if (IsBound) return;
                    else if (x == Enumerable.Range(0, 12).Max() && !success) IsParentQuickAccess = false;
                    else if (p == null) return;
                    else
                    {
                        // This is the normal climb for any ancestor that matched nothing. The
                        // last-iteration check above comes first, so with nothing found, iteration
                        // 11 sets IsParentQuickAccess to false even when p has already become
                        // null.
                        try { p = p is Control ? (p as Control).Parent : p is Grid ? (p as Grid).Parent : VisualTreeHelper.GetParent(p); }
                        catch
                        {
                            p = VisualTreeHelper.GetParent(p);
                        }
                    }
                });
            }
            catch
            {
                // Any exception during the search leaves the icon in normal, multi-colored mode.
                IsParentQuickAccess = false;
            }
        }

        public Brush LineFill
        {
            get { return (Brush) GetValue(LineFillProperty); }
            set { SetValue(LineFillProperty, value); }
        }
        public Brush LineFill2
        {
            get { return (Brush)GetValue(LineFill2Property); }
            set { SetValue(LineFill2Property, value); }
        }
        /// <summary>
        /// Because the size test is an exact comparison with 16, values such as 16.5 or 32 all draw
        /// the larger coordinate set.
        /// </summary>
        public double IconSize
        {
            get { return (double) GetValue(IconSizeProperty); }
            set { SetValue(IconSizeProperty, value); }
        }
        public Brush QuickAccessFill
        {
            get { return (Brush) GetValue(QuickAccessFillProperty); }
            set { SetValue(QuickAccessFillProperty, value); }
        }
        public bool IsQuickAccessAbove
        {
            get { return (bool) GetValue(IsQuickAccessAboveProperty); }
            set { SetValue(IsQuickAccessAboveProperty, value); }
        }
        public bool IsParentQuickAccess
        {
            get { return (bool) GetValue(IsParentQuickAccessProperty); }
            set { SetValue(IsParentQuickAccessProperty, value); }
        }
        /// <summary>
        /// This property is private but still a dependency property, so setting it also triggers a
        /// redraw and a PropertyChanged event through OnValueChanged.
        /// </summary>
        bool IsBound
        {
            get { return (bool) GetValue(IsBoundProperty); }
            set { SetValue(IsBoundProperty, value); }
        }

        /// <summary>
        /// When no name is passed, CallerMemberName fills in the name of the calling member.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            // The null-conditional call skips raising the event when nothing is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Runs for every registered property. PropertyChanged carries the name of the property
        /// that changed.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ProtectIcon)d).InvalidateVisual();
            ((ProtectIcon)d).OnPropertyChanged(e.Property.Name);
        }
        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                try
                {
                    var p = VisualTreeHelper.GetParent((ProtectIcon)d);
                    var success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (p is QuickAccessMenuItem) success = ((ProtectIcon)d).IsParentQuickAccess = true;
                        else if(p is Ribbon && !((ProtectIcon)d).IsBound)
                        {
                            var b = new System.Windows.Data.Binding();
                            b.Source = p;
                            b.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                            ((ProtectIcon)d).SetBinding(ProtectIcon.IsQuickAccessAboveProperty, b);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success) ((ProtectIcon)d).IsParentQuickAccess = false;
                        else p = VisualTreeHelper.GetParent(p);
                    });
                }
                catch
                {
                    ((ProtectIcon)d).IsParentQuickAccess = false;
                }
            }
            ((ProtectIcon)d).InvalidateVisual();
            ((ProtectIcon)d).OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Each read rebuilds every geometry and, as a side effect, replaces Fill. The returned
        /// geometry is only the square that the Fill brush paints.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                // Children of a DrawingGroup are painted in the order they are added, so later
                // layers cover earlier ones.
                var backing = new DrawingGroup();

                // Holds exactly four geometries at fixed positions: 0 is the outer body, 1 is the
                // inset inner body, 2 is the lower outer shape and 3 is its inner fill. The blocks
                // below must keep this order because indices 0 to 3 are used when the layers are
                // combined and painted.
                var rootGeometries = new List<Geometry>();

                {
                    //Figure 1
                    var fig1 = new List<PathFigure>();
                    {
                        //Path 1
                        var fig2 = new List<PathSegment>();
                        {
                            //Polyline
                            fig2.Add(new PolyLineSegment(new List<Point>
                            {
                                new Point(IconSize != 16 ? 13.3333 : 7.3333, 0),
                                new Point(IconSize !=16 ? 21 : 12, IconSize != 16? 7.6667 : 4.6667),
                                new Point(IconSize !=16 ? 21 : 12, IconSize !=16 ? 11.5 : 6),
                            }, true));

                            // Only the 16 size has this arc. The large outline goes straight from
                            // (21,11.5) to (13,11.5). Traced at size 16, the outline runs (0,0),
                            // (7.3333,0), (12,4.6667), (12,6), an arc to (8.8,6), then (6,6),
                            // (6,16), (0,16), and closes back to the start.
                            if (IconSize == 16)
                            //Arc
                                fig2.Add(new ArcSegment(new Point(8.8, 6), new Size(3.5, 3.5), 0, false, SweepDirection.Counterclockwise, true));

                            //Polyline
                            fig2.Add(new PolyLineSegment(new List<Point>
                            {
                                new Point(IconSize != 16 ? 13 : 6, IconSize !=16 ? 11.5 : 6),
                                new Point(IconSize != 16 ? 13 : 6, IconSize !=16 ? 28 : 16),
                                new Point(0, IconSize !=16 ? 28 : 16),
                            }, true));
                        }
                        // The closed figure starts at the origin, which puts this body at the
                        // top-left of the drawing.
                        fig1.Add(new PathFigure(new Point(0, 0), fig2, true));
                    }

                    // Stored as rootGeometries[0].
                    rootGeometries.Add(new PathGeometry(fig1));
                }
                {
                    //Path 1
                    var fig2 = new List<PathFigure>();
                    {
                        //Fig 1
                        var fig3 = new List<PathSegment>();
                        {
                            //Polyline
                            fig3.Add(new PolyLineSegment(new List<Point>
                            {
                                IconSize == 16 ? new Point(6, 1) : new Point(12, 1),
                                IconSize == 16 ? new Point(6, 3.5) : new Point(12, 9),
                                IconSize == 16 ? new Point(6, 6) : new Point (20, 9),
                                IconSize == 16 ? new Point(8.8, 6) : new Point(20, 11.5),
                            }, true));
                        }
                        {
                            //Arc
                            fig3.Add(new ArcSegment(IconSize == 16 ? new Point(7, 9) : new Point(15, 16.5 ), IconSize == 16 ? new Size(3.5, 3.5) : new Size(5, 5), 0, false,
                        SweepDirection.Counterclockwise, true));
                        }
                        {
                            //Polyline
                            fig3.Add(new PolyLineSegment(new List<Point>
                            {
                                IconSize == 16 ? new Point(7, 10) : new Point(15,19),
                                IconSize == 16 ? new Point(6, 10) : new Point(13, 19),
                                IconSize == 16 ? new Point(6, 15) : new Point( 13,27),
                                new Point(1, IconSize == 16 ? 15 : 27),
                            }, true));
                        }
                        // Starts at (1,1), one unit inside the outer body's start, so this shape
                        // sits inset within rootGeometries[0].
                        fig2.Add(new PathFigure(new Point(1, 1), fig3, true));
                    }
                    {
                        //Fig 2
                        var fig4 = new List<PathSegment>()
                        {
                            //Polyline
                            new PolyLineSegment(new List<Point>
                            {
                                new Point(IconSize == 16 ? 7 : 13, 1.3333),
                                IconSize == 16 ? new Point(10.6667, 5) : new Point(19.6667, 8),
                            }, true),
                        };
                        // A second closed figure in the same geometry: a triangle. At size 16 its
                        // corners are (7,5), (7,1.3333) and (10.6667,5). At other sizes they are
                        // (13,8), (13,1.3333) and (19.6667,8).
                        fig2.Add(new PathFigure(IconSize == 16 ? new Point(7, 5) : new Point (13, 8), fig4, true));
                    }
                    // Stored as rootGeometries[1]. The next two blocks add rootGeometries[2] and
                    // rootGeometries[3].
                    rootGeometries.Add(new PathGeometry(fig2));
                }
                {
                    //Path 2
                    rootGeometries.Add(new PathGeometry(new List<PathFigure>
                    {
                        //Fig 1
                        new PathFigure(IconSize == 16 ? new Point(7, 11) : new Point(14, 20), new List<PathSegment>()
                        {
                            //Polyline
                            new PolyLineSegment(new List<Point>
                            {
                                IconSize == 16 ? new Point(8, 11) : new Point(16, 20),
                                IconSize == 16 ? new Point(8, 9) : new Point(16, 17)
                            }, true),
                            //Arc
                            new ArcSegment(IconSize == 16 ? new Point(13, 9) : new Point(25, 17), IconSize == 16 ? new Size(2.5, 2.5) : new Size(4.5,4.5), 0, false, SweepDirection.Clockwise, true),
                            //Polyline
                            new PolyLineSegment(new List<Point>
                            {
                                IconSize == 16 ? new Point(13, 11) : new Point(25, 20),
                                IconSize == 16 ? new Point(12, 11) : new Point(24, 20),
                                IconSize == 16 ? new Point(12, 9) : new Point(24, 17),
                            }, true),
                            //Arc
                            new ArcSegment(IconSize == 16 ? new Point(9, 9) : new Point(17, 17), IconSize == 16 ? new Size(1.5,1.5) : new Size(3.5, 3.5), 0, false, SweepDirection.Counterclockwise, true),
                            //Polyline
                            new PolyLineSegment(new List<Point>
                            {
                                IconSize == 16 ? new Point(9, 11) :new Point(17, 20),
                                IconSize == 16 ? new Point(14, 11) : new Point( 27, 20),
                                IconSize == 16 ? new Point(14, 16) : new Point(27, 30),
                                IconSize == 16 ? new Point(7, 16) : new Point(14, 30),
                            }, true),
                        }, true),
                    }));
                }
                {
                    //Path 3
                    rootGeometries.Add(new PathGeometry(new List<PathFigure>
                    {
                        //Fig 1
                        new PathFigure(IconSize == 16 ? new Point(8, 12) : new Point(15, 21), new List<PathSegment>()
                        {
                            //Polyline
                            new PolyLineSegment(new List<Point>
                            {
                                IconSize == 16 ? new Point(13, 12) : new Point(26,21),
                                IconSize == 16 ? new Point(13, 15) : new Point(26,29),
                                IconSize == 16 ? new Point(8, 15) : new Point(15,29)
                            }, true)
                        }, true),
                    }));
                }

                // In quick-access mode the icon becomes a single-color silhouette, and the inner
                // shapes are removed from the outer ones so they show as holes instead of being
                // painted over.
                if (IsQuickAccessAbove && IsParentQuickAccess)
                {
                    // Exclude keeps only the part of the first geometry that lies outside the
                    // second.
                    rootGeometries[0] = new CombinedGeometry(GeometryCombineMode.Exclude, rootGeometries[0], rootGeometries[1]);
                    rootGeometries[2] = new CombinedGeometry(GeometryCombineMode.Exclude, rootGeometries[2], rootGeometries[3]);
                }
                // In normal mode LineFill paints this layer. In quick-access mode QuickAccessFill
                // paints it. The zero-width pen with no brush draws no outline.
                backing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, new Pen(null, 0), rootGeometries[0]));
                // The inner layers are skipped in quick-access mode because their area has already
                // been cut out of the outer layers.
                if(!IsQuickAccessAbove || !IsParentQuickAccess)
                backing.Children.Add(new GeometryDrawing(LineFill2, new Pen(null, 0), rootGeometries[1]));
                // In normal mode this layer uses a fixed color from the string passed to
                // FromHexToBrush, so it does not follow LineFill or LineFill2.
                backing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : "#FFDE6C00".FromHexToBrush(), new Pen(null, 0), rootGeometries[2]));
                if (!IsQuickAccessAbove || !IsParentQuickAccess)
                    backing.Children.Add(new GeometryDrawing("#FFF8DB8F".FromHexToBrush(), new Pen(null, 0), rootGeometries[3]));

                // The drawing is delivered through Fill. With Stretch.Uniform, the drawing's
                // bounds are scaled to fit the returned square while keeping their proportions, so
                // both coordinate sets fill an IconSize square.
                DrawingBrush brush = null;

                // With no usable Fill yet (null, another brush type or a frozen brush) a new
                // uniformly stretched brush is made. Otherwise the existing DrawingBrush is
                // reused.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen) brush = new DrawingBrush { Drawing = backing, Stretch = Stretch.Uniform };
                else {
                    // Reading FillProperty directly returns the same unfrozen DrawingBrush that is
                    // already set. Only its Drawing is replaced, so the brush object stays the
                    // same.
                    brush = (DrawingBrush)GetValue(FillProperty);
                    brush.Drawing = backing;
                }
                // Assigning the brush back makes a newly created brush take effect. For a reused
                // brush it stores the same instance again.
                SetValue(FillProperty, brush);
                // For the default IconSize of 16 this is a 16 by 16 square from the origin. Its
                // interior is what Fill paints, and any Stroke would outline this square, not the
                // icon's shapes.
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

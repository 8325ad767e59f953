/*
 * Draws a small link icon as a WPF shape whose fill depends on where the icon sits under a Fluent
 * ribbon. When the element loads, it walks up to twelve ancestors. Finding a QuickAccessMenuItem
 * sets IsParentQuickAccess, and finding a Ribbon binds IsQuickAccessAbove to that ribbon's
 * ShowQuickAccessToolBarAboveRibbon setting. All six registered dependency properties share one
 * change callback, which repaints and raises PropertyChanged. Whenever WPF asks for
 * DefiningGeometry, three path figures are built into a DrawingBrush stored in Fill, and an
 * IconSize square is returned for that brush to paint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Fluent;
using System.Runtime.CompilerServices;

namespace RibbonTests.Icons
{
    /// <summary>
    /// Raises PropertyChanged for every dependency property change, on top of the usual dependency
    /// property notifications, so listeners of either kind see the same changes.
    /// </summary>
    public class LinksIcon : System.Windows.Shapes.Shape, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Brush for the icon in its normal state. It defaults to null, and a null brush in the
        /// GeometryDrawing paints nothing, so the icon stays invisible until this is set or the
        /// QuickAccessFill case applies.
        /// </summary>
        public static readonly System.Windows.DependencyProperty LineFillProperty = System.Windows.DependencyProperty.Register("LineFill", typeof(System.Windows.Media.Brush), typeof(RibbonTests.Icons.LinksIcon), new System.Windows.FrameworkPropertyMetadata(null, System.Windows.FrameworkPropertyMetadataOptions.AffectsRender, new System.Windows.PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// Side length of the square returned by DefiningGeometry, in device-independent units; the
        /// default of 16 gives a 16 by 16 icon.
        /// </summary>
        public static readonly System.Windows.DependencyProperty IconSizeProperty = System.Windows.DependencyProperty.Register("IconSize", typeof(double), typeof(RibbonTests.Icons.LinksIcon), new System.Windows.FrameworkPropertyMetadata(16d, System.Windows.FrameworkPropertyMetadataOptions.AffectsRender, new System.Windows.PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// Used instead of LineFill only when IsQuickAccessAbove and IsParentQuickAccess are both
        /// true; defaults to white.
        /// </summary>
        public static readonly System.Windows.DependencyProperty QuickAccessFillProperty = System.Windows.DependencyProperty.Register("QuickAccessFill", typeof(System.Windows.Media.Brush), typeof(RibbonTests.Icons.LinksIcon), new System.Windows.FrameworkPropertyMetadata(System.Windows.Media.Brushes.White, System.Windows.FrameworkPropertyMetadataOptions.AffectsRender, new System.Windows.PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// Normally driven by the binding made in LinksIcon_Loaded. SetBinding replaces any local
        /// value set before the ribbon is found.
        /// </summary>
        public static readonly System.Windows.DependencyProperty IsQuickAccessAboveProperty = System.Windows.DependencyProperty.Register("IsQuickAccessAbove", typeof(System.Boolean), typeof(RibbonTests.Icons.LinksIcon), new System.Windows.FrameworkPropertyMetadata(false, System.Windows.FrameworkPropertyMetadataOptions.AffectsRender, new System.Windows.PropertyChangedCallback(OnValueChanged)));
        /// <summary>
        /// Set true by the Loaded walk when a QuickAccessMenuItem is among the visited ancestors,
        /// and false when twelve iterations find nothing or the walk throws.
        /// </summary>
        public static readonly System.Windows.DependencyProperty IsParentQuickAccessProperty = System.Windows.DependencyProperty.Register("IsParentQuickAccess", typeof(System.Boolean), typeof(RibbonTests.Icons.LinksIcon), new System.Windows.FrameworkPropertyMetadata(false, System.Windows.FrameworkPropertyMetadataOptions.AffectsRender, new System.Windows.PropertyChangedCallback(OnValueChanged)));
        /// <summary>
        /// Kept as a dependency property so the flag stays on the instance across repeated Loaded
        /// events. Once true, a later walk halts at the first ancestor that is not a
        /// QuickAccessMenuItem, so a second Ribbon binding is never made.
        /// </summary>
        public static readonly System.Windows.DependencyProperty IsBoundProperty = System.Windows.DependencyProperty.Register("IsBound", typeof(System.Boolean), typeof(RibbonTests.Icons.LinksIcon), new System.Windows.FrameworkPropertyMetadata(false, System.Windows.FrameworkPropertyMetadataOptions.AffectsRender, new System.Windows.PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// CallerMemberName supplies the calling member's name when none is passed; the change
        /// callback always passes the registered property name instead.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Carries the registered dependency property name, for example "IconSize", never the CLR
        /// wrapper's caller.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        static LinksIcon()
        {
            // Makes WPF look up an implicit style keyed by this type rather than the style for
            // Shape.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonTests.Icons.LinksIcon), new System.Windows.FrameworkPropertyMetadata(typeof(RibbonTests.Icons.LinksIcon)));
        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public LinksIcon()
        {
            // With Stretch None the returned geometry keeps its own coordinates, so the painted
            // square is IconSize wide whatever size layout gives the element.
            this.Stretch = System.Windows.Media.Stretch.None;
            // Ancestors can only be found once the element is in a tree, so the search for a
            // QuickAccessMenuItem or Ribbon waits for Loaded.
            this.Loaded += LinksIcon_Loaded;
        }

        /// <summary>
        /// Runs the ForEach delegate exactly twelve times, because a return inside the delegate
        /// only ends that iteration. When p is not advanced, the next iteration tests the same
        /// object again. Example: a Parent that is a QuickAccessMenuItem whose parent is a Ribbon.
        /// Iteration 0 sets IsParentQuickAccess and moves up, iteration 1 binds to the Ribbon, and
        /// iterations 2 to 11 all take the IsBound return.
        /// </summary>
        private void LinksIcon_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // The walk starts from the logical parent, which is null for an element with none;
                // a null p is handled further down.
                System.Windows.DependencyObject p = this.Parent;
                // Becomes true when a QuickAccessMenuItem or a Ribbon is found; only the final
                // iteration reads it, to decide whether to clear IsParentQuickAccess.
                bool success = false;
                // x runs from 0 to 11 and is used only to recognise the final iteration.
                Enumerable.Range(0, 12).ToList().ForEach(delegate (int x)
                {
                    // This test comes before the Ribbon and IsBound tests, so a
                    // QuickAccessMenuItem is still recorded after the binding exists.
                    if (p is QuickAccessMenuItem)
                    {
                        // A chained assignment sets both the local flag and the dependency
                        // property to true.
                        success = IsParentQuickAccess = true;
                        // If stepping up throws, the catch retries through the visual tree. An
                        // exception from that retry leaves ForEach and reaches the outer catch.
                        try
                        {
                            // Control and Grid ancestors are followed through their logical
                            // Parent; any other object is followed through VisualTreeHelper.
                            if (p is global::System.Windows.Controls.Control)
                            {
                                p = (p as global::System.Windows.Controls.Control).Parent;
                            }
                            else if (p is global::System.Windows.Controls.Grid)
                            {
                                p = (p as global::System.Windows.Controls.Grid).Parent;
                            }
                            else
                            {
                                p = global::System.Windows.Media.VisualTreeHelper.GetParent(p);
                            }
                        }
                        catch { p = global::System.Windows.Media.VisualTreeHelper.GetParent(p); }
                    }
                    else if (p is Ribbon && !IsBound)
                    {
                        // Makes IsQuickAccessAbove follow the ribbon's
                        // ShowQuickAccessToolBarAboveRibbon. The colour then switches with the
                        // toolbar position, but only for an icon that is also inside a quick
                        // access menu item.
                        System.Windows.Data.Binding b = new System.Windows.Data.Binding();
                        b.Source = p;
                        b.Path = new System.Windows.PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                        this.SetBinding(LinksIcon.IsQuickAccessAboveProperty, b);
                        IsBound = true;
                        // p is not advanced here, so the next iteration meets the same Ribbon with
                        // IsBound now true and returns, as does every later iteration.
                        success = true;
                    }
                    else if (IsBound) return;
                    else if (x == Enumerable.Range(0, 12).Max() && !success) IsParentQuickAccess = false;
                    else
                    {
                        // Past the root, p stays null and each iteration before x reaches 11
                        // returns here. At x = 11, IsParentQuickAccess is cleared if nothing was
                        // found.
                        if (p == null) return;
                        try
                        {
                            if (p is global::System.Windows.Controls.Control)
                            {
                                p = (p as global::System.Windows.Controls.Control).Parent;
                            }
                            else if (p is global::System.Windows.Controls.Grid)
                            {
                                p = (p as global::System.Windows.Controls.Grid).Parent;
                            }
                            else
                            {
                                p = global::System.Windows.Media.VisualTreeHelper.GetParent(p);
                            }
                        }
                        catch { p = global::System.Windows.Media.VisualTreeHelper.GetParent(p); }
                    }
                });
            }
            catch
            {
                // Any exception from the walk marks the icon as outside a quick access menu; a
                // binding made before the throw stays in place.
                IsParentQuickAccess = false;
            }
        }

        /// <summary>
        /// XAML and bindings set the dependency property directly, so any logic added to these
        /// wrappers would be bypassed.
        /// </summary>
        public System.Windows.Media.Brush LineFill
        {
            get
            {
                return (System.Windows.Media.Brush)this.GetValue(LineFillProperty);
            }
            set
            {
                this.SetValue(LineFillProperty, value);
            }
        }

        public double IconSize
        {
            get
            {
                return (double)this.GetValue(IconSizeProperty);
            }
            set
            {
                this.SetValue(IconSizeProperty, value);
            }
        }

        public System.Windows.Media.Brush QuickAccessFill
        {
            get
            {
                return (System.Windows.Media.Brush)this.GetValue(QuickAccessFillProperty);
            }
            set
            {
                this.SetValue(QuickAccessFillProperty, value);
            }
        }

        public bool IsQuickAccessAbove
        {
            get
            {
                return (bool)this.GetValue(IsQuickAccessAboveProperty);
            }
            set
            {
                this.SetValue(IsQuickAccessAboveProperty, value);
            }
        }

        public bool IsParentQuickAccess
        {
            get
            {
                return (bool)this.GetValue(IsParentQuickAccessProperty);
            }
            set
            {
                this.SetValue(IsParentQuickAccessProperty, value);
            }
        }

        /// <summary>
        /// Only the Loaded walk sets this; it is read to guard against binding to the Ribbon twice.
        /// </summary>
        private bool IsBound
        {
            get
            {
                return (bool)this.GetValue(IsBoundProperty);
            }
            set
            {
                this.SetValue(IsBoundProperty, value);
            }
        }

        /// <summary>
        /// Every registered property shares this callback. PropertyChanged is raised with the
        /// changed property's name.
        /// </summary>
        private static void OnValueChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            (d as RibbonTests.Icons.LinksIcon).InvalidateVisual();
            (d as RibbonTests.Icons.LinksIcon).OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                try
                {
                    System.Windows.DependencyObject p = VisualTreeHelper.GetParent(d as RibbonTests.Icons.LinksIcon);
                    bool success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(delegate (int x)
                    {
                        if (p is QuickAccessMenuItem)
                            success = (d as RibbonTests.Icons.LinksIcon).IsParentQuickAccess = true;
                        else if (p is Fluent.Ribbon && !(d as RibbonTests.Icons.LinksIcon).IsBound)
                        {
                            System.Windows.Data.Binding b = new System.Windows.Data.Binding();
                            b.Source = p;
                            b.Path = new System.Windows.PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                            (d as RibbonTests.Icons.LinksIcon).SetBinding(LinksIcon.IsQuickAccessAboveProperty, b);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success) (d as RibbonTests.Icons.LinksIcon).IsParentQuickAccess = false;
                        else p = global::System.Windows.Media.VisualTreeHelper.GetParent(p);
                    });
                }
                catch
                {
                    (d as RibbonTests.Icons.LinksIcon).IsParentQuickAccess = false;
                }
            }
            (d as RibbonTests.Icons.LinksIcon).InvalidateVisual();
            (d as RibbonTests.Icons.LinksIcon).OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Rebuilds the icon drawing on every call and stores it in Fill, then returns only a plain
        /// square. The visible icon therefore comes entirely from the brush painting that square.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                // The three figures share one coordinate space. Only their relative placement
                // matters, because the brush rescales their combined bounds.
                PathFigure pathFigure1 = new PathFigure();
                pathFigure1.StartPoint = new Point(3, 28);
                pathFigure1.IsClosed = true;
                ArcSegment arc1 = new ArcSegment(new Point(3, 24), new Size(3, 3), 0, false, SweepDirection.Clockwise, true);
                LineSegment line1 = new LineSegment(new Point(6, 21), true);
                ArcSegment arc2 = new ArcSegment(new Point(7, 22), new Size(.5, .5), 0, false, SweepDirection.Clockwise, true);
                LineSegment line2 = new LineSegment(new Point(4, 25), true);
                ArcSegment arc3 = new ArcSegment(new Point(4, 27), new Size(1.4, 1.4), 0, false, SweepDirection.Counterclockwise, true);
                ArcSegment arc4 = new ArcSegment(new Point(6, 27), new Size(1.4, 1.4), 0, false, SweepDirection.Counterclockwise, true);
                LineSegment line3 = new LineSegment(new Point(9, 24), true);
                ArcSegment arc5 = new ArcSegment(new Point(10, 25), new Size(.5, .5), 0, false, SweepDirection.Clockwise, true);
                LineSegment line4 = new LineSegment(new Point(7, 28), true);
                ArcSegment arc6 = new ArcSegment(new Point(3, 28), new Size(3, 3), 0, false, SweepDirection.Clockwise, true);
                List<PathSegment> path = new List<PathSegment>()
                {
                    arc1, line1, arc2, line2, arc3, arc4, line3, arc5, line4, arc6
                };
                pathFigure1.Segments = new PathSegmentCollection(path);

                // A narrow closed bar from (7.5, 22.5) to (11.5, 18.5) with half-unit rounded
                // ends, lying between the other two figures.
                PathFigure pathFigure2 = new PathFigure();
                pathFigure2.StartPoint = new Point(7.5, 22.5);
                pathFigure2.IsClosed = true;
                LineSegment line5 = new LineSegment(new Point(11.5, 18.5), true);
                ArcSegment arc7 = new ArcSegment(new Point(12.5, 19.5), new Size(.5, .5), 0, false, SweepDirection.Clockwise, true);
                LineSegment line6 = new LineSegment(new Point(8.5, 23.5), true);
                ArcSegment arc8 = new ArcSegment(new Point(7.5, 22.5), new Size(.5, .5), 0, false, SweepDirection.Clockwise, true);
                List<PathSegment> path2 = new List<PathSegment>()
                {
                    line5, arc7, line6, arc8
                };
                pathFigure2.Segments = new PathSegmentCollection(path2);

                // This figure mirrors the first across the line y = x + 11, mapping (x, y) to (y -
                // 11, x + 11). For example, (3, 28) maps to (17, 14) and (6, 21) to (10, 17),
                // which is why every sweep direction is reversed.
                PathFigure pathFigure3 = new PathFigure();
                pathFigure3.StartPoint = new Point(17, 14);
                pathFigure3.IsClosed = true;
                ArcSegment arc9 = new ArcSegment(new Point(13, 14), new Size(3, 3), 0, false, SweepDirection.Counterclockwise, true);
                LineSegment line7 = new LineSegment(new Point(10, 17), true);
                ArcSegment arc10 = new ArcSegment(new Point(11, 18), new Size(.5, .5), 0, false, SweepDirection.Counterclockwise, true);
                LineSegment line8 = new LineSegment(new Point(14, 15), true);
                ArcSegment arc11 = new ArcSegment(new Point(16, 15), new Size(1.4, 1.4), 0, false, SweepDirection.Clockwise, true);
                ArcSegment arc12 = new ArcSegment(new Point(16, 17), new Size(1.4, 1.4), 0, false, SweepDirection.Clockwise, true);
                LineSegment line9 = new LineSegment(new Point(13, 20), true);
                ArcSegment arc13 = new ArcSegment(new Point(14, 21), new Size(.5, .5), 0, false, SweepDirection.Counterclockwise, true);
                LineSegment line10 = new LineSegment(new Point(17, 18), true);
                ArcSegment arc14 = new ArcSegment(new Point(17, 14), new Size(3, 3), 0, false, SweepDirection.Counterclockwise, true);
                List<PathSegment> path3 = new List<PathSegment>()
                {
                    arc9, line7, arc10, line8, arc11, arc12, line9, arc13, line10, arc14
                };
                pathFigure3.Segments = new PathSegmentCollection(path3);

                // QuickAccessFill is chosen only when both flags are true. For example,
                // IsQuickAccessAbove true with IsParentQuickAccess false still uses LineFill. A
                // pen with no brush and zero thickness draws no outline.
                GeometryDrawing linkGeometry =
                    new GeometryDrawing(!(IsQuickAccessAbove && IsParentQuickAccess) ? LineFill : QuickAccessFill, new Pen(null, 0), new PathGeometry(new List<PathFigure>() { pathFigure1, pathFigure2, pathFigure3 }));

                // A frozen brush cannot be changed, and a brush of another type has no Drawing to
                // swap, so both cases get a new brush. A null Fill also takes this branch without
                // IsFrozen being read. Uniform stretch fits the drawing's bounds into the square
                // without distortion.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen)
                    this.SetValue(System.Windows.Shapes.Shape.FillProperty,
                        new System.Windows.Media.DrawingBrush()
                        {
                            Drawing = linkGeometry,
                            Stretch = Stretch.Uniform
                        });
                else
                {
                    // Fill is an unfrozen DrawingBrush here; any other Fill got a new brush above.
                    // The existing brush is reused, and only its Drawing is replaced.
                    DrawingBrush d = (DrawingBrush)this.GetValue(System.Windows.Shapes.Shape.FillProperty);
                    // Changing Drawing on the unfrozen brush updates that brush in place.
                    d.Drawing = linkGeometry;
                    this.SetValue(System.Windows.Shapes.Shape.FillProperty, d);
                }

                // The square from (0, 0) to (IconSize, IconSize) is the area Fill paints; at the
                // default size of 16 the icon covers 16 by 16 units.
                return new RectangleGeometry(new System.Windows.Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

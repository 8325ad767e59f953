/*
 * Draws a picture icon as a WPF Shape whose visible content is a DrawingBrush built from vector
 * parts, with one coordinate set for 16 units and another for any other IconSize. Every dependency
 * property shares one change callback that redraws and raises PropertyChanged. On Loaded, the icon
 * walks up to twelve ancestors to learn whether it sits in a Fluent QuickAccessMenuItem, and it
 * binds IsQuickAccessAbove to the first Fluent Ribbon it finds. When both flags are true,
 * DefiningGeometry cuts parts out of each other and paints with QuickAccessFill instead of the
 * line brushes. The assembly attributes map the four RibbonTests namespaces onto one XAML
 * namespace.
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
[assembly:System.Windows.Markup.XmlnsDefinitionAttribute("http://schemas.fluent.ribbon.com/2011/ribbon", "RibbonTests.Icons")]
[assembly:System.Windows.Markup.XmlnsDefinitionAttribute("http://schemas.fluent.ribbon.com/2011/ribbon", "RibbonTests.Dialogs")]
[assembly:System.Windows.Markup.XmlnsDefinitionAttribute("http://schemas.fluent.ribbon.com/2011/ribbon", "RibbonTests.Controls")]
[assembly:System.Windows.Markup.XmlnsDefinitionAttribute("http://schemas.fluent.ribbon.com/2011/ribbon", "RibbonTests")]

namespace RibbonTests.Icons
{
    /// <summary>
    /// The shape's outline is only an IconSize square. The picture comes from the DrawingBrush that
    /// DefiningGeometry stores in Fill.
    /// </summary>
    public class ChangePictureIcon : Shape, INotifyPropertyChanged
    {
        /// <summary>
        /// Main brush for the frame, the first filled path and the ellipse. QuickAccessFill
        /// replaces it in the quick access above state. With the null default, those parts paint
        /// nothing until a style or caller sets it.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty = DependencyProperty.Register
        ("LineFill", typeof (Brush), typeof (ChangePictureIcon),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender,
            OnValueChanged));

        /// <summary>
        /// Fills the inner rectangle and is drawn only outside the quick access above state.
        /// </summary>
        public static readonly DependencyProperty LineFill2Property = DependencyProperty.Register
        ("LineFill2", typeof (Brush), typeof (ChangePictureIcon),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender,
            OnValueChanged));

        /// <summary>
        /// Fills the second filled path, which has two figures, and is likewise skipped in the
        /// quick access above state.
        /// </summary>
        public static readonly DependencyProperty LineFill3Property = DependencyProperty.Register
        ("LineFill3", typeof (Brush), typeof (ChangePictureIcon),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender,
            OnValueChanged));

        /// <summary>
        /// Picks between two coordinate sets. Only exactly 16 selects the small layout. Any other
        /// value, such as 24, uses the 32-unit coordinates, while the returned square still
        /// measures 24 by 24.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register
        ("IconSize", typeof (double), typeof (ChangePictureIcon),
            new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender,
            OnValueChanged));

        /// <summary>
        /// White by default. It paints the frame, the first path and the ellipse, and becomes the
        /// pen for the open curve, whenever IsQuickAccessAbove and IsParentQuickAccess are both
        /// true.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty = DependencyProperty.Register("QuickAccessFill", typeof(Brush), typeof(ChangePictureIcon),
        new FrameworkPropertyMetadata(Brushes.White, System.Windows.FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Normally driven by the binding made in the Loaded handler. A local value set before that
        /// binding is replaced when the binding is applied.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty = DependencyProperty.Register("IsQuickAccessAbove", typeof(bool), typeof(ChangePictureIcon),
        new FrameworkPropertyMetadata(false, System.Windows.FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Set true when the Loaded walk meets a QuickAccessMenuItem, and false when the walk ends
        /// without success or throws. It changes the drawing only together with IsQuickAccessAbove.
        /// </summary>
        public static readonly DependencyProperty IsParentQuickAccessProperty = DependencyProperty.Register("IsParentQuickAccess", typeof(bool), typeof(ChangePictureIcon),
        new FrameworkPropertyMetadata(false, System.Windows.FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Prevents a second binding when Loaded fires again. Once it is true, walk steps that
        /// match neither case return at once.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty = DependencyProperty.Register("IsBound", typeof(bool), typeof(ChangePictureIcon),
        new FrameworkPropertyMetadata(false, System.Windows.FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// OnValueChanged passes the registered name explicitly, and each registered name equals
        /// its CLR wrapper's name. Listeners therefore see, for example, "LineFill" rather than the
        /// caller's name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shared callback for all eight properties. The cast succeeds because each property is
        /// registered with this type as owner.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ChangePictureIcon).InvalidateVisual();
            (d as ChangePictureIcon).OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
                    if (e.NewValue != null)
            {
            /* Ugly implmentation since i dont know a better method to determine the parent. The reason it needed is reversed states. When there is a QuickAccessMenuItem, its normal. Else its reversed (Closed -> Icon appear opened and so on) */
            try
            {
                DependencyObject p = VisualTreeHelper.GetParent(d as ChangePictureIcon);

                bool success = false;
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    if (p is Fluent.QuickAccessMenuItem)
                        success = (d as ChangePictureIcon).IsParentQuickAccess = true;
                    else if ((p is Fluent.Ribbon) && !(d as ChangePictureIcon).IsBound)
                    {
                        var binding = new Binding();
                        binding.Source = p;
                        binding.Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                        (d as ChangePictureIcon).SetBinding(IsQuickAccessAboveProperty, binding);
                    }
                    else if (x == Enumerable.Range(0, 12).Max() && !success)
                        (d as ChangePictureIcon).IsParentQuickAccess = false;
                    else
                        p = VisualTreeHelper.GetParent(p);
                });
            }
            catch
            {
                (d as ChangePictureIcon).IsParentQuickAccess = false;
            }
            }
        }

        /// <summary>
        /// Makes the control look up a style keyed by its own type rather than by Shape's.
        /// </summary>
        static ChangePictureIcon() => DefaultStyleKeyProperty.OverrideMetadata(typeof(ChangePictureIcon), new FrameworkPropertyMetadata(typeof(ChangePictureIcon)));
        public ChangePictureIcon()
        {
            // Keeps the shape from scaling its square geometry to the available space.
            Stretch = Stretch.None;
            // Ancestry is read on Loaded because in the constructor the element has no parent yet.
            Loaded += ChangePictureIcon_Loaded;
        }

        /// <summary>
        /// Walks at most twelve steps upward. A menu item sets IsParentQuickAccess and the walk
        /// continues past it. The first Ribbon gets bound and later steps do nothing. Reaching the
        /// last step with neither found clears IsParentQuickAccess. A return inside the lambda only
        /// skips to the next step; it does not leave the loop.
        /// </summary>
        private void ChangePictureIcon_Loaded(object sender, RoutedEventArgs e)
        {
            /* Ugly implmentation since i dont know a better method to determine the parent. The reason it needed is reversed states. When there is a QuickAccessMenuItem, its normal. Else its reversed (Closed -> Icon appear opened and so on) */
            try
            {
                // Starts from the logical parent. If that is null, every step returns early until
                // the last one, which clears IsParentQuickAccess.
                DependencyObject p = Parent;

                bool success = false;
                // Range(0, 12) yields steps 0 to 11, so the last-step test below compares against
                // 11.
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    if (p is Fluent.QuickAccessMenuItem)
                    { success = IsParentQuickAccess = true;
                        // Advances past the menu item so the same walk can still reach the Ribbon
                        // and bind the toolbar position.
                        try
                        {
                            // Prefers the logical parent for controls and grids and uses the
                            // visual parent for other elements. If the lookup throws, the visual
                            // parent is tried, and an exception from that goes to the outer catch.
                            if (p is Control)
                                p = (p as Control).Parent;
                            else if (p is Grid)
                                p = (p as Grid).Parent;
                            else p = VisualTreeHelper.GetParent(p);
                        }
                        catch { p = VisualTreeHelper.GetParent(p); }
                    }
                    else if ((p is Fluent.Ribbon) && !IsBound)
                    {
                        // With the ribbon as source, the icon follows later changes of the toolbar
                        // position and redraws through OnValueChanged.
                        var binding = new Binding();
                        binding.Source = p;
                        binding.Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                        SetBinding(IsQuickAccessAboveProperty, binding);
                        // p is not advanced here, so later steps see the same Ribbon with IsBound
                        // true and take the early return below.
                        IsBound = true;
                        success = true;
                    }
                    else
                    {
                        // After the first binding, steps that match neither case return without
                        // advancing p. A later Loaded event therefore leaves both flags alone
                        // unless the immediate parent is a menu item.
                        if (IsBound)
                            return;

                        // Only step 11, with no menu item or ribbon found, clears the flag.
                        // Earlier steps keep walking.
                        if (x == Enumerable.Range(0, 12).Max() && !success)
                            IsParentQuickAccess = false;
                        else
                        {
                            // A null ancestor means the top of the tree was passed. The remaining
                            // steps idle until the last one.
                            if (p == null)
                                return;

                            try
                            {
                                if (p is Control)
                                    p = (p as Control).Parent;
                                else if (p is Grid)
                                    p = (p as Grid).Parent;
                                else p = VisualTreeHelper.GetParent(p);
                            }
                            catch { p = VisualTreeHelper.GetParent(p); }
                        }
                    }
                });
            }
            catch
            {
                // Any exception during the walk, including one raised while binding, ends it and
                // treats the icon as outside a quick access item.
                IsParentQuickAccess = false;
            }
        }

        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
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

        public Brush LineFill3
        {
            get => (Brush)GetValue(LineFill3Property);
            set => SetValue(LineFill3Property, value);
        }

        public Brush QuickAccessFill
        {
            get { return (Brush)GetValue(QuickAccessFillProperty); }
            set { SetValue(QuickAccessFillProperty, value); }
        }

        public bool IsQuickAccessAbove
        {
            get { return (bool)GetValue(IsQuickAccessAboveProperty); }
            set { SetValue(IsQuickAccessAboveProperty, value); }
        }

        public bool IsParentQuickAccess
        {
            get { return (bool)GetValue(IsParentQuickAccessProperty); }
            set { SetValue(IsParentQuickAccessProperty, value); }
        }

        /// <summary>
        /// The wrapper is private, but the registered property itself stays public.
        /// </summary>
        bool IsBound
        {
            get { return (bool)GetValue(IsBoundProperty); }
            set { SetValue(IsBoundProperty, value); }
        }

        /// <summary>
        /// Rebuilds the whole drawing on every call and stores it in Fill as a side effect. It
        /// returns only a square for the shape to fill.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                DrawingGroup drawingGroup = new DrawingGroup();
                // With a null brush and zero width, the filled parts get no outline. Only part 5
                // is drawn with a real pen.
                Pen pen = new Pen(null, 0);

                // Seven parts indexed by position, which the code below relies on. Part 0 is the
                // outer frame and part 1 the inner rectangle, inset by one unit on each side: at
                // 16, the frame spans x 0 to 16 and y 2.75 to 13.75, and the inner rectangle x 1
                // to 15 and y 3.75 to 12.75. Parts 2 and 3 are filled paths, 4 is the ellipse and
                // 5 is an open curve. Part 6 is a closed arc figure, never drawn itself and used
                // only as a cut-out. Reordering the entries changes which brush paints what.
                List<System.Windows.Media.Geometry> geometries = new List<System.Windows.Media.Geometry>
                {
                    new System.Windows.Media.RectangleGeometry
                    (IconSize == 16 ? new System.Windows.Rect(0, 2.75, 16, 11) : new System.Windows.Rect(0, 5.5, 32, 22)),
                    new System.Windows.Media.RectangleGeometry
                    (IconSize == 16 ? new System.Windows.Rect(1, 3.75, 14, 9) : new System.Windows.Rect(1, 6.5, 30, 20)),

                    new System.Windows.Media.PathGeometry
                    (new List<System.Windows.Media.PathFigure>{ new System.Windows.Media.PathFigure
                        (IconSize == 16 ? new System.Windows.Point(1, 12.75) : new System.Windows.Point(1, 25.5), new List<System.Windows.Media.PathSegment>{ new System.Windows.Media.PolyLineSegment
                        (new List<System.Windows.Point>{ IconSize == 16 ? new System.Windows.Point(1, 8.75) : new System.Windows.Point(1, 18.5), IconSize == 16 ? new System.Windows.Point(4, 5.75) : new System.Windows.Point(8, 11.5), IconSize == 16 ? new System.Windows.Point(8.5, 10.25) : new System.Windows.Point(17, 20.5),
                        IconSize == 16 ? new System.Windows.Point(11, 7.75) : new System.Windows.Point(22, 15.5), IconSize == 16 ? new System.Windows.Point(15, 12.25) : new System.Windows.Point(31, 24.5), IconSize == 16 ? new System.Windows.Point(15, 12.75) : new System.Windows.Point(31, 26.5),
                        IconSize == 16 ? new System.Windows.Point(1, 12.75) : new System.Windows.Point(1, 26.5)}, true) }, true)}),
                 
                    new System.Windows.Media.PathGeometry
                    (new List<System.Windows.Media.PathFigure>{ new System.Windows.Media.PathFigure
                        (IconSize == 16 ? new System.Windows.Point(1, 12.75) : new System.Windows.Point(1, 26.5), new List<System.Windows.Media.PathSegment>{ new System.Windows.Media.PolyLineSegment
                        (new List<System.Windows.Point>{ IconSize == 16 ? new System.Windows.Point(1, 9.25) : new System.Windows.Point(1, 19.5), IconSize == 16 ? new System.Windows.Point(4, 6.25) : new System.Windows.Point(8, 12.5), IconSize == 16 ? new System.Windows.Point(7.5, 9.75) : new System.Windows.Point(15, 19.5),
                        IconSize == 16 ? new System.Windows.Point(11, 12.75) : new System.Windows.Point(22, 26.5) }, true) }, true),
                        new PathFigure
                        (IconSize == 16 ? new System.Windows.Point(8.75, 10.5) : new System.Windows.Point(17.5, 21), new List<System.Windows.Media.PathSegment>{ new System.Windows.Media.PolyLineSegment
                        (IconSize == 16
                            ? new List<System.Windows.Point>{ new System.Windows.Point(11, 8.25), new System.Windows.Point(15, 12.75), new System.Windows.Point(11.5, 12.75) }
                            : new List<System.Windows.Point>{ new System.Windows.Point(22, 16.5), new System.Windows.Point(27, 21.5), new System.Windows.Point(31, 25.5), new System.Windows.Point(31, 26.5), new System.Windows.Point(23, 26.5) }, true) }, true)}),  

                    IconSize == 16 ? new System.Windows.Media.EllipseGeometry(new System.Windows.Point(12.5, 5.75), 1, 1) : new System.Windows.Media.EllipseGeometry(new System.Windows.Point(25, 11.5), 2, 2),
                    new System.Windows.Media.PathGeometry
                        (new List<System.Windows.Media.PathFigure>{ new System.Windows.Media.PathFigure
                        (IconSize == 16 ? new System.Windows.Point(2.5, 9) : new System.Windows.Point(5, 18), new List<System.Windows.Media.PathSegment>{ new System.Windows.Media.BezierSegment
                        (IconSize == 16 ? new System.Windows.Point(-1, 11) : new System.Windows.Point(-2, 22), IconSize == 16 ? new System.Windows.Point(0, 13.75) : new System.Windows.Point(0, 27.5),
                        IconSize == 16 ? new System.Windows.Point(4, 13.5) : new System.Windows.Point(8, 27), true ), new System.Windows.Media.PolyLineSegment
                        (new List<System.Windows.Point>{ IconSize == 16 ? new System.Windows.Point(5, 13.75) : new System.Windows.Point(10, 27), IconSize == 16 ? new System.Windows.Point(3, 12) : new System.Windows.Point(6, 24),
                        IconSize == 16 ? new System.Windows.Point(5, 13.75) : new System.Windows.Point(10, 27), IconSize == 16 ? new System.Windows.Point(3, 15) : new System.Windows.Point(6, 30),
                        IconSize == 16 ? new System.Windows.Point(5, 13.75) : new System.Windows.Point(10, 27), IconSize == 16 ? new System.Windows.Point(4.5, 13.75) : new System.Windows.Point(9, 27)}, true) }, false)}),

                    new System.Windows.Media.PathGeometry
                        (new List<System.Windows.Media.PathFigure>{ new System.Windows.Media.PathFigure
                        (IconSize == 16 ? new System.Windows.Point(3, 7.5) : new System.Windows.Point(5.5, 16.5), new List<System.Windows.Media.PathSegment>{ new System.Windows.Media.ArcSegment
                         (new System.Windows.Point(-3, IconSize == 16 ? 16 : 32), IconSize == 16 ? new System.Windows.Size(6, 8.5) : new System.Windows.Size(8.5, 15.5),
                         0, false, System.Windows.Media.SweepDirection.Counterclockwise, true), new System.Windows.Media.LineSegment
                            (IconSize == 16 ? new System.Windows.Point(7, 13.75) : new System.Windows.Point(12, 27), true) }, true) })
                };

                // In the quick access above state the icon becomes a one-brush silhouette. The
                // frame is hollowed by removing the inner rectangle, part 3 is removed from part
                // 2, and the arc figure is cut from both, so it shows as a gap.
                if (IsQuickAccessAbove && IsParentQuickAccess)
                {
                    // Exclude keeps the first operand minus the second, so the nesting removes
                    // part 1 and then part 6 from part 0.
                    Geometry g = new CombinedGeometry(GeometryCombineMode.Exclude, new CombinedGeometry(GeometryCombineMode.Exclude, geometries[0], geometries[1]),
                                geometries[6]);

                    Geometry b = new CombinedGeometry(GeometryCombineMode.Exclude, new CombinedGeometry(GeometryCombineMode.Exclude, geometries[2], geometries[3]),
                                geometries[6]);

                    
                    // Replacing parts in place keeps the indices the drawing steps below use.
                    // Parts 1 and 3 stay in the list but are not drawn in this state.
                    geometries[0] = g;
                    geometries[2] = b;
                }

                // Children draw in order, so in the normal state the inner rectangle added next
                // paints over the frame, and part 3 over part 2.
                drawingGroup.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, pen, geometries[0]));
                if (!IsParentQuickAccess || !IsQuickAccessAbove) drawingGroup.Children.Add(new GeometryDrawing(LineFill2, pen, geometries[1]));
                drawingGroup.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, pen, geometries[2]));
                if (!IsParentQuickAccess || !IsQuickAccessAbove) drawingGroup.Children.Add(new GeometryDrawing(LineFill3, pen, geometries[3]));
                drawingGroup.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, pen, geometries[4]));
                // The curve is stroked, not filled: it has a null brush and a pen made by the
                // ToPen extension, from DodgerBlue normally and from QuickAccessFill in the quick
                // access above state.
                drawingGroup.Children.Add(new GeometryDrawing(null, (IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.DodgerBlue).ToPen(), geometries[5]));

                DrawingBrush drawingBrush = null;
                // A frozen brush cannot be modified, and any other Fill type has no Drawing to
                // swap, so both cases get a new DrawingBrush. Otherwise the existing unfrozen
                // DrawingBrush is reused and only its Drawing is replaced.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen)
                    drawingBrush = new DrawingBrush { Drawing = drawingGroup, Stretch = Stretch.None };
                else
                {
                    drawingBrush = (DrawingBrush)GetValue(FillProperty);
                    drawingBrush.Drawing = drawingGroup;
                }
                // Writing Fill here sets it as a local value, which takes precedence over a Fill
                // supplied by a style.
                SetValue(FillProperty, drawingBrush);

                // Only this square defines the shape's area. Its size follows IconSize even when
                // the drawing used the 32-unit coordinates.
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

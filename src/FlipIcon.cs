/*
 * Draws a flip icon as a WPF Shape whose geometry is only an IconSize square. The visible paths go
 * into a DrawingBrush that the DefiningGeometry getter stores in Fill each time it is read. On
 * load, the icon climbs its ancestors to flag whether it sits in a Fluent QuickAccessMenuItem. On
 * reaching the Fluent Ribbon, it binds IsQuickAccessAbove to the Ribbon's
 * ShowQuickAccessToolBarAboveRibbon. When both flags are true, one QuickAccessFill path is drawn;
 * otherwise LineFill and LineFill2 are used, and a vertical FlipState turns the drawing a quarter
 * turn. Every registered property redraws the control when it changes.
 */
namespace RibbonTests.Icons {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using RibbonTests.ExtensionMethods;

    public class FlipIcon : Shape, INotifyPropertyChanged {
        static FlipIcon() {
            // Points the default style key at FlipIcon, so a theme style keyed on this type is
            // looked up instead of the one for Shape.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlipIcon), new FrameworkPropertyMetadata(typeof(FlipIcon)));
        }

        public FlipIcon() {
            // Stretch needed when pasting icon
            Stretch = Stretch.None;
            // Ancestor detection waits for Loaded because the icon's parents are only known once
            // it has been placed in a tree.
            Loaded += FlipIcon_Loaded;
        }

        /// <summary>
        /// Walks up at most 12 ancestors, one per pass. A return inside the ForEach lambda only
        /// skips that pass, so the loop always runs all 12 times.
        /// </summary>
        private void FlipIcon_Loaded(object sender, RoutedEventArgs e) {
            // Find top parent for quick access binding detection
            try {
                // Starts from the logical parent, which can be null. In that case no branch
                // matches, and only the last-pass reset can run.
                DependencyObject parent = Parent;
                bool success = false;
                // x runs from 0 to 11, and the last-pass check below compares it with Range(0,
                // 12).Max(), which is 11.
                Enumerable.Range(0, 12).ToList().ForEach(x => {
                    if (parent is Fluent.QuickAccessMenuItem) {
                        // Setting success prevents the last-pass reset. The walk keeps climbing so
                        // that a Ribbon further up can still be bound.
                        success = IsParentQuickAccess = true;
                        // Move up much higher in tree to get correct IconSize value - omit - span causing crash here
                        try {
                            // Control and Grid ancestors are left through their logical Parent and
                            // anything else through the visual tree. If this throws, the catch
                            // falls back to VisualTreeHelper.GetParent, and an exception there
                            // escapes to the outer catch.
                            if (parent is Control) parent = (parent as Control).Parent;
                            else if (parent is Grid) parent = (parent as Grid).Parent;
                            else parent = VisualTreeHelper.GetParent(parent);
                        } catch {
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                    } else if (parent is Fluent.Ribbon && !IsBound) {
                        // The binding source is the Ribbon instance itself, so IsQuickAccessAbove
                        // keeps following ShowQuickAccessToolBarAboveRibbon whenever that setting
                        // changes.
                        Binding quickAccessAboveBinding = new Binding() { Source = parent, Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty) };
                        SetBinding(IsQuickAccessAboveProperty, quickAccessAboveBinding);
                        // This also ends the walk: parent is not advanced here, so each remaining
                        // pass lands on the Ribbon again, drops into the else branch and returns
                        // at the IsBound check.
                        IsBound = true;
                        success = true;
                    } else {
                        // IsBound is stored on the element, so on a later Loaded event other
                        // ancestors are never climbed, and only a menu item reached before any
                        // other ancestor is still detected.
                        if (IsBound) return;
                        // Reached only on pass 11 while unbound and with no menu item or Ribbon
                        // found; it then resets the flag to false.
                        if (x == Enumerable.Range(0, 12).Max() && !success) IsParentQuickAccess = false;
                        else {
                            // Once the climb passes the root, parent stays null and every
                            // remaining pass does nothing.
                            if (parent == null) return;
                            try {
                                if (parent is Control) parent = (parent as Control).Parent;
                                else if (parent is Grid) parent = (parent as Grid).Parent;
                                else parent = VisualTreeHelper.GetParent(parent);
                            } catch {
                                parent = VisualTreeHelper.GetParent(parent);
                            }
                        }
                    }
                });
            } catch {
                // Any exception escaping the walk leaves IsParentQuickAccess false, even if a menu
                // item had already set it to true.
                IsParentQuickAccess = false;
            }
        }

        /// <summary>
        /// Side of the square returned as the shape's geometry; defaults to 16. The path
        /// coordinates do not scale with it.
        /// </summary>
        public double IconSize {
            get { return (double)GetValue(IconSizeProperty); }
            set { SetValue(IconSizeProperty, value); }
        }

        public Brush LineFill {
            get { return (Brush)GetValue(LineFillProperty); }
            set { SetValue(LineFillProperty, value); }
        }

        /// <summary>
        /// Brush for the triangle; when it is a SolidColorBrush, its color also tints the inner
        /// polygon.
        /// </summary>
        public Brush LineFill2 {
            get { return (Brush)GetValue(LineFill2Property); }
            set { SetValue(LineFill2Property, value); }
        }

        /// <summary>
        /// Horizontal draws the paths as laid out; any other value rotates them 90 degrees about
        /// (9, 9).
        /// </summary>
        public Orientation FlipState {
            get { return (Orientation)GetValue(FlipStateProperty); }
            set { SetValue(FlipStateProperty, value); }
        }

        /// <summary>
        /// The only fill used when both IsQuickAccessAbove and IsParentQuickAccess are true;
        /// defaults to white.
        /// </summary>
        public Brush QuickAccessFill {
            get { return (Brush)GetValue(QuickAccessFillProperty); }
            set { SetValue(QuickAccessFillProperty, value); }
        }

        public bool IsQuickAccessAbove {
            get { return (bool)GetValue(IsQuickAccessAboveProperty); }
            set { SetValue(IsQuickAccessAboveProperty, value); }
        }

        public bool IsParentQuickAccess {
            get { return (bool)GetValue(IsParentQuickAccessProperty); }
            set { SetValue(IsParentQuickAccessProperty, value); }
        }

        /// <summary>
        /// Kept as a dependency property so it survives later Loaded events and prevents the Ribbon
        /// binding from being made twice.
        /// </summary>
        private bool IsBound {
            get { return (bool)GetValue(IsBoundProperty); }
            set { SetValue(IsBoundProperty, value); }
        }

        /// <summary>
        /// Rebuilds the whole drawing on every read and stores it in Fill as a side effect. It
        /// returns only the square, so what shows is Fill painted inside that square.
        /// </summary>
        protected override Geometry DefiningGeometry {
            get {
                DrawingGroup drawingGroup = new DrawingGroup();
                // Set pen
                Pen p = new Pen(null, 0);
                // Index 0 is the outer outline, 1 an inner polygon, 2 a triangle over the top of
                // 1, and 3 the IconSize square. Only 3 depends on IconSize; the rest use fixed
                // coordinates within a 16-unit box.
                List<Geometry> geometry = new List<Geometry>() {
                    new PathGeometry(new List<PathFigure>() { new PathFigure(new Point(0.5, 8), new List<PathSegment>() { new PolyLineSegment(new List<Point>() { new Point(15, 1.5), new Point(15, 15.5), new Point(.5, 9), new Point(15, 9), new Point(15, 8), new Point(.5, 8) }, true) }, true) }),
                    new PathGeometry(new List<PathFigure>() { new PathFigure(new Point(5.6667, 7), new List<PathSegment>() { new PolyLineSegment(new List<Point>() { new Point(14, 3.1667), new Point(14, 13.8443), new Point(5.6667, 10), new Point(14, 10), new Point(14, 7) }, true) }, true) }),
                    new PathGeometry(new List<PathFigure>() { new PathFigure(new Point(5.6667, 7), new List<PathSegment>() { new PolyLineSegment(new List<Point>() { new Point(14, 3.1667), new Point(14, 7) }, true) }, true) }),
                    new RectangleGeometry(new Rect(0, 0, IconSize, IconSize)) };

                // Change source geometry when parent is qa and above ribbon
                if (IsQuickAccessAbove && IsParentQuickAccess) geometry[0] = new CombinedGeometry(GeometryCombineMode.Exclude, geometry[0], geometry[2]);

                // In the quick-access case the triangle has been cut out of the outline, and that
                // single path is all that is drawn.
                drawingGroup.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, p, geometry[0]));
                if (!IsQuickAccessAbove || !IsParentQuickAccess) {
                    // A LineFill2 that is null or not a SolidColorBrush leaves the inner polygon
                    // Transparent.
                    Color color = Colors.Transparent;
                    if (LineFill2 is SolidColorBrush brush) color = brush.Color;
                    // The inner polygon is added before the triangle, so the LineFill2 triangle is
                    // drawn on top of the tint made by ToBrush(0.5).
                    drawingGroup.Children.Add(new GeometryDrawing(color.ToBrush(0.5), p, geometry[1]));
                    drawingGroup.Children.Add(new GeometryDrawing(LineFill2, p, geometry[2]));
                }
                // Added last, over the full IconSize square, so the drawing's bounds cover the
                // whole box. With Stretch None on the brush, the paths then keep their own
                // coordinates instead of being placed by their own smaller bounds.
                drawingGroup.Children.Add(new GeometryDrawing("#00FFFFFF".FromHexToBrush(1), p, geometry[3]));
                {
                    DrawingBrush d;
                    // The first read creates the brush. Later reads reuse the existing Fill while
                    // it is an unfrozen DrawingBrush; any other Fill brush set from outside is
                    // replaced by a new one.
                    if (!(Fill is DrawingBrush) || Fill.IsFrozen) {
                        // The vertical case maps (x, y) to (18 - y, x). For example, the outline
                        // tip at (0.5, 8) moves to (10, 0.5), and the 16 square shifts to x 2 to
                        // 18.
                        d = new DrawingBrush() {
                            Drawing = FlipState == Orientation.Horizontal ? drawingGroup : new DrawingGroup() { Transform = new RotateTransform(90, 9, 9), Children = new DrawingCollection() { drawingGroup } },
                            // Dont change
                            Stretch = Stretch.None
                        };
                    } else {
                        // Keeps the same brush instance and only swaps its Drawing.
                        d = (DrawingBrush)GetValue(FillProperty);
                        d.Drawing = FlipState == Orientation.Horizontal ? drawingGroup : new DrawingGroup() { Transform = new RotateTransform(90, 9, 9), Children = new DrawingCollection() { drawingGroup } };
                    }
                    // This assignment is what gets the drawing on screen: Shape fills the returned
                    // square with this brush.
                    SetValue(FillProperty, d);
                }
                return geometry[3];
            }
        }

        /// <summary>
        /// Every property below is registered with AffectsRender and OnValueChanged, so any change
        /// redraws the icon.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty = DependencyProperty.Register("LineFill", typeof(Brush), typeof(FlipIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        public static readonly DependencyProperty LineFill2Property = DependencyProperty.Register(nameof(LineFill2), typeof(Brush), typeof(FlipIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register("IconSize", typeof(double), typeof(FlipIcon), new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        public static readonly DependencyProperty FlipStateProperty = DependencyProperty.Register("FlipState", typeof(Orientation), typeof(FlipIcon), new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        public static readonly DependencyProperty QuickAccessFillProperty =
            DependencyProperty.Register(nameof(QuickAccessFill),
            typeof(Brush),
            typeof(FlipIcon),
            new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        public static readonly DependencyProperty IsQuickAccessAboveProperty =
            DependencyProperty.Register(nameof(IsQuickAccessAbove),
            typeof(bool),
            typeof(FlipIcon),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        public static readonly DependencyProperty IsParentQuickAccessProperty =
            DependencyProperty.Register(nameof(IsParentQuickAccess),
            typeof(bool),
            typeof(FlipIcon),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        public static readonly DependencyProperty IsBoundProperty =
            DependencyProperty.Register(nameof(IsBound),
            typeof(bool),
            typeof(FlipIcon),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// With no argument, the name defaults to the calling member's name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName]string name = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Only invalidates the visual; unlike OnPropertyChanged, it raises no PropertyChanged
        /// event.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => (d as FlipIcon).InvalidateVisual();

        /// <summary>
        /// Variant of the ancestor walk that climbs only the visual tree; it does nothing when the
        /// new value is null.
        /// </summary>
        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (e.NewValue == null) return;
            try {
                DependencyObject parent = VisualTreeHelper.GetParent(d as FlipIcon);
                bool success = false;
                // Neither of the first two branches advances parent, so every later pass stays on
                // a menu item or Ribbon once one is reached. The Ribbon branch also leaves IsBound
                // false. If the climb passes the root, GetParent(null) throws, and the catch sets
                // IsParentQuickAccess to false.
                Enumerable.Range(0, 12).ToList().ForEach(x => {
                    {
                        if (parent is Fluent.QuickAccessMenuItem) success = (d as FlipIcon).IsParentQuickAccess = true;
                        else if (parent is Fluent.Ribbon && !(d as FlipIcon).IsBound) {
                            Binding quickAccessAboveBinding = new Binding() { Source = parent, Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty) };
                            (d as FlipIcon).SetBinding(IsQuickAccessAboveProperty, quickAccessAboveBinding);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success) (d as FlipIcon).IsParentQuickAccess = false;
                        else parent = VisualTreeHelper.GetParent(parent);
                    }
                });
            }
            catch {
                (d as FlipIcon).IsParentQuickAccess = false;
            }
        }
    }
}

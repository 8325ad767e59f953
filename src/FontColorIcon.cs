/*
 * Draws a font-colour icon as a WPF Shape: a letter A over a bar filled with SelectedColor, framed
 * in gray. The drawing goes into a DrawingBrush that the DefiningGeometry getter stores in Fill,
 * while the getter itself returns only an IconSize square. On load, the icon climbs its ancestors
 * to detect a Fluent QuickAccessMenuItem. On reaching the Ribbon, it binds IsQuickAccessAbove to
 * ShowQuickAccessToolBarAboveRibbon and SelectedColor to the main window's text colour picker.
 * When both quick-access flags are true, the frame and letter use QuickAccessFill. Every
 * registered property redraws the icon and raises PropertyChanged when it changes.
 */
namespace RibbonTests.Icons {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using Fluent;
    using RibbonTests.ExtensionMethods;

    public class FontColorIcon : Shape, INotifyPropertyChanged {
        static FontColorIcon() {
            // Points the default style key at FontColorIcon, so a theme style keyed on this type
            // is looked up instead of the one for Shape.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FontColorIcon), new FrameworkPropertyMetadata(typeof(FontColorIcon)));
        }

        public FontColorIcon() {
            // Stretch needed when pasting icon
            Stretch = Stretch.None;
            // Ancestor detection waits for Loaded because the icon's parents are only known once
            // it has been placed in a tree.
            Loaded += FontColorIcon_Loaded;
        }

        /// <summary>
        /// Runs exactly 12 passes, one ancestor each; a return inside the lambda ends only the
        /// current pass.
        /// </summary>
        private void FontColorIcon_Loaded(object sender, RoutedEventArgs e) {
            // Find top parent for quick access binding detection
            try {
                // Starts from the logical parent. If that is null, no branch matches, and only the
                // reset on pass 11 can run.
                DependencyObject parent = Parent;
                bool success = false;
                Enumerable.Range(0, 12).ToList().ForEach(x => {
                    if (parent is Fluent.QuickAccessMenuItem) {
                        // Setting success prevents the last-pass reset, and the walk goes on so a
                        // Ribbon further up can still be bound.
                        success = IsParentQuickAccess = true;
                        // Move up much higher in tree to get correct IconSize value - omit - span causing crash here
                        try {
                            // Control and Grid ancestors are left by their logical Parent and
                            // others by the visual tree. A throw here falls back to GetParent, and
                            // a second throw reaches the outer catch.
                            if (parent is Control) parent = (parent as Control).Parent;
                            else if (parent is Grid) parent = (parent as Grid).Parent;
                            else parent = VisualTreeHelper.GetParent(parent);
                        } catch {
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                    } else if (parent is Fluent.Ribbon && !IsBound) {
                        // The binding source is the Ribbon instance, so IsQuickAccessAbove keeps
                        // following ShowQuickAccessToolBarAboveRibbon.
                        Binding quickAccessAboveBinding = new Binding() { Source = parent, Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty) };
                        SetBinding(IsQuickAccessAboveProperty, quickAccessAboveBinding);
                        // parent is not advanced here, so every remaining pass returns at the
                        // IsBound check, which ends the walk.
                        IsBound = true;
                        success = true;
                        // Test purposes only
                        Application.Current.Dispatcher.Invoke(() => {
                            // Loaded is raised on the UI thread, so Invoke runs this at once. If
                            // the main window is not a MainWindow, the cast yields null; the
                            // resulting exception reaches the outer catch after IsBound is already
                            // true.
                            Binding textColorBinding = new Binding() { Source = (Application.Current.MainWindow as MainWindow).TextColorPicker, Path = new PropertyPath(ColorGallery.SelectedColorProperty) };
                            // SelectedColor then follows the picker's selection, and each change
                            // redraws the bar.
                            SetBinding(SelectedColorProperty, textColorBinding);
                        });
                    } else {
                        // Because IsBound persists, later Loaded events climb past no ancestor
                        // except a menu item.
                        if (IsBound) return;
                        // Reached only on pass 11 while unbound and with no menu item or Ribbon
                        // found; it resets the flag to false.
                        if (x == Enumerable.Range(0, 12).Max() && !success) IsParentQuickAccess = false;
                        else {
                            // Once past the root, parent stays null and the rest of the passes do
                            // nothing.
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
                // Any escaping exception leaves IsParentQuickAccess false, even after a menu item
                // had set it to true.
                IsParentQuickAccess = false;
            }
        }

        /// <summary>
        /// Colour of the bar under the letter; defaults to Transparent.
        /// </summary>
        public Color SelectedColor {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        /// <summary>
        /// Exactly 16 selects the small layout: a 14-unit letter and a bar from y 12. Any other
        /// value selects the large one: a 28.25-unit letter and a bar from y 24. For example, 32
        /// gives a bar 8 units tall, from y 24 to 32.
        /// </summary>
        public double IconSize {
            get { return (double)GetValue(IconSizeProperty); }
            set { SetValue(IconSizeProperty, value); }
        }

        /// <summary>
        /// Brush for the letter outside the quick-access state.
        /// </summary>
        public Brush LineFill {
            get { return (Brush)GetValue(LineFillProperty); }
            set { SetValue(LineFillProperty, value); }
        }

        /// <summary>
        /// Replaces both the gray frame and LineFill when IsQuickAccessAbove and
        /// IsParentQuickAccess are both true; defaults to white.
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
        /// Stored as a dependency property so the Ribbon binding is made once and later Loaded
        /// events stop early.
        /// </summary>
        private bool IsBound {
            get { return (bool)GetValue(IsBoundProperty); }
            set { SetValue(IsBoundProperty, value); }
        }

        /// <summary>
        /// Rebuilds the drawing on every read, stores it in Fill as a side effect and returns a
        /// fresh IconSize square. There is no rotation here, unlike the flip icon.
        /// </summary>
        protected override Geometry DefiningGeometry {
            get {
                // The text is built only so its outline geometry can be taken below.
                FormattedText text = new FormattedText("A", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), IconSize == 16 ? 14 : 28.25, LineFill);
                DrawingGroup drawingGroup = new DrawingGroup();
                Pen p = new Pen(null, 0);
                {
                    // The transparent square is added first, under everything, so the drawing's
                    // bounds span the whole box and the parts keep their coordinates under the
                    // brush's Stretch None.
                    drawingGroup.Children.Add(new GeometryDrawing(
                    "#00FFFFFF".FromHexToBrush(1),
                    p,
                    new RectangleGeometry(new Rect(0, 0, IconSize, IconSize))));
                    // Traces the band (0, 12) to (16, 16), then an inner rectangle (1, 13) to (15,
                    // 15), and back to the start. Under PathGeometry's default EvenOdd fill this
                    // leaves a one-unit frame around the bar; the large layout uses (0, 24) to
                    // (32, 32) around (1, 25) to (31, 31).
                    drawingGroup.Children.Add(new GeometryDrawing(
                    IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.Gray,
                    p,
                    new PathGeometry(new List<PathFigure>() { new PathFigure(new Point(0, IconSize == 16 ? 12 : 24),
                            new List<PathSegment>() { new PolyLineSegment(new List<Point>() {
                            new Point(IconSize, IconSize == 16 ? 12 : 24), new Point(IconSize, IconSize), new Point(0, IconSize),
                            new Point(0, IconSize == 16 ? 13 : 25), new Point(1, IconSize == 16 ? 13 : 25),
                            new Point(1, IconSize - 1), new Point(IconSize - 1, IconSize - 1),
                            new Point(IconSize - 1, IconSize == 16 ? 13 : 25), new Point(0, IconSize == 16 ? 13 : 25)
                        }, true) }, true) })));
                    // Covers the same band as the frame and is drawn after it, so the frame shows
                    // only where this brush is transparent.
                    drawingGroup.Children.Add(new GeometryDrawing(
                    SelectedColor.ToBrush(1),
                    p,
                    new PathGeometry(new List<PathFigure>() { new PathFigure(new Point(0, IconSize == 16 ? 12 : 24),
                            new List<PathSegment>() { new PolyLineSegment(new List<Point>() {
                            new Point(IconSize, IconSize == 16 ? 12 : 24), new Point(IconSize, IconSize), new Point(0, IconSize)
                        }, true) }, true) })));
                    // BuildGeometry places the top-left of the text line box at this origin. The
                    // negative y pulls the glyph up past the space above it, and the large offsets
                    // are roughly double the small ones.
                    drawingGroup.Children.Add(new GeometryDrawing(
                    IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill,
                    p,
                    text.BuildGeometry(IconSize == 16 ? new Point(3.45, -4.4) : new Point(6.9, -8.91))));
                }
                DrawingBrush defaultBrush = null;
                // The first read creates the brush. Later reads reuse the existing Fill while it
                // is an unfrozen DrawingBrush; any other Fill set from outside is replaced.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen) defaultBrush = new DrawingBrush() {
                    Drawing = drawingGroup,
                    // Dont change
                    Stretch = Stretch.None
                };
                else {
                    defaultBrush = (DrawingBrush)GetValue(FillProperty);
                    defaultBrush.Drawing = drawingGroup;
                }
                // This assignment is what gets the drawing on screen: Shape fills the returned
                // square with this brush.
                SetValue(FillProperty, defaultBrush);
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }

        /// <summary>
        /// Every property here is registered with AffectsRender and OnValueChanged, so a change
        /// both redraws and notifies.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color), typeof(FontColorIcon), new FrameworkPropertyMetadata(Colors.Transparent, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        public static readonly DependencyProperty LineFillProperty = DependencyProperty.Register("LineFill", typeof(Brush), typeof(FontColorIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register("IconSize", typeof(double), typeof(FontColorIcon), new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        public static readonly DependencyProperty QuickAccessFillProperty =
            DependencyProperty.Register(nameof(QuickAccessFill),
            typeof(Brush),
            typeof(FontColorIcon),
            new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        public static readonly DependencyProperty IsQuickAccessAboveProperty =
            DependencyProperty.Register(nameof(IsQuickAccessAbove),
            typeof(bool),
            typeof(FontColorIcon),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        public static readonly DependencyProperty IsParentQuickAccessProperty =
            DependencyProperty.Register(nameof(IsParentQuickAccess),
            typeof(bool),
            typeof(FontColorIcon),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        public static readonly DependencyProperty IsBoundProperty =
            DependencyProperty.Register(nameof(IsBound),
            typeof(bool),
            typeof(FontColorIcon),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// OnValueChanged passes the dependency property's name explicitly, so the CallerMemberName
        /// default is not used on that path.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName]string name = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Redraws, then raises PropertyChanged with the name of the property that changed.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (d as FontColorIcon).InvalidateVisual();
            (d as FontColorIcon).OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Variant of the ancestor walk that climbs only the visual tree; it does nothing when the
        /// new value is null.
        /// </summary>
        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (e.NewValue == null) return;
            try {
                DependencyObject parent = VisualTreeHelper.GetParent(d as FontColorIcon);
                bool success = false;
                // The first two branches never advance parent, so later passes stay on a menu item
                // or Ribbon once one is found, and this Ribbon branch never sets IsBound. If the
                // climb passes the root, GetParent(null) throws, and the catch sets
                // IsParentQuickAccess to false.
                Enumerable.Range(0, 12).ToList().ForEach(x => {
                    {
                        if (parent is Fluent.QuickAccessMenuItem) success = (d as FontColorIcon).IsParentQuickAccess = true;
                        else if (parent is Fluent.Ribbon && !(d as FontColorIcon).IsBound) {
                            Binding quickAccessAboveBinding = new Binding() { Source = parent, Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty) };
                            (d as FontColorIcon).SetBinding(IsQuickAccessAboveProperty, quickAccessAboveBinding);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success) (d as FontColorIcon).IsParentQuickAccess = false;
                        else parent = VisualTreeHelper.GetParent(parent);
                    }
                });
            }
            catch {
                (d as FontColorIcon).IsParentQuickAccess = false;
            }
        }
    }
}

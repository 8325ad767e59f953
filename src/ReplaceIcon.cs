/*
 * Draws a small replace icon as a WPF Shape whose outline is a plain IconSize square; the real
 * picture is a DrawingBrush that DefiningGeometry builds and stores in Fill. The brush holds the
 * glyphs "b" and "c", two "a" glyphs at sizes other than 16, and a curved arrow. Every dependency
 * property change redraws the icon and raises PropertyChanged with that property's name. When the
 * icon is loaded, it walks up its parents to learn whether it sits in a Fluent QuickAccessMenuItem
 * and to bind IsQuickAccessAbove to an enclosing Fluent Ribbon. When both flags are true, all
 * parts use QuickAccessFill instead of their own colors.
 */
using RibbonTests.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RibbonTests.Icons
{
    /// <summary>
    /// Represents the replace vector icon.
    /// </summary>
    public class ReplaceIcon : Shape, INotifyPropertyChanged
    {
        /// <summary>
        /// Identifies the LineFill dependency property.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty = DependencyProperty.Register("LineFill", typeof(Brush), typeof(ReplaceIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Identifies the IconSize dependency property.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register("IconSize", typeof(double), typeof(ReplaceIcon), new FrameworkPropertyMetadata((double)16, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Identifies the QuickAccessFill dependency property.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty = DependencyProperty.Register("QuickAccessFill", typeof(Brush), typeof(ReplaceIcon), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Identifies the IsQuickAccessAbove dependency property.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty = DependencyProperty.Register("IsQuickAccessAbove", typeof(bool), typeof(ReplaceIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Identifies the IsParentQuickAccess dependency property.
        /// </summary>
        public static readonly DependencyProperty IsParentQuickAccessProperty = DependencyProperty.Register("IsParentQuickAccess", typeof(bool), typeof(ReplaceIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Private flag recording that IsQuickAccessAbove has already been bound to a Ribbon. Like
        /// the public properties it uses OnValueChanged, so setting it also redraws and raises
        /// PropertyChanged.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty = DependencyProperty.Register("IsBound", typeof(bool), typeof(ReplaceIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        
        /// <summary>
        /// Raised from OnValueChanged with the dependency property's registered name, such as
        /// "IconSize".
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            // With no subscribers the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Shared change callback: it redraws, and it raises PropertyChanged with the name of the
        /// property that changed.
        /// </summary>
        static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only on properties owned by this class, so d is a
            // ReplaceIcon here.
            var thisObject = d as ReplaceIcon;
            // Rendering reads DefiningGeometry again, which rebuilds the whole drawing from the
            // current property values.
            thisObject.InvalidateVisual();
            thisObject.OnPropertyChanged(e.Property.Name);
        }

        static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DependencyObject p;
            var thisObject = d as ReplaceIcon;
            if (e.NewValue != null)
            {
                try
                {
                    p = VisualTreeHelper.GetParent(thisObject);
                    var success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (p is Fluent.QuickAccessMenuItem)
                            success = thisObject.IsParentQuickAccess = true;
                        else if (p is Fluent.Ribbon && !thisObject.IsBound)
                        {
                            var binding = new Binding
                            {
                                Source = p,
                                Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
                            };
                            thisObject.SetBinding(IsQuickAccessAboveProperty, binding);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success)
                            thisObject.IsParentQuickAccess = false;
                        else
                            p = VisualTreeHelper.GetParent(p);
                    });
                }
                catch
                {
                    thisObject.IsParentQuickAccess = false;
                }
            }
            thisObject.InvalidateVisual();
            thisObject.OnPropertyChanged(e.Property.Name);
        }

        static ReplaceIcon()
        {
            // Makes implicit style lookup use ReplaceIcon as its key rather than the base Shape
            // key.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ReplaceIcon), new FrameworkPropertyMetadata(typeof(ReplaceIcon)));
        }

        /// <summary>
        /// Initializes a new instance of the ReplaceIcon class.
        /// </summary>
        public ReplaceIcon()
        {
            // Stretch.None keeps the square geometry at IconSize instead of scaling it to the
            // layout slot, so the brush content keeps its coordinates.
            Stretch = Stretch.None;
            // The parent chain only exists once the element is in a tree, so the ancestor walk
            // waits for Loaded.
            Loaded += ReplaceIcon_Loaded;
        }

        private void ReplaceIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The walk starts at the logical parent; later steps may switch to the visual
                // parent when no logical one applies.
                var p = Parent;
                var success = false;
                // Runs exactly 12 iterations, x = 0..11, so at most 12 ancestors are examined. A
                // return inside the lambda ends only the current iteration, not the loop.
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {                    
                    // Finding the quick access menu item sets the flag but keeps walking, so a
                    // Ribbon further up can still be bound.
                    if (p is Fluent.QuickAccessMenuItem)
                    {
                        success = IsParentQuickAccess = true;
                        try
                        {
                            // Controls and Grids step to their logical Parent; any other element
                            // steps to its visual parent. If that throws, the visual parent is
                            // tried instead.
                            if (p is System.Windows.Controls.Control)
                            {
                                p = ((System.Windows.Controls.Control)p).Parent;
                            }
                            else if (p is System.Windows.Controls.Grid)
                            {
                                p = ((System.Windows.Controls.Grid)p).Parent;
                            }
                            else
                            {
                                p = VisualTreeHelper.GetParent(p);
                            }
                        }
                        catch
                        {
                            p = VisualTreeHelper.GetParent(p);
                        }
                    }
                    else if (p is Fluent.Ribbon && !IsBound)
                    {
                        var binding = new Binding
                        {
                            Source = p,
                            Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
                        };
                        // IsQuickAccessAbove now follows the Ribbon's
                        // ShowQuickAccessToolBarAboveRibbon value, and each change redraws through
                        // OnValueChanged.
                        SetBinding(IsQuickAccessAboveProperty, binding);
                        // Blocks a second binding and stops the walk. It stays true, so on a later
                        // Loaded the walk stops at the first ancestor that is not a quick access
                        // menu item.
                        IsBound = true;
                        success = true;
                    }
                    else
                    {
                        // After binding, or when IsBound was already set by an earlier load, the
                        // walk ends here without moving p.
                        if (IsBound)
                            return;
                        // On the last iteration, x = 11, with neither the menu item nor the Ribbon
                        // found, the quick access flag is cleared. For example, an icon eleven or
                        // more levels below any match ends up false.
                        if (x == Enumerable.Range(0, 12).Max() && !success)
                            IsParentQuickAccess = false;
                        else
                        {
                            // A null parent means the top of the tree was reached. p stays null,
                            // so each remaining iteration also returns here.
                            if (p == null)
                                return;
                            // Same stepping rule as in the menu-item branch: logical Parent for
                            // Control and Grid, visual parent otherwise, with the visual parent as
                            // fallback on an exception.
                            try
                            {
                                if (p is System.Windows.Controls.Control)
                                {
                                    p = ((System.Windows.Controls.Control)p).Parent;
                                }
                                else if (p is System.Windows.Controls.Grid)
                                {
                                    p = ((System.Windows.Controls.Grid)p).Parent;
                                }
                                else
                                {
                                    p = VisualTreeHelper.GetParent(p);
                                }
                            }
                            catch
                            {
                                p = VisualTreeHelper.GetParent(p);
                            }
                        }
                    }
                });
            }
            catch
            {
                // Any exception that escapes the walk leaves the icon in its non-quick-access
                // colors.
                IsParentQuickAccess = false;
            }
        }

        /// <summary>
        /// Gets or sets the icon size.
        /// </summary>
        /// <value>The icon size.</value>
        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        /// <summary>
        /// Gets or sets the line fill.
        /// </summary>
        /// <value>The line fill.</value>
        public Brush LineFill
        {
            get => (Brush)GetValue(LineFillProperty);
            set => SetValue(LineFillProperty, value);
        }

        /// <summary>
        /// Gets or sets the quick access fill.
        /// </summary>
        /// <value>The quick access fill.</value>
        public Brush QuickAccessFill
        {
            get => (Brush)GetValue(QuickAccessFillProperty);
            set => SetValue(QuickAccessFillProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is quick access above.
        /// </summary>
        /// <value><c>true</c> if this instance is quick access above; otherwise, <c>false</c>.</value>
        public bool IsQuickAccessAbove
        {
            // Normally driven by the binding set on Load. Setting a local value replaces that
            // one-way binding.
            get => (bool)GetValue(IsQuickAccessAboveProperty);
            set => SetValue(IsQuickAccessAboveProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is parent quick access.
        /// </summary>
        /// <value><c>true</c> if this instance is parent quick acces; otherwise, <c>false</c>.</value>
        public bool IsParentQuickAccess
        {
            // Set by the Loaded walk. Together with IsQuickAccessAbove it switches every part of
            // the icon to QuickAccessFill.
            get => (bool)GetValue(IsParentQuickAccessProperty);
            set => SetValue(IsParentQuickAccessProperty, value);
        }

        /// <summary>
        /// Private accessor so that only the Loaded walk sets the flag.
        /// </summary>
        bool IsBound { get => (bool)GetValue(IsBoundProperty); set => SetValue(IsBoundProperty, value); }

        /// <summary>
        /// When implemented in a derived class, returns a Geometry
        /// that specifies the shape that should be drawn.
        /// </summary>
        /// <value>The defining geometry.</value>
        /// <returns>
        /// A Geometry that specifies the shape that should be drawn.
        /// </returns>
        protected override Geometry DefiningGeometry
        {
            get
            {
                // Only an IconSize of exactly 16 uses the small layout and a 10.7 font size. Any
                // other value, for example 24 or 32, uses the 17 font size and the larger
                // coordinates below, which reach up to about 30.75.
                var b = new FormattedText("b", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), IconSize == 16 ? 10.7 : 17f, Brushes.Black);
                var c = new FormattedText("c", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), IconSize == 16 ? 10.7 : 17f, Brushes.Black);

                var drawingGroup = new DrawingGroup();
                // BuildGeometry places the text layout box's top-left at the given point. The
                // negative y shifts the glyphs up against the box's internal top spacing.
                var l2 = b.BuildGeometry(IconSize == 16 ? new Point(6.16, -3.6) : new Point(18.16, -3.6));
                var l3 = c.BuildGeometry(IconSize == 16 ? new Point(10.5, 2.63) : new Point(24, 10.5));

                // A fully transparent rectangle spanning 0..IconSize, in ARGB hex with alpha 00.
                // It makes the drawing's bounds cover at least the whole square, so the glyphs
                // keep their positions relative to it.
                drawingGroup.Children.Add(new GeometryDrawing(
                    "#00FFFFFF".FromHexToBrush(),
                    new Pen(null, 0.0),
                    new RectangleGeometry(new Rect(0, 0, IconSize, IconSize))));

                // Each part uses its own fixed color or LineFill unless the icon is both in a
                // quick access item and the toolbar is above the ribbon; then it uses
                // QuickAccessFill. Pen(null, 0) means the parts are filled only, with no outline.
                drawingGroup.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : "#FFA846B2".FromHexToBrush(), new Pen(null, 0.0), l2));
                drawingGroup.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : "#FF1E8BCD".FromHexToBrush(), new Pen(null, 0.0), l3));

                // The two "a" glyphs appear only in the large layout.
                if (IconSize != 16)
                {
                    var a2 = new FormattedText("a", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), IconSize == 16 ? 10.7 : 17f, Brushes.Black);
                    // The first "a" is placed left of "b" at 18.16 minus b's width minus a 0.5
                    // gap. The second uses the same width against c's x of 24, so both sit just
                    // left of their letters.
                    drawingGroup.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, new Pen(null, 0.0), a2.BuildGeometry(new Point(18.16 - l2.Bounds.Width - 0.5, -3.6))));
                    drawingGroup.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, new Pen(null, 0.0), a2.BuildGeometry(new Point(24 - l2.Bounds.Width - 0.5, 10.5))));
                }

                // A closed, one-unit-thick curved arrow. At size 16, an outer arc of radius 4 runs
                // from (4,4) to (4,12), forming a half circle since the points are 8 apart. The
                // polyline draws the head with its tip at (9.75,11.5), then an inner arc of radius
                // 3 returns from (4,11) to (4,5). The large layout uses radii 6.5 and 5.5.
                drawingGroup.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : "#FF1E8BCD".FromHexToBrush(), new Pen(null, 0.0), new PathGeometry(new List<PathFigure>
                    {
                        new PathFigure(
                            IconSize == 16 ? new Point(4, 4) : new Point(7.5, 13),
                            new List<PathSegment>
                            {
                                new ArcSegment(
                                    IconSize == 16 ? new Point(4, 12) : new Point(7.5, 26),
                                    IconSize == 16 ? new Size(4, 4) : new Size(6.5, 6.5),
                                    0.0,
                                    false,
                                    SweepDirection.Counterclockwise, true),
                                new PolyLineSegment(
                                    new List<Point>
                                    {
                                        IconSize == 16 ? new Point(8, 12) : new Point(12.25, 26),
                                        IconSize == 16 ? new Point(5, 15) : new Point(8.25, 30),
                                        IconSize == 16 ? new Point(5.75, 15.75) : new Point(9, 30.75),
                                        IconSize == 16 ? new Point(9.75, 11.5) : new Point(14.25, 25.5),
                                        IconSize == 16 ? new Point(5.75, 7.25) : new Point(9, 20.25),
                                        IconSize == 16 ? new Point(5, 8) : new Point(8.25, 21),
                                        IconSize == 16 ? new Point(8, 11) : new Point(12.25, 25),
                                        IconSize == 16 ? new Point(4, 11) : new Point(7.5, 25)
                                    },
                                    true),
                                new ArcSegment(
                                    IconSize == 16 ? new Point(4, 5) : new Point(7.5, 14),
                                    IconSize == 16 ? new Size(3, 3) : new Size(5.5, 5.5),
                                    0.0,
                                    false,
                                    SweepDirection.Clockwise, true)
                            },
                            true)
                    })));                

                // Building the geometry also writes Fill. The first call creates a DrawingBrush;
                // later calls reuse it and swap its Drawing. If Fill is set from outside to a
                // brush that is not an unfrozen DrawingBrush, a new DrawingBrush replaces it.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen)
                    SetValue(FillProperty, new DrawingBrush
                    {
                        Drawing = drawingGroup,
                        Stretch = Stretch.None
                    });

                else
                {
                    // Only reached when Fill is an unfrozen DrawingBrush, so the cast cannot be
                    // null here.
                    var brush = GetValue(FillProperty) as DrawingBrush;
                    brush.Drawing = drawingGroup;
                    SetValue(FillProperty, brush);
                }

                // The shape itself is just the IconSize square, filled with the DrawingBrush set
                // above, so the icon shows through the brush.
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

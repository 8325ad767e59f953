/*
 * Draws an icon of a framed panel showing the text "10", overlapped by a round dial, as a WPF
 * Shape at one of two sizes. When the icon sits in a Fluent quick access menu item while the
 * toolbar is shown above the ribbon, it switches to a one-color silhouette. Every dependency
 * property is registered with AffectsRender and a callback that redraws the shape and raises
 * PropertyChanged under the property's name. On Loaded, the icon walks up to twelve ancestors,
 * setting IsParentQuickAccess when it passes a QuickAccessMenuItem and binding IsQuickAccessAbove
 * to the first Ribbon found. DefiningGeometry then builds the artwork into a DrawingBrush stored
 * in Fill and returns only a square of IconSize.
 */
namespace RibbonTests.Icons
{
    using Fluent;
    using RibbonTests.ExtensionMethods;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Shapes;

    /// <summary>
    /// Combines dependency properties, which drive rendering, with INotifyPropertyChanged, so plain
    /// bindings can observe the same changes.
    /// </summary>
    public class DateTimeIcon : Shape, System.ComponentModel.INotifyPropertyChanged
    {
        public static readonly DependencyProperty LineFillProperty;
        public static readonly DependencyProperty LineFill2Property;
        public static readonly DependencyProperty IconSizeProperty;
        public static readonly DependencyProperty QuickAccessFillProperty;
        public static readonly DependencyProperty IsQuickAccessAboveProperty;
        public static readonly DependencyProperty IsParentQuickAccessProperty;
        /// <summary>
        /// Backs the private IsBound flag; once it is true, the Loaded walk no longer creates the
        /// Ribbon binding.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty;

        /// <summary>
        /// When name is omitted, the caller's member name fills it in; OnValueChanged passes the
        /// registered property name instead, for example "IconSize".
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shared change callback for every property registered in the static constructor: it
        /// redraws the shape and mirrors the change to PropertyChanged.
        /// </summary>
        static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DateTimeIcon)d).InvalidateVisual();
            ((DateTimeIcon)d).OnPropertyChanged(e.Property.Name);
        }

        static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                try
                {
                    var parent = VisualTreeHelper.GetParent((DateTimeIcon)d);
                    var success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (parent is QuickAccessMenuItem) success = ((DateTimeIcon)d).IsParentQuickAccess = true;
                        else if (parent is Ribbon && !((DateTimeIcon)d).IsBound)
                        {
                            var binding = new Binding { Source = parent, Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty) };
                            ((DateTimeIcon)d).SetBinding(IsQuickAccessAboveProperty, binding);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success) ((DateTimeIcon)d).IsParentQuickAccess = false;
                        else parent = VisualTreeHelper.GetParent(parent);
                    });
                }
                catch
                {
                    ((DateTimeIcon)d).IsParentQuickAccess = false;
                }
            }
            ((DateTimeIcon)d).InvalidateVisual();
            ((DateTimeIcon)d).OnPropertyChanged(e.Property.Name);
        }

        static DateTimeIcon()
        {
            // The brushes default to null, so LineFill and LineFill2 paint nothing until set,
            // while QuickAccessFill defaults to white.
            LineFillProperty = DependencyProperty.Register("LineFill", typeof(Brush), typeof(DateTimeIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            LineFill2Property = DependencyProperty.Register("LineFill2", typeof(Brush), typeof(DateTimeIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            // DefiningGeometry compares IconSize against exactly 16: 16 selects the small layout
            // and any other value, say 32, selects the large one, while the returned square still
            // uses the value itself.
            IconSizeProperty = DependencyProperty.Register("IconSize", typeof(double), typeof(DateTimeIcon), new FrameworkPropertyMetadata(16d, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            QuickAccessFillProperty = DependencyProperty.Register("QuickAccessFill", typeof(Brush), typeof(DateTimeIcon), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            IsQuickAccessAboveProperty = DependencyProperty.Register("IsQuickAccessAbove", typeof(bool), typeof(DateTimeIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            IsParentQuickAccessProperty = DependencyProperty.Register("IsParentQuickAccess", typeof(bool), typeof(DateTimeIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            IsBoundProperty = DependencyProperty.Register("IsBound", typeof(bool), typeof(DateTimeIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            // Makes implicit styles resolve against a style keyed by this type rather than by
            // Shape.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DateTimeIcon), new FrameworkPropertyMetadata(typeof(DateTimeIcon)));
        }

        public DateTimeIcon()
        {
            // With Stretch.None the geometry keeps its own coordinates instead of being scaled to
            // the element's size.
            this.Stretch = Stretch.None;
            // The ancestor walk needs the element to be in the tree, so it waits for Loaded.
            this.Loaded += DateTimeIcon_Loaded;
        }

        private void DateTimeIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The walk starts from the logical parent; each step prefers Control.Parent or
                // Grid.Parent and falls back to the visual parent for other elements.
                var parent = this.Parent;
                var success = false;
                // Runs exactly twelve passes, x from 0 to 11. A return inside the lambda only ends
                // the current pass, so once IsBound is true or parent is null, the remaining
                // passes do nothing except the last-pass check.
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    // A menu item ancestor marks the quick access case but keeps climbing, since
                    // the Ribbon further up is still needed for the binding.
                    if (parent is QuickAccessMenuItem)
                    {
                        success = IsParentQuickAccess = true;
                        try
                        {
                            // Control and Grid expose a logical Parent; any other element climbs
                            // through the visual tree.
                            if (parent is Control) parent = ((Control)parent).Parent;
                            else if (parent is Grid) parent = ((Grid)parent).Parent;
                            else parent = VisualTreeHelper.GetParent(parent);
                        }
                        catch
                        {
                            // If reading the parent throws, the visual parent is tried instead; a
                            // second failure reaches the outer catch.
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                    }
                    else if (parent is Ribbon && !IsBound)
                    {
                        // Links to the ribbon's ShowQuickAccessToolBarAboveRibbon property, so
                        // moving the toolbar re-renders the icon through OnValueChanged.
                        var binding = new Binding { Source = parent, Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty) };
                        this.SetBinding(IsQuickAccessAboveProperty, binding);
                        // Setting IsBound stops later passes, and later Loaded events, from
                        // creating the binding again.
                        IsBound = true;
                        success = true;
                    }
                    else if (IsBound) return;
                    else if (x == Enumerable.Range(0, 12).Max() && !success) IsParentQuickAccess = false;
                    else if (parent == null) return;
                    else
                    {
                        try
                        {
                            if (parent is Control) parent = ((Control)parent).Parent;
                            else if (parent is Grid) parent = ((Grid)parent).Parent;
                            else parent = VisualTreeHelper.GetParent(parent);
                        }
                        catch
                        {
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                    }
                });
            }
            catch
            {
                // Any exception during the walk falls back to the normal multi-colored drawing.
                IsParentQuickAccess = false;
            }
        }

        public Brush LineFill
        {
            get { return (Brush)this.GetValue(LineFillProperty); }
            set { this.SetValue(LineFillProperty, value); }
        }

        public Brush LineFill2
        {
            get { return (Brush)this.GetValue(LineFill2Property); }
            set { this.SetValue(LineFill2Property, value); }
        }

        public double IconSize
        {
            get { return (double)this.GetValue(IconSizeProperty); }
            set { this.SetValue(IconSizeProperty, value); }
        }

        public Brush QuickAccessFill
        {
            get { return (Brush)this.GetValue(QuickAccessFillProperty); }
            set { this.SetValue(QuickAccessFillProperty, value); }
        }

        public bool IsQuickAccessAbove
        {
            get { return (bool)this.GetValue(IsQuickAccessAboveProperty); }
            set { this.SetValue(IsQuickAccessAboveProperty, value); }
        }

        public bool IsParentQuickAccess
        {
            get { return (bool)this.GetValue(IsParentQuickAccessProperty); }
            set { this.SetValue(IsParentQuickAccessProperty, value); }
        }

        /// <summary>
        /// This wrapper is private, but the dependency property itself is public and can still be
        /// set through IsBoundProperty.
        /// </summary>
        bool IsBound
        {
            get { return (bool)this.GetValue(IsBoundProperty); }
            set { this.SetValue(IsBoundProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                // The digits become geometry so they can be filled like the other parts; the font
                // size is 6 when IconSize is 16 and 14 otherwise.
                var text = new FormattedText("10", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(new FontFamily("Segoe UI"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), IconSize == 16 ? 6 : 14, LineFill);
                var drawingGroup = new DrawingGroup();

                // Index order matters below. Index 0 is the outer frame, 1 the top strip, 2 the
                // lower panel and 3 the text. Index 4 is the dial's outer circle, 5 its inner
                // face, 6 the hand polyline and 7 a wider circle used only as a cutting mask. At
                // size 16 the frame spans (1,5) to (11,16) and the circles center on (10,5) with
                // radii 4, 3 and 5.
                var geoms = new List<Geometry> { //0 1 2 3 4 5 6 7
                    new PathGeometry(new List<PathFigure> { new PathFigure(new Point(1, 5), new List<PathSegment> { new PolyLineSegment(new List<Point> { new Point(IconSize == 16 ? 11 : 22, 5), IconSize == 16 ? new Point(11, 16) : new Point(22, 28), new Point(1, IconSize == 16 ? 16 : 28) }, true) }, true) }),
                    new PathGeometry(new List<PathFigure> { new PathFigure(new Point(2, 6), new List<PathSegment> { new PolyLineSegment(new List<Point> { new Point(IconSize == 16 ? 10 : 21, 6), IconSize == 16 ? new Point(10, 8) : new Point(21, 10), new Point(2, IconSize == 16 ? 8 : 10) }, true) }, true) }),
                    new PathGeometry(new List<PathFigure> { new PathFigure(new Point(2, IconSize == 16 ? 9 : 11), new List<PathSegment> { new PolyLineSegment(new List<Point> { IconSize == 16 ? new Point(10, 9) : new Point(21, 11), IconSize == 16 ? new Point(10, 15) : new Point(21, 27), new Point(2, IconSize == 16 ? 15 : 27) }, true) }, true) }),
                    text.BuildGeometry(IconSize == 16 ? new Point(2.56, 7.63) : new Point(3.47, 8.81)),
                    IconSize == 16 ? new EllipseGeometry(new Point(10, 5), 4, 4) : new EllipseGeometry(new Point(22, 6), 6, 6),
                    IconSize == 16 ? new EllipseGeometry(new Point(10, 5), 3, 3) : new EllipseGeometry(new Point(22, 6), 5, 5),
                    new PathGeometry(new List<PathFigure> { new PathFigure(IconSize == 16 ? new Point(10.5, 4.5) : new Point(22.5, 5.5), new List<PathSegment> { new PolyLineSegment(new List<Point> { IconSize == 16 ? new Point(12.5, 4.5) : new Point(24.5, 5.5), IconSize == 16 ? new Point(12.5, 5.5) : new Point(24.5, 6.5), IconSize == 16 ? new Point(9.5, 5.5) : new Point(21.5, 6.5), IconSize == 16 ? new Point(9.5, 2.5) : new Point(21.5, 2.5), IconSize == 16 ? new Point(10.5, 2.5) : new Point(22.5, 2.5) }, true) }, true) }),
                    IconSize == 16 ? new EllipseGeometry(new Point(10, 5), 5, 5) : new EllipseGeometry(new Point(22, 6), 7, 7),
                };

                // A null pen of zero thickness makes every part fill only, with no outline
                // widening it.
                var linePen = new Pen(null, 0);

                // In silhouette mode the frame loses both strips and a gap around the dial, and
                // the dial becomes its ring joined with the hand, so a single brush still keeps
                // the shapes apart.
                if (IsQuickAccessAbove && IsParentQuickAccess)
                {
                    var a = new CombinedGeometry(GeometryCombineMode.Exclude, new CombinedGeometry(GeometryCombineMode.Exclude, geoms[0], new CombinedGeometry(geoms[1], geoms[2])), geoms[7]);
                    var b = new CombinedGeometry(new CombinedGeometry(GeometryCombineMode.Exclude, geoms[4], geoms[5]), geoms[6]);
                    geoms[0] = a;
                    geoms[4] = b;
                }

                // Parts are added back to front, so the dial covers the frame's corner; the strip,
                // panel, face and hand layers are skipped in silhouette mode.
                drawingGroup.Children.Add(new GeometryDrawing((IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : LineFill, linePen, geoms[0]));
                if (!IsQuickAccessAbove || !IsParentQuickAccess)
                    drawingGroup.Children.Add(new GeometryDrawing("#FFFF7575".FromHexToBrush(), linePen, geoms[1]));
                if (!IsQuickAccessAbove || !IsParentQuickAccess)
                    drawingGroup.Children.Add(new GeometryDrawing(LineFill2, linePen, geoms[2]));
                drawingGroup.Children.Add(new GeometryDrawing((IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : LineFill, linePen, geoms[3]));
                drawingGroup.Children.Add(new GeometryDrawing((IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : Color.FromArgb(0xFF, 0x7F, 0x7F, 0x7F).ToBrush(), linePen, geoms[4]));
                if (!IsQuickAccessAbove || !IsParentQuickAccess)
                    drawingGroup.Children.Add(new GeometryDrawing("#FFE0E0E0".FromHexToBrush(), linePen, geoms[5]));
                if (!IsQuickAccessAbove || !IsParentQuickAccess)
                    drawingGroup.Children.Add(new GeometryDrawing(Brushes.Gray, linePen, geoms[6]));
                // A new brush is assigned when Fill is not a DrawingBrush or is frozen, because a
                // frozen brush cannot take a new Drawing.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen) this.SetValue(Shape.FillProperty, new DrawingBrush { Drawing = drawingGroup, Stretch = Stretch.None });
                else
                {
                    // Fill holds an unfrozen DrawingBrush here. Its drawing is swapped in place
                    // and the same brush is stored back.
                    var drawingBrush = this.GetValue(Shape.FillProperty) as DrawingBrush;
                    drawingBrush.Drawing = drawingGroup;
                    this.SetValue(Shape.FillProperty, drawingBrush);
                }
                // The returned square gives the shape its size; the visible parts come from
                // painting this square with the Fill brush built above.
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

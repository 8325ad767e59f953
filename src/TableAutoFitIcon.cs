/*
 * Draws a table icon from fixed polygon coordinates. It paints that drawing through a DrawingBrush
 * placed in Fill over a plain square. When the icon is loaded, it walks up its parent chain for a
 * fixed number of steps. That walk marks whether the icon sits in a Fluent quick-access menu item
 * and binds IsQuickAccessAbove to the ribbon's toolbar-position property. Every property change
 * redraws the icon. DefiningGeometry then reads LineFill, LineFill2, QuickAccessFill and both
 * placement flags, and rebuilds the drawing in one of two styles. Inside a quick-access menu shown
 * above the ribbon, it draws a single-colour cut-out. Otherwise it draws three coloured layers.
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
    /// <summary>
    /// The shape's own geometry is only a square. The visible picture comes from the DrawingBrush
    /// that DefiningGeometry stores in Fill on each geometry request.
    /// </summary>
    public class TableAutoFitIcon : Shape, INotifyPropertyChanged
    {
        static TableAutoFitIcon()
        {
            // LineFill paints the outer frame layer, g[0], in the normal style. It defaults to
            // null, which draws that layer without a brush.
            LineFillProperty = DependencyProperty.Register(nameof(LineFill), typeof(Brush),
               typeof(TableAutoFitIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            // LineFill2 paints the inner table layer, g[1], in the normal style only.
            LineFill2Property = DependencyProperty.Register(nameof(LineFill2), typeof(Brush),
               typeof(TableAutoFitIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            // The default is 16. DefiningGeometry compares for exactly 16, and any other value
            // selects the larger coordinate table.
            IconSizeProperty = DependencyProperty.Register(nameof(IconSize), typeof(double),
                typeof(TableAutoFitIcon), new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            QuickAccessFillProperty = DependencyProperty.Register(nameof(QuickAccessFill), typeof(Brush),
                typeof(TableAutoFitIcon), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            // Unlike SymbolIcon, the placement flags only trigger a redraw. The colour choice
            // happens inside DefiningGeometry, not in a callback.
            IsQuickAccessAboveProperty = DependencyProperty.Register(nameof(IsQuickAccessAbove), typeof(bool),
                typeof(TableAutoFitIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            IsParentQuickAccessProperty = DependencyProperty.Register(nameof(IsParentQuickAccess), typeof(bool),
                typeof(TableAutoFitIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            // IsBound is a private flag that records that the ribbon binding exists, so later
            // Loaded walks do not bind again.
            IsBoundProperty = DependencyProperty.Register(nameof(IsBound), typeof(bool),
                typeof(TableAutoFitIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

            // Points the default style key at this type, so a style keyed by TableAutoFitIcon in a
            // theme can apply to it.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TableAutoFitIcon),
                new FrameworkPropertyMetadata(typeof(TableAutoFitIcon)));
        }

        public TableAutoFitIcon()
        {
            // Stretch.None keeps the fixed coordinates and the IconSize square unscaled inside the
            // layout slot.
            Stretch = Stretch.None;
            // The parent walk needs the element tree, so it runs on Loaded rather than in the
            // constructor.
            Loaded += TableAutoFitIcon_Loaded;
        }

        /// <summary>
        /// Runs exactly 12 steps from the logical parent. A return in the lambda only skips the
        /// current step. Each step marks a quick-access menu item and climbs on, binds to the first
        /// ribbon found, does nothing once bound, or climbs one level. For example, with no parent,
        /// every step returns early until step 11, which sets IsParentQuickAccess to false because
        /// nothing succeeded.
        /// </summary>
        private void TableAutoFitIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                DependencyObject p = Parent;
                bool success = false;
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    if (p is Fluent.QuickAccessMenuItem)
                    {
                        // Setting true only triggers a redraw. The next DefiningGeometry call then
                        // checks it together with IsQuickAccessAbove.
                        success = IsParentQuickAccess = true;
                        try
                        {
                            // Controls and grids climb by logical parent. Anything else climbs by
                            // visual parent.
                            if (p is Control)
                            {
                                p = ((Control)p).Parent;
                            }
                            else if (p is Grid)
                            {
                                p = ((Grid)p).Parent;
                            }
                            else
                            {
                                p = VisualTreeHelper.GetParent(p);
                            }
                        }
                        catch
                        {
                            // GetParent throws for objects that are not visuals. That exception
                            // escapes the lambda and reaches the outer catch.
                            p = VisualTreeHelper.GetParent(p);
                        }
                    }
                    else if (p is Fluent.Ribbon && !IsBound)
                    {
                        // The binding follows this ribbon instance, so moving its toolbar above or
                        // below the ribbon redraws the icon in the matching style.
                        var b = new Binding();
                        b.Source = p;
                        b.Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                        SetBinding(IsQuickAccessAboveProperty, b);
                        // p stays on the ribbon. All later steps take the IsBound branch and do
                        // nothing.
                        IsBound = true;
                        success = true;
                    }
                    else if (IsBound)
                    {
                        return;
                    }
                    else if (x == Enumerable.Range(0, 12).Max() && !success)
                        IsParentQuickAccess = false;
                    else if (p == null)
                        return;
                    else
                    {
                        try
                        {
                            if (p is Control)
                            {
                                p = ((Control)p).Parent;
                            }
                            else if (p is Grid)
                            {
                                p = ((Grid)p).Parent;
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
                });
            }
            catch
            {
                // A failed walk leaves the icon drawn in the normal three-layer style.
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

        public Brush QuickAccessFill
        {
            get => (Brush)GetValue(QuickAccessFillProperty);
            set { SetValue(QuickAccessFillProperty, value); }
        }

        public bool IsQuickAccessAbove
        {
            get => (bool)GetValue(IsQuickAccessAboveProperty);
            set { SetValue(IsQuickAccessAboveProperty, value); }
        }

        public bool IsParentQuickAccess
        {
            get => (bool)GetValue(IsParentQuickAccessProperty);
            set { SetValue(IsParentQuickAccessProperty, value); }
        }

        private bool IsBound
        {
            get => (bool)GetValue(IsBoundProperty);
            set { SetValue(IsBoundProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                // A new DrawingGroup is built on every geometry request. Later children are drawn
                // over earlier ones.
                var drawingGroup = new DrawingGroup();
                // This first child is an unstroked square the size of IconSize. With Stretch.None
                // on the brush, it pins the drawing's bounds to the whole square, so the other
                // layers keep their positions instead of being centred by their own extent.
                drawingGroup.Children.Add(new GeometryDrawing("#00FFFFFF".FromHexToBrush(), new Pen(null, 0),
                    new RectangleGeometry(new Rect(0, 0, IconSize, IconSize))));
                // The coordinates are fixed tables and are not scaled. Exactly 16 picks the small
                // set; for example, the first figure runs (0,7), (16,7), (16,16), (0,16). Any
                // other size picks the larger set, which reaches x = 30: (2,12), (30,12), (30,30),
                // (2,30). g[0] is the frame, g[1] the table body, and g[2] a bar between them.
                var g = new List<Geometry>()
                {
                    new PathGeometry(new PathFigure[]{
                        new PathFigure((IconSize == 16d ? new Point(0d, 7d) : new Point(2,12)),
                        new PathSegment[]{
                            new PolyLineSegment(new Point[]{
                                (IconSize == 16d ? new Point(16d, 7d) : new Point(30d,12)),
                                (IconSize == 16d ? new Point(16d , 16d) : new Point(30,30)),
                                (IconSize == 16d ? new Point(0, 16d) : new Point(2,30))},
                                true)
                        }, true), new PathFigure(
                            (IconSize == 16d ? new Point(0, 1d) : new Point(2,3)),
                            new PathSegment[] {new PolyLineSegment(new Point[]{
                                (IconSize == 16d ? new Point(1d, 1d) : new Point(3,3)),
                                (IconSize == 16d ?  new Point(1d, 3d) : new Point(3,6)),
                                (IconSize == 16d ? new Point(15d, 3d) : new Point(29,6)),
                                (IconSize == 16d ? new Point(15d, 1d) : new Point(29,3)),
                                (IconSize == 16d ? new Point(16d, 1d) : new Point(30,3)),
                                (IconSize == 16d ?  new Point(16d, 6d) :new Point(30,10)),
                                (IconSize == 16d ? new Point(15d, 6d) : new Point(29,10)),
                                (IconSize == 16d ? new Point(15d, 4d) : new Point(29,7)),
                                (IconSize == 16d ? new Point(1d, 4d) : new Point(3,7)),
                                (IconSize == 16d ? new Point(1d, 6d) : new Point(3,10)),
                                (IconSize == 16d ? new Point(0, 6d) : new Point(2,10))
                            }, true)}, true) }),
                    new PathGeometry(new PathFigure[] {
                        new PathFigure(
                            (IconSize == 16d ? new Point(1d, 11d) : new Point(3,17)),
                            new PathSegment[] {new PolyLineSegment(new Point[]{
                                (IconSize == 16d ? new Point(15d, 11d) : new Point(29,17)),
                                (IconSize == 16d ?  new Point(15d, 16d) :new Point(29,30)),
                                (IconSize == 16d ? new Point(1d, 16d) : new Point(3,30)),
                                (IconSize == 16d ? new Point(1d, 15d) : new Point(3,25)),
                                (IconSize == 16d ? new Point(5d, 15d) : new Point(11,25)),
                                (IconSize == 16d ? new Point(5d, 16d) : new Point(11,30)),
                                (IconSize == 16d ? new Point(6d, 16d) : new Point(12,30)),
                                (IconSize == 16d ?  new Point(6d, 15d) :new Point(12,25)),
                                (IconSize == 16d ? new Point(10d, 15d) : new Point(20,25)),
                                (IconSize == 16d ?  new Point(10d, 16d) :new Point(20,30)),
                                (IconSize == 16d ? new Point(11d, 16d) : new Point(21,30)),
                                (IconSize == 16d ?  new Point(11d, 15d) :new Point(21,25)),
                                (IconSize == 16d ? new Point(15d, 15d) : new Point(29,25)),
                                (IconSize == 16d ? new Point(15d, 14d) : new Point(29,24)),
                                (IconSize == 16d ? new Point(11d, 14d) : new Point(21,24)),
                                (IconSize == 16d ? new Point(11d, 11d) : new Point(21,17)),
                                (IconSize == 16d ? new Point(10d, 11d) : new Point(20,17)),
                                (IconSize == 16d ?  new Point(10d, 14d) : new Point(20,24)),
                                (IconSize == 16d ?  new Point(6d, 14d) : new Point(12,24)),
                                (IconSize == 16d ? new Point(6d, 11d) : new Point(12,17)),
                                (IconSize == 16d ? new Point(5d, 11d) : new Point(11,17)),
                                (IconSize == 16d ?  new Point(5d, 14d) : new Point(11,24)),
                                (IconSize == 16d ?  new Point(1d, 14d) : new Point(3,24))
                                }, true) }, true)

                    }),
                    new RectangleGeometry((IconSize == 16d ? new Rect(1, 8, 14, 2) : new Rect(3,13,26,3)))
                };

                // In the quick-access-above style, g[1] and g[2] are cut out of g[0]. The
                // one-colour frame then shows the table as holes instead of separate colours.
                if (IsQuickAccessAbove && IsParentQuickAccess)
                    g[0] = new CombinedGeometry(GeometryCombineMode.Exclude, new CombinedGeometry(
                        GeometryCombineMode.Exclude, g[0], g[1]), g[2]);

                // The frame uses QuickAccessFill only when both flags are true. In every other
                // case it uses LineFill.
                drawingGroup.Children.Add(new GeometryDrawing((IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : LineFill,
                    new Pen(null, 0), g[0]));
                // The two inner layers are only added in the normal style. Those cases are exactly
                // the ones where g[0] was not cut.
                if (!IsQuickAccessAbove || !IsParentQuickAccess)
                    drawingGroup.Children.Add(new GeometryDrawing(LineFill2, new Pen(null, 0), g[1]));
                // The bar uses a fixed brush from FromHexToBrush, independent of every property.
                if (!IsQuickAccessAbove || !IsParentQuickAccess)
                    drawingGroup.Children.Add(new GeometryDrawing("#FFC8C6C4".FromHexToBrush(), new Pen(null, 0), g[2]));
                DrawingBrush db = null;
                // The first render creates the brush. Later renders reuse the existing one and
                // only swap its drawing. Any Fill already set that is not an unfrozen
                // DrawingBrush is replaced by a new brush.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen)
                    db = new DrawingBrush()
                    {
                        Drawing = drawingGroup,
                        Stretch = Stretch.None
                    };
                else
                {
                    // Reuses the brush already in Fill and only swaps its drawing.
                    db = (DrawingBrush)GetValue(FillProperty);
                    db.Drawing = drawingGroup;
                }

                // Writes the brush into Fill from inside the geometry getter. The square returned
                // next is then painted with the table drawing.
                SetValue(FillProperty, db);
                // The returned square spans IconSize on each side. At 16 it is 16 by 16, matching
                // the small coordinate table.
                return (new RectangleGeometry(new Rect(0, 0, IconSize, IconSize)));
            }
        }


        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            // Raised by OnValueChanged with the dependency property's name, not the caller name.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every property registered with this callback redraws the icon. It also raises
        /// PropertyChanged with the property's name.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TableAutoFitIcon)d).InvalidateVisual();
            ((TableAutoFitIcon)d).OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                try
                {
                    DependencyObject p = VisualTreeHelper.GetParent((DependencyObject)d);
                    bool success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (p is Fluent.QuickAccessMenuItem)
                            success = ((TableAutoFitIcon)d).IsParentQuickAccess = true;
                        else if (p is Fluent.Ribbon && !((TableAutoFitIcon)d).IsBound)
                        {
                            var b = new Binding();
                            b.Source = p;
                            b.Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                            ((TableAutoFitIcon)d).SetBinding(IsQuickAccessAboveProperty, b);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success)
                            ((TableAutoFitIcon)d).IsParentQuickAccess = false;
                        else
                            p = VisualTreeHelper.GetParent(p);
                    });
                }
                catch
                {
                    ((TableAutoFitIcon)d).IsParentQuickAccess = false;
                }
            }

            ((TableAutoFitIcon)d).InvalidateVisual();
            ((TableAutoFitIcon)d).OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// All seven fields are assigned once in the static constructor.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty;
        public static readonly DependencyProperty LineFill2Property;
        public static readonly DependencyProperty IconSizeProperty;
        public static readonly DependencyProperty QuickAccessFillProperty;
        public static readonly DependencyProperty IsQuickAccessAboveProperty;
        public static readonly DependencyProperty IsParentQuickAccessProperty;
        public static readonly DependencyProperty IsBoundProperty;
    }
}

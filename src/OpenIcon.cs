/*
 * Draws a folder-style icon as a Shape whose visible picture is a DrawingBrush stored in Fill,
 * while the shape's own geometry is only an IconSize square. On Loaded the icon climbs its
 * ancestors to learn whether it sits inside a QuickAccessMenuItem. On reaching a Ribbon, it binds
 * IsQuickAccessAbove to that ribbon's quick-access placement. When both flags are true,
 * DefiningGeometry switches from a two-brush drawing to a single-brush outline, and any property
 * change triggers a redraw.
 */
using Fluent;
using RibbonTests.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RibbonTests.Icons
{
    public class OpenIcon : Shape, INotifyPropertyChanged
    {


        /// <summary>
        /// Fill for the folder body in the normal two-tone rendering.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty = DependencyProperty.Register(nameof(LineFill), typeof(Brush), typeof(OpenIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Fill for the inner panels drawn over the body in the two-tone rendering.
        /// </summary>
        public static readonly DependencyProperty LineFill2Property = DependencyProperty.Register(nameof(LineFill2), typeof(Brush), typeof(OpenIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Single brush for the whole outline when the icon is in a quick-access menu item of a
        /// ribbon whose quick-access bar is above; defaults to white.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty = DependencyProperty.Register(nameof(QuickAccessFill), typeof(Brush), typeof(OpenIcon), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Only the value 16 selects the small coordinate set in DefiningGeometry. Any other value
        /// selects the large set, whose points reach x = 30.25 and y = 26, while the bounding
        /// square still uses this value.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register(nameof(IconSize), typeof(double), typeof(OpenIcon), new FrameworkPropertyMetadata(16D, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Bound by OpenIcon_Loaded to the ancestor Ribbon's ShowQuickAccessToolBarAboveRibbon.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty = DependencyProperty.Register(nameof(IsQuickAccessAbove), typeof(bool), typeof(OpenIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Set by OpenIcon_Loaded when a QuickAccessMenuItem ancestor is found, and reset to false
        /// when the walk finds nothing or throws.
        /// </summary>
        public static readonly DependencyProperty IsParentQuickAccessProperty = DependencyProperty.Register(nameof(IsParentQuickAccess), typeof(bool), typeof(OpenIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Guards the Ribbon binding so the Loaded walk creates it once, even if Loaded fires
        /// again.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty = DependencyProperty.Register(nameof(IsBound), typeof(bool), typeof(OpenIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Callers inside a property get its name automatically; OnValueChanged passes the
        /// dependency property's registered name instead.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every registered property routes here. Besides redrawing, it raises PropertyChanged with
        /// the name of the property that changed.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((OpenIcon)d).InvalidateVisual();
            ((OpenIcon)d).OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                try
                {
                    var p = VisualTreeHelper.GetParent((OpenIcon)d);
                    bool success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (p is QuickAccessMenuItem)
                            success = ((OpenIcon)d).IsParentQuickAccess = true;
                        else if (p is Ribbon && !((OpenIcon)d).IsBound)
                        {
                            System.Windows.Data.Binding bs = new System.Windows.Data.Binding();
                            bs.Source = p;
                            bs.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                            ((OpenIcon)d).SetBinding(IsQuickAccessAboveProperty, bs);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success)
                            ((OpenIcon)d).IsParentQuickAccess = false;
                        else
                            p = VisualTreeHelper.GetParent(p);
                    });
                }
                catch { ((OpenIcon)d).IsParentQuickAccess = false; }
            }
            ((OpenIcon)d).InvalidateVisual();
            ((OpenIcon)d).OnPropertyChanged(e.Property.Name);
        }

        static OpenIcon()
        {
            // Makes the theme style keyed by OpenIcon's type apply instead of Shape's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OpenIcon), new FrameworkPropertyMetadata(typeof(OpenIcon)));
        }

        public OpenIcon()
        {
            // Without Stretch None the Shape would scale the IconSize square to its layout size.
            Stretch = Stretch.None;
            // Ancestors are only reachable once the element is in the tree, so the parent search
            // waits for Loaded.
            Loaded += OpenIcon_Loaded;
        }

        private void OpenIcon_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception escaping the walk leaves IsParentQuickAccess set to false.
            try
            {
                // Starts from the logical parent; each step then prefers the logical Parent of a
                // Control or Grid and falls back to the visual parent for other elements.
                var p = Parent;
                bool success = false;
                // Twelve steps bound the walk. A return inside the lambda ends only that step, and
                // ForEach still runs the rest. Example: with a menu item at step 0 and a ribbon at
                // step 2, step 0 sets IsParentQuickAccess and moves up, step 2 binds, and steps 3
                // to 11 return early on IsBound.
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    if (p is QuickAccessMenuItem)
                    {
                        // The walk keeps climbing past the menu item so the same pass can still
                        // reach the Ribbon.
                        success = IsParentQuickAccess = true;
                        try
                        {
                            if (p is Control c)
                            {
                                p = c.Parent;
                            }
                            else if (p is Grid p1)
                            {
                                p = p1.Parent;
                            }
                            else
                            {
                                p = VisualTreeHelper.GetParent(p);
                            }
                        }
                        catch { p = VisualTreeHelper.GetParent(p); }
                    }
                    else if (p is Ribbon && !IsBound)
                    {
                        System.Windows.Data.Binding bs = new System.Windows.Data.Binding();
                        bs.Source = p;
                        bs.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                        SetBinding(IsQuickAccessAboveProperty, bs);
                        // From here p stays on the Ribbon, and each later step takes the IsBound
                        // early return.
                        IsBound = true;
                        // Marking success keeps the last step from clearing IsParentQuickAccess.
                        success = true;
                    }
                    else
                    {
                        // On the last step (x = 11), if neither a menu item nor a ribbon was
                        // found, IsParentQuickAccess is reset to false.
                        if (IsBound) return;
                        else if (x == Enumerable.Range(0, 12).Max() && !success)
                            IsParentQuickAccess = false;
                        else
                        {
                            // Once the walk runs past the root, p is null and later steps stop
                            // here; the last-step reset above still runs first.
                            if (p == null) return;
                            try
                            {
                                if (p is Control c)
                                {
                                    p = c.Parent;
                                }
                                else if (p is Grid p1)
                                {
                                    p = p1.Parent;
                                }
                                else
                                {
                                    p = VisualTreeHelper.GetParent(p);
                                }
                            }
                            catch { p = VisualTreeHelper.GetParent(p); }
                        }
                    }
                });
            }
            catch { IsParentQuickAccess = false; }
        }

        public Brush LineFill { get => (Brush)GetValue(LineFillProperty); set => SetValue(LineFillProperty, value); }

        public Brush LineFill2 { get => (Brush)GetValue(LineFill2Property); set => SetValue(LineFill2Property, value); }

        public double IconSize { get => (double)GetValue(IconSizeProperty); set => SetValue(IconSizeProperty, value); }

        public Brush QuickAccessFill { get => (Brush)GetValue(QuickAccessFillProperty); set => SetValue(QuickAccessFillProperty, value); }

        public bool IsQuickAccessAbove { get => (bool)GetValue(IsQuickAccessAboveProperty); set => SetValue(IsQuickAccessAboveProperty, value); }

        public bool IsParentQuickAccess { get => (bool)GetValue(IsParentQuickAccessProperty); set => SetValue(IsParentQuickAccessProperty, value); }

        private bool IsBound { get => (bool)GetValue(IsBoundProperty); set => SetValue(IsBoundProperty, value); }

        /// <summary>
        /// The getter builds the picture as a side effect, storing it in Fill, and returns only the
        /// IconSize square as the shape's outline.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                DrawingGroup g = new DrawingGroup();
                // fig1 is the folder outline; each point picks between the 16-unit coordinates and
                // the larger set by testing IconSize == 16.
                List<PathFigure> fig1 = new List<PathFigure>() { new PathFigure(IconSize == 16D ? new Point(0, 2) : new Point(1, 6), new List<PathSegment>() { new PolyLineSegment(new List<Point>() { IconSize == 16D ? new Point(6, 2) : new Point(13.25, 6), IconSize == 16D ? new Point(7, 3) : new Point(15.25, 8), IconSize == 16D ? new Point(13, 3) : new Point(27, 8), IconSize == 16D ? new Point(13, 6) : new Point(27, 13), IconSize == 16D ? new Point(15.25, 6) : new Point(30.25, 13), IconSize == 16D ? new Point(12, 13) : new Point(24.5, 26), IconSize == 16D ? new Point(0, 13) : new Point(1, 26) }, true) }, true) };
                // The √2 offsets keep fig2's slanted edge parallel to fig1's tab slope and 1 unit
                // inside it. fig1 runs along y = x − 4 through (6,2) and (7,3), and fig2 runs
                // along y = x − 4 + √2; two slope-1 lines whose intercepts differ by √2 lie
                // exactly 1 apart.
                PathFigure fig2 = new PathFigure(IconSize == 16D ? new Point(1, 3) : new Point(2, 7), new List<PathSegment>() { new PolyLineSegment(new List<Point>() { IconSize == 16D ? new Point(7 - Math.Sqrt(2), 3) : new Point(14.25 - Math.Sqrt(2), 7), IconSize == 16D ? new Point(8 - Math.Sqrt(2), 4) : new Point(16.25 - Math.Sqrt(2), 9), IconSize == 16D ? new Point(12, 4) : new Point(26, 9), IconSize == 16D ? new Point(12, 6) : new Point(26, 13), IconSize == 16D ? new Point(4, 6) : new Point(7, 13), IconSize == 16D ? new Point(1, 11) : new Point(2, 24) }, true) }, true);
                // fig3 is the lower front panel; in the small set its corners (13.75,7) and
                // (11.5,12) stay left of fig1's slanted right edge, which is at about x = 14.79
                // and x = 12.46 at those heights.
                PathFigure fig3 = new PathFigure(IconSize == 16D ? new Point(1.5, 12) : new Point(2.875, 25), new List<PathSegment>() { new PolyLineSegment(new List<Point>() { IconSize == 16D ? new Point(4.75, 7) : new Point(7.875, 14), IconSize == 16D ? new Point(13.75, 7) : new Point(28.5, 14), IconSize == 16D ? new Point(11.5, 12) : new Point(23.5, 25) }, true) }, true);
                // Folding the panels into fig1 puts all three figures in one PathGeometry. Under
                // PathGeometry's default even-odd fill rule the inner figures become holes, so one
                // brush draws an outline.
                if (IsQuickAccessAbove && IsParentQuickAccess)
                    fig1.AddRange(new List<PathFigure>() { fig2, fig3 });
                // Spans the whole IconSize square, so the drawing's extent matches the icon box
                // rather than just the folder shape.
                g.Children.Add(new GeometryDrawing("#00FFFFFF".FromHexToBrush(), new Pen(null, 0), new RectangleGeometry(new Rect(0, 0, IconSize, IconSize))));
                // QuickAccessFill paints the outline in quick-access mode; otherwise LineFill
                // paints the solid body.
                g.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, new Pen(null, 0), new PathGeometry(fig1)));
                // In two-tone mode the panels are drawn on top in LineFill2 as a separate layer.
                if (!(IsQuickAccessAbove && IsParentQuickAccess))
                    g.Children.Add(new GeometryDrawing(LineFill2, new Pen(null, 0), new PathGeometry(new List<PathFigure>() { fig2, fig3 })));



                // A frozen brush cannot be changed, so it, or a Fill that is not a DrawingBrush,
                // is replaced by a new DrawingBrush; otherwise the existing brush receives the new
                // drawing.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen)
                    SetValue(Shape.FillProperty, new DrawingBrush() { Drawing = g, Stretch = Stretch.None });
                else
                {
                    DrawingBrush db = (DrawingBrush)GetValue(Shape.FillProperty);
                    db.Drawing = g;
                    SetValue(Shape.FillProperty, db);
                }
                // A fresh square of IconSize; with Stretch None the Fill brush paints into it
                // unscaled.
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

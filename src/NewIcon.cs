/*
 * Draws a vector icon as a WPF Shape whose geometry is only an IconSize square, while the visible
 * picture is a DrawingBrush that DefiningGeometry builds and places in Fill. Every registered
 * dependency property redraws through OnValueChanged, and each read of DefiningGeometry rebuilds
 * that drawing from the current brushes, size, orientation and the two quick-access flags. When
 * the element loads, NewIcon_Loaded climbs up to twelve ancestors. Meeting a
 * Fluent.QuickAccessMenuItem sets IsParentQuickAccess. Meeting a Fluent.Ribbon binds
 * IsQuickAccessAbove to that ribbon's ShowQuickAccessToolBarAboveRibbon once, which IsBound
 * records. Only when both flags are true does the icon switch to its single QuickAccessFill layer.
 */
using RibbonTests.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RibbonTests.Icons
{
    /// <summary>
    /// Shape paints the geometry from DefiningGeometry with Fill, so the IconSize square shows
    /// whatever the DrawingBrush built there contains.
    /// </summary>
    public class NewIcon : Shape, INotifyPropertyChanged
    {
        /// <summary>
        /// LineFill and LineFill2 default to null, so until they are set their layers draw nothing.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty = DependencyProperty.Register("LineFill", typeof(Brush), typeof(NewIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        public static readonly DependencyProperty LineFill2Property = DependencyProperty.Register("LineFill2", typeof(Brush), typeof(NewIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        /// <summary>
        /// White is used only by the combined quick-access layer.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty = DependencyProperty.Register("QuickAccessFill", typeof(Brush), typeof(NewIcon), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        /// <summary>
        /// The default of 16 selects the small coordinate set in DefiningGeometry.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register("IconSize", typeof(double), typeof(NewIcon), new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        /// <summary>
        /// Vertical leaves the drawing unrotated; Horizontal turns it a quarter turn.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(NewIcon), new FrameworkPropertyMetadata(Orientation.Vertical, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        public static readonly DependencyProperty IsQuickAccessAboveProperty = DependencyProperty.Register("IsQuickAccessAbove", typeof(bool), typeof(NewIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        public static readonly DependencyProperty IsParentQuickAccessProperty = DependencyProperty.Register("IsParentQuickAccess", typeof(bool), typeof(NewIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        /// <summary>
        /// IsBound is registered like the others, so setting it in NewIcon_Loaded also invalidates
        /// the visual and raises PropertyChanged("IsBound").
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty = DependencyProperty.Register("IsBound", typeof(bool), typeof(NewIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// OnValueChanged passes the registered name explicitly, and each registered name matches
        /// its CLR wrapper; CallerMemberName only fills in when no argument is given.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every registered property redraws the icon and raises PropertyChanged with the
        /// property's name.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NewIcon)d).InvalidateVisual();
            ((NewIcon)d).OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            if (e.NewValue != null)
            {
                try
                {
                    DependencyObject parent = VisualTreeHelper.GetParent((NewIcon)d);
                    bool success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (parent is Fluent.QuickAccessMenuItem)
                        {
                            success = (((NewIcon)d).IsParentQuickAccess = true);
                        }
                        else if (parent is Fluent.Ribbon && !((NewIcon)d).IsBound)
                        {
                            Binding myBinding = new Binding();
                            myBinding.Source = parent;
                            myBinding.Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                            ((NewIcon)d).SetBinding(IsQuickAccessAboveProperty, myBinding);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success)
                        {
                            ((NewIcon)d).IsParentQuickAccess = false;
                        }
                        else
                        {
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                    });
                }
                catch
                {
                    ((NewIcon)d).IsParentQuickAccess = false;
                }
            }
            ((NewIcon)d).InvalidateVisual();
            ((NewIcon)d).OnPropertyChanged(e.Property.Name);
        }

        static NewIcon()
        {
            // Makes implicit styles keyed on the NewIcon type apply, rather than the key inherited
            // from Shape.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NewIcon), new FrameworkPropertyMetadata(typeof(NewIcon)));
        }

        public NewIcon()
        {
            // With Stretch.None the square from DefiningGeometry is not scaled to the layout slot,
            // so the brush keeps its drawn coordinates.
            this.Stretch = Stretch.None;
            // Quick-access detection needs the element tree, which is in place once Loaded fires;
            // Loaded may fire again, and IsBound then keeps the ribbon binding from being
            // repeated.
            this.Loaded += NewIcon_Loaded;
        }

        private void NewIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The walk starts at the logical Parent. If that is null, every iteration returns
                // early until the last one, which clears IsParentQuickAccess.
                DependencyObject parent = this.Parent;
                bool success = false;
                // Each of the twelve iterations examines the current ancestor and usually moves
                // one level up. A return inside the lambda only skips to the next iteration and
                // does not end the walk.
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    // The walk keeps climbing after a menu item, so a Ribbon above it can still be
                    // bound.
                    if (parent is Fluent.QuickAccessMenuItem)
                    {
                        IsParentQuickAccess = true;
                        try
                        {
                            // Control and Grid move to their logical Parent, and anything else to
                            // its visual parent. If that step throws, the catch tries the visual
                            // parent instead.
                            if (parent is Control)
                            {
                                parent = ((Control)parent).Parent;
                            }
                            else if (parent is Grid)
                            {
                                parent = ((Grid)parent).Parent;
                            }
                            else
                            {
                                parent = VisualTreeHelper.GetParent(parent);
                            }
                        }
                        catch
                        {
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                    }
                    else if (parent is Fluent.Ribbon && !IsBound)
                    {
                        // The binding copies the ribbon's ShowQuickAccessToolBarAboveRibbon into
                        // IsQuickAccessAbove, so later ribbon changes redraw the icon through
                        // OnValueChanged.
                        Binding myBinding = new Binding();
                        myBinding.Source = parent;
                        myBinding.Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                        this.SetBinding(IsQuickAccessAboveProperty, myBinding);
                        IsBound = true;
                        success = true;
                    }
                    else
                    {
                        // Once IsBound is true, from this load or an earlier one, only the
                        // menu-item branch still changes anything.
                        if (IsBound)
                            return;
                        // Range(0, 12).Max() is 11, so this runs on the last iteration only.
                        // Example: a menu item at step 0 and no Ribbon in steps 1 to 11 ends with
                        // IsParentQuickAccess false again.
                        if (x == Enumerable.Range(0, 12).Max() && !success)
                        {
                            IsParentQuickAccess = false;
                        }
                        else
                        {
                            if (success)
                                return;
                            // A null parent means the top of the tree was reached, so the
                            // remaining iterations return here until the last one.
                            if (parent == null)
                                return;
                            try
                            {
                                if (parent is Control)
                                {
                                    parent = ((Control)parent).Parent;
                                }
                                else if (parent is Grid)
                                {
                                    parent = ((Grid)parent).Parent;
                                }
                                else
                                {
                                    parent = VisualTreeHelper.GetParent(parent);
                                }
                            }
                            catch
                            {
                                parent = VisualTreeHelper.GetParent(parent);
                            }
                        }
                    }
                });
            }
            catch
            {
                // Any exception that escapes the walk leaves IsParentQuickAccess false, but a
                // binding already set stays in place.
                IsParentQuickAccess = false;
            }
        }

        public Brush LineFill
        {
            get
            {
                return (Brush)GetValue(LineFillProperty);
            }
            set
            {
                SetValue(LineFillProperty, value);
            }
        }

        public Brush LineFill2
        {
            get
            {
                return (Brush)GetValue(LineFill2Property);
            }
            set
            {
                SetValue(LineFill2Property, value);
            }
        }

        /// <summary>
        /// Only exactly 16 uses the small point set. Any other value, 32 included, uses the large
        /// set, whose points reach (26, 30), while the square and backing rectangle use IconSize
        /// itself.
        /// </summary>
        public double IconSize
        {
            get
            {
                return (double)GetValue(IconSizeProperty);
            }
            set
            {
                SetValue(IconSizeProperty, value);
            }
        }

        public Brush QuickAccessFill
        {
            get
            {
                return (Brush)GetValue(QuickAccessFillProperty);
            }
            set
            {
                SetValue(QuickAccessFillProperty, value);
            }
        }

        public Orientation Orientation
        {
            get
            {
                return (Orientation)GetValue(OrientationProperty);
            }
            set
            {
                SetValue(OrientationProperty, value);
            }
        }

        /// <summary>
        /// The value normally comes from the ribbon binding, and setting it locally through this
        /// setter replaces that binding.
        /// </summary>
        public bool IsQuickAccessAbove
        {
            get
            {
                return (bool)GetValue(IsQuickAccessAboveProperty);
            }
            set
            {
                SetValue(IsQuickAccessAboveProperty, value);
            }
        }

        public bool IsParentQuickAccess
        {
            get
            {
                return (bool)GetValue(IsParentQuickAccessProperty);
            }
            set
            {
                SetValue(IsParentQuickAccessProperty, value);
            }
        }

        /// <summary>
        /// The wrapper is private, but IsBoundProperty itself is public.
        /// </summary>
        bool IsBound
        {
            get
            {
                return (bool)GetValue(IsBoundProperty);
            }
            set
            {
                SetValue(IsBoundProperty, value);
            }
        }

        /// <summary>
        /// Each read rebuilds the whole drawing and, as a side effect, stores it in Fill before
        /// returning the square outline.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                DrawingGroup group = new DrawingGroup();

                // The closed outer outline runs (2,0), (8.75,0), (14,5.25), (14,16), (2,16). Its
                // top-right corner is cut at 45 degrees, since both steps along the cut are 5.25.
                List<PathFigure> figures = new List<PathFigure>()
                {
                    new PathFigure(IconSize == 16 ? new Point(2, 0) : new Point(5, 2), new List<PathSegment>() { new PolyLineSegment(new List<Point>() { IconSize == 16 ? new Point(8.75, 0) : new Point(17.75, 2), IconSize == 16 ? new Point(14, 5.25) : new Point(26, 10.25), IconSize == 16 ? new Point(14, 16) : new Point(26, 30), IconSize == 16 ? new Point(2, 16) : new Point(5, 30) }, true) }, true)
                };

                // The inner figure is inset by one unit, with a notch at top right: from (3,1) to
                // (8,1), down to (8,6), across to (13,6), then down to (13,15) and back to (3,15).
                var pathFigure = new PathFigure(IconSize == 16 ? new Point(3, 1) : new Point(6, 3), new List<PathSegment>() { new PolyLineSegment(new List<Point>() { IconSize == 16 ? new Point(8, 1) : new Point(17, 3), IconSize == 16 ? new Point(8, 6) : new Point(17, 11), IconSize == 16 ? new Point(13, 6) : new Point(25, 11), IconSize == 16 ? new Point(13, 15) : new Point(25, 29), IconSize == 16 ? new Point(3, 15) : new Point(6, 29) }, true) }, true);

                // The triangle (9,5), (9,1.66), (12.34,5) fills the notch. Both √2 points lie on x
                // minus y equal to 7.34, so its slanted side runs parallel to the cut edge (x
                // minus y equal to 8.75) and exactly one unit inside it.
                var pathFigure2 = new PathFigure(IconSize == 16 ? new Point(9, 5) : new Point(18, 10), new List<PathSegment>() {
                    new PolyLineSegment(new List<Point>() { IconSize == 16 ? new Point(9, 0.25 + Math.Sqrt(2)) : new Point(18, 2.25 + Math.Sqrt(2)), IconSize == 16 ? new Point(13.75 - Math.Sqrt(2), 5) : new Point(25.75 - Math.Sqrt(2), 10) }, true)
                }, true);

                // In the quick-access state all three figures share one PathGeometry. Where they
                // overlap, fill follows PathGeometry's default even-odd rule.
                if (IsQuickAccessAbove && IsParentQuickAccess)
                    figures.AddRange(new List<PathFigure>() { pathFigure, pathFigure2 });

                // This first full-square drawing makes the drawing's bounds span 0 to IconSize,
                // rather than only the figures' extent.
                group.Children.Add(new GeometryDrawing("#00FFFFFF".FromHexToBrush(1), new Pen(null, 0), new RectangleGeometry(new Rect(0, 0, IconSize, IconSize))));
                // Every pen is null with zero width, so all layers are fills without strokes.
                group.Children.Add(new GeometryDrawing((IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : LineFill, new Pen(null, 0), new PathGeometry(figures)));

                // Outside the quick-access state, the inner figure and triangle are drawn in
                // LineFill2 on top of the LineFill outline.
                if (!(IsQuickAccessAbove && IsParentQuickAccess))
                    group.Children.Add(new GeometryDrawing(LineFill2, new Pen(null, 0), new PathGeometry(new List<PathFigure>() { pathFigure, pathFigure2 })));

                // The positive angle turns clockwise about the centre, (8,8) at size 16.
                if (Orientation == Orientation.Horizontal)
                    group.Transform = new RotateTransform(90, IconSize / 2, IconSize / 2);

                // When Fill is already an unfrozen DrawingBrush it is reused; any other brush
                // type assigned to Fill is replaced by a new DrawingBrush.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen)
                    SetValue(FillProperty, new DrawingBrush() { Drawing = group, Stretch = Stretch.None });
                else
                {
                    DrawingBrush b = (DrawingBrush)GetValue(FillProperty);
                    // Replacing Drawing on the existing brush updates every place that brush is
                    // already rendered.
                    b.Drawing = group;
                    SetValue(FillProperty, b);
                }
                // This square is what Shape measures and fills; the icon itself comes from the
                // Fill brush.
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

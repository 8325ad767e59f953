/*
 * Draws a speaker with three sound waves as a WPF Shape, and switches its colours when the icon
 * sits inside a Fluent quick access menu item while the ribbon shows the quick access toolbar
 * above it. When the icon loads, it walks up its ancestors. Finding a QuickAccessMenuItem sets
 * IsParentQuickAccess, and finding a Ribbon binds IsQuickAccessAbove to that ribbon's
 * ShowQuickAccessToolBarAboveRibbon and marks IsBound. DefiningGeometry reads both flags on each
 * render, picks QuickAccessFill or dim grey strokes, and places the drawing in Fill as a uniformly
 * stretched DrawingBrush. Every property change invalidates the visual and raises PropertyChanged.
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
using Fluent;
using RibbonTests.ExtensionMethods;

namespace RibbonTests.Icons
{
    public class VoicesGroupIcon : Shape, INotifyPropertyChanged
    {
        public static readonly DependencyProperty LineFillProperty =
           DependencyProperty.Register("LineFill", typeof(Brush), typeof(VoicesGroupIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Side of the square the artwork is scaled into. The artwork itself spans about 1.5..14
        /// across and 2.5..13 down, so Stretch.Uniform enlarges it to fit the 16.5 default.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty =
           DependencyProperty.Register("IconSize", typeof(double), typeof(VoicesGroupIcon), new FrameworkPropertyMetadata(16.5d, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Stroke colour used only when IsQuickAccessAbove and IsParentQuickAccess are both true;
        /// otherwise strokes are dim grey.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty =
            DependencyProperty.Register("QuickAccessFill", typeof(Brush), typeof(VoicesGroupIcon), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Normally set through the binding created in the Loaded handler, not by callers.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty =
           DependencyProperty.Register("IsQuickAccessAbove", typeof(bool), typeof(VoicesGroupIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Set to true when a QuickAccessMenuItem is found during the ancestor walk, and set to
        /// false when the walk fails or finishes all passes without a match.
        /// </summary>
        public static readonly DependencyProperty IsParentQuickAccessProperty =
            DependencyProperty.Register("IsParentQuickAccess", typeof(bool), typeof(VoicesGroupIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Kept as a dependency property. It records that the ribbon binding exists, so a later
        /// Loaded event does not create it again.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty =
            DependencyProperty.Register("IsBound", typeof(bool), typeof(VoicesGroupIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// CallerMemberName fills the name only when none is passed; OnValueChanged always passes
        /// one.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VoicesGroupIcon)d).InvalidateVisual();
            ((VoicesGroupIcon)d).OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Runs the walk only when the new value is non-null; any exception during it sets
        /// IsParentQuickAccess to false. In every case it then invalidates the visual and raises
        /// PropertyChanged with the property's name.
        /// </summary>
        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                try
                {
                    var p = VisualTreeHelper.GetParent((VoicesGroupIcon)d);

                    bool success = false;
                    // Twelve passes, x from 0 to 11. The lambda returns nothing, so the passes
                    // cannot be cut short; the success flag carries state from one pass to the
                    // next.
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (p is QuickAccessMenuItem) { success = ((VoicesGroupIcon)d).IsParentQuickAccess = true; }
                        else if (p is Ribbon && !((VoicesGroupIcon)d).IsBound)
                        {
                            var bind = new Binding();
                            bind.Source = p;
                            bind.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                            ((VoicesGroupIcon)d).SetBinding(IsQuickAccessAboveProperty, bind);
                        }
                        else
                        {
                            // Enumerable.Range(0, 12).Max() is 11, so only the last pass can clear
                            // the flag, and only if no quick access item was seen.
                            if (x == Enumerable.Range(0, 12).Max() && !success) { ((VoicesGroupIcon)d).IsParentQuickAccess = false; }
                            else { p = VisualTreeHelper.GetParent(p); }
                        }
                    });
                }
                catch
                {
                    ((VoicesGroupIcon)d).IsParentQuickAccess = false;
                }
            }

            ((VoicesGroupIcon)d).InvalidateVisual();
            ((VoicesGroupIcon)d).OnPropertyChanged(e.Property.Name);
        }

        static VoicesGroupIcon()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(VoicesGroupIcon), new FrameworkPropertyMetadata(typeof(VoicesGroupIcon)));
        }

        /// <summary>
        /// Ancestors are not known at construction, so the ancestor search waits for Loaded. WPF
        /// can raise Loaded more than once, which IsBound guards against.
        /// </summary>
        public VoicesGroupIcon() 
        {
            this.Stretch = Stretch.None;

            this.Loaded += VoicesGroupIcon_Loaded;
        }

        private void VoicesGroupIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts from the logical parent; if the icon has none, every pass sees null, and
                // only the final pass acts, clearing IsParentQuickAccess.
                var parent = this.Parent;

                bool success = false;
                // Each pass inspects the current ancestor and usually moves one level up. A return
                // inside the lambda only ends that pass, not the walk.
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    if (parent is QuickAccessMenuItem) 
                    { 
                        // Sets the flag and records success, then keeps climbing, so a Ribbon
                        // further up can still be bound in a later pass.
                        success = this.IsParentQuickAccess = true;
                        try
                        {
                            // Controls and Grids move to their logical Parent, and anything else
                            // moves to its visual parent. If getting the visual parent throws, the
                            // catch below tries it once more; a second throw reaches the outer
                            // catch and clears the flag.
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
                    else if (parent is Ribbon && !this.IsBound)
                    {
                        var bind = new Binding();
                        bind.Source = parent;
                        bind.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                        this.SetBinding(IsQuickAccessAboveProperty, bind);
                        this.IsBound = true;
                        success = true;
                    }
                    else
                    {
                        // Once bound, every remaining pass ends here without moving, so the walk
                        // stops at the ribbon; on a later Loaded it stops at the first ancestor
                        // that is neither a quick access item nor a ribbon.
                        if (this.IsBound) { return; }
                        // Example: with no match, if parent becomes null at pass 3, passes 4 to 10
                        // return at the null check, and pass 11 sets IsParentQuickAccess to false.
                        if (x == Enumerable.Range(0, 12).Max() && !success) { this.IsParentQuickAccess = false; }
                        else
                        {
                            if (parent is null) { return; }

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
                // Any exception from the walk leaves the icon in its non-quick-access look, but a
                // binding made before the exception stays in place.
                this.IsParentQuickAccess = false;
            }
        }

        public double IconSize
        {
            get { return (double)this.GetValue(VoicesGroupIcon.IconSizeProperty); }
            set { this.SetValue(VoicesGroupIcon.IconSizeProperty, value); }
        }

        public Brush LineFill
        {
            get { return (Brush)this.GetValue(VoicesGroupIcon.LineFillProperty); }
            set { this.SetValue(VoicesGroupIcon.LineFillProperty, value); }
        }

        public Brush QuickAccessFill
        {
            get { return (Brush)this.GetValue(VoicesGroupIcon.QuickAccessFillProperty); }
            set { this.SetValue(VoicesGroupIcon.QuickAccessFillProperty, value); }
        }

        public bool IsQuickAccessAbove
        {
            get { return (bool)this.GetValue(VoicesGroupIcon.IsQuickAccessAboveProperty); }
            set { this.SetValue(VoicesGroupIcon.IsQuickAccessAboveProperty, value); }
        }

        public bool IsParentQuickAccess
        {
            get { return (bool)this.GetValue(VoicesGroupIcon.IsParentQuickAccessProperty); }
            set { this.SetValue(VoicesGroupIcon.IsParentQuickAccessProperty, value); }
        }

        /// <summary>
        /// Private, so only the Loaded handler sets it; it is still a registered property with the
        /// shared change callback.
        /// </summary>
        private bool IsBound 
        {
            get { return (bool)this.GetValue(VoicesGroupIcon.IsBoundProperty); }
            set { this.SetValue(VoicesGroupIcon.IsBoundProperty, value); }
        }

        /// <summary>
        /// Builds the speaker and waves on each render, and chooses colours from both flags
        /// together: if either is false, strokes are dim grey and the speaker body is filled white.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get 
            {
                // Both pens take the same colour; target1 is the thinner variant used for
                // the sound waves.
                var target = ((IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : Brushes.DimGray).ToPen();
                var target1 = ((IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : Brushes.DimGray).ToPen(thickness: 0.5);

                var draw_group = new DrawingGroup();

                // Closed speaker outline: a box from x 1.5 to 4 with a cone widening to x 7..8
                // between y 2.5 and 13. It has no fill when drawn on the quick access toolbar
                // above the ribbon.
                draw_group.Children.Add(
                    new GeometryDrawing(
                        (IsQuickAccessAbove && IsParentQuickAccess) ? null : Brushes.White,
                        target,
                        new PathGeometry(
                            new List<PathFigure>
                            {
                                new PathFigure(new Point(1.5, 7),
                                new List<PathSegment>
                                {
                                    new PolyLineSegment(new List<Point>
                                    {
                                        new Point(1.5, 5.5),
                                        new Point(4, 5.5),
                                        new Point(7, 2.5),
                                        new Point(8,2.5),
                                        new Point(8,13),
                                        new Point(7, 13),
                                        new Point(4, 10),
                                        new Point(1.5,10)
                                    }, true
                                    ),
                                }, true
                                ),
                            })));

                // Three open arcs, sweeping clockwise and bulging to the right. Their chords are
                // 2.5, 4.5 and 6.5 long against diameters of 3, 5 and 7, so each is a little under
                // half a circle, with isLargeArc false.
                draw_group.Children.Add(
                    new GeometryDrawing(
                        null, target1, 
                        new PathGeometry(
                            new List<PathFigure>
                            {
                                new PathFigure(new Point(10,6.5), new List<PathSegment>
                                {
                                    new ArcSegment(new Point(10, 9), new Size(1.5, 1.5), 0, false, SweepDirection.Clockwise, true)
                                }, false),
                                new PathFigure(new Point(10.5,5.5), new List<PathSegment>
                                {
                                    new ArcSegment(new Point(10.5, 10), new Size(2.5, 2.5), 0, false, SweepDirection.Clockwise, true)
                                }, false),
                                new PathFigure(new Point(11,4.5), new List<PathSegment>
                                {
                                    new ArcSegment(new Point(11, 11), new Size(3.5, 3.5), 0, false, SweepDirection.Clockwise, true)
                                }, false),
                            })));

                DrawingBrush drawingBrush = null;
                // Same reuse rule as the update icon: after the first render Fill is reused while
                // it is an unfrozen DrawingBrush.
                if (!(this.Fill is DrawingBrush) || this.Fill.IsFrozen)
                {
                    // Uniform scales the drawing's own bounds to fit the IconSize square while
                    // keeping its aspect ratio.
                    drawingBrush = new DrawingBrush
                    {
                        Drawing = draw_group,
                        Stretch = Stretch.Uniform
                    };
                }
                else
                {
                    drawingBrush = (DrawingBrush)this.GetValue(Shape.FillProperty);
                    drawingBrush.Drawing = draw_group;
                }

                this.SetValue(Shape.FillProperty, drawingBrush);

                // The shape fills this square with the brush in Fill, so IconSize alone sets the
                // icon's drawn size.
                return new RectangleGeometry(new Rect(0, 0, this.IconSize, this.IconSize));
            }
        }
    }
}

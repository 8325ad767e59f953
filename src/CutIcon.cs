/*
 * Draws a scissors icon as a WPF shape whose colours depend on where it sits in a Fluent ribbon.
 * The Loaded handler walks up the element tree to learn whether the icon lies inside a
 * QuickAccessMenuItem and, on reaching a Ribbon, binds IsQuickAccessAbove to that ribbon's
 * ShowQuickAccessToolBarAboveRibbon setting. Every registered property change goes through
 * OnValueChanged, which forces a redraw and raises PropertyChanged. DefiningGeometry then builds
 * the blades and handles into a drawing, stores it in Fill, and returns only the bounding square,
 * so the picture reaches the screen through the Fill brush.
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

namespace RibbonTests.Icons
{
    /// <summary>
    /// Implements INotifyPropertyChanged on top of its dependency properties, so plain
    /// property-change listeners also see each change routed through OnValueChanged.
    /// </summary>
    public class CutIcon : System.Windows.Shapes.Shape, INotifyPropertyChanged
    {
        public static readonly DependencyProperty LineFillProperty = DependencyProperty.Register("LineFill", typeof(Brush), typeof(CutIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Only the exact value 16 selects the small coordinate set in DefiningGeometry; any other
        /// value, for example 24, selects the larger set, whose points reach y = 30, while the
        /// returned square follows the value itself.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register("IconSize", typeof(double), typeof(CutIcon), new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        public static readonly DependencyProperty QuickAccessFillProperty = DependencyProperty.Register("QuickAccessFill", typeof(Brush), typeof(CutIcon), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Normally driven by the binding made in CutIcon_Loaded; SetBinding replaces any local
        /// value set here before that.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty = DependencyProperty.Register("IsQuickAccessAbove", typeof(bool), typeof(CutIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        public static readonly DependencyProperty IsParentQuickAccessProperty = DependencyProperty.Register("IsParentQuickAccess", typeof(bool), typeof(CutIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Records that the ribbon binding exists so a later Loaded does not bind again; the
        /// accessor is private, but the property is registered like the others, so changing it also
        /// redraws the icon.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty = DependencyProperty.Register("IsBound", typeof(bool), typeof(CutIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// OnValueChanged passes the dependency property's name explicitly; the caller-name default
        /// only applies when this is called with no argument.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Listeners are told the name of the dependency property that changed.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CutIcon)d).InvalidateVisual();
            ((CutIcon)d).OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if(e.NewValue != null)
            {
                try
                {
                    DependencyObject p = VisualTreeHelper.GetParent(((CutIcon)d));
                    bool success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (p is QuickAccessMenuItem)
                            success = ((CutIcon)d).IsParentQuickAccess = true;
                        else if (p is Ribbon && !((CutIcon)d).IsBound)
                        {
                            Binding b = new Binding();
                            b.Source = p;
                            b.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                            ((CutIcon)d).SetBinding(IsQuickAccessAboveProperty, b);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success)
                            ((CutIcon)d).IsParentQuickAccess = false;
                        else
                            p = System.Windows.Media.VisualTreeHelper.GetParent(p);
                    });
                }
                catch
                {
                    ((CutIcon)d).IsParentQuickAccess = false;
                }
            }
        }

        static CutIcon()
        {
            // Makes theme style lookup use CutIcon's own type as the key rather than Shape's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CutIcon), new FrameworkPropertyMetadata(typeof(CutIcon)));
        }
        public CutIcon()
        {
            // Keeps Shape from scaling DefiningGeometry to the layout size, so the square built
            // from IconSize keeps its coordinates.
            Stretch = Stretch.None;
            // The ancestor search needs the element to be in the tree, so it waits for Loaded;
            // Loaded can fire again after an unload, which is why IsBound guards the binding.
            Loaded += CutIcon_Loaded;
        }
        private void CutIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts from the logical parent. If that is null, no branch matches, every call
                // ends at the null check, and the last call (x = 11) clears IsParentQuickAccess
                // because nothing succeeded.
                DependencyObject p = Parent;
                bool success = false;
                // Visits at most 12 ancestor positions; a return inside the lambda only ends that
                // one call, so ForEach always makes all 12 calls and the walk stops only by no
                // longer moving p.
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    if (p is QuickAccessMenuItem)
                    {
                        // Marks the icon as inside a quick access item, then keeps climbing so a
                        // Ribbon further up can still be found and bound.
                        success = IsParentQuickAccess = true;
                        try
                        {
                            // Controls and Grids step through their logical Parent, other elements
                            // through the visual tree; an exception here falls back to the visual
                            // parent.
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
                                p = System.Windows.Media.VisualTreeHelper.GetParent(p);
                            }
                        }
                        catch
                        {
                            p = System.Windows.Media.VisualTreeHelper.GetParent(p);
                        }
                    }
                    else if (p is Ribbon && !IsBound)
                    {
                        Binding b = new Binding();
                        b.Source = p;
                        b.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                        // No mode is set, so the binding uses the property's default one-way mode
                        // and the icon's colours follow later toggles of the toolbar position.
                        SetBinding(IsQuickAccessAboveProperty, b);
                        // With IsBound set and p still on the Ribbon, every remaining call takes
                        // the branch below and returns at once.
                        IsBound = true;
                        success = true;
                    }
                    else
                    {
                        // Once bound, the walk is over; on a later Loaded this also stops the
                        // climb at the first ancestor that is neither a QuickAccessMenuItem nor a
                        // Ribbon.
                        if (IsBound) return;
                        // Enumerable.Range(0, 12).Max() is 11, the last call; reached with neither
                        // a menu item nor a ribbon found, it clears IsParentQuickAccess, and this
                        // last call never moves p.
                        if (x == Enumerable.Range(0, 12).Max() && !success)
                            IsParentQuickAccess = false;
                        else
                        {
                            // p becomes null once the top is passed, for example when a logical
                            // Parent is null; the remaining calls return here until the last one.
                            if (p == null)
                                return;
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
                                    p = System.Windows.Media.VisualTreeHelper.GetParent(p);
                                }
                            }
                            catch
                            {
                                p = System.Windows.Media.VisualTreeHelper.GetParent(p);
                            }
                        }
                    }
                });
            }
            catch
            {
                // Any exception that escapes the walk leaves the icon in its normal colours,
                // though a binding already made stays in place.
                IsParentQuickAccess = false;
            }
        }

        public Brush LineFill
        {
            get => (Brush)GetValue(LineFillProperty);
            set => SetValue(LineFillProperty, value);
        }
        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        public Brush QuickAccessFill
        {
            get => (Brush)GetValue(QuickAccessFillProperty);
            set => SetValue(QuickAccessFillProperty, value);
        }
        public bool IsQuickAccessAbove
        {
            get => (bool)GetValue(IsQuickAccessAboveProperty);
            set => SetValue(IsQuickAccessAboveProperty, value);
        }
        public bool IsParentQuickAccess
        {
            get => (bool)GetValue(IsParentQuickAccessProperty);
            set => SetValue(IsParentQuickAccessProperty, value);
        }

        private bool IsBound
        {
            get => (bool)GetValue(IsBoundProperty);
            set => SetValue(IsBoundProperty, value);
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                DrawingGroup results = new DrawingGroup();
                // A background rectangle over the whole IconSize square, so the drawing's bounds
                // start at the origin and the blades and handles keep their positions inside the
                // brush.
                results.Children.Add(new GeometryDrawing("#00FFFFFF".FromHexToBrush(), new Pen(null, 0), new RectangleGeometry(new Rect(0, 0, IconSize, IconSize))));
                // The highlight colour needs both conditions: the toolbar shown above the ribbon
                // and the icon sitting inside a QuickAccessMenuItem. Otherwise the blades use
                // LineFill and the handles DodgerBlue.
                results.Children.Add(new GeometryDrawing(null, (IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill).ToPen(), new PathGeometry(new List<PathFigure>()
                {
                    new PathFigure((IconSize == 16 ? new Point(5, 1) : new Point(12, 3)), new List<PathSegment>()
                    {
                        new LineSegment((IconSize == 16 ? new Point(10.25, 12.25) : new Point(20, 22)), true)
                    }, false),
                    new PathFigure((IconSize == 16 ? new Point(11, 1) : new Point(20, 3)), new List<PathSegment>()
                    {
                        new LineSegment((IconSize == 16 ? new Point(5.75, 12.25) : new Point(12, 22)), true)
                    }, false)
                })));
                // The four circles form concentric pairs in one GeometryGroup, whose default
                // EvenOdd fill rule cuts out each inner circle; at size 16 radius 2 minus radius 1
                // leaves a ring 1 unit wide, and the larger set (4 and 3) does the same.
                results.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.DodgerBlue, new Pen(null, 0), new GeometryGroup()
                {
                    Children = new GeometryCollection()
                    {
                        IconSize == 16 ? new EllipseGeometry(new Point(5, 14), 2, 2) : new EllipseGeometry(new Point(11, 26), 4, 4),
                        IconSize == 16 ? new EllipseGeometry(new Point(5, 14), 1, 1) : new EllipseGeometry(new Point(11, 26), 3, 3),
                        IconSize == 16 ? new EllipseGeometry(new Point(11, 14), 2, 2) : new EllipseGeometry(new Point(21, 26), 4, 4),
                        IconSize == 16 ? new EllipseGeometry(new Point(11, 14), 1, 1) : new EllipseGeometry(new Point(21, 26), 3, 3),
                    }
                }));
                // A frozen brush cannot be changed, and only a DrawingBrush can carry the drawing,
                // so either case gets a fresh brush.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen)
                    SetValue(FillProperty, new DrawingBrush() { Drawing = results, Stretch = Stretch.None });
                else
                {
                    // Fill is an unfrozen DrawingBrush here; a Fill brush of another type, or a
                    // frozen one, got a new DrawingBrush above.
                    DrawingBrush brush = (DrawingBrush)GetValue(FillProperty);
                    brush.Drawing = results;
                    // Writing the same instance back stores it as Fill's local value, which takes
                    // precedence over a Fill set by a style.
                    SetValue(FillProperty, brush);
                }
                // The shape's own geometry is just the IconSize square; Shape paints it with Fill,
                // which now holds the drawing, so the icon appears through the brush.
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

/*
 * Draws a page-shaped icon by building a DrawingGroup inside DefiningGeometry, putting it in a
 * DrawingBrush assigned to Fill, and returning a plain IconSize square for that brush to paint.
 * Every registered dependency property shares OnValueChanged, which invalidates the visual and
 * raises PropertyChanged, so any change leads to a fresh drawing. On Loaded, PageSizeIcon_Loaded
 * walks up to twelve steps up the element tree. A QuickAccessMenuItem on the way sets
 * IsParentQuickAccess, and the first Ribbon found gets its ShowQuickAccessToolBarAboveRibbon bound
 * into IsQuickAccessAbove, with IsBound preventing a second binding. The drawing switches to an
 * outline look painted with QuickAccessFill only when both flags are true.
 */
using Fluent;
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

namespace RibbonTests.Icons
{
    public class PageSizeIcon : Shape, INotifyPropertyChanged
    {
        /// <summary>
        /// OnValueChanged passes the registered property name, which matches the CLR wrapper names
        /// below, so listeners get names like "IconSize" rather than this method's caller name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Paints the page body in the normal look; while the quick-access look is active,
        /// QuickAccessFill is used instead and this brush is ignored.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty =
            DependencyProperty.Register("LineFill", typeof(Brush), typeof(PageSizeIcon),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        /// <summary>
        /// Paints the inner page and fold figures on top of the body in the normal look; in the
        /// quick-access look those figures are merged into the body geometry and this brush is not
        /// used.
        /// </summary>
        public static readonly DependencyProperty LineFill2Property =
            DependencyProperty.Register("LineFill2", typeof(Brush), typeof(PageSizeIcon),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        /// <summary>
        /// Only the exact value 16 selects the small coordinate set in DefiningGeometry; any other
        /// value, for example 24 or 32, uses the larger set. The value also sets the side of the
        /// returned square.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty =
            DependencyProperty.Register("IconSize", typeof(double), typeof(PageSizeIcon),
                new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// Replaces both LineFill and the DodgerBlue brackets when the quick-access look is active.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty =
            DependencyProperty.Register("QuickAccessFill", typeof(Brush), typeof(PageSizeIcon),
                new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// Normally driven by the binding made in PageSizeIcon_Loaded; SetBinding replaces any
        /// local value set before the icon loads.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty =
            DependencyProperty.Register("IsQuickAccessAbove", typeof(bool), typeof(PageSizeIcon),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// Written by the Loaded walk: true when a QuickAccessMenuItem is met, false when the walk
        /// ends without finding either that or a Ribbon.
        /// </summary>
        public static readonly DependencyProperty IsParentQuickAccessProperty =
            DependencyProperty.Register("IsParentQuickAccess", typeof(bool), typeof(PageSizeIcon),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        /// <summary>
        /// Records that the Ribbon binding exists so later iterations and later Loaded events do
        /// not bind again; the drawing never reads it, although the change still redraws.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty =
            DependencyProperty.Register("IsBound", typeof(bool), typeof(PageSizeIcon),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// Makes WPF look up a default style keyed by the PageSizeIcon type in theme resources
        /// rather than Shape's style.
        /// </summary>
        static PageSizeIcon()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PageSizeIcon), new FrameworkPropertyMetadata(typeof(PageSizeIcon)));
        }

        /// <summary>
        /// Stretch.None keeps Shape from stretching the square geometry; scaling of the picture is
        /// left to the DrawingBrush.
        /// </summary>
        public PageSizeIcon() : base()
        {
            Stretch = Stretch.None;
            Loaded += PageSizeIcon_Loaded;
        }

        /// <summary>
        /// Runs each time Loaded fires, for example again after the icon is re-parented. Each
        /// iteration either climbs one level, binds to a Ribbon, or does nothing.
        /// </summary>
        private void PageSizeIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts from the logical parent, which can be null; the null case is handled in
                // the climbing branch.
                var parent = Parent;

                var success = false;
                // Twelve iterations, x from 0 to 11; a return inside the lambda ends only the
                // current iteration, not the walk.
                Enumerable.Range(0, 12).ToList().ForEach(x => 
                {
                    if (parent is QuickAccessMenuItem) 
                    { 
                        // Once a QuickAccessMenuItem is found the walk still climbs, so a Ribbon
                        // further up can still be bound.
                        success = IsParentQuickAccess = true;
                        // Controls and Grids climb their logical Parent, anything else its visual
                        // parent; an exception falls back to the visual parent, and an exception
                        // there reaches the outer catch.
                        try
                        {
                            if (parent is Control)
                            {
                                parent = (parent as Control).Parent;
                            }
                            else if (parent is Grid)
                            {
                                parent = (parent as Grid).Parent;
                            }
                            else
                            {
                                parent = VisualTreeHelper.GetParent(parent);
                            }
                        } catch
                        {
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                    }
                    else if (parent is Ribbon && !IsBound)
                    { 
                        // The source is the Ribbon instance found here; with no two-way flag in
                        // the target metadata the binding is one-way, so changes on the Ribbon
                        // reach IsQuickAccessAbove and redraw the icon through OnValueChanged.
                        var binding = new Binding() { Source = parent, Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty) };
                        SetBinding(IsQuickAccessAboveProperty, binding);
                        // This branch does not climb, so the next iteration sees the same Ribbon
                        // with IsBound set and lands in the branch below.
                        IsBound = true;
                        success = true;
                    }
                    else if (IsBound)
                    {
                        // With IsBound true, any iteration whose element is not a
                        // QuickAccessMenuItem ends here without climbing, so the walk stops and
                        // the reset branch below is skipped; on later Loaded events only an
                        // immediate QuickAccessMenuItem parent can still set IsParentQuickAccess.
                        return;
                    }
                    else if (x == Enumerable.Range(0, 12).Max() && !success)
                    {
                        // Reached on the last iteration only when neither a QuickAccessMenuItem
                        // nor a Ribbon was found; the reset matters when an earlier Loaded had set
                        // the flag to true.
                        IsParentQuickAccess = false;
                    }
                    else
                    {
                        // The top of the tree was passed; later iterations also return here until
                        // x reaches 11, where the reset branch above runs first.
                        if (parent == null) return;
                        try
                        {
                            if (parent is Control)
                            {
                                parent = (parent as Control).Parent;
                            }
                            else if (parent is Grid)
                            {
                                parent = (parent as Grid).Parent;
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
                });
            }
            catch
            {
                // Any exception from the walk, including one from the visual-parent fallback,
                // clears the quick-access state.
                IsParentQuickAccess = false;
            }
        }

        /// <summary>
        /// Shared by every dependency property: forces a redraw and raises PropertyChanged with the
        /// name of the property that changed.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Shape).InvalidateVisual();
            (d as PageSizeIcon).OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            
            if (e.NewValue != null)
            {
                try
                {
                    var parent = VisualTreeHelper.GetParent(d as Shape);
                    var success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x => 
                    {
                        if (parent is QuickAccessMenuItem)
                        {
                            success = (d as PageSizeIcon).IsParentQuickAccess = true;
                        }
                        else if (parent is Ribbon && !(d as PageSizeIcon).IsBound)
                        {
                            var binding = new Binding() { Source = parent, Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty) };
                            (d as Shape).SetBinding(IsQuickAccessAboveProperty, binding);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success)
                        {
                            (d as PageSizeIcon).IsParentQuickAccess = false;
                        }
                        else
                        {
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                    });
                }
                catch
                {
                    (d as PageSizeIcon).IsParentQuickAccess = false;
                }
            }

            (d as Shape).InvalidateVisual();
            (d as PageSizeIcon).OnPropertyChanged(e.Property.Name);
        }

        public Brush LineFill { get => (Brush)GetValue(LineFillProperty); set => SetValue(LineFillProperty, value); }
        public Brush LineFill2 { get => (Brush)GetValue(LineFill2Property); set => SetValue(LineFill2Property, value); }
        public double IconSize { get => (double)GetValue(IconSizeProperty); set => SetValue(IconSizeProperty, value); }
        public Brush QuickAccessFill { get => (Brush)GetValue(QuickAccessFillProperty); set => SetValue(QuickAccessFillProperty, value); }
        public bool IsQuickAccessAbove { get => (bool)GetValue(IsQuickAccessAboveProperty); set => SetValue(IsQuickAccessAboveProperty, value); }
        public bool IsParentQuickAccess { get => (bool)GetValue(IsParentQuickAccessProperty); set => SetValue(IsParentQuickAccessProperty, value); }
        private bool IsBound { get => (bool)GetValue(IsBoundProperty); set => SetValue(IsBoundProperty, value); }

        /// <summary>
        /// Rebuilds the whole drawing on each evaluation and stores it in Fill as a side effect, so
        /// the visible icon comes from the brush rather than from the returned geometry.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                // Children are drawn in order, later ones on top: page body, inner figures in the
                // normal look, then the top and left brackets.
                var g = new DrawingGroup();

                // The page outline with its top-right corner cut diagonally; at size 16 it runs
                // (4,4), (8.75,4), down the diagonal to (13,8.25), to (13,16), to (4,16) and
                // closes.
                var figs = new List<PathFigure>() { new PathFigure(
                    (IconSize == 16) ? new Point(4, 4) : new Point(5, 5),
                    new List<PathSegment>() { new PolyLineSegment(
                        new List<Point>()
                        {
                            (IconSize == 16) ? new Point(8.75, 4) : new Point(14.75, 5),
                            (IconSize == 16) ? new Point(13, 8.25) : new Point(22, 12.25),
                            (IconSize == 16) ? new Point(13, 16) : new Point(22, 28),
                            (IconSize == 16) ? new Point(4, 16) : new Point(5, 28),
                        }, true)
                    }, true)
                };

                // PATH: MainPath (Figure 2)
                var figs2 = new List<PathFigure>()
                    {
                        new PathFigure(
                            (IconSize == 16) ? new Point(5, 5) : new Point(6, 6),
                            new List<PathSegment>()
                            {
                                new PolyLineSegment(
                                    new List<Point>()
                                    {
                                        (IconSize == 16) ? new Point(8, 5) : new Point(14, 6),
                                        (IconSize == 16) ? new Point(8, 9) : new Point(14, 13),
                                        (IconSize == 16) ? new Point(12, 9) : new Point(21, 13),
                                        (IconSize == 16) ? new Point(12, 15) : new Point(21, 27),
                                        (IconSize == 16) ? new Point(5, 15) : new Point(6, 27)
                                    }, true)
                            }, true),
                        new PathFigure(
                            (IconSize == 16) ? new Point(9, 8) : new Point(15, 12),
                            new List<PathSegment>()
                            {
                                new PolyLineSegment(
                                    new List<Point>()
                                    {
                                        (IconSize == 16) ? new Point(9, 4.25 + Math.Sqrt(2)) : new Point(15, 5.25 + Math.Sqrt(2)),
                                        (IconSize == 16) ? new Point(12.75 - Math.Sqrt(2), 8) : new Point(21.75 - Math.Sqrt(2), 12)
                                    }, true),
                            }, true)
                    };
                // PathGeometry's default fill rule is EvenOdd and the inner figures lie inside the
                // outline, so after merging, their area is left unfilled and the page shows as a
                // border; at size 16 the inner shape starts at (5,5) against the outline's (4,4),
                // giving a border of 1.
                if (IsQuickAccessAbove && IsParentQuickAccess) figs.AddRange(figs2);

                g.Children.Add(new GeometryDrawing((IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : LineFill, new Pen(null, 0), new PathGeometry(figs)));
                // In the normal look the inner figures are a separate drawing painted over the
                // body with LineFill2.
                if (!IsQuickAccessAbove || !IsParentQuickAccess) g.Children.Add(new GeometryDrawing(LineFill2, new Pen(null, 0), new PathGeometry(figs2)));

                // One closed figure traces a bracket along the top (y from 0 to 3) and one down
                // the left (x from 0 to 3), joined through the corner points near (3,4) and (4,3).
                g.Children.Add(new GeometryDrawing(
                (IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : Brushes.DodgerBlue,
                new Pen(null, 0),
                new PathGeometry(new List<PathFigure>()
                {
                    // PATH: (Outline)
                    new PathFigure(
                        new Point((IconSize == 16) ? 4 : 5, 0),
                        new List<PathSegment>()
                        {
                            new PolyLineSegment(
                                new List<Point>()
                                {
                                    new Point((IconSize == 16) ? 5 : 6, 0),
                                    new Point((IconSize == 16) ? 5 : 6, 1),
                                    new Point((IconSize == 16) ? 12 : 21, 1),
                                    new Point((IconSize == 16) ? 12 : 21, 0),
                                    new Point((IconSize == 16) ? 13 : 22, 0),
                                    new Point((IconSize == 16) ? 13 : 22, 3),
                                    new Point((IconSize == 16) ? 12 : 21, 3),
                                    new Point((IconSize == 16) ? 12 : 21, 2),
                                    new Point((IconSize == 16) ? 5 : 6, 2),
                                    new Point((IconSize == 16) ? 5 : 6, 3),
                                    new Point((IconSize == 16) ? 4 : 5, 3),
                                    new Point(3, (IconSize == 16) ? 4 : 5),
                                    new Point(3, (IconSize == 16) ? 5 : 6),
                                    new Point(2, (IconSize == 16) ? 5 : 6),
                                    new Point(2, (IconSize == 16) ? 15 : 27),
                                    new Point(3, (IconSize == 16) ? 15 : 27),
                                    new Point(3, (IconSize == 16) ? 16 : 28),
                                    new Point(0, (IconSize == 16) ? 16 : 28),
                                    new Point(0, (IconSize == 16) ? 15 : 27),
                                    new Point(1, (IconSize == 16) ? 15 : 27),
                                    new Point(1, (IconSize == 16) ? 5 : 6),
                                    new Point(0, (IconSize == 16) ? 5 : 6),
                                    new Point(0, (IconSize == 16) ? 4 : 5),
                                    new Point(3, (IconSize == 16) ? 4 : 5),
                                    new Point((IconSize == 16) ? 4 : 5, 3)
                                }, true)
                        }, true)
                    }
                )));

                DrawingBrush drawingBrush = null;
                // Reuses an existing unfrozen DrawingBrush so the Fill instance stays the same;
                // another brush type, or a frozen one, is replaced by a new brush.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen)
                {
                    // A brush created here is unfrozen, so the next evaluation takes the reuse
                    // branch.
                    drawingBrush = new DrawingBrush()
                    {
                        Drawing = g,
                        Stretch = Stretch.Uniform
                    };
                }
                else
                {
                    drawingBrush = (DrawingBrush)GetValue(FillProperty);
                    drawingBrush.Drawing = g;
                }

                // Assigns Fill from inside the geometry getter.
                SetValue(FillProperty, drawingBrush);

                // The DrawingBrush's default Viewbox is the drawing's own bounds and
                // Stretch.Uniform keeps its aspect, so either coordinate set is scaled into this
                // IconSize square.
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

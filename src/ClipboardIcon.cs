/*
 * Renders a vector icon as a WPF Shape whose geometry is only an IconSize square, while the
 * picture itself is built as a DrawingGroup and handed over through Fill as a DrawingBrush each
 * time DefiningGeometry is read. Every registered dependency property routes through
 * OnValueChanged, so changing any of them repaints the icon and raises PropertyChanged. On Loaded
 * the control walks up its ancestors to flag whether it sits inside a QuickAccessMenuItem and to
 * bind IsQuickAccessAbove to an enclosing Ribbon's ShowQuickAccessToolBarAboveRibbon. Those two
 * flags together switch the drawing to a variant painted with QuickAccessFill.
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
    public class ClipboardIcon : Shape, INotifyPropertyChanged
    {
        /// <summary>
        /// Brush for the figures in l outside quick-access mode; when it is a SolidColorBrush whose
        /// colour is exactly white, DarkGray is painted instead.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty = DependencyProperty.Register("LineFill", typeof(Brush), typeof(ClipboardIcon), new FrameworkPropertyMetadata(default(Brush), FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Brush for the figures in l1 outside quick-access mode; in quick-access mode l1 is drawn
        /// with a null brush, so this value is ignored.
        /// </summary>
        public static readonly DependencyProperty LineFill2Property = DependencyProperty.Register("LineFill2", typeof(Brush), typeof(ClipboardIcon), new FrameworkPropertyMetadata(default(Brush), FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Exactly 16 selects the small coordinate set in DefiningGeometry; any other value selects
        /// the large set, whose points reach 31, while the returned square still measures IconSize.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register("IconSize", typeof(double), typeof(ClipboardIcon), new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Defaults to white and fills both f1 and l whenever IsQuickAccessAbove and
        /// IsParentQuickAccess are both true.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty = DependencyProperty.Register("QuickAccessFill", typeof(Brush), typeof(ClipboardIcon), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        public static readonly DependencyProperty IsQuickAccessAboveProperty = DependencyProperty.Register("IsQuickAccessAbove", typeof(bool), typeof(ClipboardIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Set true by the Loaded walk once a QuickAccessMenuItem ancestor is met; cleared when the
        /// walk's last step finds nothing or any step throws.
        /// </summary>
        public static readonly DependencyProperty IsParentQuickAccessProperty = DependencyProperty.Register("IsParentQuickAccess", typeof(bool), typeof(ClipboardIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Marks that the Ribbon binding exists; it goes through the shared callback like the
        /// others, so setting it also repaints, and it keeps a later Loaded from binding a second
        /// time.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty = DependencyProperty.Register("IsBound", typeof(bool), typeof(ClipboardIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the caller's name only when no argument is given;
        /// OnValueChanged always passes the registered property name, such as "IconSize".
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String name = null)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Every registered property shares this callback, so any change repaints the icon and
        /// raises PropertyChanged with the name of the property that changed.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ClipboardIcon)?.InvalidateVisual();
            (d as ClipboardIcon)?.OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                try
                {
                    var p = VisualTreeHelper.GetParent(d as ClipboardIcon);
                    bool success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (p is QuickAccessMenuItem) success = (d as ClipboardIcon).IsParentQuickAccess = true;
                        else if (p is Ribbon && !(d as ClipboardIcon).IsBound)
                        {
                            Binding b = new Binding
                            {
                                Source = p,
                                Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
                            };

                            (d as ClipboardIcon).SetBinding(IsQuickAccessAboveProperty, b);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success) (d as ClipboardIcon).IsParentQuickAccess = false;
                        else p = VisualTreeHelper.GetParent(p);
                    });
                }
                catch
                {
                    (d as ClipboardIcon).IsParentQuickAccess = false;
                }
            }

            (d as ClipboardIcon)?.InvalidateVisual();
            (d as ClipboardIcon)?.OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Pointing DefaultStyleKey at this type makes WPF look up styles keyed by ClipboardIcon
        /// rather than by Shape.
        /// </summary>
        static ClipboardIcon()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ClipboardIcon), new FrameworkPropertyMetadata(typeof(ClipboardIcon)));
        }

        public ClipboardIcon()
        {
            // With Stretch.None the geometry keeps its own coordinates instead of being scaled to
            // the space the layout offers.
            Stretch = Stretch.None;

            // The ancestor walk waits for Loaded, since by then the element is part of the tree
            // and has parents to walk.
            Loaded += ClipboardIcon_Loaded;
        }

        /// <summary>
        /// Checks at most 12 ancestors, one per ForEach iteration, starting from the logical
        /// Parent; p is captured by the lambda, so each iteration continues from where the previous
        /// one stopped.
        /// </summary>
        private void ClipboardIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var p = Parent;
                bool success = false;
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    if (p is QuickAccessMenuItem)
                    {
                        // Both flags become true, and p still moves up afterwards so a Ribbon
                        // higher in the tree can be bound on a later iteration.
                        success = IsParentQuickAccess = true;

                        try
                        {
                            // Control and Grid are stepped through their logical Parent; any other
                            // element falls back to its visual parent.
                            if (p is Control)
                            {
                                p = (p as Control).Parent;
                            }
                            else if (p is Grid)
                            {
                                p = (p as Grid).Parent;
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
                    else if (p is Ribbon && !IsBound)
                    {
                        // Binding to the Ribbon keeps IsQuickAccessAbove in step with the
                        // toolbar's position, and each change repaints through OnValueChanged.
                        Binding b = new Binding
                        {
                            Source = p,
                            Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
                        };

                        SetBinding(IsQuickAccessAboveProperty, b);

                        // p is not advanced here, so every remaining iteration meets the Ribbon
                        // again with IsBound set and reaches the early return below.
                        IsBound = true;

                        success = true;
                    }
                    else
                    {
                        // return leaves only the current lambda call, not the walk. Otherwise, on
                        // the last iteration (x == 11) with no success, IsParentQuickAccess is
                        // cleared; this check comes before the null test, so a walk that ran off
                        // the top of the tree still clears it.
                        if (IsBound) return;
                        else if (x == Enumerable.Range(0, 12).Max() && !success) IsParentQuickAccess = false;
                        else
                        {
                            if (p == null) return;
                            else
                            {
                                try
                                {
                                    if (p is Control)
                                    {
                                        p = (p as Control).Parent;
                                    }
                                    else if (p is Grid)
                                    {
                                        p = (p as Grid).Parent;
                                    }
                                    else
                                    {
                                        p = VisualTreeHelper.GetParent(p);
                                    }
                                }
                                catch
                                {
                                    // A retry that throws again escapes to the outer catch, which
                                    // ends the whole walk.
                                    p = VisualTreeHelper.GetParent(p);
                                }
                            }
                        }
                    }
                });
            }
            catch
            {
                // A binding or IsBound set before the exception remains in place; only
                // IsParentQuickAccess is reset.
                IsParentQuickAccess = false;
            }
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

        /// <summary>
        /// Reading this property rebuilds the whole drawing and stores it in Fill as a side effect;
        /// exceptions during the build are swallowed, and the square below is returned either way.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                try
                {
                    // A null brush with zero thickness means no figure is stroked, so only the
                    // fills show.
                    Pen p = new Pen(null, 0);
                    // color stays Transparent unless LineFill is a SolidColorBrush; it is used
                    // only for the white test when picking l's brush.
                    Color color = Colors.Transparent;
                    var b = LineFill as SolidColorBrush;
                    if (b != null && LineFill != null) color = b.Color;

                    DrawingGroup dGroup = new DrawingGroup();

                    // Every point chooses between two literal coordinates by IconSize == 16; at
                    // 16, f1 spans (1,2) to (13,16), otherwise (2,5) to (23,29).
                    List<PathFigure> f1 = new List<PathFigure>() { new PathFigure(IconSize == 16 ? new Point(1, 2) : new Point(2, 5), new List<PathSegment> { new PolyLineSegment(
                        new List<Point>{
                            IconSize == 16 ? new Point(13, 2) : new Point(23, 5), IconSize == 16 ? new Point(13, 6) : new Point(23, 12), IconSize == 16 ? new Point(7, 6) : new Point(14, 12), IconSize == 16 ? new Point(7, 16) : new Point(14, 29), IconSize == 16 ? new Point(1, 16) : new Point(2, 29)}, true) }, true) };
                    // At size 16, f2 sits one unit inside f1: (2,3) to (12,15) against (1,2) to
                    // (13,16).
                    List<PathFigure> f2 = new List<PathFigure>() { new PathFigure(IconSize == 16 ? new Point(2, 3) : new Point(3, 6), new List<PathSegment> { new PolyLineSegment(
                        new List<Point>{
                            IconSize == 16 ? new Point(12, 3) : new Point(22, 6), IconSize == 16 ? new Point(12, 6) : new Point(22, 12), IconSize == 16 ? new Point(7, 6) : new Point(14, 12), IconSize == 16 ? new Point(7, 15) : new Point(14, 28), IconSize == 16 ? new Point(2, 15) : new Point(3, 28)}, true) }, true) };
                    // l holds two figures: an outline whose top edge includes an arc of radius 2
                    // at size 16, and a rectangle from (8,7) to (15,16).
                    List<PathFigure> l = new List<PathFigure>() { new PathFigure(IconSize == 16 ? new Point(3, 2) : new Point(6, 4), new List<PathSegment> { new LineSegment(
                        IconSize == 16 ? new Point(5, 2) : new Point(9, 4), true),
                        new ArcSegment(IconSize == 16 ? new Point(9, 2) : new Point(16, 4), IconSize == 16 ? new Size(2, 2) : new Size(3.5, 3.5), 0, false, SweepDirection.Clockwise, true),
                        new PolyLineSegment(new List<Point>{
                            IconSize == 16 ? new Point(11, 2) : new Point(19, 4), IconSize == 16 ? new Point(11, 6) : new Point(19, 9), IconSize == 16 ? new Point(3, 6) : new Point(6, 9)
                        }, true)
                    }, true), new PathFigure(IconSize == 16 ? new Point(8, 7) : new Point(15, 13), new List<PathSegment> { new PolyLineSegment(
                        new List<Point>{
                            IconSize == 16 ? new Point(15, 7) : new Point(29, 13), IconSize == 16 ? new Point(15, 16) : new Point(29, 31), IconSize == 16 ? new Point(8, 16) : new Point(15, 31)}, true) }, true) };
                    // l1 holds three figures: one with an arc, a second whose points come from a
                    // size-dependent array concatenated onto an empty list, and a rectangle one
                    // unit inside l's second figure at size 16, (9,8) to (14,15).
                    List<PathFigure> l1 = new List<PathFigure>() { new PathFigure(IconSize == 16 ? new Point(4, 3) :
                        new Point(7, 5), new List<PathSegment> { new PolyLineSegment(new List<Point>{
                            IconSize == 16 ? new Point(6, 3) : new Point(10, 5), IconSize == 16 ? new Point(6, 2) : new Point(10, 4) }, true) ,
                            new ArcSegment(IconSize == 16 ? new Point(8, 2) : new Point(15, 4), IconSize == 16 ? new Size(1, 1) : new Size(2.5, 2.5), 0, false, SweepDirection.Clockwise, true),
                            new PolyLineSegment(new List<Point>{
                                IconSize == 16 ? new Point(8, 3) : new Point(15, 5), IconSize == 16 ? new Point(10, 3) : new Point(18, 5), IconSize == 16 ? new Point(10, 5) : new Point(18, 8), IconSize == 16 ? new Point(4, 5) : new Point(7, 8)}, true) }, true) , new PathFigure(IconSize == 16 ? new Point(3, 6) : new Point(5, 8), new List<PathSegment> { new PolyLineSegment(new List<Point>{
                            }.Concat(IconSize == 16 ? new Point[]{ new Point(7, 6), new Point(7, 14), new Point(3, 14)}: new Point[]{ new Point(6, 8), new Point(6, 9), new Point(19, 9), new Point(19, 8), new Point(20, 8), new Point(20, 12), new Point(14, 12), new Point(14, 26), new Point(5, 26) }).ToList(), true) }, true), new PathFigure(IconSize == 16 ? new Point(9, 8) : new Point(16, 14), new List<PathSegment> { new PolyLineSegment(new List<Point>{
                            IconSize == 16 ? new Point(14, 8) : new Point(28, 14), IconSize == 16 ? new Point(14, 15) : new Point(28, 30), IconSize == 16 ? new Point(9, 15) : new Point(16, 30)}, true) }, true) };
                    // Quick-access mode needs both flags; IsQuickAccessAbove alone, or
                    // IsParentQuickAccess alone, keeps the normal drawing.
                    if (IsQuickAccessAbove && IsParentQuickAccess)
                    {
                        // Removing index 1 drops l1's concatenated figure, so its former third
                        // figure moves to index 1.
                        l1.RemoveAt(1);
                        // PathGeometry uses the EvenOdd fill rule by default, so f2 lying inside
                        // f1 becomes a hole; at size 16 this leaves a one-unit frame painted with
                        // QuickAccessFill.
                        f1.AddRange(f2);
                        // At size 16 this added figure is the strip from (3,2) to (11,3).
                        f1.Add(new PathFigure(IconSize == 16 ? new Point(3, 2) : new Point(6, 5), new List<PathSegment> { new PolyLineSegment(
                            new List<Point>{
                                IconSize == 16 ? new Point(11, 2) : new Point(19, 5), IconSize == 16 ? new Point(11, 3) : new Point(19, 6), IconSize == 16 ? new Point(3, 3) : new Point(6, 6)}, true) }, true));
                        // The remaining figures of l1 join l so they are painted with
                        // QuickAccessFill; l1 is still drawn afterwards, but with a null brush.
                        l.AddRange(l1);
                    }

                    // Children paint in insertion order, f1, f2, l, then l1, each over the ones
                    // before it; outside quick-access mode f1 and f2 use fixed hex colours.
                    dGroup.Children.Add(new GeometryDrawing((IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : "#FFde6c00".FromHexToBrush(), p, new PathGeometry(f1)));
                    // In quick-access mode f2 and l1 get null brushes and paint nothing, since
                    // their figures were merged into f1 and l; otherwise l uses DarkGray for a
                    // white LineFill, or LineFill itself.
                    dGroup.Children.Add(new GeometryDrawing((IsQuickAccessAbove && IsParentQuickAccess) ? null : "#FFf8db8f".FromHexToBrush(), p, new PathGeometry(f2))); dGroup.Children.Add(new GeometryDrawing((IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : color == Colors.White ? Brushes.DarkGray : LineFill, p, new PathGeometry(l))); dGroup.Children.Add(new GeometryDrawing((IsQuickAccessAbove && IsParentQuickAccess) ? null : LineFill2, p, new PathGeometry(l1)));

                    // A Fill that is not an unfrozen DrawingBrush, null among them, gets a new
                    // DrawingBrush; otherwise the existing brush gets the new drawing.
                    if (!(Fill is DrawingBrush) || Fill.IsFrozen) SetValue(FillProperty, new DrawingBrush { Drawing = dGroup, Stretch = Stretch.None });
                    else
                    {
                        // An unfrozen DrawingBrush is reused, so only its Drawing is replaced.
                        var drawingBrush = (DrawingBrush)GetValue(FillProperty);
                        drawingBrush.Drawing = dGroup;
                        SetValue(FillProperty, drawingBrush);
                    }
                }
                catch { }

                // Example: IconSize 16 yields Rect(0,0,16,16); the icon's visible content reaches
                // the screen only through Fill.
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

/*
 * Draws a text-alignment icon as a WPF Shape made of one-unit-tall horizontal bars, with the
 * shorter rows placed left, centred, right or at full width according to Alignment.
 * DefiningGeometry builds the bars as a DrawingGroup and installs it as the Fill through a
 * DrawingBrush. It then returns a plain square of IconSize, so that square is painted with the
 * bars. Once loaded, the shape walks up to twelve ancestors: a QuickAccessMenuItem sets
 * IsParentQuickAccess, and a Ribbon gets IsQuickAccessAbove bound to its
 * ShowQuickAccessToolBarAboveRibbon. Both flags together switch the bar brush from LineFill to
 * QuickAccessFill, and every registered property change forces a redraw.
 */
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
    /// <summary>
    /// Also implements INotifyPropertyChanged, so listeners that do not use dependency-property
    /// change notification still hear about each of the seven registered properties.
    /// </summary>
    public class RibbonTextAlignment : Shape, INotifyPropertyChanged
    {
        /// <summary>
        /// Brush for the bars in the normal case. A GeometryDrawing with a null brush fills
        /// nothing, so with the default null the bars stay invisible until a brush is set.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty = DependencyProperty.Register("LineFill", typeof(Brush), typeof(RibbonTextAlignment), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Side length of the icon square. Only a value of exactly 16 selects the small four-bar
        /// layout. Every other value uses the larger five-bar layout, whose coordinates reach 30,
        /// and that drawing is not scaled to fit.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register("IconSize", typeof(double), typeof(RibbonTextAlignment), new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Left, Center and Right set where the short bars start. Justify falls into the default
        /// cases and draws the short bars at full width.
        /// </summary>
        public static readonly DependencyProperty AlignmentProperty = DependencyProperty.Register("Alignment", typeof(TextAlignment), typeof(RibbonTextAlignment), new FrameworkPropertyMetadata(TextAlignment.Left, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Used in place of LineFill while IsQuickAccessAbove and IsParentQuickAccess are both
        /// true; it defaults to white.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty = DependencyProperty.Register("QuickAccessFill", typeof(Brush), typeof(RibbonTextAlignment), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Normally driven by the binding that the Loaded handler creates to an ancestor Ribbon,
        /// not set by the drawing code.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty = DependencyProperty.Register("IsQuickAccessAbove", typeof(bool), typeof(RibbonTextAlignment), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Set to true when the Loaded walk meets a QuickAccessMenuItem ancestor.
        /// </summary>
        public static readonly DependencyProperty IsParentQuickAccessProperty = DependencyProperty.Register("IsParentQuickAccess", typeof(bool), typeof(RibbonTextAlignment), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Marks that the Ribbon binding already exists, so a later Loaded event does not bind
        /// again and the walk stays on the Ribbon. It is registered publicly but wrapped by a
        /// private CLR property.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty = DependencyProperty.Register("IsBound", typeof(bool), typeof(RibbonTextAlignment), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called from the change callback with the dependency property's name. CallerMemberName
        /// supplies a name only when a caller leaves the argument out.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Every registered property routes here and forces a redraw, so DefiningGeometry rebuilds
        /// the Fill. The raised PropertyChanged name is the property's name.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RibbonTextAlignment) d).InvalidateVisual();
            ((RibbonTextAlignment) d).OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                try
                {
                    var p = VisualTreeHelper.GetParent(d);
                    bool success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (p is QuickAccessMenuItem) success = ((RibbonTextAlignment) d).IsParentQuickAccess = true;
                        else if (p is Ribbon && !((RibbonTextAlignment) d).IsBound)
                        {
                            Binding myBind = new Binding();
                            myBind.Source = p;
                            myBind.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                            ((RibbonTextAlignment) d).SetBinding(IsQuickAccessAboveProperty, myBind);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success) ((RibbonTextAlignment) d).IsParentQuickAccess = false;
                        else p = VisualTreeHelper.GetParent(p);
                    });
                }
                catch
                {
                    ((RibbonTextAlignment) d).IsParentQuickAccess = false;
                }
            }
            ((RibbonTextAlignment) d).InvalidateVisual();
            ((RibbonTextAlignment) d).OnPropertyChanged(e.Property.Name);
        }

        static RibbonTextAlignment()
        {
            // Points the default style key at this type, so a theme style keyed on
            // RibbonTextAlignment is the one applied.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonTextAlignment), new FrameworkPropertyMetadata(typeof(RibbonTextAlignment)));
        }

        public RibbonTextAlignment()
        {
            // Keeps the square returned by DefiningGeometry at its own size, so one IconSize unit
            // maps directly onto one unit of the bar coordinates.
            Stretch = Stretch.None;
            // The ancestor search runs on Loaded, once the element has a parent chain to walk.
            Loaded += RibbonTextAlignment_Loaded;
        }

        /// <summary>
        /// Finds where the icon sits by walking up from its logical Parent, moving p one step per
        /// iteration. Each step goes to a Control's or Grid's Parent, and otherwise to the visual
        /// parent. A QuickAccessMenuItem sets IsParentQuickAccess and the walk keeps going. A
        /// Ribbon binds IsQuickAccessAbove and pins the walk there. An exception that escapes the
        /// inner handlers ends the walk in the outer catch.
        /// </summary>
        private void RibbonTextAlignment_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts from the logical parent. If that is null, every step returns early until
                // the last one, which clears IsParentQuickAccess.
                var p = Parent;
                // Set when either a QuickAccessMenuItem or a Ribbon is met. Only a walk that met
                // neither clears IsParentQuickAccess on its final step.
                bool success = false;
                // ForEach cannot break early, so all 12 iterations always run. The guards inside
                // stop p from moving once p becomes null or a binding exists.
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    if (p is QuickAccessMenuItem)
                    {
                        // A quick-access item sets the flag but does not stop the walk, so a
                        // Ribbon further up can still be found and bound.
                        success = IsParentQuickAccess = true;
                        try
                        {
                            // Control and Grid follow their logical Parent. Any other element
                            // falls back to the visual parent.
                            if (p is Control controlParent)
                            {
                                p = controlParent.Parent;
                            }
                            else if (p is Grid gridParent)
                            {
                                p = gridParent.Parent;
                            }
                            else
                            {
                                p = VisualTreeHelper.GetParent(p);
                            }
                        }
                        catch
                        {
                            // If reading the parent throws, the visual parent is tried instead. If
                            // that also throws, the outer catch ends the whole walk.
                            p = VisualTreeHelper.GetParent(p);
                        }
                    }
                    else if (p is Ribbon && !IsBound)
                    {
                        // Binding to the Ribbon's ShowQuickAccessToolBarAboveRibbon keeps
                        // IsQuickAccessAbove in step with that setting after load. p is left on
                        // the Ribbon, so every remaining iteration reaches the IsBound guard below
                        // and does nothing.
                        Binding myBind = new Binding();
                        myBind.Source = p;
                        myBind.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                        SetBinding(IsQuickAccessAboveProperty, myBind);
                        IsBound = true;
                        success = true;
                    }
                    else
                    {
                        // Once the binding exists p never moves again, so later iterations end
                        // here.
                        if (IsBound) return;
                        // Only the twelfth iteration (x equal to 11) with nothing found clears the
                        // flag. For example, a walk that runs out of parents at step 4 returns on
                        // the null check for steps 5 to 10. At step 11 this test comes before the
                        // null check, so it sets IsParentQuickAccess to false.
                        if (x == Enumerable.Range(0, 12).Max() && !success) IsParentQuickAccess = false;
                        else
                        {
                            // A null p means the top of the tree was reached, and stopping here
                            // keeps null out of the parent lookups below.
                            if (p == null) return;
                            try
                            {
                                if (p is Control controlParent)
                                {
                                    p = controlParent.Parent;
                                }
                                else if (p is Grid gridParent)
                                {
                                    p = gridParent.Parent;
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
                // Clears only IsParentQuickAccess. A Ribbon binding made before the failure stays
                // in place.
                IsParentQuickAccess = false;
            }
        }

        public TextAlignment Alignment
        {
            get => (TextAlignment)GetValue(AlignmentProperty);
            set => SetValue(AlignmentProperty, value);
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
        /// Rebuilds the bar drawing on every geometry request and, as a side effect, stores it in
        /// Fill. It then returns a square of IconSize for the shape to paint with that Fill. The
        /// result depends on Alignment, IconSize, both quick-access flags and both brushes.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                // x is where the short bars start. It is chosen so the short bars sit flush left,
                // centred, flush right or full width against the long bars.
                double x;
                switch (Alignment)
                {
                    case TextAlignment.Left:
                        // At size 16 the long bars run from 1 to 15 and the short bars are 10
                        // wide, so Left gives 1 to 11. At the larger size Left gives 3 to 21,
                        // flush with long bars that run from 3 to 29.
                        x = IconSize == 16 ? 1 : 3.0;
                        break;
                    case TextAlignment.Center:
                        // Center at size 16 gives 3 to 13, centred on 8 like 1 to 15. At the
                        // larger size it gives 6 to 26, centred on 16 like 2 to 30.
                        x = IconSize == 16 ? 3 : 6.0;
                        break;
                    case TextAlignment.Right:
                        // Right at size 16 gives 5 to 15, ending at the long bars' right edge. At
                        // the larger size, 11 plus 18 ends at 29.
                        x = IconSize == 16 ? 5 : 11.0;
                        break;
                    default:
                        // Justify and any other value start at the left edge. With a width of 14
                        // at size 16 (1 to 15), or 28 at the larger size (2 to 30), the short bars
                        // match the long ones.
                        x = IconSize == 16 ? 1 : 2.0;
                        break;
                }
                var drawing = new DrawingGroup();
                // A pen with no brush and zero thickness, so the bars are filled but not outlined.
                Pen pen = new Pen(null, 0);

                // Left edge of the long bars in the larger layout, also used as its path's start
                // point. It is 3 for Left and Right, where those bars run from 3 to 29, and 2
                // otherwise, where they run from 2 to 30.
                var startX = this.Alignment == TextAlignment.Left || this.Alignment == TextAlignment.Right ? 3 : 2;
                // A background square from 0,0 to IconSize sets the drawing's bounds, which the
                // DrawingBrush uses to place its content. The bars therefore keep their own
                // coordinates inside the square.
                drawing.Children.Add(new GeometryDrawing("#00FFFFFF".FromHexToBrush(), pen, new RectangleGeometry(new Rect(0, 0, IconSize, IconSize))));
                // The small layout is one closed polyline. It traces each bar on the way down,
                // then climbs back along the same diagonal connectors, so the connectors enclose
                // no area and only the four bars are filled. Long bars sit at y 1 and 9, short
                // bars at y 5 and 13.
                if (IconSize == 16)
                    drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, pen, new PathGeometry(new List<PathFigure>
                    {
                        new PathFigure(new Point(1,1),new List<PathSegment>
                        {
                            new PolyLineSegment(new List<Point>
                            {
                                new Point(15,1),
                                new Point(15,2),
                                new Point(1, 2),
                                new Point(x , 5),
                                new Point(x + (Alignment == TextAlignment.Justify?14:10), 5),
                                new Point(x + (Alignment == TextAlignment.Justify ? 14 : 10), 6),
                                new Point(x, 6),
                                new Point(1, 9),
                                new Point(15, 9),
                                new Point(15, 10),
                                new Point(1, 10),
                                new Point(x, 13),
                                new Point(x + (Alignment == TextAlignment.Justify ? 14 : 10), 13),
                                new Point(x + (Alignment == TextAlignment.Justify ? 14 : 10), 14),
                                new Point(x, 14),
                                new Point(x, 13),
                                new Point(1, 10),
                                new Point(1, 9),
                                new Point(x, 6),
                                new Point(x, 5),
                                new Point(1, 2)
                            },true)
                        },true)
                    })));
                else
                {
                    // The larger layout has five bars, traced with the same down-and-back path.
                    // Long bars sit at y 5, 15 and 25, short bars at y 10 and 20. Left and Right
                    // use identical point lists and differ only through x.
                    switch (this.Alignment)
                    {
                        case TextAlignment.Left:
                            // QuickAccessFill replaces LineFill only when the bound ribbon shows
                            // its quick-access bar above and the icon sits inside a quick-access
                            // item. Each case below repeats this choice.
                            drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, pen, new PathGeometry(new List<PathFigure>
                            {
                                new PathFigure(new Point(startX,5),new List<PathSegment>
                                {
                                    new PolyLineSegment(new List<Point>
                                    {
                                        new Point(29,5),
                                        new Point(29,6),
                                        new Point(3, 6),
                                        new Point(x, 10),
                                        new Point(x + 18, 10),
                                        new Point(x + 18, 11),
                                        new Point(x, 11),
                                        new Point(3, 15),
                                        new Point(29, 15),
                                        new Point(29, 16),
                                        new Point(3, 16),
                                        new Point(x, 20),
                                        new Point(x + 18, 20),
                                        new Point(x + 18, 21),
                                        new Point(x, 21),
                                        new Point(3, 25),
                                        new Point(29, 25),
                                        new Point(29, 26),
                                        new Point(3, 26),
                                        new Point(3, 25),
                                        new Point(x, 21),
                                        new Point(x, 20),
                                        new Point(3, 16),
                                        new Point(3, 15),
                                        new Point(x, 11),
                                        new Point(x, 10),
                                        new Point(3, 6)
                                    },true)
                                },true)
                            })));
                            break;
                        case TextAlignment.Center:
                            // Center uses long bars from 2 to 30 and short bars 20 wide.
                            drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, pen, new PathGeometry(new List<PathFigure>
                            {
                                new PathFigure(new Point(startX,5),new List<PathSegment>
                                {
                                    new PolyLineSegment(new List<Point>
                                    {
                                        new Point(30,5),
                                        new Point(30,6),
                                        new Point(2, 6),
                                        new Point(x, 10),
                                        new Point(x + 20, 10),
                                        new Point(x + 20, 11),
                                        new Point(x, 11),
                                        new Point(2, 15),
                                        new Point(30, 15),
                                        new Point(30, 16),
                                        new Point(2, 16),
                                        new Point(x, 20),
                                        new Point(x + 20, 20),
                                        new Point(x + 20, 21),
                                        new Point(x, 21),
                                        new Point(2, 25),
                                        new Point(30, 25),
                                        new Point(30, 26),
                                        new Point(2, 26),
                                        new Point(2, 25),
                                        new Point(x, 21),
                                        new Point(x, 20),
                                        new Point(2, 16),
                                        new Point(2, 15),
                                        new Point(x, 11),
                                        new Point(x, 10),
                                        new Point(2, 6)
                                    },true)
                                },true)
                            })));
                            break;
                        case TextAlignment.Right:
                            drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, pen, new PathGeometry(new List<PathFigure>
                            {
                                new PathFigure(new Point(startX,5),new List<PathSegment>
                                {
                                    new PolyLineSegment(new List<Point>
                                    {
                                        new Point(29,5),
                                        new Point(29,6),
                                        new Point(3, 6),
                                        new Point(x, 10),
                                        new Point(x + 18, 10),
                                        new Point(x + 18, 11),
                                        new Point(x, 11),
                                        new Point(3, 15),
                                        new Point(29, 15),
                                        new Point(29, 16),
                                        new Point(3, 16),
                                        new Point(x, 20),
                                        new Point(x + 18, 20),
                                        new Point(x + 18, 21),
                                        new Point(x, 21),
                                        new Point(3, 25),
                                        new Point(29, 25),
                                        new Point(29, 26),
                                        new Point(3, 26),
                                        new Point(3, 25),
                                        new Point(x, 21),
                                        new Point(x, 20),
                                        new Point(3, 16),
                                        new Point(3, 15),
                                        new Point(x, 11),
                                        new Point(x, 10),
                                        new Point(3, 6)
                                    },true)
                                },true)
                            })));
                            break;
                        default:
                            // Justify uses short bars 28 wide, which is the full span of the long
                            // bars.
                            drawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, pen, new PathGeometry(new List<PathFigure>
                            {
                                new PathFigure(new Point(startX,5),new List<PathSegment>
                                {
                                    new PolyLineSegment(new List<Point>
                                    {
                                        new Point(30,5),
                                        new Point(30,6),
                                        new Point(2, 6),
                                        new Point(x, 10),
                                        new Point(x + 28, 10),
                                        new Point(x + 28, 11),
                                        new Point(x, 11),
                                        new Point(2, 15),
                                        new Point(30, 15),
                                        new Point(30, 16),
                                        new Point(2, 16),
                                        new Point(x, 20),
                                        new Point(x + 28, 20),
                                        new Point(x + 28, 21),
                                        new Point(x, 21),
                                        new Point(2, 25),
                                        new Point(30, 25),
                                        new Point(30, 26),
                                        new Point(2, 26),
                                        new Point(2, 25),
                                        new Point(x, 21),
                                        new Point(x, 20),
                                        new Point(2, 16),
                                        new Point(2, 15),
                                        new Point(x, 11),
                                        new Point(x, 10),
                                        new Point(2, 6)
                                    },true)
                                },true)
                            })));
                            break;
                    }
                }

                DrawingBrush myBrush = null;
                // A DrawingBrush already in Fill is reused by swapping its Drawing, unless it is
                // frozen and so cannot be changed. Any other Fill, including one set from outside,
                // is replaced by a new brush on each geometry request.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen)
                    myBrush = new DrawingBrush { Drawing = drawing, Stretch = Stretch.None };
                else
                {
                    myBrush = (DrawingBrush)GetValue(FillProperty);
                    myBrush.Drawing = drawing;
                }
                // Stores the brush through the Fill dependency property. When the brush was
                // reused, the stored value is the same object that was already in Fill.
                SetValue(FillProperty, myBrush);
                // The returned geometry is only the IconSize square; its whole look comes from the
                // Fill set above. The Fill is never null, so the filled area covers the full
                // square even where no bar is drawn.
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

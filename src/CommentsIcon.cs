/*
 * Draws a comment-bubble icon as a WPF shape whose look depends on whether it sits inside a Fluent
 * Quick Access menu item and whether that ribbon shows its Quick Access toolbar above. On Loaded,
 * the control walks up its parent chain to find a QuickAccessMenuItem and a Ribbon. It sets
 * IsParentQuickAccess from that walk and binds IsQuickAccessAbove to the ribbon. Every registered
 * property shares one change callback that requests a redraw and raises PropertyChanged.
 * DefiningGeometry then builds the bubble drawing from these values, stores it in Fill as a
 * DrawingBrush, and returns a square of IconSize for that brush to paint.
 */
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Fluent;

namespace RibbonTests.Icons
{
    /// <summary>
    /// Implements INotifyPropertyChanged alongside its dependency properties, so listeners to the
    /// CLR event also see each property change by name.
    /// </summary>
    public class CommentsIcon : Shape, INotifyPropertyChanged
    {
        /// <summary>
        /// Brush for the outer bubble in the normal state; it is null by default, so that part
        /// paints nothing until it is set.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty = DependencyProperty
            .Register(nameof(LineFill), typeof(Brush), typeof(CommentsIcon), new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Brush for the inset inner bubble, which is drawn over LineFill in the normal state and
        /// leaves a one-unit rim of LineFill showing.
        /// </summary>
        public static readonly DependencyProperty LineFill2Property = DependencyProperty
            .Register(nameof(LineFill2), typeof(Brush), typeof(CommentsIcon), new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Only the exact value 16 selects the small coordinate set in DefiningGeometry; any other
        /// value, such as 32, selects the larger set, while the returned square still uses the
        /// value given.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty
            .Register(nameof(IconSize), typeof(double), typeof(CommentsIcon), new FrameworkPropertyMetadata(16.0,
                FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// The only brush used in the Quick Access above state, where the bubble is drawn as an
        /// outline only.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty = DependencyProperty
            .Register(nameof(QuickAccessFill), typeof(Brush), typeof(CommentsIcon),
                new FrameworkPropertyMetadata(Brushes.White,
                    FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Bound in the Loaded handler to the ribbon's ShowQuickAccessToolBarAboveRibbon; together
        /// with IsParentQuickAccess it selects the outline rendering.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty = DependencyProperty
            .Register(nameof(IsQuickAccessAbove), typeof(bool), typeof(CommentsIcon),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// True once a QuickAccessMenuItem is found among the ancestors; set to false when the walk
        /// ends without one or throws.
        /// </summary>
        public static readonly DependencyProperty IsParentQuickAccessProperty = DependencyProperty
            .Register(nameof(IsParentQuickAccess), typeof(bool), typeof(CommentsIcon),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Guards against binding to a ribbon more than once; once it is true, the remaining steps
        /// of the Loaded walk do nothing.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty = DependencyProperty
            .Register(nameof(IsBound), typeof(bool), typeof(CommentsIcon),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// OnPropertyChanged
        /// </summary>
        /// <param name="name">name</param>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Shared change callback for every property above: it requests a redraw and forwards the
        /// dependency property's name to PropertyChanged, so a change to IsBound, for example, also
        /// triggers a redraw.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CommentsIcon)d).InvalidateVisual();
            ((CommentsIcon)d).OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
                try
                {
                    var parentDep = VisualTreeHelper.GetParent(d);
                    var success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (parentDep is QuickAccessMenuItem)
                            success = ((CommentsIcon)d).IsParentQuickAccess = true;
                        else if (parentDep is Ribbon && !((CommentsIcon)d).IsBound)
                        {
                            Binding binding = new Binding();
                            binding.Source = parentDep;
                            binding.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                            ((CommentsIcon)d).SetBinding(IsQuickAccessAboveProperty, binding);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success)
                            ((CommentsIcon)d).IsParentQuickAccess = false;
                        else parentDep = VisualTreeHelper.GetParent(parentDep);
                    });
                }
                catch
                {
                    ((CommentsIcon)d).IsParentQuickAccess = false;
                }

            ((CommentsIcon)d).InvalidateVisual();
            ((CommentsIcon)d).OnPropertyChanged(e.Property.Name);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Points the default style key at this type, so a theme style keyed on CommentsIcon is
        /// looked up instead of the base Shape style.
        /// </summary>
        static CommentsIcon()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CommentsIcon),
                new FrameworkPropertyMetadata(typeof(CommentsIcon)));
        }
        public CommentsIcon()
        {
            // Stretch None keeps the geometry from being scaled to the layout slot, so the drawing
            // stays at its coordinate size.
            Stretch = Stretch.None;
            // The ancestor search runs on Loaded, when the element is attached to its tree and its
            // parents can be reached.
            Loaded += this.CommentsIcon_Loaded;
        }

        /// <summary>
        /// Walks at most twelve steps upward. A QuickAccessMenuItem marks the icon as being in the
        /// Quick Access toolbar, and the walk continues past it. The first Ribbon reached while
        /// unbound gets IsQuickAccessAbove bound to its toolbar-position property, and every
        /// remaining step then returns early. If the final step (x = 11) arrives with neither
        /// found, IsParentQuickAccess is cleared.
        /// </summary>
        private void CommentsIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts from the logical parent; if that is null, each later step returns early
                // until the last one clears IsParentQuickAccess.
                var visual = this.Parent;
                var success = false;
                // A return inside the lambda only skips the current step; ForEach still runs all
                // twelve.
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    if (visual is QuickAccessMenuItem)
                    {
                        // The chained assignment sets both success and IsParentQuickAccess to
                        // true.
                        success = this.IsParentQuickAccess = true;
                        try
                        {
                            // Controls and Grids step up through their logical parent, and
                            // anything else steps up through the visual tree.
                            if (visual is Control control)
                                visual = control.Parent;
                            else if (visual is Grid grid)
                                visual = grid.Parent;
                            else
                                visual = VisualTreeHelper.GetParent(visual);
                        }
                        catch
                        {
                            // Falls back to the visual parent if reading the logical parent
                            // throws.
                            visual = VisualTreeHelper.GetParent(visual);
                        }
                    }
                    else if (visual is Ribbon && !this.IsBound)
                    {
                        // No mode is set, so the binding uses the target property's default, and
                        // ribbon changes flow into IsQuickAccessAbove and redraw the icon through
                        // OnValueChanged.
                        Binding binding = new Binding();
                        binding.Source = visual;
                        binding.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                        this.SetBinding(IsQuickAccessAboveProperty, binding);
                        // Setting IsBound both blocks a second binding and makes every later step
                        // return early.
                        this.IsBound = true;
                        success = true;
                    }
                    else if (this.IsBound)
                        return;
                    else if (x == Enumerable.Range(0, 12).Max() && !success)
                        IsParentQuickAccess = false;
                    else
                    {
                        // With nothing left to climb, this step is skipped.
                        if (visual is null) return;
                        try
                        {
                            if (visual is Control control)
                                visual = control.Parent;
                            else if (visual is Grid grid)
                                visual = grid.Parent;
                            else
                                visual = VisualTreeHelper.GetParent(visual);
                        }
                        catch
                        {
                            visual = VisualTreeHelper.GetParent(visual);
                        }
                    }
                });
            }
            catch
            {
                // Any exception during the walk, even one thrown after a QuickAccessMenuItem was
                // found, leaves the flag false.
                this.IsParentQuickAccess = false;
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
        /// <summary>
        /// The CLR wrapper is private, while the dependency property field itself is public.
        /// </summary>
        bool IsBound
        {
            get => (bool)GetValue(IsBoundProperty);
            set => SetValue(IsBoundProperty, value);
        }
        protected override Geometry DefiningGeometry
        {
            get
            {
                // A pen with a null brush and zero width means the figures are only filled, never
                // stroked.
                var pen = new Pen(null, 0);
                var drawingGroup = new DrawingGroup();
                // Outer bubble as a closed figure with a tail; for IconSize 16 it runs (0,0),
                // (14,0), (14,10), (6,10), (2,14), (2,10), (0,10), spanning 14 by 14.
                var pathFigureCollection = new System.Collections.Generic.List<PathFigure>()
                {
                    new PathFigure(new System.Windows.Point(0,0),
                new PathSegmentCollection()
                {
                    new PolyLineSegment(new PointCollection()
                    {
                        new System.Windows.Point(IconSize == 16 ? 14 : 28,0),
                        IconSize == 16 ?
                        new System.Windows.Point(14,10) : new System.Windows.Point(28,19),
                        IconSize == 16 ?
                        new System.Windows.Point(6,10) : new System.Windows.Point(10,19),
                        IconSize == 16 ?
                        new System.Windows.Point(2,14) : new System.Windows.Point(3,26),
                        IconSize == 16 ?
                        new System.Windows.Point(2,10) : new System.Windows.Point(3,19),
                        new System.Windows.Point(0,IconSize == 16 ? 10 : 19),
                    }, true)
                },true) };

                // Inner bubble inset by one unit on every side, for example (1,1) to (13,9) at
                // size 16, with the tail edge moved inward to match.
                PathFigure pathFigure = new PathFigure(new System.Windows.Point(1, 1),
                new PathSegmentCollection()
                {
                    new PolyLineSegment(new PointCollection()
                    {
                        new System.Windows.Point(IconSize == 16 ? 13 : 27,1),
                        IconSize == 16 ?
                        new System.Windows.Point(13,9) : new System.Windows.Point(27,18),
                        IconSize == 16 ?
                        new System.Windows.Point(5.55,9) : new System.Windows.Point(9.55,18),
                        IconSize == 16 ?
                        new System.Windows.Point(3,11.55) : new System.Windows.Point(4,23.55),
                        IconSize == 16 ?
                        new System.Windows.Point(3,9) : new System.Windows.Point(4,18),
                        new System.Windows.Point(1,IconSize == 16 ? 9 : 18),
                    }, true)
                }, true);

                // PathGeometry fills with EvenOdd by default, so adding the inner figure to the
                // outer one cuts it out and leaves only a one-unit rim painted with
                // QuickAccessFill.
                if (IsQuickAccessAbove && IsParentQuickAccess) pathFigureCollection.Add(pathFigure);

                // In the normal state the outer bubble is filled solidly with LineFill.
                drawingGroup.Children.Add(new GeometryDrawing((IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : LineFill, pen,
                    new PathGeometry(pathFigureCollection)));

                // The inner bubble is then painted over it with LineFill2, which gives a LineFill
                // border around a LineFill2 body.
                if (!IsQuickAccessAbove || !IsParentQuickAccess)
                    drawingGroup.Children.Add(new GeometryDrawing(LineFill2, pen,
                        new PathGeometry(new System.Collections.Generic.List<PathFigure>() { pathFigure })));

                // With Stretch None and the brush's default centre alignment, the drawing keeps
                // its size and is centred in the square; for example, the 14 by 14 drawing gets a
                // one-unit margin in a 16 square.
                DrawingBrush db = null;
                // A frozen brush cannot be changed, so a new DrawingBrush is made in that case and
                // whenever Fill holds another kind of brush.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen)
                    db = new DrawingBrush
                    {
                        Drawing = drawingGroup,
                        Stretch = Stretch.None
                    };
                else
                {
                    // An existing unfrozen DrawingBrush in Fill has its Drawing replaced in place,
                    // so the brush object stays the same.
                    db = (DrawingBrush)GetValue(Shape.FillProperty);
                    db.Drawing = drawingGroup;
                }
                // Writes the brush back to Fill, so any Fill set from outside is replaced by, or
                // has its drawing swapped for, the generated bubble.
                SetValue(Shape.FillProperty, db);

                // The square of IconSize is the geometry that is actually rendered, painted by the
                // brush above; the bubble figures themselves are never returned as geometry.
                return new RectangleGeometry(new Rect(0.0, 0.0, IconSize, IconSize));
            }
        }
    }
}

/*
 * Draws an icon as a WPF Shape whose geometry is a plain IconSize square; the visible picture
 * lives in a DrawingBrush that the geometry getter assigns to the shape's own Fill. Every
 * dependency property is registered with OnValueChanged, so each change invalidates the visual and
 * raises PropertyChanged with that property's name, and the next render rebuilds the drawing. On
 * Loaded the icon climbs up to twelve ancestors. Finding a Fluent QuickAccessMenuItem sets
 * IsParentQuickAccess, and finding a Fluent Ribbon binds IsQuickAccessAbove to that ribbon's
 * ShowQuickAccessToolBarAboveRibbon. DefiningGeometry chooses between two coordinate sets by
 * IconSize and between two colour schemes by those two flags.
 */
using RibbonTests.ExtensionMethods;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RibbonTests.Icons
{
    /// <summary>
    /// Implements INotifyPropertyChanged alongside its dependency properties, so plain CLR
    /// listeners receive the same change notifications that WPF rendering reacts to.
    /// </summary>
    public class DeleteCommentIcon : Shape, INotifyPropertyChanged
    {
        /// <summary>
        /// Fills the outer shape in the normal scheme. The default is null, and a null brush paints
        /// nothing until a value is set.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty
            = DependencyProperty.Register("LineFill", typeof(Brush), typeof(DeleteCommentIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// Fills the inner shape. It is drawn only when the quick-access-above state does not hold.
        /// </summary>
        public static readonly DependencyProperty LineFill2Property
            = DependencyProperty.Register("LineFill2", typeof(Brush), typeof(DeleteCommentIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// The default is 16. Exactly 16 selects the small coordinate set, and any other value
        /// selects the larger one. For example, 24 draws with the larger coordinates (up to x = 30)
        /// but still returns a 24 × 24 square.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty
            = DependencyProperty.Register("IconSize", typeof(double), typeof(DeleteCommentIcon), new FrameworkPropertyMetadata(16d, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// The default is White. In the quick-access-above state this brush is used both for the
        /// outline band and for the stroked lines.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty
            = DependencyProperty.Register("QuickAccessFill", typeof(Brush), typeof(DeleteCommentIcon), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// Normally set through the binding made in the Loaded handler. It changes rendering only
        /// when IsParentQuickAccess is also true.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty
            = DependencyProperty.Register("IsQuickAccessAbove", typeof(bool), typeof(DeleteCommentIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));

        public static readonly DependencyProperty IsParentQuickAccessProperty
            = DependencyProperty.Register("IsParentQuickAccess", typeof(bool), typeof(DeleteCommentIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// Records that the ribbon binding already exists, so it is made at most once per instance.
        /// Because it stays true, later Loaded runs stop climbing after the first non-menu-item
        /// ancestor.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty
            = DependencyProperty.Register("IsBound", typeof(bool), typeof(DeleteCommentIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// CallerMemberName supplies the caller's name when no name is given, while OnValueChanged
        /// passes the dependency property's name explicitly.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event name passed is the changed property's, so listeners can tell which property
        /// moved.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DeleteCommentIcon).InvalidateVisual();
            (d as DeleteCommentIcon).OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is not null)
            {
                try
                {
                    DependencyObject p = VisualTreeHelper.GetParent(d as DeleteCommentIcon);

                    bool success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (p is Fluent.QuickAccessMenuItem) { success = (d as DeleteCommentIcon).IsParentQuickAccess = true; }
                        else if (p is Fluent.Ribbon && !(d as DeleteCommentIcon).IsBound)
                        {
                            System.Windows.Data.Binding binding = new(){ Source = p, Path = new(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty) };
                            (d as DeleteCommentIcon).SetBinding(IsQuickAccessAboveProperty, binding);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success) { (d as DeleteCommentIcon).IsParentQuickAccess = false; }
                        else { p = VisualTreeHelper.GetParent(p); }
                    });
                }
                catch { (d as DeleteCommentIcon).IsParentQuickAccess = false; }
            }

            (d as DeleteCommentIcon).InvalidateVisual();
            (d as DeleteCommentIcon).OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Overrides the default style key, so implicit style lookup targets this type rather than
        /// Shape.
        /// </summary>
        static DeleteCommentIcon()
            => FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DeleteCommentIcon), new FrameworkPropertyMetadata(typeof(DeleteCommentIcon)));

        public DeleteCommentIcon()
        {
            // With Stretch set to None, the Shape base class does not scale the returned square to
            // fill its layout slot.
            Stretch = Stretch.None;
            // Ancestors exist only once the element is in a tree, so the lookup waits for Loaded.
            // WPF can raise Loaded again when the element is re-attached.
            Loaded += DeleteCommentIcon_Loaded;
        }

        private void DeleteCommentIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The walk starts at the logical parent. If that is null, no branch ever matches.
                // Steps 0–10 each return early, and step 11 clears IsParentQuickAccess.
                DependencyObject p = Parent;

                // Becomes true when either a menu item or the ribbon is found, so the final step
                // clears IsParentQuickAccess only when neither was found.
                bool success = false;
                // Runs twelve steps, for x = 0 to 11. A return inside the lambda ends only the
                // current step, and the remaining steps still run.
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    if (p is Fluent.QuickAccessMenuItem)
                    {
                        // The walk keeps climbing past the menu item so that it can still reach
                        // the Ribbon higher up.
                        success = IsParentQuickAccess = true;
                        try
                        {
                            // Controls and Grids move up through their logical Parent, and
                            // anything else through its visual parent. If that throws, the visual
                            // parent is tried instead.
                            if (p is Control) { p = (p as Control).Parent; }
                            else if (p is Grid) { p = (p as Grid).Parent; }
                            else { p = VisualTreeHelper.GetParent(p); }
                        }
                        catch { p = VisualTreeHelper.GetParent(p); }
                    }
                    else if (p is Fluent.Ribbon && !IsBound)
                    {
                        System.Windows.Data.Binding binding = new() { Source = p, Path = new(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty) };
                        // The binding's source is the ribbon itself and its path is the ribbon's
                        // dependency property, so IsQuickAccessAbove follows the ribbon's setting.
                        SetBinding(IsQuickAccessAboveProperty, binding);
                        // p is not advanced after this point, so every later step takes the
                        // IsBound branch and does nothing.
                        IsBound = true;
                        success = true;
                    }
                    else if (IsBound) { return; }
                    else if (x == Enumerable.Range(0, 12).Max() && !success) { IsParentQuickAccess = false; }
                    else if (p is null) { return; }
                    else { try { if (p is Control) { p = (p as Control).Parent; } else if (p is Grid) { p = (p as Grid).Parent; } else { p = VisualTreeHelper.GetParent(p); } } catch { p = VisualTreeHelper.GetParent(p); } }
                });

            }
            catch { IsParentQuickAccess = false; }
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

        bool IsBound
        {
            get => (bool)GetValue(IsBoundProperty);
            set => SetValue(IsBoundProperty, value);
        }

        /// <summary>
        /// Shape reads this whenever it renders. Each read rebuilds the whole drawing from the
        /// current property values.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                // A null brush with zero thickness gives the filled shapes no outline.
                Pen pen = new(null, 0);
                DrawingGroup drawingGroup = new();
                // Later code relies on this order. Index 0 is the outer shape, 1 is the inner
                // shape and 2 is the pair of crossing diagonals in the top-left corner (0.5 to
                // 5.5, or 0.5 to 11.5).
                List<Geometry> groupOfGeos = new()
                {
                    //Outer Fill
                    new PathGeometry(new List<PathFigure>()
                    {
                        new PathFigure(IconSize == 16 ? new Point(7.5, 1):new Point(11.5, 3),
                            new List<PathSegment>()
                            {
                                 new PolyLineSegment(new List<Point>()
                                 {
                                     IconSize == 16 ? new Point(15, 1):new Point(30, 3),
                                     IconSize == 16 ? new Point(15, 11):new Point(30, 22),
                                     IconSize == 16 ? new Point(7, 11):new Point(12, 22),

                                     IconSize == 16 ? new Point(3, 15):new Point(5, 29),

                                     IconSize == 16 ? new Point(3, 11):new Point(5, 22),

                                     IconSize == 16 ? new Point(1, 11):new Point(2, 22),
                                     IconSize == 16 ? new Point(1, 7.5):new Point(2, 12.5),
                                     IconSize == 16 ? new Point(2, 6.5):new Point(3, 11.5),

                                     IconSize == 16 ? new Point(7, 9):new Point(12, 15),

                                     IconSize == 16 ? new Point(11, 6):new Point(17, 12),
                                     IconSize == 16 ? new Point(8, 3):new Point(10, 6),

                                     IconSize == 16 ? new Point(6.5, 2):new Point(10.5, 4)
                                 }, true)
                            }, true)
                    }),

                    //Ribbon Fill
                    new PathGeometry(new List<PathFigure>()
                    {
                        new PathFigure(IconSize == 16 ? new Point(6.5, 2):new Point(10.5, 4),
                            new List<PathSegment>()
                            {
                                 new PolyLineSegment(new List<Point>()
                                 {
                                     IconSize == 16 ? new Point(14, 2):new Point(29, 4),
                                     IconSize == 16 ? new Point(14, 10):new Point(29, 21),

                                     IconSize == 16 ? new Point(6.55, 10):new Point(11.55, 21),

                                     IconSize == 16 ? new Point(4, 12.55):new Point(6, 26.55),

                                     IconSize == 16 ? new Point(4, 10):new Point(6, 21),

                                     IconSize == 16 ? new Point(2, 10):new Point(3, 21),
                                     IconSize == 16 ? new Point(2, 6.5):new Point(3, 11.5),
                                     IconSize == 16 ? new Point(3, 5.5):new Point(6, 8.5),

                                     IconSize == 16 ? new Point(5.5, 8):new Point(11.5, 14),

                                     IconSize == 16 ? new Point(8, 5.5):new Point(14, 11.5),
                                     IconSize == 16 ? new Point(5.5, 3):new Point(8.5, 6),

                                 }, true)
                            }, true)
                    }),

                    //Lines
                    new PathGeometry(new List<PathFigure>()
                    {
                        new PathFigure(new Point(0.5, 0.5),
                            new List<PathSegment>()
                            {
                                 new LineSegment(IconSize == 16 ? new Point(5.5, 5.5):new Point(11.5, 11.5), true),
                                 new LineSegment(new Point(IconSize == 16 ? 5.5:11.5, 0.5), false),
                                 new LineSegment(new Point(0.5, IconSize == 16 ? 5.5:11.5), true),
                                 new PolyLineSegment(new List<Point>()
                                 {
                                     new Point(0.5, 0.5),
                                     IconSize == 16 ? new Point(5.5, 5.5):new Point(11.5, 11.5)
                                 }, false),
                                 new LineSegment(new Point(0.5, 0.5), true),
                                 new LineSegment(new Point(IconSize == 16 ? 5.5:11.5, 0.5), false)
                            }, false)
                    }),
                };

                // Excluding the inner shape from the outer one leaves only a band between the two
                // outlines, roughly one unit wide in the 16 coordinates.
                if (IsQuickAccessAbove && IsParentQuickAccess) { groupOfGeos[0] = new CombinedGeometry(GeometryCombineMode.Exclude, groupOfGeos[0], groupOfGeos[1]); }
                drawingGroup.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, pen, groupOfGeos[0])); 

                // In the quick-access-above state the inner shape is not drawn, so the band's
                // interior stays unpainted.
                if (!IsQuickAccessAbove || !IsParentQuickAccess) { drawingGroup.Children.Add(new GeometryDrawing(LineFill2, pen, groupOfGeos[1])); }
                // The diagonals have a null fill and are only stroked. They use a red pen normally
                // and QuickAccessFill in the quick-access-above state.
                drawingGroup.Children.Add(new GeometryDrawing(null, (IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.Red).ToPen(PenLineCap.Flat, null, PenLineCap.Flat, PenLineJoin.Round, null, PenLineCap.Flat), groupOfGeos[2]));

                DrawingBrush drawingBrush = null;
                // The first call creates the brush; later calls reuse the existing Fill while it
                // is an unfrozen DrawingBrush, and replace any other Fill with a new one.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen) { drawingBrush = new DrawingBrush() { Drawing = drawingGroup, Stretch = Stretch.None }; }
                else { drawingBrush = (DrawingBrush)GetValue(DeleteCommentIcon.FillProperty); drawingBrush.Drawing = drawingGroup; }

                // Assigning Fill here is how the drawing reaches the screen. When the brush is
                // reused, the same object is stored again.
                SetValue(DeleteCommentIcon.FillProperty, drawingBrush);
                // The shape's own geometry is just the IconSize square, which Shape paints with
                // the Fill brush.
                return new RectangleGeometry(new System.Windows.Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

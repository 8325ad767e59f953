/*
 * Draws a square icon whose picture is a closed outline plus three open arcs. The picture goes
 * into Fill as a DrawingBrush, and the shape's own geometry is a plain IconSize square. The stroke
 * colour is QuickAccessFill only when IsQuickAccessAbove and IsParentQuickAccess are both true;
 * otherwise it is DimGray. On Loaded, the icon walks up to twelve ancestors. Finding a Fluent
 * QuickAccessMenuItem sets IsParentQuickAccess, and finding a Fluent Ribbon binds
 * IsQuickAccessAbove to that ribbon's ShowQuickAccessToolBarAboveRibbon property. Every registered
 * property change invalidates the visual and raises PropertyChanged, so DefiningGeometry runs
 * again with the new values.
 */
using RibbonTests.ExtensionMethods;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RibbonTests.Icons
{
    /// <summary>
    /// Export Icon
    /// </summary>
    public class ExportIcon : Shape, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when property has been changed
        /// </summary> 
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            // Copying nothing, this checks for subscribers so raising with none attached does not
            // throw. The name falls back to the caller's member name only when no argument is
            // given; the callbacks here always pass the registered property name.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #endregion
        #region Dependency Properties

        #region LineFillProperty

        /// <summary>
        /// Using a DependencyProperty as the backing store for LineFill.  
        /// </summary>
        public static readonly DependencyProperty LineFillProperty =
            DependencyProperty.Register("LineFill", typeof(Brush), typeof(ExportIcon),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        #endregion

        #region IconSizeProperty

        /// <summary>
        /// Using a DependencyProperty as the backing store for IconSize.  
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty =
            DependencyProperty.Register("IconSize", typeof(double), typeof(ExportIcon),
                new FrameworkPropertyMetadata(16d,
                    FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        #endregion

        #region QuickAccessFillProperty

        /// <summary>
        /// Using a DependencyProperty as the 
        /// backing store for QuickAccessFill.
        /// </summary>
        public static readonly DependencyProperty 
            QuickAccessFillProperty =
            DependencyProperty.Register("QuickAccessFill",
                typeof(Brush), typeof(ExportIcon),
                new FrameworkPropertyMetadata(Brushes.White,
                    FrameworkPropertyMetadataOptions.
                        AffectsRender, OnValueChanged));
        #endregion

        #region IsQuickAccessAboveProperty

        /// <summary>
        /// Using a DependencyProperty as the 
        /// backing store for IsQuickAccessAbove.  
        /// </summary>
        public static readonly DependencyProperty 
            IsQuickAccessAboveProperty =
            DependencyProperty.Register("IsQuickAccessAbove", 
                typeof(bool), typeof(ExportIcon),
                new FrameworkPropertyMetadata(false, 
                    FrameworkPropertyMetadataOptions.AffectsRender, 
                    OnValueChanged));
        #endregion

        #region IsParentQuickAccessProperty

        /// <summary>
        /// Using a DependencyProperty as the
        /// backing store for IsParentQuickAccess.  
        /// </summary>
        public static readonly DependencyProperty 
            IsParentQuickAccessProperty =
            DependencyProperty.Register("IsParentQuickAccess", 
                typeof(bool), typeof(ExportIcon),
                new FrameworkPropertyMetadata(false, 
                    FrameworkPropertyMetadataOptions.AffectsRender, 
                    OnValueChanged));
        #endregion

        #region IsBoundProperty

        /// <summary>
        /// Using a DependencyProperty as the 
        /// backing store for IsBound.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty =
            DependencyProperty.Register("IsBound", typeof(bool),
                typeof(ExportIcon),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnValueChanged));

        #endregion

        #endregion

        /// <summary>
        /// Called when a dependency property value has been changed
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnValueChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // Every registered property redraws the icon; listeners receive the changed
            // property's name.
            var icon = (ExportIcon)d;
            icon.InvalidateVisual();
            // The registered names match the CLR wrappers (for example "IconSize"), so
            // INotifyPropertyChanged listeners see the same names they would bind to.
            icon.OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Called when the quick access state has been changed
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnQuickAccessStateChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // Walks up to twelve ancestors starting from the visual parent. A QuickAccessMenuItem
            // sets IsParentQuickAccess, and a Ribbon binds IsQuickAccessAbove without setting
            // IsBound. Neither of those two branches moves p, so later iterations test the same
            // element again.
            var icon = (ExportIcon)d;
            // A null new value skips the ancestor search entirely, but the icon is still redrawn
            // and listeners are still notified below.
            if (e.NewValue != null)
            {
                try
                {
                    var p = VisualTreeHelper.GetParent(icon);
                    var success = false;
                    // Range(0, 12) yields x from 0 to 11, and Max() is 11. So the "not found"
                    // branch can only run on the twelfth iteration, and only if no quick access
                    // item was seen.
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (p is Fluent.QuickAccessMenuItem)
                            success = icon.IsParentQuickAccess = true;
                        else if (p is Fluent.Ribbon && !icon.IsBound)
                        {
                            var binding = new System.Windows.Data.Binding();
                            binding.Source = p;
                            binding.Path =
                                new PropertyPath(Fluent.Ribbon.
                                    ShowQuickAccessToolBarAboveRibbonProperty);
                            icon.SetBinding(IsQuickAccessAboveProperty, binding);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success)
                            icon.IsParentQuickAccess = false;
                        else
                        {
                            try
                            {
                                // Controls and Grids step to their logical Parent; anything else
                                // steps to its visual parent.
                                if (p is Control)
                                    p = (p as Control)?.Parent;
                                else if (p is System.Windows.Controls.Grid)
                                    p = (p as System.Windows.Controls.Grid)?.Parent;
                                else
                                    p = VisualTreeHelper.GetParent(p);
                            }
                            catch
                            {
                                // If stepping through the logical parent throws, the visual parent
                                // is tried instead. If that also throws, the exception leaves the
                                // lambda and reaches the outer catch.
                                p = VisualTreeHelper.GetParent(p);
                            }
                        }
                    });
                }
                catch
                {
                    // Example: once p becomes null, it is neither a Control nor a Grid, so
                    // VisualTreeHelper.GetParent(null) throws ArgumentNullException, and so does
                    // the retry in the inner catch. The walk then ends here with
                    // IsParentQuickAccess reset to false.
                    icon.IsParentQuickAccess = false;
                }
            }
            icon.InvalidateVisual();
            icon.OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Static
        /// </summary>
        static ExportIcon() =>
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExportIcon),
                new FrameworkPropertyMetadata(typeof(ExportIcon)));
        
        /// <summary>
        /// Constructor
        /// </summary>
        public ExportIcon()
        {
            // Stretch.None keeps the drawing at its own coordinates (up to IconSize) instead of
            // scaling it to the layout slot the shape is given.
            Stretch = Stretch.None;
            // The ancestor search waits for Loaded because the parents it looks for are only in
            // place once the element is in the tree.
            Loaded += ExportIcon_Loaded;
        }

        /// <summary>
        /// Called when Icon is Loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The search starts from the logical Parent, which is null for an icon that has no
                // logical parent; the null branch below then ends every iteration.
                var p = Parent;
                var success = false;
                // Inside this ForEach lambda, "return" only ends the current iteration. Once
                // IsBound is true or p is null, each remaining iteration does nothing, while the
                // loop still runs all twelve times.
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    if (p is Fluent.QuickAccessMenuItem)
                    {
                        // The chained assignment sets both the property and the local flag. The
                        // walk then keeps climbing past the menu item so an enclosing Ribbon can
                        // still be found and bound.
                        success = IsParentQuickAccess = true;
                        try
                        {
                            if (p is Control)
                                p = (p as Control)?.Parent;
                            else if (p is System.Windows.Controls.Grid)
                                p = (p as System.Windows.Controls.Grid)?.Parent;
                            else
                                p = VisualTreeHelper.GetParent(p);
                        }
                        catch
                        {
                            p = VisualTreeHelper.GetParent(p);
                        }
                    }
                    else if (p is Fluent.Ribbon && !IsBound)
                    {
                        // The binding uses the Ribbon as its source with the default binding mode,
                        // so toggling the Ribbon's toolbar position updates IsQuickAccessAbove,
                        // which then redraws the stroke colour.
                        var binding = new System.Windows.Data.Binding();
                        binding.Source = p;
                        binding.Path =
                            new PropertyPath(Fluent.Ribbon.
                                ShowQuickAccessToolBarAboveRibbonProperty);
                        this.SetBinding(IsQuickAccessAboveProperty, binding);
                        // Marking the icon as bound makes the IsBound branch stop the rest of this
                        // walk. It also makes a later Loaded event (for example, after the element
                        // is re-added to the tree) skip the Ribbon branch and climb no further.
                        IsBound = true;
                        success = true;
                    }
                    else if (IsBound)
                        return;
                    else if (x == Enumerable.Range(0, 12).Max() && !success)
                        IsParentQuickAccess = false;
                    else if (p == null)
                        return;
                    else
                    {
                        // This branch is reached when p is non-null and is neither a quick access
                        // item nor a Ribbon. The earlier x == 11 check comes first, so on the
                        // twelfth pass without success IsParentQuickAccess is set to false even
                        // when p is null. Example: an icon in a plain panel with no Ribbon above
                        // it climbs until p is null; each later pass returns, and on pass 11 the
                        // flag is set to false.
                        try
                        {
                            if (p is Control)
                                p = (p as Control)?.Parent;
                            else if (p is System.Windows.Controls.Grid)
                                p = (p as System.Windows.Controls.Grid)?.Parent;
                            else
                                p = VisualTreeHelper.GetParent(p);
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
                // Any exception from the walk, such as VisualTreeHelper.GetParent receiving null
                // in the step fallbacks, leaves the icon marked as not inside a quick access item.
                IsParentQuickAccess = false;
            }
        }
        #region Properties
        #region LineFill

        /// <summary>
        /// A property wrapper for the <see cref="LineFillProperty"/>
        /// dependency property
        /// </summary>
        public Brush LineFill
        {
            get
            {
                return (Brush)this.GetValue(LineFillProperty);
            }
            set
            {
                this.SetValue(LineFillProperty, value);
            }
        }
        #endregion

        #region IconSize

        /// <summary>
        /// A property wrapper for the <see cref="IconSizeProperty"/>
        /// dependency property
        /// </summary>
        public double IconSize
        {
            get
            {
                // DefiningGeometry compares this for exact equality with 16. Any other value, such
                // as 24 or 32, draws the larger coordinate set, whose outline spans up to x 17 and
                // y 26.
                return (double)this.GetValue(IconSizeProperty);
            }
            set
            {
                this.SetValue(IconSizeProperty, value);
            }
        }

        #endregion

        #region QuickAccessFill

        /// <summary>
        /// A property wrapper for the <see cref="QuickAccessFillProperty"/>
        /// dependency property
        /// </summary>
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

        #endregion

        #region IsQuickAccessAbove

        /// <summary>
        /// A property wrapper for the 
        /// <see cref="IsQuickAccessAboveProperty"/>
        /// dependency property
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

        #endregion

        #region IsParentQuickAccess

        /// <summary>
        /// A property wrapper for the
        /// <see cref="IsParentQuickAccessProperty"/>
        /// dependency property
        /// </summary>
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
        #endregion

        #region IsBound
        /// <summary>
        /// A property wrapper for the <see cref="IsBoundProperty"/>
        /// dependency property
        /// </summary>
        private bool IsBound
        {
            get
            {
                // IsBound is written only when the Loaded handler binds to a Ribbon, and it is
                // never reset to false.
                return (bool)this.GetValue(IsBoundProperty);
            }
            set
            {
                this.SetValue(IsBoundProperty, value);
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Defining geometry
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                // The fully transparent square from (0,0) to (IconSize, IconSize), drawn with an
                // empty pen, makes the drawing's bounds start at the origin and span the whole
                // icon. With the brush's Stretch of None, this keeps the strokes at the
                // coordinates given here.
                var drawingGroup = new DrawingGroup();
                drawingGroup.Children.Add(new GeometryDrawing("#00FFFFFF".FromHexToBrush(), new Pen(null, 0d), new RectangleGeometry(new Rect(0, 0, IconSize, IconSize))));
                // This closed, unfilled polyline is the outline. Every point of the non-16 set is
                // exactly double its 16 counterpart, for example (2, 7) becomes (4, 14) and (8.5,
                // 13) becomes (17, 26). It is stroked with QuickAccessFill only when both quick
                // access flags are true.
                drawingGroup.Children.Add(new GeometryDrawing(
                    (null),
                    (IsQuickAccessAbove &&
                        IsParentQuickAccess ?
                        QuickAccessFill : Brushes.DimGray).
                        ToPen(PenLineCap.Flat, null, PenLineCap.Square,
                        PenLineJoin.Miter, null, PenLineCap.Square, 1d),
                    new PathGeometry(new List<PathFigure>
                    { new PathFigure(
                        IconSize == 16d ? new Point(2d, 7d) : new Point(4d,
                        14d), new List<PathSegment>()
                        { new PolyLineSegment(new List<Point>{
                            IconSize == 16d ? new Point(2d, 5.5) :
                                new Point(4, 11),
                            IconSize == 16d ? new Point(4.5, 5.5) :
                                new Point(9,11), IconSize == 16d ?
                                new Point(7.5, 2.5) : new Point(15,5),
                            IconSize == 16d ? new Point(8.5, 2.5) :
                                new Point(17, 5), IconSize == 16d ?
                                new Point(8.5, 13) : new Point(17, 26),
                            IconSize == 16d ? new Point(7.5, 13) :
                                new Point(15,26), IconSize == 16d ?
                                new Point(4.5, 10) : new Point(9, 20),
                            IconSize == 16d ? new Point(2, 10) : new Point(4, 20),
                        }, true)
                        }, true)
                    })));
                // Three open arcs follow, each going from a top point straight down to a bottom
                // point with the small-arc flag false. At size 16 the chords are 4, 6 and 8 long
                // with radii 3, 4 and 5. The larger set uses chords of 5, 9 and 13 with radii 3, 5
                // and 7, and a thicker stroke (1 instead of 0.5).
                drawingGroup.Children.Add(new GeometryDrawing(
                    (null),
                    (IsQuickAccessAbove &&
                        IsParentQuickAccess ? 
                        QuickAccessFill : Brushes.DimGray).
                        ToPen(PenLineCap.Flat, null, PenLineCap.Square, 
                        PenLineJoin.Miter, null, PenLineCap.Square, 
                        IconSize == 16d ? 0.5 : 1d), 
                    new PathGeometry(new List<PathFigure>
                {
                    new PathFigure(
                        IconSize == 16d ?
                        new Point(10,6) :
                        new Point(21,13),
                        new List<PathSegment>
                        {
                            new ArcSegment(
                                IconSize == 16d ?
                                new Point(10,10): new Point(21, 18),
                                new Size(3,3), 0d, false, 
                                SweepDirection.Clockwise, true)
                        }, false),
                    new PathFigure(
                        IconSize == 16d ?
                        new Point(11,5) :
                        new Point(22,11),
                        new List<PathSegment>
                        {
                            new ArcSegment(
                                IconSize == 16d ?
                                new Point(11,11): new Point(22, 20),
                                IconSize == 16d ?
                                new Size(4,4) : new Size(5,5),
                                0d, false, SweepDirection.Clockwise, true)
                        }, false),
                    new PathFigure(IconSize == 16d ?
                        new Point(12,4) : new Point(23,9),
                        new List<PathSegment>
                        {
                            new ArcSegment(
                                IconSize == 16d ?
                                new Point(12,12): new Point(23, 22),
                                IconSize == 16d ?
                                new Size(5,5) : new Size(7, 7),
                                0d, false, SweepDirection.Clockwise, true)
                        }, false)
                })));
                // A new brush is made when Fill is not an unfrozen DrawingBrush, null or set
                // from outside among them; otherwise the existing brush is reused.
                DrawingBrush drawingBrush = null;
                // A frozen brush, such as one shared from resources, cannot have its Drawing
                // property changed, so a new DrawingBrush is needed in that case as well as when
                // Fill holds some other brush type.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen)
                    drawingBrush = new DrawingBrush
                    {
                        Drawing = drawingGroup,
                        Stretch = Stretch.None
                    };
                else
                {
                    // Reusing the existing unfrozen brush keeps the same Fill instance and only
                    // swaps its Drawing for the one just built.
                    drawingBrush = (DrawingBrush)GetValue(FillProperty);
                    drawingBrush.Drawing = drawingGroup;
                }
                // The Shape paints the returned geometry with Fill, so the drawing built above
                // becomes the visible content of the square.
                SetValue(FillProperty, drawingBrush);
                // The returned square spans from (0,0) to (IconSize, IconSize). At the default
                // size of 16, the shape covers a 16 by 16 area and the brush's drawing sits inside
                // it unscaled.
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

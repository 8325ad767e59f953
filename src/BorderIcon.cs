/*
 * Draws a small border-style icon as a WPF Shape, with checkered gridlines, a solid border line or
 * a diagonal, depending on BorderState and IconSize. Every dependency property feeds one shared
 * callback, which redraws the icon and raises PropertyChanged. When the icon loads, it climbs up
 * to 12 ancestors. It sets IsParentQuickAccess when a QuickAccessMenuItem is among them, and binds
 * IsQuickAccessAbove to the first Ribbon it meets. DefiningGeometry reads those flags on each call
 * and builds a DrawingGroup of layers. It stores the group in Fill as a DrawingBrush and returns a
 * plain IconSize square for the Shape to paint. Before Loaded has run, both flags are false, so
 * the normal, non-quick-access picture is drawn.
 */
#pragma warning disable 1591

namespace RibbonTests.Icons
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Shapes;

    using Fluent;

    using RibbonTests.ExtensionMethods;

    /// <summary>
    /// Border icon
    /// </summary>
    public class BorderIcon : Shape, INotifyPropertyChanged
    {
        #region Events
        /// <summary>
        /// CallerMemberName supplies the calling member's name when no argument is given.
        /// OnValueChanged always passes the dependency property's name instead, which matches the
        /// CLR property name because every registration uses nameof. With no subscribers the
        /// null-conditional invoke does nothing.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Raised once for every change of any dependency property registered below, including the
        /// private IsBound, because they all share OnValueChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion Events

        #region Dependency properties
        /// <summary>
        /// Brush for the checkered gridlines and for the solid or diagonal line drawn for
        /// BorderState. The default is null. Like every property here, it is registered with
        /// AffectsRender and the shared OnValueChanged callback.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty
            = DependencyProperty.Register(nameof(LineFill), typeof(Brush), typeof(BorderIcon),
                                          new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Brush for the square background drawn behind the checkered lines in the normal variant.
        /// It is not used in the quick-access variant. The default is null.
        /// </summary>
        public static readonly DependencyProperty LineFill2Property
            = DependencyProperty.Register(nameof(LineFill2), typeof(Brush), typeof(BorderIcon),
                                          new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Chooses between the two coordinate sets in DefiningGeometry. Exactly 16 selects points
        /// from 0 to 15. Any other value, not only 32, selects points running from 2 to 29, while
        /// the bounding square and returned geometry still use IconSize itself.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty
            = DependencyProperty.Register(nameof(IconSize), typeof(double), typeof(BorderIcon),
                                          new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Chooses which line DefiningGeometry overlays. None draws no line. DiagonalDown and
        /// DiagonalUp draw a stroked diagonal and suppress the checkered inner cross. Every other
        /// handled value draws a filled solid shape. The default is None.
        /// </summary>
        public static readonly DependencyProperty BorderStateProperty
            = DependencyProperty.Register(nameof(BorderState), typeof(BorderState), typeof(BorderIcon),
                                          new FrameworkPropertyMetadata(RibbonTests.Icons.BorderState.None, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Brush used instead of LineFill and LineFill2 when both IsQuickAccessAbove and
        /// IsParentQuickAccess are true. The default is white.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty
            = DependencyProperty.Register(nameof(QuickAccessFill), typeof(Brush), typeof(BorderIcon),
                                          new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Normally driven by the binding that BorderIcon_Loaded creates to the ribbon's
        /// ShowQuickAccessToolBarAboveRibbon property. It only changes the picture when
        /// IsParentQuickAccess is also true.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty
            = DependencyProperty.Register(nameof(IsQuickAccessAbove), typeof(bool), typeof(BorderIcon),
                                          new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Set by BorderIcon_Loaded when a QuickAccessMenuItem is found among the ancestors. It is
        /// reset to false when the walk finds nothing or throws.
        /// </summary>
        public static readonly DependencyProperty IsParentQuickAccessProperty
            = DependencyProperty.Register(nameof(IsParentQuickAccess), typeof(bool), typeof(BorderIcon),
                                          new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Guard that records that the Ribbon binding exists, so it is created at most once per
        /// instance. Because it is a dependency property with AffectsRender, setting it also
        /// triggers a redraw and a PropertyChanged event named IsBound.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty
            = DependencyProperty.Register(nameof(IsBound), typeof(bool), typeof(BorderIcon),
                                          new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Every registered property shares this callback. It redraws the icon and raises
        /// PropertyChanged with the name of the property that changed.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Every property using this callback is registered with BorderIcon as its owner type,
            // so d is a BorderIcon here.
            var icon = (BorderIcon)d;
            // Requests a new render pass so the picture reflects the new value. The property
            // metadata also carries AffectsRender.
            icon.InvalidateVisual();

            // e.Property.Name is the registered name, for example "LineFill", so listeners receive
            // the same name as the CLR wrapper.
            icon.OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                var icon = (BorderIcon)d;
                try
                {
                    var parent = VisualTreeHelper.GetParent(icon);
                    var success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (parent is QuickAccessMenuItem)
                        {
                            success = icon.IsParentQuickAccess = true;
                        }
                        else if (parent is Ribbon && !icon.IsBound)
                        {
                            var bind = new Binding
                            {
                                Source = parent,
                                Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
                            };
                            icon.SetBinding(IsQuickAccessAboveProperty, bind);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success)
                        {
                            icon.IsParentQuickAccess = false;
                        }
                        else
                        {
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                    });
                }
                catch
                {
                    icon.IsParentQuickAccess = false;
                }
            }
        }
        #endregion Dependency properties

        #region Initialization
        /// <summary>
        /// Runs once per type, before the first instance is created.
        /// </summary>
        static BorderIcon()
        {
            // Makes implicit style lookup use the BorderIcon type as its key instead of the Shape
            // key, so a theme style targeting BorderIcon is applied.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(BorderIcon),
                                                                      new FrameworkPropertyMetadata(typeof(BorderIcon)));
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public BorderIcon()
        {
            // With Stretch set to None, the Shape draws the returned geometry at its own
            // coordinates without scaling. The pixel-sized points in DefiningGeometry depend on
            // that.
            this.Stretch = System.Windows.Media.Stretch.None;

            // The ancestor walk has to wait until Loaded, because before then the icon has no
            // parents to inspect.
            this.Loaded += this.BorderIcon_Loaded;
        }
        #region BorderIcon_Loaded
        /// <summary>
        /// Walks at most 12 steps up from the logical Parent; x runs from 0 to 11. Each step
        /// inspects the current ancestor and then usually advances. Controls and Grids advance
        /// through their logical Parent. Anything else advances through VisualTreeHelper.GetParent.
        /// If advancing throws, the visual parent is used as a fallback. Finding a
        /// QuickAccessMenuItem sets IsParentQuickAccess and keeps climbing. Finding a Ribbon binds
        /// IsQuickAccessAbove and stops further work.
        /// </summary>
        private void BorderIcon_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception that escapes the walk, including one thrown by a fallback call inside
            // the inner catch blocks, ends in the catch below. That catch clears
            // IsParentQuickAccess.
            try
            {
                // Check if this is inside a quick access submenu.
                var parent = this.Parent;
                // Becomes true when a QuickAccessMenuItem or a Ribbon is found. It is only read at
                // the final step, x == 11, to decide whether to clear the flag.
                var success = false;
                // The body is a lambda, so each return below ends only the current step, and
                // ForEach goes on with the next x.
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    // A quick-access menu item is an ancestor. The walk still climbs past it, so a
                    // Ribbon further up can still be bound on a later step.
                    if (parent is QuickAccessMenuItem)
                    {
                        // The chained assignment sets IsParentQuickAccess to true and then copies
                        // that value into success.
                        success = IsParentQuickAccess = true;
                        // Inner try: if reading the parent throws, the catch falls back to the
                        // visual tree, so the walk can still go on.
                        try
                        {
                            // The same three-way advance appears in the fallback branch below.
                            // Controls and Grids use their logical Parent, so the climb can
                            // continue from a popup's content to the element that owns the popup.
                            if (parent is System.Windows.Controls.Control q1)
                            {
                                parent = q1.Parent;
                            }
                            else if (parent is System.Windows.Controls.Grid q2)
                            {
                                parent = q2.Parent;
                            }
                            else
                            {
                                // VisualTreeHelper.GetParent is used for any element that is
                                // neither a Control nor a Grid.
                                parent = VisualTreeHelper.GetParent(parent);
                            }
                        }
                        catch
                        {
                            // Fallback when the logical step throws. An exception here leaves the
                            // lambda and reaches the outer catch.
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                    }
                    else if (parent is Ribbon && !IsBound)
                    {
                        // Binds IsQuickAccessAbove to the ribbon's
                        // ShowQuickAccessToolBarAboveRibbon property through Source and Path, so
                        // the icon redraws whenever the ribbon moves its toolbar. The binding mode
                        // comes from IsQuickAccessAbove's metadata, which sets no
                        // BindsTwoWayByDefault.
                        var bind = new Binding
                        {
                            Source = parent,
                            Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
                        };
                        this.SetBinding(IsQuickAccessAboveProperty, bind);
                        // This branch does not advance parent. Every later step therefore sees the
                        // same Ribbon with IsBound now true, falls into the else branch and
                        // returns at the IsBound check. In effect, the rest of the walk does
                        // nothing.
                        IsBound = true;
                        // Marks the walk as successful, so the last-step reset never clears
                        // IsParentQuickAccess after a Ribbon was found.
                        success = true;
                    }
                    else
                    {
                        // Once bound, any step that reaches this branch returns at once. A later
                        // Loaded (for example, after the icon is removed and re-added) returns on
                        // the first ancestor that is not a QuickAccessMenuItem.
                        // IsParentQuickAccess then keeps its earlier value.
                        if (IsBound)
                        {
                            return;
                        }

                        // Enumerable.Range(0, 12).Max() is 11, the final step. Example: the icon
                        // sits in a plain button, with no QuickAccessMenuItem or Ribbon within 12
                        // steps. success is still false here, so the flag is reset to false.
                        if (x == Enumerable.Range(0, 12).Max() && !success)
                        {
                            IsParentQuickAccess = false;
                        }
                        else
                        {
                            // A null parent means the top of the tree has been passed. Each later
                            // step also ends here, until x == 11 reaches the reset above, which
                            // comes before this check.
                            if (parent is null)
                            {
                                return;
                            }
                            // Same advance rules as in the QuickAccessMenuItem branch: logical
                            // Parent for Controls and Grids, visual parent otherwise, and the
                            // visual parent as a fallback when the first attempt throws.
                            try
                            {
                                if (parent is System.Windows.Controls.Control q1)
                                {
                                    parent = q1.Parent;
                                }
                                else if (parent is System.Windows.Controls.Grid q2)
                                {
                                    parent = q2.Parent;
                                }
                                else
                                {
                                    parent = VisualTreeHelper.GetParent(parent);
                                }
                            }
                            catch
                            {
                                // An exception from this fallback leaves the lambda, skips the
                                // remaining steps and is caught by the outer catch.
                                parent = VisualTreeHelper.GetParent(parent);
                            }
                        }
                    }
                });
            }
            catch
            {
                // Reached when any step throws an exception that no inner catch handles. The icon
                // then draws the normal, non-quick-access picture.
                IsParentQuickAccess = false;
            }
        }
        #endregion BorderIcon_Loaded
        #endregion Initialization

        #region Properties

        /// <summary>
        /// Current icon size
        /// </summary>
        public double IconSize
        {
            // The value is compared with 16 exactly in DefiningGeometry. For example, 16.0 uses
            // the small coordinates, and 15.9 or 24 use the large ones.
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        /// <summary>
        /// Gets or sets line fill
        /// </summary>
        public Brush LineFill
        {
            get => (Brush)GetValue(LineFillProperty);
            set => SetValue(LineFillProperty, value);
        }

        /// <summary>
        /// Gets or sets the secondary line fill
        /// </summary>
        public Brush LineFill2
        {
            get => (Brush)GetValue(LineFill2Property);
            set => SetValue(LineFill2Property, value);
        }

        /// <summary>
        /// Gets the current border state
        /// </summary>
        public BorderState BorderState
        {
            // Changing this property triggers OnValueChanged, so the next render rebuilds the icon
            // with the new line shape.
            get => (BorderState)GetValue(BorderStateProperty);
            set => SetValue(BorderStateProperty, value);
        }

        /// <summary>
        /// Gets or sets the Quick Access Menu line fill
        /// </summary>
        public Brush QuickAccessFill
        {
            get => (Brush)GetValue(QuickAccessFillProperty);
            set => SetValue(QuickAccessFillProperty, value);
        }

        /// <summary>
        /// Gets whether the Quick Access Menu is above the ribbon.
        /// </summary>
        public bool IsQuickAccessAbove
        {
            // After Loaded has found a Ribbon, this value follows the ribbon's
            // ShowQuickAccessToolBarAboveRibbon property through the binding.
            get => (bool)GetValue(IsQuickAccessAboveProperty);
            set => SetValue(IsQuickAccessAboveProperty, value);
        }

        /// <summary>
        /// Gets or sets if the parent is a quick access item.
        /// </summary>
        public bool IsParentQuickAccess
        {
            // Written by BorderIcon_Loaded. Together with IsQuickAccessAbove, it selects the
            // quick-access variant in DefiningGeometry.
            get => (bool)GetValue(IsParentQuickAccessProperty);
            set => SetValue(IsParentQuickAccessProperty, value);
        }

        /// <summary>
        /// Gets or sets if the ribbon binding has already been set.
        /// </summary>
        private bool IsBound
        {
            // Private wrapper; only BorderIcon_Loaded reads and writes it.
            get => (bool)GetValue(IsBoundProperty);
            set => SetValue(IsBoundProperty, value);
        }
        #endregion Properties

        #region DefiningGeometry
        /// <summary>
        /// Rebuilds the whole picture on every read and does not cache it. As a side effect, it
        /// writes the picture into Fill as a DrawingBrush. The layers are added in this order:
        /// background, checkered frame and checkered cross (or the quick-access polygon instead),
        /// then a solid or diagonal line, then a transparent square. The value returned is only the
        /// square that Fill paints.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                // Used only to offset the cross's tile viewport. 1 - 2 = -1 shifts the checker
                // pattern by one unit relative to the frame's pattern.
                double l2 = 1;

                // Create a new drawing group.
                var GeometryGroup = new DrawingGroup();              

                // A pen with a null brush and zero thickness draws no outline, so every shape
                // using it shows only its fill. Only the diagonal layer uses a real pen.
                var pen = new Pen(null, 0);
                
                // The normal variant is drawn unless both flags are true. Example:
                // IsParentQuickAccess is true but the toolbar is below the ribbon, so this branch
                // still runs and draws in LineFill and LineFill2.
                if (!IsQuickAccessAbove || !IsParentQuickAccess)
                {
                    // Create the background.
                    GeometryGroup.Children.Add(
                        new GeometryDrawing(LineFill2, pen,
                                            new RectangleGeometry(IconSize == 16
                                                                      ? new Rect(new Point(0, 0), new Point(IconSize - 1, IconSize - 1))
                                                                      : new Rect(new Point(2, 2), new Point(29, 29))
                                                                 )
                                           )
                    );
                    // Dotted frame. The tile drawing is a 4x4 square plus two 2x2 squares.
                    // GeometryGroup uses EvenOdd filling by default, so the overlapped quadrants
                    // drop out, leaving the top-left and bottom-right quadrants. Stretch.Uniform
                    // scales the 4x4 drawing into the 2x2 viewport, which halves it, so each
                    // filled cell is 1x1. The result is a one-pixel checkerboard. The path holds
                    // an outer square, 0 to 15, and an inner square, 1 to 14. PathGeometry also
                    // fills EvenOdd by default, so only the one-unit ring between them is painted.
                    GeometryGroup.Children.Add(new GeometryDrawing(
                        new DrawingBrush
                        {
                            TileMode = TileMode.Tile,
                            Stretch = Stretch.Uniform,
                            ViewportUnits = BrushMappingMode.Absolute,
                            Viewport = new Rect(0, 0, 2, 2),                            
                            Drawing = new GeometryDrawing(LineFill,
                                                          pen,
                                                          new GeometryGroup
                                                          {
                                                              Children = new GeometryCollection
                                                              {
                                                                  new RectangleGeometry(new Rect(0, 0, 4, 4)),
                                                                  new RectangleGeometry(new Rect(2, 0, 2, 2)),
                                                                  new RectangleGeometry(new Rect(0, 2, 2, 2))
                                                              }
                                                          })
                        },
                        pen,
                        new PathGeometry(new[]
                                            {
                                                new PathFigure(IconSize == 16 ? new Point(0, 0) : new Point(2,2),
                                                    new PathSegment[]
                                                                        {
                                                                            new PolyLineSegment(new[]
                                                                                {
                                                                                    IconSize == 16 ? new Point(15, 0) : new Point(29, 2),
                                                                                    IconSize == 16 ? new Point(15, 15) : new Point(29, 29),
                                                                                    IconSize == 16 ? new Point(0, 15) : new Point(2 , 29)
                                                                                }, true)
                                                                        }, true),
                                                new PathFigure(IconSize == 16 ? new Point(1, 1) : new Point(3, 3),
                                                    new PathSegment[]
                                                                        {
                                                                            new PolyLineSegment(new[]
                                                                                {
                                                                                    IconSize == 16 ? new Point(14, 1) : new Point(28, 3),
                                                                                    IconSize == 16 ? new Point(14, 14) : new Point(28, 28),
                                                                                    IconSize == 16 ? new Point(1, 14) : new Point(3, 28)
                                                                                }, true)
                                                                        }, true)
                                            })));
                    // Diagonal states show no cross, so only the frame and the diagonal line
                    // appear. Every other state, None included, gets the dotted cross.
                    if (BorderState != BorderState.DiagonalDown && BorderState != BorderState.DiagonalUp)
                    {
                        // Dotted plus sign spanning 2 to 13, with a one-unit bar at 7 to 8 in each
                        // direction (4 to 27 and 15 to 16 in the large set). Its viewport starts
                        // at x = -1 instead of 0. The filled cells for the frame lie at x 0 to 1,
                        // while those for the cross lie at x 1 to 2, so the cross's dots fall on
                        // the opposite phase of the checkerboard.
                        GeometryGroup.Children.Add(new GeometryDrawing(
                            new DrawingBrush
                            {
                                TileMode = TileMode.Tile,
                                Stretch = Stretch.Uniform,
                                ViewportUnits = BrushMappingMode.Absolute,
                                Viewport = new Rect(l2 - 2, 0, 2, 2),                                                       
                                Drawing = new GeometryDrawing(LineFill,
                                                              pen,
                                                              new GeometryGroup
                                                              {
                                                                  Children = new GeometryCollection
                                                                             {
                                                                                 new RectangleGeometry(new Rect(0, 0, 4, 4)),
                                                                                 new RectangleGeometry(new Rect(2, 0, 2, 2)),
                                                                                 new RectangleGeometry(new Rect(0, 2, 2, 2))
                                                                             }
                                                              })
                            },
                            pen,
                            new PathGeometry(new[]
                                             {
                                                 new PathFigure(IconSize == 16 ? new Point(2, 7) : new Point(4,15),
                                                                new PathSegment[]
                                                                {
                                                                    new PolyLineSegment(new[]
                                                                                        {
                                                                                            IconSize == 16 ? new Point(7, 7) : new Point(15 , 15),
                                                                                            IconSize == 16 ? new Point(7, 2) : new Point(15, 4),
                                                                                            IconSize == 16 ? new Point(8, 2) : new Point(16, 4),
                                                                                            IconSize == 16 ? new Point(8, 7) : new Point(16, 15),
                                                                                            IconSize == 16 ? new Point(13, 7) : new Point(27, 15),
                                                                                            IconSize == 16 ? new Point(13, 8) : new Point(27,16),
                                                                                            IconSize == 16 ? new Point(8, 8) : new Point(16,16),
                                                                                            IconSize == 16 ? new Point(8, 13) : new Point(16,27),
                                                                                            IconSize == 16 ? new Point(7, 13) : new Point(15,27),
                                                                                            IconSize == 16 ? new Point(7, 8) : new Point(15,16),
                                                                                            IconSize == 16 ? new Point(2, 8) : new Point(4,16)
                                                                                        }, true)
                                                                }, true)
                                             })));
                    }
                }
                else
                {
                    // Quick-access variant. A single closed polygon with fixed 0 to 15 coordinates
                    // that ignore IconSize is filled with QuickAccessFill. Under PathGeometry's
                    // default EvenOdd rule, areas where the path doubles back over the outer
                    // square drop out. No LineFill2 background or checkered layers are drawn here.
                    GeometryGroup.Children.Add(new GeometryDrawing(
                                                   QuickAccessFill,
                                                   pen,
                                                   new PathGeometry(new[]
                                                                    {
                                                                        new PathFigure(
                                                                            new Point(0, 0),
                                                                            new PathSegment[]
                                                                            {
                                                                                new PolyLineSegment(new[]
                                                                                                    {
                                                                                                        new Point(15, 0),
                                                                                                        new Point(15, 15),
                                                                                                        new Point(0, 15),
                                                                                                        new Point(0, 7),
                                                                                                        new Point(8, 7),
                                                                                                        new Point(8, 8),
                                                                                                        new Point(7, 8),
                                                                                                        new Point(7, 7),
                                                                                                        new Point(1, 7),
                                                                                                        new Point(1, 8),
                                                                                                        new Point(0, 8),
                                                                                                        new Point(0, 14),
                                                                                                        new Point(1, 14),
                                                                                                        new Point(1, 15),
                                                                                                        new Point(7, 15),
                                                                                                        new Point(7, 14),
                                                                                                        new Point(8, 14),
                                                                                                        new Point(8, 15),
                                                                                                        new Point(14, 15),
                                                                                                        new Point(14, 14),
                                                                                                        new Point(15, 14),
                                                                                                        new Point(15, 8),
                                                                                                        new Point(14, 8),
                                                                                                        new Point(14, 7),
                                                                                                        new Point(15, 7),
                                                                                                        new Point(15, 1),
                                                                                                        new Point(14, 1),
                                                                                                        new Point(14, 0),
                                                                                                        new Point(8, 0),
                                                                                                        new Point(8, 1),
                                                                                                        new Point(7, 1),
                                                                                                        new Point(7, 0),
                                                                                                        new Point(1, 0),
                                                                                                        new Point(1, 1),
                                                                                                        new Point(0, 1)
                                                                                                    }, true)
                                                                            }, true)
                                                                    })
                                               ));
                }

                // Solid overlay for every state except None and the two diagonals. It is filled,
                // not stroked, and uses QuickAccessFill only in the quick-access variant. Each
                // case is a one-unit-wide closed polygon. For example, Bottom at size 16 is the
                // strip from y 14 to 15 across x 0 to 15. All and Outside trace the frame and step
                // in along y = 1 to form a ring. Inside, Horizontal and Vertical reuse the cross
                // coordinates. Any state not listed gets an empty figure, which draws nothing.
                if (BorderState is not BorderState.None and not BorderState.DiagonalDown and not BorderState.DiagonalUp)
                    // Add the line
                    GeometryGroup.Children.Add(
                        new GeometryDrawing(
                            IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill,
                            pen,
                            new PathGeometry(
                                new[]
                                    {
                                        BorderState switch
                                        {
                                            BorderState.Bottom =>
                                                    new PathFigure(
                                                        IconSize == 16 ? new Point(0, 14) : new Point(2, 28),
                                                        new PathSegment[]
                                                            {
                                                                new PolyLineSegment(new[]
                                                                                    {
                                                                                        IconSize == 16 ? new Point(15, 14) : new Point(29, 28),
                                                                                        IconSize == 16 ? new Point(15, 15) : new Point(29, 29),
                                                                                        IconSize == 16 ? new Point(0, 15) : new Point(2, 29)
                                                                                    }, true)
                                                            }, true),
                                            BorderState.Top =>
                                                    new PathFigure(
                                                        IconSize == 16 ? new Point(0, 0) : new Point(2, 2),
                                                        new PathSegment[]
                                                            {
                                                                new PolyLineSegment(new[]
                                                                                    {
                                                                                        IconSize == 16 ? new Point(15, 0) : new Point(29, 2),
                                                                                        IconSize == 16 ? new Point(15, 1) : new Point(29, 3),
                                                                                        IconSize == 16 ? new Point(0, 1) : new Point(2, 3)
                                                                                    }, true)
                                                            }, true),
                                            BorderState.Left =>
                                                    new PathFigure(
                                                        IconSize == 16 ? new Point(0, 0) : new Point(2, 2),
                                                        new PathSegment[]
                                                            {
                                                                new PolyLineSegment(new[]
                                                                                    {
                                                                                        IconSize == 16 ? new Point(1, 0) : new Point(3, 2),
                                                                                        IconSize == 16 ? new Point(1, 15) : new Point(3, 29),
                                                                                        IconSize == 16 ? new Point(0, 15) : new Point(2, 29)
                                                                                    }, true)
                                                            }, true),
                                            BorderState.Right =>
                                                    new PathFigure(
                                                        IconSize == 16 ? new Point(14, 0) : new Point(28, 2),
                                                        new PathSegment[]
                                                            {
                                                                new PolyLineSegment(new[]
                                                                                    {
                                                                                        IconSize == 16 ? new Point(15, 0) : new Point(29, 2),
                                                                                        IconSize == 16 ? new Point(15, 15) : new Point(29, 29),
                                                                                        IconSize == 16 ? new Point(14, 15) : new Point(28, 29)
                                                                                    }, true)
                                                            }, true),
                                            BorderState.All =>
                                                    new PathFigure(
                                                        IconSize == 16 ? new Point(0, 0) : new Point(2, 2),
                                                        new PathSegment[]
                                                            {
                                                                new PolyLineSegment(new[]
                                                                                     {
                                                                                         IconSize == 16 ? new Point(15, 0) : new Point(29, 2),
                                                                                         IconSize == 16 ? new Point(15, 15) : new Point(29, 29),
                                                                                         IconSize == 16 ? new Point(0, 15) : new Point(2, 29),
                                                                                         IconSize == 16 ? new Point(0, 1) : new Point(2, 3),
                                                                                         IconSize == 16 ? new Point(1, 1) : new Point(3, 3),
                                                                                         IconSize == 16 ? new Point(1, 7) : new Point(3, 15),
                                                                                         IconSize == 16 ? new Point(7, 7) : new Point(15, 15),
                                                                                         IconSize == 16 ? new Point(7, 1) : new Point(15, 3),
                                                                                         IconSize == 16 ? new Point(8, 1) : new Point(16, 3),
                                                                                         IconSize == 16 ? new Point(8, 7) : new Point(16,15),
                                                                                         IconSize == 16 ? new Point(14, 7) : new Point(28, 15),
                                                                                         IconSize == 16 ? new Point(14, 8) : new Point(28,16),
                                                                                         IconSize == 16 ? new Point(8, 8) : new Point(16,16),
                                                                                         IconSize == 16 ? new Point(8, 14) : new Point(16,28),
                                                                                         IconSize == 16 ? new Point(7, 14) : new Point(15,28),
                                                                                         IconSize == 16 ? new Point(7, 8) : new Point(15,16),
                                                                                         IconSize == 16 ? new Point(1, 8) : new Point(3,16),
                                                                                         IconSize == 16 ? new Point(1, 14) : new Point(3,28),
                                                                                         IconSize == 16 ? new Point(14, 14) : new Point(28,28),
                                                                                         IconSize == 16 ? new Point(14, 1) : new Point(28, 3),
                                                                                         IconSize == 16 ? new Point(0, 1) : new Point(2, 3)
                                                                                     }, true)
                                                            }, true),
                                            BorderState.Outside =>
                                                    new PathFigure(
                                                        IconSize == 16 ? new Point(0, 0) : new Point(2, 2),
                                                        new PathSegment[]
                                                            {
                                                                new PolyLineSegment(new[]
                                                                                     {
                                                                                         IconSize == 16 ? new Point(15, 0) : new Point(29, 2),
                                                                                         IconSize == 16 ? new Point(15, 15) : new Point(29, 29),
                                                                                         IconSize == 16 ? new Point(0, 15) : new Point(2, 29),
                                                                                         IconSize == 16 ? new Point(0, 1) : new Point(2, 3),
                                                                                         IconSize == 16 ? new Point(1, 1) : new Point(3, 3),
                                                                                         IconSize == 16 ? new Point(1, 14) : new Point(3,28),
                                                                                         IconSize == 16 ? new Point(14, 14) : new Point(28,28),
                                                                                         IconSize == 16 ? new Point(14, 1) : new Point(28, 3),
                                                                                         IconSize == 16 ? new Point(0, 1) : new Point(2, 3)
                                                                                     }, true)
                                                            }, true),
                                            BorderState.Inside =>
                                                    new PathFigure(
                                                        IconSize == 16 ? new Point(2, 7) : new Point(4,15),
                                                        new PathSegment[]
                                                            {
                                                                new PolyLineSegment(new[]
                                                                                     {
                                                                                         IconSize == 16 ? new Point(7, 7) : new Point(15 , 15),
                                                                                         IconSize == 16 ? new Point(7, 2) : new Point(15, 4),
                                                                                         IconSize == 16 ? new Point(8, 2) : new Point(16, 4),
                                                                                         IconSize == 16 ? new Point(8, 7) : new Point(16, 15),
                                                                                         IconSize == 16 ? new Point(13, 7) : new Point(27, 15),
                                                                                         IconSize == 16 ? new Point(13, 8) : new Point(27,16),
                                                                                         IconSize == 16 ? new Point(8, 8) : new Point(16,16),
                                                                                         IconSize == 16 ? new Point(8, 13) : new Point(16,27),
                                                                                         IconSize == 16 ? new Point(7, 13) : new Point(15,27),
                                                                                         IconSize == 16 ? new Point(7, 8) : new Point(15,16),
                                                                                         IconSize == 16 ? new Point(2, 8) : new Point(4,16)
                                                                                     }, true)
                                                            }, true),
                                            BorderState.Horizontal =>
                                                    new PathFigure(
                                                        IconSize == 16 ? new Point(2, 7) : new Point(4,15),
                                                        new PathSegment[]
                                                            {
                                                                new PolyLineSegment(new[]
                                                                                     {
                                                                                         IconSize == 16 ? new Point(13, 7) : new Point(27, 15),
                                                                                         IconSize == 16 ? new Point(13, 8) : new Point(27,16),
                                                                                         IconSize == 16 ? new Point(2, 8) : new Point(4,16)
                                                                                     }, true)
                                                            }, true),
                                            BorderState.Vertical =>
                                                    new PathFigure(
                                                        IconSize == 16 ? new Point(7, 2) : new Point(15, 4),
                                                        new PathSegment[]
                                                            {
                                                                new PolyLineSegment(new[]
                                                                                     {
                                                                                         IconSize == 16 ? new Point(8, 2) : new Point(16, 4),
                                                                                         IconSize == 16 ? new Point(8, 13) : new Point(16,27),
                                                                                         IconSize == 16 ? new Point(7, 13) : new Point(15,27)
                                                                                     }, true)
                                                            }, true),
                                            _ => new PathFigure()
                                        }
                                    })));
                else if (BorderState is BorderState.DiagonalDown or BorderState.DiagonalUp)
                {
                    // Diagonals are stroked instead of filled. The fill is null, the pen is one
                    // unit wide, and the figure is left open (closed is false), so only the line
                    // itself appears. At size 16, DiagonalDown runs from (2,2) to (13,13), and
                    // DiagonalUp runs from (2,13) to (13,2).
                    GeometryGroup.Children.Add(
                        new GeometryDrawing(
                            null,
                            new Pen(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, 1),
                            new PathGeometry(
                                new[]
                                {
                                    BorderState switch
                                    {
                                        BorderState.DiagonalDown =>
                                                new PathFigure(
                                                    IconSize == 16 ? new Point(2, 2) : new Point(4, 4),
                                                    new PathSegment[]
                                                    {
                                                        new LineSegment(IconSize == 16 ? new Point(13, 13) : new Point(27, 27), true)
                                                    }, false),
                                        BorderState.DiagonalUp =>
                                                new PathFigure(
                                                    IconSize == 16 ? new Point(2, 13) : new Point(4, 27),
                                                    new PathSegment[]
                                                    {
                                                        new LineSegment(IconSize == 16 ? new Point(13, 2) : new Point(27, 4), true)
                                                    }, false),
                                        _ => new PathFigure()
                                    }
                                })));
                }

                // Create a transparent rectangle to occupy the bounding area
                GeometryGroup.Children.Add(new GeometryDrawing(ColorExtensions.FromHexToBrush("#00FFFFFF", 1), pen, new RectangleGeometry(new Rect(0, 0, IconSize, IconSize))));

                // The transparent square added just above spans 0 to IconSize, so the drawing's
                // bounds always start at the origin. With Stretch.None on the brush, the layers
                // therefore keep their pixel positions inside the Shape.
                DrawingBrush img = null;
                // A Fill that is not a DrawingBrush (including a null Fill) is replaced by a new
                // brush. So is a frozen DrawingBrush, because a frozen Freezable cannot have its
                // Drawing changed.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen)
                    img = new DrawingBrush
                    {
                        Drawing = GeometryGroup,
                        Stretch = Stretch.None
                    };
                else
                {
                    // An unfrozen DrawingBrush already in Fill is reused and only its Drawing is
                    // swapped, so any other settings on that brush stay as they are. Any other
                    // Fill, or a frozen one, gets a new brush above.
                    img = (DrawingBrush)GetValue(FillProperty);
                    // Assigning Drawing mutates the brush already stored in Fill instead of
                    // installing a new one.
                    img.Drawing = GeometryGroup;
                }

                // Both paths end with Fill holding a DrawingBrush whose Drawing is the group built
                // above. Any Fill set from outside is therefore replaced or reused, not painted as
                // given.
                SetValue(FillProperty, img);
                // The Shape fills this IconSize square with the Fill brush set above, so the
                // visible picture comes entirely from the DrawingGroup. The square itself only
                // sets the icon's size.
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }
        #endregion DefiningGeometry
    }
}

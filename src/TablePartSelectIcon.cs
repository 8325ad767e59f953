/*
 * Draws a table-style selection icon as a WPF Shape: a frame with a three-by-three grid of cells,
 * where a cell, a column, a row or the whole table is highlighted according to
 * TablePartSelectState. Every dependency property is registered with OnValueChanged, so any change
 * redraws the icon and raises PropertyChanged. When the icon is loaded, it walks up to twelve
 * ancestors to learn whether it sits in a QuickAccessMenuItem, and binds IsQuickAccessAbove to the
 * Ribbon's ShowQuickAccessToolBarAboveRibbon. When both flags are true, a flat, single-colour
 * version is drawn. DefiningGeometry builds the drawing, stores it in Fill as a DrawingBrush and
 * returns a plain IconSize square as the shape's outline.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Fluent;
using RibbonTests.ExtensionMethods;

namespace RibbonTests.Icons
{
    public class TablePartSelectIcon : Shape, INotifyPropertyChanged
    {
        /// <summary>
        /// Brush for the outer frame when the state is not Table and the flat quick-access look is
        /// off.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty = DependencyProperty.Register(nameof(LineFill), 
            typeof(Brush), 
            typeof(TablePartSelectIcon), 
            new FrameworkPropertyMetadata(null, 
                FrameworkPropertyMetadataOptions.AffectsRender, 
                OnValueChanged));

        /// <summary>
        /// Brush for the nine grid cells when the state is not Table and the flat look is off.
        /// </summary>
        public static readonly DependencyProperty LineFill2Property = DependencyProperty.Register(nameof(LineFill2), 
            typeof(Brush), 
            typeof(TablePartSelectIcon), 
            new FrameworkPropertyMetadata(null, 
                FrameworkPropertyMetadataOptions.AffectsRender, 
                OnValueChanged));

        /// <summary>
        /// Only 16 selects the small layout in DefiningGeometry; any other value uses the 32-pixel
        /// coordinates, while the returned outline square still uses this value.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register("IconSize", 
            typeof(double), 
            typeof(TablePartSelectIcon), 
            new FrameworkPropertyMetadata(16.0, 
                FrameworkPropertyMetadataOptions.AffectsRender, 
                OnValueChanged));

        /// <summary>
        /// Defaults to Cell. The value chooses which highlight band and which highlighted cells
        /// DefiningGeometry adds.
        /// </summary>
        public static readonly DependencyProperty TablePartSelectStateProperty = DependencyProperty.Register(nameof(TablePartSelectState), 
            typeof(SelectState), 
            typeof(TablePartSelectIcon), 
            new FrameworkPropertyMetadata(SelectState.Cell, 
                FrameworkPropertyMetadataOptions.AffectsRender, 
                OnValueChanged));

        /// <summary>
        /// The single colour used for every layer when the icon is in the quick-access bar and that
        /// bar is shown above the ribbon. The default is white.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty = DependencyProperty.Register(nameof(QuickAccessFill), 
            typeof(Brush), 
            typeof(TablePartSelectIcon), 
            new FrameworkPropertyMetadata(Brushes.White, 
                FrameworkPropertyMetadataOptions.AffectsRender, 
                OnValueChanged));

        /// <summary>
        /// Normally set through the binding to the Ribbon that TablePartSelectIcon_Loaded creates,
        /// not set directly.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty = DependencyProperty.Register(nameof(IsQuickAccessAbove), 
            typeof(bool), 
            typeof(TablePartSelectIcon), 
            new FrameworkPropertyMetadata(false, 
                FrameworkPropertyMetadataOptions.AffectsRender, 
                OnValueChanged));

        public static readonly DependencyProperty IsParentQuickAccessProperty = DependencyProperty.Register(nameof(IsParentQuickAccess), 
            typeof(bool), 
            typeof(TablePartSelectIcon), 
            new FrameworkPropertyMetadata(false, 
                FrameworkPropertyMetadataOptions.AffectsRender, 
                OnValueChanged));

        /// <summary>
        /// Records that the Ribbon binding exists, so the ancestor walk does not bind a second
        /// time. Because it is a dependency property with OnValueChanged, setting it also triggers
        /// a redraw.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty = DependencyProperty.Register(nameof(IsBound),
            typeof(bool),
            typeof(TablePartSelectIcon),
            new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.AffectsRender,
                OnValueChanged));

        /// <summary>
        /// OnValueChanged passes the dependency property's name explicitly; the CallerMemberName
        /// default only applies to callers that omit it.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every property here redraws on change; PropertyChanged is raised with the name of the
        /// property that changed.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TablePartSelectIcon).InvalidateVisual();
            (d as TablePartSelectIcon).OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                try
                {
                    var parent = VisualTreeHelper.GetParent(d as TablePartSelectIcon);
                    var success = false;

                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (parent is QuickAccessMenuItem)
                        {
                            success = (d as TablePartSelectIcon).IsParentQuickAccess = true;
                        }
                        else if (parent is Ribbon && !(d as TablePartSelectIcon).IsBound)
                        {
                            (d as TablePartSelectIcon).SetBinding(IsQuickAccessAboveProperty, new System.Windows.Data.Binding { Source = parent, Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty) });
                        }
                        else
                        {
                            if (x == Enumerable.Range(0, 12).Max() && !success)
                                (d as TablePartSelectIcon).IsParentQuickAccess = false;
                            else
                                parent = VisualTreeHelper.GetParent(parent);
                        }
                    });
                }
                catch
                {
                    (d as TablePartSelectIcon).IsParentQuickAccess = false;
                }
            }

            (d as TablePartSelectIcon).InvalidateVisual();
            (d as TablePartSelectIcon).OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Points DefaultStyleKey at this type, so a theme style keyed to TablePartSelectIcon is
        /// applied.
        /// </summary>
        static TablePartSelectIcon()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TablePartSelectIcon), new FrameworkPropertyMetadata(typeof(TablePartSelectIcon)));
        }

        public TablePartSelectIcon()
        {
            // Stretch.None keeps the outline square at its own IconSize coordinates instead of
            // scaling it to the layout slot.
            Stretch = Stretch.None;
            Loaded += new RoutedEventHandler(TablePartSelectIcon_Loaded);
        }

        /// <summary>
        /// Runs once the element is in the tree, because the parent chain is not available earlier.
        /// </summary>
        void TablePartSelectIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The walk starts from the logical Parent and not the visual one.
                var parent = Parent;
                var success = false;

                // The walk stops early once the Ribbon is bound; if nothing matches by the last
                // step, the icon is treated as not in the quick-access bar.
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    // Finding a QuickAccessMenuItem marks the icon as living in the quick-access
                    // bar. The walk still goes on upward, so the Ribbon can be reached in a later
                    // step and bound.
                    if (parent is QuickAccessMenuItem)
                    {
                        success = IsParentQuickAccess = true;

                        try
                        {
                            // Controls and Grids are climbed through their logical Parent; any
                            // other element uses its visual parent. If the logical step throws,
                            // the visual parent is tried instead.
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
                    else if (parent is Ribbon && !IsBound)
                    {
                        // From this point, IsQuickAccessAbove follows the Ribbon's
                        // ShowQuickAccessToolBarAboveRibbon. For example, moving the toolbar above
                        // the ribbon sets the flag, which triggers OnValueChanged and a redraw.
                        SetBinding(IsQuickAccessAboveProperty, new System.Windows.Data.Binding { Source = parent, Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty) });
                        IsBound = true;
                        success = true;
                    }
                    else
                    {
                        // After binding, parent is not advanced and stays the Ribbon, so each
                        // remaining step lands here. The return only ends that one lambda call,
                        // and the loop keeps running through the remaining steps.
                        if (IsBound) return;
                        // Only the final step, x == 11, can clear IsParentQuickAccess, and only
                        // when neither a QuickAccessMenuItem nor the Ribbon was met.
                        if (x == Enumerable.Range(0, 12).Max() && !success)
                            IsParentQuickAccess = false;
                        else
                        {
                            // A null parent means the top of the tree was reached. Every later
                            // step also returns here, so the last-step reset at the check above is
                            // never reached.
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
                    }
                });
            }
            catch
            {
                // Any exception during the walk leaves the icon drawn in its normal, non-flat
                // look.
                IsParentQuickAccess = false;
            }
        }

        /// <summary>
        /// Gets or sets the icon size in pixels.
        /// </summary>
        public double IconSize
        {
            get { return (double)GetValue(IconSizeProperty); }
            set
            {
                SetValue(IconSizeProperty, value);
            }
        }

        public Brush LineFill
        {
            get { return (Brush)GetValue(LineFillProperty); }
            set
            {
                SetValue(LineFillProperty, value);
            }
        }

        public Brush LineFill2
        {
            get { return (Brush)GetValue(LineFill2Property); }
            set
            {
                SetValue(LineFill2Property, value);
            }
        }

        public SelectState TablePartSelectState
        {
            get { return (SelectState)GetValue(TablePartSelectStateProperty); }
            set
            {
                SetValue(TablePartSelectStateProperty, value);
            }
        }

        public Brush QuickAccessFill
        {
            get { return (Brush)GetValue(QuickAccessFillProperty); }
            set
            {
                SetValue(QuickAccessFillProperty, value);
            }
        }

        public bool IsQuickAccessAbove
        {
            get { return (bool)GetValue(IsQuickAccessAboveProperty); }
            set
            {
                SetValue(IsQuickAccessAboveProperty, value);
            }
        }

        public bool IsParentQuickAccess
        {
            get { return (bool)GetValue(IsParentQuickAccessProperty); }
            set
            {
                SetValue(IsParentQuickAccessProperty, value);
            }
        }

        /// <summary>
        /// Private wrapper, so outside code cannot mark the binding as already made.
        /// </summary>
        bool IsBound
        {
            get { return (bool)GetValue(IsBoundProperty); }
            set
            {
                SetValue(IsBoundProperty, value);
            }
        }

        /// <summary>
        /// Rebuilding happens on every read. Each property is registered with AffectsRender, so a
        /// change makes WPF read this again.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                var geom = new DrawingGroup();

                // A zero-width pen with no brush draws no outlines; only fills show.
                Pen p = new Pen(null, 0);

                // panes[0] is the frame and panes[1] is the nine cells. Index 2 will be the
                // highlight band and index 3 the highlighted cells, and the drawing code below
                // relies on this order.
                List<Geometry> panes = new List<Geometry>
                {
                    new RectangleGeometry(IconSize == 16 ? new Rect(0, 0, 16, 14) : new Rect(0, 2, 32, 28)),
                    new GeometryGroup
                    {
                        Children = new GeometryCollection
                        {
                            new RectangleGeometry(IconSize == 16 ? new Rect(1, 1, 4, 3) : new Rect(1, 3, 9, 8)),
                            new RectangleGeometry(IconSize == 16 ? new Rect(6, 1, 4, 3) : new Rect(11, 3, 10, 8)),
                            new RectangleGeometry(IconSize == 16 ? new Rect(11, 1, 4, 3) : new Rect(22, 3, 9, 8)),

                            new RectangleGeometry(IconSize == 16 ? new Rect(1, 5, 4, 4) : new Rect(1, 12, 9, 8)),
                            new RectangleGeometry(IconSize == 16 ? new Rect(6, 5, 4, 4) : new Rect(11, 12, 10, 8)),
                            new RectangleGeometry(IconSize == 16 ? new Rect(11, 5, 4, 4) : new Rect(22, 12, 9, 8)),

                            new RectangleGeometry(IconSize == 16 ? new Rect(1, 10, 4, 3) : new Rect(1, 21, 9, 8)),
                            new RectangleGeometry(IconSize == 16 ? new Rect(6, 10, 4, 3) : new Rect(11, 21, 10, 8)),
                            new RectangleGeometry(IconSize == 16 ? new Rect(11, 10, 4, 3) : new Rect(22, 21, 9, 8))
                        }
                    }
                };

                // Each branch adds exactly one geometry, so panes[3] always follows at index 3.
                // Table adds an empty rectangle to keep that position filled.
                switch (TablePartSelectState)
                {
                    case SelectState.Cell:
                        // A band around the left cell of the middle row, one pixel larger than the
                        // cell on each side, e.g. (0,4,6,6) around the cell (1,5,4,4) at size 16.
                        panes.Add(new RectangleGeometry(IconSize == 16 ? new Rect(0, 4, 6, 6) : new Rect(0, 11, 11, 10)));
                        break;
                    case SelectState.Column:
                        panes.Add(new RectangleGeometry(IconSize == 16 ? new Rect(5, 0, 6, 14) : new Rect(10, 2, 12, 28)));
                        break;
                    case SelectState.Row:
                        panes.Add(new RectangleGeometry(IconSize == 16 ? new Rect(0, 4, 16, 6) : new Rect(0, 11, 32, 10)));
                        break;
                    default:
                        panes.Add(new RectangleGeometry(new Rect(0, 0, 0, 0)));
                        break;
                }

                // The cells repeated for the selected part, drawn later on top of the band: the
                // middle column for Column, the middle row for Row, and the middle-left cell for
                // Cell. Table gets an empty group.
                panes.Add(new GeometryGroup 
                { 
                    Children = TablePartSelectState switch
                    {
                        SelectState.Column => new GeometryCollection
                        {
                            new RectangleGeometry(IconSize == 16 ? new Rect(6, 1, 4, 3) : new Rect(11, 3, 10, 8)),
                            new RectangleGeometry(IconSize == 16 ? new Rect(6, 5, 4, 4) : new Rect(11, 12, 10, 8)),
                            new RectangleGeometry(IconSize == 16 ? new Rect(6, 10, 4, 3) : new Rect(11, 21, 10, 8))
                        },
                        SelectState.Row => new GeometryCollection
                        {
                            new RectangleGeometry(IconSize == 16 ? new Rect(1, 5, 4, 4) : new Rect(1, 12, 9, 8)),
                            new RectangleGeometry(IconSize == 16 ? new Rect(6, 5, 4, 4) : new Rect(11, 12, 10, 8)),
                            new RectangleGeometry(IconSize == 16 ? new Rect(11, 5, 4, 4) : new Rect(22, 12, 9, 8))
                        },
                        SelectState.Cell => new GeometryCollection
                        {
                            new RectangleGeometry(IconSize == 16 ? new Rect(1, 5, 4, 4) : new Rect(1, 12, 9, 8))
                        },
                        _ => new GeometryCollection()
                    }
                });

                Geometry r;

                // In flat mode the frame minus the cells leaves the cells as holes, so the icon
                // reads as an outline in one colour.
                if (IsQuickAccessAbove && IsParentQuickAccess) panes[0] = new CombinedGeometry(GeometryCombineMode.Exclude, panes[0], panes[1]);

                // Frame brush: QuickAccessFill in flat mode in any state. Otherwise LineFill for
                // Cell, Column and Row, and a brush parsed from a hex colour string for Table.
                geom.Children.Add(
                    new GeometryDrawing(
                            TablePartSelectState != SelectState.Table ? 
                                IsQuickAccessAbove && IsParentQuickAccess ? 
                                    QuickAccessFill : 
                                    LineFill : 
                                IsQuickAccessAbove && IsParentQuickAccess ?
                                    QuickAccessFill :
                                    "#FF1E32FF".FromHexToBrush(), 
                            p, 
                            panes[0]));

                // The cell layer is skipped in flat mode, where the cells are already holes; in
                // Table state the cells are drawn DodgerBlue to show the whole table highlighted.
                if (!(IsQuickAccessAbove && IsParentQuickAccess))
                    geom.Children.Add(new GeometryDrawing(TablePartSelectState != SelectState.Table ? LineFill2 : Brushes.DodgerBlue, p, panes[1]));

                // In Table state the highlight is carried by the DodgerBlue cells drawn above, so
                // the band and cell layers are skipped.
                if (!(TablePartSelectState == SelectState.Table))
                {
                    // The band is added before the selected cells, so the cells paint over it. In
                    // flat mode both use QuickAccessFill, so the selected part appears as one
                    // solid block across the holes.
                    geom.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : "#FF1E32FF".FromHexToBrush(), p, panes[2]));
                    geom.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.DodgerBlue, p, panes[3]));
                }
                
                DrawingBrush fill = null;

                // An existing unfrozen DrawingBrush in Fill has its Drawing replaced in place;
                // any other Fill set from outside is replaced by a new brush.
                if (Fill is DrawingBrush && !Fill.IsFrozen)
                {
                    // Changing Drawing on the existing brush keeps the same Fill instance.
                    fill = (DrawingBrush)GetValue(FillProperty);
                    fill.Drawing = geom;
                }
                else
                {
                    // Stretch.None on the brush keeps the drawing at its pixel coordinates,
                    // matching the outline square.
                    fill = new DrawingBrush { Drawing = geom , Stretch = Stretch.None};
                }               

                // The icon's visible content comes from this Fill brush. The geometry returned
                // below only sets the area that is painted.
                SetValue(FillProperty, fill);

                // The outline is a plain IconSize square. The frame's 14 or 28 pixel height leaves
                // the rest of the square unpainted by the drawing.
                r = new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));

                return r;
            }
        }
    }
}

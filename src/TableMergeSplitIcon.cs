/*
 * Draws a small framed-grid icon as a WPF Shape whose visible picture is a DrawingBrush written
 * into Fill, while the shape's own geometry is only an IconSize square. MergeType picks the
 * layout: a hollow middle band for Merge, a middle band cut into cells for Split, or, for any
 * other value, two blocks of cells with thin bars between them. Every dependency property goes
 * through one shared change callback that requests a repaint and raises PropertyChanged. On Loaded
 * the control walks up its ancestors to set IsParentQuickAccess and to bind IsQuickAccessAbove to
 * a Ribbon. When both flags are true the icon is drawn as a one-colour QuickAccessFill outline.
 * DefiningGeometry reads all of these values each time it runs, rebuilds the drawing and stores it
 * in Fill before returning.
 */
using RibbonTests.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Fluent;

namespace RibbonTests.Icons {
    /// <summary>
    /// PropertyChanged is raised next to the usual dependency property notifications, so listeners
    /// that only watch INotifyPropertyChanged also see every change. It always fires after
    /// InvalidateVisual has been requested.
    /// </summary>
    public class TableMergeSplitIcon : Shape, INotifyPropertyChanged {
        /// <summary>
        /// Brush for the outer frame layer in normal mode. With the null default, GeometryDrawing
        /// fills nothing, so the frame stays invisible until a style or caller sets a brush.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty =
            DependencyProperty.Register(
                "LineFill",
                typeof(Brush),
                typeof(TableMergeSplitIcon),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnValueChanged));

        /// <summary>
        /// Brush for the inner layer painted over the frame. Whatever part of the frame it does not
        /// cover shows through as 1-unit lines. This layer is left out entirely in quick-access
        /// mode.
        /// </summary>
        public static readonly DependencyProperty LineFill2Property =
            DependencyProperty.Register(
                "LineFill2",
                typeof(Brush),
                typeof(TableMergeSplitIcon),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnValueChanged));

        /// <summary>
        /// Default 16.0 selects the small coordinate set in DefiningGeometry. Only that exact value
        /// does so; any other size uses the large set.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty =
            DependencyProperty.Register(
                "IconSize",
                typeof(double),
                typeof(TableMergeSplitIcon),
                new FrameworkPropertyMetadata(
                    16.0,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnValueChanged));

        /// <summary>
        /// Merge and Split share one drawing path. Any other enum value falls through to the
        /// two-block layout.
        /// </summary>
        public static readonly DependencyProperty MergeTypeProperty =
            DependencyProperty.Register(
                "MergeType",
                typeof(MergeType),
                typeof(TableMergeSplitIcon),
                new FrameworkPropertyMetadata(
                    MergeType.Merge,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnValueChanged));

        /// <summary>
        /// Sole colour used in quick-access mode. It replaces LineFill and both accent colours, so
        /// the whole icon becomes a single-colour outline.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty =
            DependencyProperty.Register(
                "QuickAccessFill",
                typeof(Brush),
                typeof(TableMergeSplitIcon),
                new FrameworkPropertyMetadata(
                    Brushes.White,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnValueChanged));

        /// <summary>
        /// Normally driven by the binding made in the Loaded walk, not set by hand. It only affects
        /// the drawing together with IsParentQuickAccess.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty =
            DependencyProperty.Register(
                "IsQuickAccessAbove",
                typeof(bool),
                typeof(TableMergeSplitIcon),
                new FrameworkPropertyMetadata(
                    false,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnValueChanged));

        /// <summary>
        /// Set to true when the Loaded walk meets a QuickAccessMenuItem. It is reset to false when
        /// the walk fails or finds nothing.
        /// </summary>
        public static readonly DependencyProperty IsParentQuickAccessProperty =
            DependencyProperty.Register(
                "IsParentQuickAccess",
                typeof(bool),
                typeof(TableMergeSplitIcon),
                new FrameworkPropertyMetadata(
                    false,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnValueChanged));

        /// <summary>
        /// Records that the Ribbon binding already exists. Because it is stored as a dependency
        /// value, it survives later Loaded events and stops the walk from binding twice.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty =
            DependencyProperty.Register(
                "IsBound",
                typeof(bool),
                typeof(TableMergeSplitIcon),
                new FrameworkPropertyMetadata(
                    false,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnValueChanged));

        /// <summary>
        /// Callers here pass e.Property.Name explicitly. The CallerMemberName default only applies
        /// to calls that omit the argument.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shared change handler for every registered property. It repaints and raises
        /// PropertyChanged with the name of the property that changed.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var icon = (TableMergeSplitIcon)d;
            icon.InvalidateVisual();
            // e.Property.Name is the registered name, for example "IconSize", so listeners get the
            // same name as the CLR wrapper property.
            icon.OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var icon = (TableMergeSplitIcon)d;

            if (e.NewValue != null) {
                try {
                    var parent = VisualTreeHelper.GetParent(icon);
                    var success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x => {
                        if (parent is QuickAccessMenuItem) {
                            success = icon.IsParentQuickAccess = true;
                        }
                        else if (parent is Ribbon && !icon.IsBound) {
                            var binding = new Binding();
                            binding.Source = parent;
                            binding.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                            icon.SetBinding(IsQuickAccessAboveProperty, binding);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success) {
                            icon.IsParentQuickAccess = false;
                        }
                        else {
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                    });
                }
                catch (Exception) {
                    icon.IsParentQuickAccess = false;
                }
            }
            icon.InvalidateVisual();
            icon.OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Pointing DefaultStyleKey at this type makes WPF look up a theme style keyed to
        /// TableMergeSplitIcon rather than inheriting the Shape default.
        /// </summary>
        static TableMergeSplitIcon() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TableMergeSplitIcon),
                new FrameworkPropertyMetadata(typeof(TableMergeSplitIcon)));
        }

        public TableMergeSplitIcon() {
            // With Stretch.None the Shape renders DefiningGeometry at its own coordinates, so the
            // IconSize square is never scaled to the layout slot.
            this.Stretch = Stretch.None;
            // The tree walk waits for Loaded because Parent and the visual ancestors are not yet
            // set while the constructor runs.
            this.Loaded += TableMergeSplitIcon_Loaded;
        }

        /// <summary>
        /// Walks at most twelve passes up the tree, one climb per pass, starting from the logical
        /// Parent. Each pass checks for a QuickAccessMenuItem, then for a Ribbon to bind to, and
        /// otherwise climbs. A return inside the lambda ends only the current pass; ForEach still
        /// runs all twelve.
        /// </summary>
        private void TableMergeSplitIcon_Loaded(object sender, RoutedEventArgs e) {
            // Set when either a QuickAccessMenuItem or a Ribbon is found. The last pass reads it
            // to decide whether to clear IsParentQuickAccess.
            bool success = false;
            try {
                var parent = this.Parent;
                Enumerable.Range(0, 12).ToList().ForEach(x => {
                    // This branch is tested before the IsBound check, so on a later Loaded it
                    // still fires for an immediate QuickAccessMenuItem parent before the walk
                    // stops.
                    if (parent is QuickAccessMenuItem) {
                        success = IsParentQuickAccess = true;
                        try {
                            // Control and Grid climb by their logical Parent, and anything else
                            // climbs by the visual parent. Elements inside templates, whose
                            // logical Parent can be null, therefore still move upward when they
                            // are not Controls or Grids.
                            if(parent is Control) {
                                parent = ((Control)parent).Parent;
                            }
                            else if(parent is Grid) {
                                parent = ((Grid)parent).Parent;
                            }
                            else {
                                parent = VisualTreeHelper.GetParent(parent);
                            }
                        }
                        catch {
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                    }
                    else if (parent is Ribbon && !IsBound) {
                        // The target property has no two-way default, so this binding is one-way.
                        // Each change of the Ribbon's ShowQuickAccessToolBarAboveRibbon re-enters
                        // OnValueChanged and repaints the icon.
                        var binding = new Binding();
                        binding.Source = parent;
                        binding.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                        SetBinding(IsQuickAccessAboveProperty, binding);
                        // This pass does not climb, so the next pass still sees the same Ribbon.
                        // With IsBound now true, that pass lands on the return below.
                        IsBound = true;
                        success = true;
                    }
                    else if(IsBound) {
                        return;
                    }
                    else if (x == Enumerable.Range(0, 12).Max() && !success) {
                        IsParentQuickAccess = false;
                    }
                    else {
                        // At the top of the tree climbing stops, but the remaining passes still
                        // run as no-ops.
                        if (parent == null)
                            return;
                        // Uses the same climbing order as the QuickAccessMenuItem branch: logical
                        // Parent for Control and Grid, visual parent otherwise.
                        try {
                            if(parent is Control) {
                                parent = ((Control)parent).Parent;
                            }
                            else if(parent is Grid) {
                                parent = ((Grid)parent).Parent;
                            }
                            else {
                                parent = VisualTreeHelper.GetParent(parent);
                            }
                        }
                        catch {
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                    }
                });
            }
            catch (Exception) {
                // Any exception during the walk lands here and leaves IsParentQuickAccess false,
                // even if an earlier pass had set it to true.
                IsParentQuickAccess = false;
            }
        }

        /// <summary>
        /// Only exactly 16.0 chooses the small coordinates. A value such as 24 draws with the large
        /// set (up to about 30), while the background square and the returned geometry use 24
        /// itself.
        /// </summary>
        public double IconSize {
            get { return (double)GetValue(IconSizeProperty); }
            set { SetValue(IconSizeProperty, value); }
        }

        public Brush LineFill {
            get { return (Brush)GetValue(LineFillProperty); }
            set { SetValue(LineFillProperty, value); }
        }

        /// <summary>
        /// Drawn after LineFill, so it covers the frame except along the lines cut out of its
        /// geometry.
        /// </summary>
        public Brush LineFill2 {
            get { return (Brush)GetValue(LineFill2Property); }
            set { SetValue(LineFill2Property, value); }
        }

        /// <summary>
        /// Changing this value repaints the icon through OnValueChanged and rebuilds the geometry
        /// list on the next render.
        /// </summary>
        public MergeType MergeType {
            get { return (MergeType)GetValue(MergeTypeProperty); }
            set { SetValue(MergeTypeProperty, value); }
        }

        /// <summary>
        /// Takes effect only while both IsQuickAccessAbove and IsParentQuickAccess are true.
        /// </summary>
        public Brush QuickAccessFill {
            get { return (Brush)GetValue(QuickAccessFillProperty); }
            set { SetValue(QuickAccessFillProperty, value); }
        }

        /// <summary>
        /// Usually fed by the Ribbon binding. A local value set before that binding is created is
        /// overwritten by SetBinding.
        /// </summary>
        public bool IsQuickAccessAbove {
            get { return (bool)GetValue(IsQuickAccessAboveProperty); }
            set { SetValue(IsQuickAccessAboveProperty, value); }
        }

        /// <summary>
        /// Written by the Loaded walk. The drawing treats it as quick-access mode only together
        /// with IsQuickAccessAbove.
        /// </summary>
        public bool IsParentQuickAccess {
            get { return (bool)GetValue(IsParentQuickAccessProperty); }
            set { SetValue(IsParentQuickAccessProperty, value); }
        }

        /// <summary>
        /// Kept private so that only the Loaded walk flips it.
        /// </summary>
        private bool IsBound {
            get { return (bool)GetValue(IsBoundProperty); }
            set { SetValue(IsBoundProperty, value); }
        }

        /// <summary>
        /// Rebuilds the icon drawing on every call and places it in Fill. The geometry handed back
        /// to Shape is just the IconSize square, which Shape then paints with that brush. The
        /// picture therefore lives entirely in Fill; the returned outline carries no shape detail.
        /// </summary>
        protected override Geometry DefiningGeometry {
            get {
                // DrawingGroup paints its children in the order they are added, so each later
                // layer sits on top of the earlier ones.
                var group = new DrawingGroup();

                // Entries 0 to 3 serve Merge and Split, and entries 4 to 6 serve every other
                // MergeType. Each point picks its small or large coordinate by IconSize == 16.0.
                // At size 16, entry 1 is the 1..14 interior with a 1-unit column at x 7..8 removed
                // above y 6 and below y 9.
                var geos = new List<Geometry>() {
                    new PathGeometry(new List<PathFigure>() {
                        new PathFigure((IconSize == 16.0) ? new Point(0, 0) : new Point(2, 2), new List<PathSegment>() {
                            new PolyLineSegment(new List<Point>(){
                                (IconSize == 16.0) ? new Point(15, 0) : new Point(29, 2),
                                (IconSize == 16.0) ? new Point(15, 15) : new Point(29, 29),
                                (IconSize == 16.0) ? new Point(0, 15) : new Point(2, 29)
                            }, true)
                        }, true)
                    }),
                    new PathGeometry(new List<PathFigure>() {
                        new PathFigure((IconSize == 16.0) ? new Point(1, 1) : new Point(3, 3), new List<PathSegment>() {
                            new PolyLineSegment(new List<Point>(){
                                (IconSize == 16.0) ? new Point(7, 1) : new Point(15, 3),
                                (IconSize == 16.0) ? new Point(7, 6) : new Point(15, 12),
                                (IconSize == 16.0) ? new Point(8, 6) : new Point(16, 12),
                                (IconSize == 16.0) ? new Point(8, 1) : new Point(16, 3),
                                (IconSize == 16.0) ? new Point(14, 1) : new Point(28, 3),
                                (IconSize == 16.0) ? new Point(14, 14) : new Point(28, 28),
                                (IconSize == 16.0) ? new Point(8, 14) : new Point(16, 28),
                                (IconSize == 16.0) ? new Point(8, 9) : new Point(16, 19),
                                (IconSize == 16.0) ? new Point(7, 9) : new Point(15, 19),
                                (IconSize == 16.0) ? new Point(7, 14) : new Point(15, 28),
                                (IconSize == 16.0) ? new Point(1, 14) : new Point(3, 28)
                            }, true)
                        }, true)
                    }),
                    new PathGeometry(new List<PathFigure>() {
                        new PathFigure((IconSize == 16.0) ? new Point(0, 5) : new Point(2, 11), new List<PathSegment>() {
                            new PolyLineSegment(new List<Point>(){
                                (IconSize == 16.0) ? new Point(15, 5) : new Point(29, 11),
                                (IconSize == 16.0) ? new Point(15, 10) : new Point(29, 20),
                                (IconSize == 16.0) ? new Point(0, 10) : new Point(2, 20)
                            }, true)
                        }, true),
                        new PathFigure((IconSize == 16.0) ? new Point(1, 6) : new Point(3, 12), new List<PathSegment>() {
                            new PolyLineSegment(new List<Point>(){
                                (IconSize == 16.0) ? new Point(14, 6) : new Point(28, 12),
                                (IconSize == 16.0) ? new Point(14, 9) : new Point(28, 19),
                                (IconSize == 16.0) ? new Point(1, 9) : new Point(3, 19)
                            }, true)
                        }, true)
                    }),
                    new GeometryGroup() {
                        Children = new GeometryCollection() {
                            new RectangleGeometry((IconSize == 16.0) ? new Rect(0, 5, 15, 5) : new Rect(2, 11, 27, 9)),
                            new RectangleGeometry((IconSize == 16.0) ? new Rect(1, 6, 2, 3) : new Rect(3, 12, 5, 7)),
                            new RectangleGeometry((IconSize == 16.0) ? new Rect(4, 6, 3, 3) : new Rect(9, 12, 6, 7)),
                            new RectangleGeometry((IconSize == 16.0) ? new Rect(8, 6, 3, 3) : new Rect(16, 12, 6, 7)),
                            new RectangleGeometry((IconSize == 16.0) ? new Rect(12, 6, 2, 3) : new Rect(23, 12, 5, 7))
                        }
                    },
                    new PathGeometry(new List<PathFigure>() {
                        new PathFigure((IconSize == 16.0) ? new Point(0, 0) : new Point(2, 3), new List<PathSegment>() {
                            new PolyLineSegment(new List<Point>(){
                                (IconSize == 16.0) ? new Point(16, 0) : new Point(30, 3),
                                (IconSize == 16.0) ? new Point(16, 5) : new Point(30, 11),
                                (IconSize == 16.0) ? new Point(0, 5) : new Point(2, 11)
                            }, true)
                        }, true),
                        new PathFigure((IconSize == 16.0) ? new Point(0, 7) : new Point(2, 14), new List<PathSegment>() {
                            new PolyLineSegment(new List<Point>(){
                                (IconSize == 16.0) ? new Point(16, 7) : new Point(30, 14),
                                (IconSize == 16.0) ? new Point(16, 16) : new Point(30, 29),
                                (IconSize == 16.0) ? new Point(0, 16) : new Point(2, 29)
                            }, true)
                        }, true)
                    }),
                    new PathGeometry(new List<PathFigure>() {
                        new PathFigure((IconSize == 16.0) ? new Point(1, 1) : new Point(3, 4), new List<PathSegment>() {
                            new PolyLineSegment(new List<Point>(){
                                (IconSize == 16.0) ? new Point(15, 1) : new Point(29, 4),
                                (IconSize == 16.0) ? new Point(15, 4) : new Point(29, 10),
                                (IconSize == 16.0) ? new Point(11, 4) : new Point(21, 10),
                                (IconSize == 16.0) ? new Point(11, 1) : new Point(21, 4),
                                (IconSize == 16.0) ? new Point(10, 1) : new Point(20, 4),
                                (IconSize == 16.0) ? new Point(10, 4) : new Point(20, 10),
                                (IconSize == 16.0) ? new Point(6, 4) : new Point(12, 10),
                                (IconSize == 16.0) ? new Point(6, 1) : new Point(12, 4),
                                (IconSize == 16.0) ? new Point(5, 1) : new Point(11, 4),
                                (IconSize == 16.0) ? new Point(5, 4) : new Point(11, 10),
                                (IconSize == 16.0) ? new Point(1, 4) : new Point(3, 10)
                            }, true)
                        }, true),
                        new PathFigure((IconSize == 16.0) ? new Point(1, 8) : new Point(3, 15), new List<PathSegment>() {
                            new PolyLineSegment(new List<Point>(){
                                (IconSize == 16.0) ? new Point(15, 8) : new Point(29, 15),
                                (IconSize == 16.0) ? new Point(15, 15) : new Point(29, 28),
                                (IconSize == 16.0) ? new Point(1, 15) : new Point(3, 28),
                                (IconSize == 16.0) ? new Point(1, 12) : new Point(3, 22),
                                (IconSize == 16.0) ? new Point(5, 12) : new Point(11, 22),
                                (IconSize == 16.0) ? new Point(5, 15) : new Point(11, 28),
                                (IconSize == 16.0) ? new Point(6, 15) : new Point(12, 28),
                                (IconSize == 16.0) ? new Point(6, 12) : new Point(12, 22),
                                (IconSize == 16.0) ? new Point(10, 12) : new Point(20, 22),
                                (IconSize == 16.0) ? new Point(10, 15) : new Point(20, 28),
                                (IconSize == 16.0) ? new Point(11, 15) : new Point(21, 28),
                                (IconSize == 16.0) ? new Point(11, 12) : new Point(21, 22),
                                (IconSize == 16.0) ? new Point(15, 12) : new Point(29, 22),
                                (IconSize == 16.0) ? new Point(15, 11) : new Point(29, 21),
                                (IconSize == 16.0) ? new Point(11, 11) : new Point(21, 21),
                                (IconSize == 16.0) ? new Point(11, 8) : new Point(21, 15),
                                (IconSize == 16.0) ? new Point(10, 8) : new Point(20, 15),
                                (IconSize == 16.0) ? new Point(10, 11) : new Point(20, 21),
                                (IconSize == 16.0) ? new Point(6, 11) : new Point(12, 21),
                                (IconSize == 16.0) ? new Point(6, 8) : new Point(12, 15),
                                (IconSize == 16.0) ? new Point(5, 8) : new Point(11, 15),
                                (IconSize == 16.0) ? new Point(5, 11) : new Point(11, 21),
                                (IconSize == 16.0) ? new Point(1, 11) : new Point(3, 21)
                            }, true)
                        }, true)
                    }),
                    new PathGeometry(new List<PathFigure>() {
                        new PathFigure((IconSize == 16.0) ? new Point(0, 4) : new Point(0, 8), new List<PathSegment>() {
                            new PolyLineSegment(new List<Point>(){
                                (IconSize == 16.0) ? new Point(16, 4) : new Point(28, 8),
                                (IconSize == 16.0) ? new Point(16, 5) : new Point(28, 9),
                                (IconSize == 16.0) ? new Point(0, 5) : new Point(0, 9)
                            }, true)
                        }, true),
                        new PathFigure((IconSize == 16.0) ? new Point(0, 7) : new Point(0, 12), new List<PathSegment>() {
                            new PolyLineSegment(new List<Point>(){
                                (IconSize == 16.0) ? new Point(16, 7) : new Point(28, 12),
                                (IconSize == 16.0) ? new Point(16, 8) : new Point(28, 13),
                                (IconSize == 16.0) ? new Point(0, 8) : new Point(0, 13)
                            }, true)
                        }, true)
                    })
                };

                // Full-size background layer covering 0,0 to IconSize. It fixes the drawing's
                // content bounds, so the shapes keep their own coordinates inside the brush
                // instead of being shifted to the bounds of the visible parts.
                group.Children.Add(new GeometryDrawing("#00FFFFFF".FromHexToBrush(),
                    new Pen {
                        Brush = null,
                        Thickness = 0
                    },
                    new RectangleGeometry(new Rect(0, 0, IconSize, IconSize)))
                );

                // Merge and Split share the frame and interior layers; only their middle overlay
                // differs.
                if (MergeType == MergeType.Merge || MergeType == MergeType.Split) {
                    if (IsQuickAccessAbove && IsParentQuickAccess) {
                        // Excluding the interior from the frame leaves just the ring and the
                        // divider lines. The interior is then never painted, so that area shows
                        // whatever lies behind the icon.
                        geos[0] = new CombinedGeometry(GeometryCombineMode.Exclude,  geos[0], geos[1]);
                    }
                    // Every layer uses a pen with a null brush and zero thickness, so nothing is
                    // stroked and the bounds are not widened by a stroke.
                    group.Children.Add(new GeometryDrawing((IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : LineFill,
                        new Pen {
                            Brush = null,
                            Thickness = 0
                        },
                        geos[0])
                    );

                    // Skipped in quick-access mode because the excluded frame already leaves those
                    // areas empty.
                    if (!IsQuickAccessAbove || !IsParentQuickAccess) {
                        group.Children.Add(new GeometryDrawing(LineFill2,
                            new Pen {
                                Brush = null,
                                Thickness = 0
                            },
                            geos[1])
                        );
                    }

                    // PathGeometry fills with EvenOdd by default, so geos[2]'s inner rectangle
                    // (1,6 to 14,9 at size 16) is cut out of the outer one (0,5 to 15,10). That
                    // leaves a hollow middle band drawn over the grid.
                    if (MergeType == MergeType.Merge) {
                        // Outside quick-access mode this overlay uses a fixed colour parsed by the
                        // FromHexToBrush extension, not LineFill.
                        group.Children.Add(new GeometryDrawing((IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : "#FF1E32FF".FromHexToBrush(),
                            new Pen {
                                Brush = null,
                                Thickness = 0
                            },
                            geos[2])
                        );
                    }
                    else {
                        // geos[3] is a GeometryGroup, which also defaults to EvenOdd. The four
                        // inner rectangles punch cells out of the 0,5,15,5 band and leave 1-unit
                        // bars at x 3..4, 7..8 and 11..12 at size 16.
                        group.Children.Add(new GeometryDrawing((IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : "#FF1E32FF".FromHexToBrush(),
                            new Pen {
                                Brush = null,
                                Thickness = 0
                            },
                            geos[3])
                        );
                    }
                }
                else {
                    // The two-block layout: geos[4] is a top block from y 0 to 5 and a lower block
                    // from y 7 to 16 at size 16, with an empty gap between them.
                    if (IsQuickAccessAbove && IsParentQuickAccess) {
                        // As in the Merge/Split branch, the interior is removed from the frame so
                        // that only the cell outlines remain in QuickAccessFill.
                        geos[4] = new CombinedGeometry(GeometryCombineMode.Exclude, geos[4], geos[5]);
                    }
                    group.Children.Add(new GeometryDrawing((IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : LineFill,
                        new Pen {
                            Brush = null,
                            Thickness = 0
                        },
                        geos[4])
                    );

                    // geos[5] puts three cells in the top block and a 3-by-2 grid of cells in the
                    // lower block, leaving 1-unit frame lines between them.
                    if (!IsQuickAccessAbove || !IsParentQuickAccess) {
                        group.Children.Add(new GeometryDrawing(LineFill2,
                            new Pen {
                                Brush = null,
                                Thickness = 0
                            },
                            geos[5])
                        );
                    }

                    // geos[6] is two 1-unit horizontal bars, at y 4..5 and y 7..8 at size 16. They
                    // recolour the lower edge of the top block and the upper edge of the lower
                    // block.
                    group.Children.Add(new GeometryDrawing((IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : Brushes.DodgerBlue,
                        new Pen {
                            Brush = null,
                            Thickness = 0
                        },
                        geos[6])
                    );
                }

                DrawingBrush brush = null;
                // When Fill is null, the type test fails first, so IsFrozen is never read on a
                // null brush. A frozen brush cannot be modified, so it gets a new brush as well.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen) {
                    // Stretch.None keeps the drawing at its native coordinates inside the Fill
                    // area, matching the Stretch.None set on the shape.
                    brush = new DrawingBrush() {
                        Drawing = group,
                        Stretch = Stretch.None
                    };
                }
                else {
                    // A DrawingBrush set from outside is reused: its Drawing is replaced, so a
                    // brush shared between icons ends up holding whichever icon rendered last.
                    brush = (DrawingBrush)GetValue(Shape.FillProperty);
                    brush.Drawing = group;
                }

                // Writes Fill as a local value, which replaces any earlier local value or binding
                // on Fill with this brush.
                SetValue(Shape.FillProperty, brush);

                // Shape fills this square with the brush above, so the square's size, rather than
                // the drawing, decides how much of the icon can show.
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

/*
 * Draws a save or save-as glyph as a WPF Shape, at a 16-unit layout when IconSize is 16 and a
 * 32-unit layout for any other size. Each registered dependency property routes its change through
 * OnValueChanged, which schedules a redraw and raises PropertyChanged. On Loaded, a walk of up to
 * 12 ancestors sets IsParentQuickAccess when a QuickAccessMenuItem is passed and binds
 * IsQuickAccessAbove to the Ribbon's ShowQuickAccessToolBarAboveRibbon, which together switch the
 * drawing to a single-brush style. DefiningGeometry builds the picture as a DrawingGroup, stores
 * it in Fill as a DrawingBrush, and returns only a plain square for that brush to paint.
 */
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
using Fluent;
using RibbonTests.ExtensionMethods;

namespace RibbonTests.Icons
{
    public class SaveIcon : Shape, INotifyPropertyChanged
    {
        /// <summary>
        /// Fill of the body when SaveType is not Save, and fill of nothing when the quick access
        /// style is active; a null default leaves that body unpainted until a brush is set.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty =
            DependencyProperty.Register(
                "LineFill",
                typeof(Brush),
                typeof(SaveIcon),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Fill of the inner figures and of the SaveAs overlay in the normal style; also null by
        /// default.
        /// </summary>
        public static readonly DependencyProperty LineFill2Property =
            DependencyProperty.Register(
                "LineFill2",
                typeof(Brush),
                typeof(SaveIcon),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Used instead of all other colours once IsQuickAccessAbove and IsParentQuickAccess are
        /// both true: it fills the body and, for SaveAs, gives the overlay's pen.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty =
            DependencyProperty.Register(
                "QuickAccessFill",
                typeof(Brush),
                typeof(SaveIcon),
                new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Save picks the plain outline with separate inner figures; any other value picks the body
        /// traced with its inner openings and the LineFill brush.
        /// </summary>
        public static readonly DependencyProperty SaveTypeProperty =
            DependencyProperty.Register(
                "SaveType",
                typeof(SaveType),
                typeof(SaveIcon),
                new FrameworkPropertyMetadata(SaveType.Save, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Only the exact value 16.0 selects the small coordinates; 24, for example, draws the
        /// 32-unit figures inside a 24-by-24 square, and only 32.0 adds the extra SaveAs corner
        /// figure.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty =
            DependencyProperty.Register(
                "IconSize",
                typeof(double),
                typeof(SaveIcon),
                new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Set by the binding made in SaveIcon_Loaded rather than by callers in the normal case;
        /// has an effect on drawing only together with IsParentQuickAccess.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty =
            DependencyProperty.Register(
                "IsQuickAccessAbove",
                typeof(bool),
                typeof(SaveIcon),
                new FrameworkPropertyMetadata(
                    false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Set true when the Loaded walk passes a QuickAccessMenuItem and false when the walk fails
        /// or ends without success.
        /// </summary>
        public static readonly DependencyProperty IsParentQuickAccessProperty =
            DependencyProperty.Register(
                "IsParentQuickAccess",
                typeof(bool),
                typeof(SaveIcon),
                new FrameworkPropertyMetadata(
                    false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Marks that the Ribbon binding already exists, so the walk stops binding and stops
        /// climbing; being registered with OnValueChanged, setting it also triggers a redraw.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty =
            DependencyProperty.Register(
                "IsBound",
                typeof(bool),
                typeof(SaveIcon),
                new FrameworkPropertyMetadata(
                    false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// OnValueChanged passes the registered property name explicitly, so the CallerMemberName
        /// default is used only by direct calls without an argument.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every registered property redraws through here. The change event reports the name of
        /// the property that changed.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SaveIcon)d).InvalidateVisual();
            ((SaveIcon)d).OnPropertyChanged(e.Property.Name);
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
                        if (p is QuickAccessMenuItem)
                            success = ((SaveIcon)d).IsParentQuickAccess = true;
                        else if (p is Ribbon && !((SaveIcon)d).IsBound)
                        {
                            var binding = new Binding
                            {
                                Source = p,
                                Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
                            };
                            ((SaveIcon)d).SetBinding(IsQuickAccessAboveProperty, binding);
                        }
                        else
                        {
                            if (x == Enumerable.Range(0, 12).Max() && !success)
                                ((SaveIcon)d).IsParentQuickAccess = false;
                            else
                                p = VisualTreeHelper.GetParent(p);
                        }
                    });
                }
                catch
                {
                    ((SaveIcon)d).IsParentQuickAccess = false;
                }
            }

            ((SaveIcon)d).InvalidateVisual();
            ((SaveIcon)d).OnPropertyChanged(e.Property.Name);
        }

        static SaveIcon()
        {
            // Makes WPF look up the default style keyed by SaveIcon instead of the base Shape
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SaveIcon), new FrameworkPropertyMetadata(typeof(SaveIcon)));
        }

        public SaveIcon()
        {
            // Stops Shape from scaling the square returned by DefiningGeometry, so the
            // DrawingBrush figures keep their unit coordinates.
            Stretch = Stretch.None;
            // The ancestor search needs the element to be in the tree, so it waits for Loaded
            // rather than running here.
            Loaded += SaveIcon_Loaded;
        }

        /// <summary>
        /// Climbs from the logical Parent for exactly 12 iterations of a ForEach lambda; a return
        /// inside the lambda ends only that iteration, so the later iterations still run. With no
        /// parent at all, p stays null: iterations 0 to 10 return at the null check and iteration
        /// 11 sets IsParentQuickAccess to false.
        /// </summary>
        private void SaveIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var p = Parent;
                bool success = false;

                // Range(0, 12) gives x from 0 to 11, so the walk looks at no more than 12
                // ancestors.
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    if (p is QuickAccessMenuItem)
                    {
                        // The chained assignment sets the dependency property and the local
                        // success flag to true in one step, and the walk continues upward to reach
                        // the Ribbon.
                        success = IsParentQuickAccess = true;

                        // A Control steps to its logical Parent, a Grid (a Panel, not a Control)
                        // to its own Parent, anything else to its visual parent; if a step throws,
                        // the visual parent is tried instead.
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
                                p = VisualTreeHelper.GetParent(p);
                            }
                        }
                        catch
                        {
                            // If this fallback throws too, the outer catch ends the walk and sets
                            // IsParentQuickAccess to false, even when a QuickAccessMenuItem was
                            // already found.
                            p = VisualTreeHelper.GetParent(p);
                        }
                    }
                    else if (p is Ribbon && !IsBound)
                    {
                        // Source is the Ribbon instance found, so later changes to its
                        // ShowQuickAccessToolBarAboveRibbon flow into IsQuickAccessAbove and
                        // redraw the icon.
                        var binding = new Binding
                        {
                            Source = p,
                            Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
                        };
                        SetBinding(IsQuickAccessAboveProperty, binding);
                        // p is not advanced after binding; with IsBound now true every later
                        // iteration falls to the final return and does nothing.
                        IsBound = true;
                        success = true;
                    }
                    else if (!IsBound)
                    {
                        // Max() of the range is 11, so this runs on the last iteration only, and
                        // only when neither a QuickAccessMenuItem nor a Ribbon was reached.
                        if (x == Enumerable.Range(0, 12).Max() && !success)
                            IsParentQuickAccess = false;
                        else
                        {
                            // A null p means the top was reached; this iteration ends and the
                            // later ones repeat the same check.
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
                                    p = VisualTreeHelper.GetParent(p);
                                }
                            }
                            catch
                            {
                                p = VisualTreeHelper.GetParent(p);
                            }
                        }
                    }
                    else
                        return;
                });
            }
            catch
            {
                // Any exception from the walk resets the flag, which keeps the normal drawing
                // style.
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
        public Brush QuickAccessFill
        {
            get => (Brush)GetValue(QuickAccessFillProperty);
            set => SetValue(QuickAccessFillProperty, value);
        }
        public SaveType SaveType
        {
            get => (SaveType)GetValue(SaveTypeProperty);
            set => SetValue(SaveTypeProperty, value);
        }
        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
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
        /// Private accessor over a dependency property so the state lives with the element and
        /// takes part in OnValueChanged like the public properties.
        /// </summary>
        private bool IsBound
        {
            get => (bool)GetValue(IsBoundProperty);
            set => SetValue(IsBoundProperty, value);
        }

        /// <summary>
        /// Each read rebuilds every figure from the current property values, writes the resulting
        /// drawing into Fill, and only then returns the geometry; the shape's visible content
        /// therefore comes entirely from Fill.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                // Children of a DrawingGroup are drawn in the order added, so each later layer
                // paints over earlier ones.
                var drawingGroup = new DrawingGroup();
                // For Save the body is a square with its lower left corner cut, e.g. at 16: (0,0),
                // (16,0), (16,16), (1.75,16), (0,14.25). Other types trace the outer edge and the
                // inner openings in one closed polyline; the Sqrt(2) points bevel the cut corner,
                // e.g. 14.25 - 1.414 ≈ 12.836 and 0.75 + 1.414 ≈ 2.164 at size 16.
                var bodyFigures = new List<PathFigure>()
                {
                    new PathFigure(
                        IconSize == 16.0 ? new Point(0, 0) : new Point(2, 2),
                        new List<PathSegment> {
                            new PolyLineSegment(
                                SaveType != SaveType.Save
                                ? new List<Point>{
                                    IconSize == 16.0 ? new Point(15, 0) : new Point(29, 2),
                                    IconSize == 16.0 ? new Point(15, 5) : new Point(29, 9),
                                    IconSize == 16.0 ? new Point(15, 5) : new Point(28, 9),
                                    IconSize == 16.0 ? new Point(14, 5) : new Point(28, 3),
                                    IconSize == 16.0 ? new Point(14, 1) : new Point(29, 3),
                                    IconSize == 16.0 ? new Point(12, 1) : new Point(25, 3),
                                    IconSize == 16.0 ? new Point(12, 5) : new Point(25, 11),
                                    IconSize == 16.0 ? new Point(11, 6) : new Point(24, 12),
                                    IconSize == 16.0 ? new Point(11, 1) : new Point(24, 3),
                                    IconSize == 16.0 ? new Point(4, 1) : new Point(7, 3),
                                    IconSize == 16.0 ? new Point(4, 6) : new Point(7, 14),
                                    IconSize == 16.0 ? new Point(11, 6) : new Point(22, 14),
                                    IconSize == 16.0 ? new Point(10, 7) : new Point(21, 15),
                                    IconSize == 16.0 ? new Point(3, 7) : new Point(6, 15),
                                    IconSize == 16.0 ? new Point(3, 1) : new Point(6, 3),
                                    IconSize == 16.0 ? new Point(1, 1) : new Point(3, 3),
                                    IconSize == 16.0 ? new Point(1, 14.25 - Math.Sqrt(2)) : new Point(3, 27.25 - Math.Sqrt(2)),
                                    IconSize == 16.0 ? new Point(0.75 + Math.Sqrt(2), 14) : new Point(3.75 + Math.Sqrt(2), 28),
                                    IconSize == 16.0 ? new Point(4, 14) : new Point(9, 28),
                                    IconSize == 16.0 ? new Point(4, 9) : new Point(9, 20),
                                    IconSize == 16.0 ? new Point(8, 9) : new Point(16, 20),
                                    IconSize == 16.0 ? new Point(7, 10) : new Point(15, 21),
                                    IconSize == 16.0 ? new Point(5, 10) : new Point(10, 21),
                                    IconSize == 16.0 ? new Point(5, 15) : new Point(10, 29),
                                    IconSize == 16.0 ? new Point(1.75, 15) : new Point(4.75, 29),
                                    IconSize == 16.0 ? new Point(0, 13.25) : new Point(2, 26.25)
                                }
                                : new List<Point>{
                                    IconSize == 16.0 ? new Point(16, 0) : new Point(29, 2),
                                    IconSize == 16.0 ? new Point(16, 16) : new Point(29, 29),
                                    IconSize == 16.0 ? new Point(1.75, 16) : new Point(4.75, 29),
                                    IconSize == 16.0 ? new Point(0, 14.25) : new Point(2, 26.25)
                                },
                            true)
                        },
                    true) }
                ;

                // This corner figure uses fixed 32-unit points, so it is added only when IconSize
                // is exactly 32 and the type is SaveAs.
                if (SaveType == SaveType.SaveAs && IconSize == 32.0)
                    bodyFigures.Add(
                        new PathFigure(
                            new Point(29, 29),
                            new List<PathSegment>
                            {
                                new PolyLineSegment(
                                    new List<Point>
                                    {
                                        new Point(21, 29),
                                        new Point(22, 28),
                                        new Point(28, 28),
                                        new Point(28, 22),
                                        new Point(29, 21),
                                    },
                                true)
                            },
                        true));

                // Fixed 32-unit points; it is drawn only for non-Save types at a size other than
                // 16, alongside drawerPath.
                var drawerCorner = new PathFigure(
                    new Point(28, 28),
                    new List<PathSegment>
                    {
                        new PolyLineSegment(
                            new List<Point>
                            {
                                new Point(22, 28),
                                new Point(28, 22)
                            },
                        true),
                    },
                    true);

                // Repeats the inner opening traced in the non-Save body, so filling it with
                // LineFill2 paints that opening in the second colour.
                var drawerPath = new PathFigure(
                    IconSize == 16.0 ? new Point(1, 1) : new Point(3, 3),
                    new List<PathSegment>
                    {
                        new PolyLineSegment(
                            new List<Point>
                            {
                                IconSize == 16.0 ? new Point(3, 1) : new Point(6, 3),
                                IconSize == 16.0 ? new Point(3, 7) : new Point(6, 15),
                                IconSize == 16.0 ? new Point(10, 7) : new Point(21, 15),
                                IconSize == 16.0 ? new Point(11, 6) : new Point(22, 14),
                                IconSize == 16.0 ? new Point(4, 6) : new Point(7, 14),
                                IconSize == 16.0 ? new Point(4, 1) : new Point(7, 3),
                                IconSize == 16.0 ? new Point(11, 1) : new Point(24, 3),
                                IconSize == 16.0 ? new Point(11, 6) : new Point(24, 12),
                                IconSize == 16.0 ? new Point(12, 5) : new Point(25, 11),
                                IconSize == 16.0 ? new Point(12, 1) : new Point(25, 3),
                                IconSize == 16.0 ? new Point(14, 1) : new Point(28, 3),
                                IconSize == 16.0 ? new Point(14, 5) : new Point(28, 9),
                                IconSize == 16.0 ? new Point(12, 5) : new Point(26, 10),
                                IconSize == 16.0 ? new Point(5, 12) : new Point(12, 24),
                                IconSize == 16.0 ? new Point(5, 10) : new Point(10, 28),
                                IconSize == 16.0 ? new Point(7, 10) : new Point(10, 21),
                                IconSize == 16.0 ? new Point(8, 9) : new Point(15, 21),
                                IconSize == 16.0 ? new Point(4, 9) : new Point(16, 20),
                                IconSize == 16.0 ? new Point(4, 13) : new Point(9, 20),
                                IconSize == 16.0 ? new Point(4, 14) : new Point(9, 28),
                                IconSize == 16.0 ? new Point(0.75 + Math.Sqrt(2), 14) : new Point(3.75 + Math.Sqrt(2), 28),
                                IconSize == 16.0 ? new Point(1, 14.25 - Math.Sqrt(2)) : new Point(3, 27.25 - Math.Sqrt(2))
                            },
                        true),
                    },
                    true);

                // Inner region of the Save icon: filled with its own fixed colour in the normal
                // style, or added to the body in the quick access style.
                var drawerPath2 = new PathFigure(
                    IconSize == 16.0 ? new Point(1, 1) : new Point(3, 3),
                    new List<PathSegment>
                    {
                        new PolyLineSegment(
                            new List<Point>
                            {
                                IconSize == 16.0 ? new Point(3, 1) : new Point(6, 3),
                                IconSize == 16.0 ? new Point(3, 7) : new Point(6, 15),
                                IconSize == 16.0 ? new Point(13, 7) : new Point(25, 15),
                                IconSize == 16.0 ? new Point(13, 1) : new Point(25, 3),
                                IconSize == 16.0 ? new Point(15, 1) : new Point(28, 3),
                                IconSize == 16.0 ? new Point(15, 15) : new Point(28, 28),
                                IconSize == 16.0 ? new Point(12, 15) : new Point(22, 28),
                                IconSize == 16.0 ? new Point(12, 10) : new Point(22, 20),
                                IconSize == 16.0 ? new Point(4, 10) : new Point(9, 20),
                                IconSize == 16.0 ? new Point(4, 15) : new Point(9, 28),
                                IconSize == 16.0 ? new Point(0.75 + Math.Sqrt(2), 15) : new Point(3.75 + Math.Sqrt(2), 28),
                                IconSize == 16.0 ? new Point(1, 15.25 - Math.Sqrt(2)) : new Point(3, 27.25 - Math.Sqrt(2))
                            },
                        true),
                    },
                    true);

                // Rectangle from (4,1) to (12,6) at size 16, or (7,3) to (24,14) otherwise.
                var drawerPath3 = new PathFigure(
                    IconSize == 16.0 ? new Point(4, 1) : new Point(7, 3),
                    new List<PathSegment>
                    {
                        new PolyLineSegment(
                            new List<Point>
                            {
                                IconSize == 16.0 ? new Point(12, 1) : new Point(24, 3),
                                IconSize == 16.0 ? new Point(12, 6) : new Point(24, 14),
                                IconSize == 16.0 ? new Point(4, 6) : new Point(7, 14)
                            },
                        true),
                    },
                    true);

                // Rectangle from (5,11) to (11,15) at size 16, or (10,21) to (21,28) otherwise.
                var drawerPath4 = new PathFigure(
                    IconSize == 16.0 ? new Point(5, 11) : new Point(10, 21),
                    new List<PathSegment>
                    {
                        new PolyLineSegment(
                            new List<Point>
                            {
                                IconSize == 16.0 ? new Point(11, 11) : new Point(21, 21),
                                IconSize == 16.0 ? new Point(11, 15) : new Point(21, 28),
                                IconSize == 16.0 ? new Point(5, 15) : new Point(10, 28),
                            },
                        true),
                    },
                    true);

                // Single figure of lines and arcs drawn only for SaveAs; it starts on the bottom
                // edge at (6,16) or (11,32) and retraces its last three points, which the Nonzero
                // fill rule used below keeps filled instead of cancelling.
                List<PathFigure> saveAsPath = new List<PathFigure>
                {
                    new PathFigure(
                        IconSize == 16.0 ? new Point(6, 16) : new Point(11, 32),
                        IconSize != 16.0
                        ? new List<PathSegment>
                        {
                            new PolyLineSegment(
                                new List<Point>
                                {
                                    new Point(13, 26),
                                    new Point(27, 12)
                                },
                            true),
                            new ArcSegment(new Point(30, 12), new Size(3, 3), 0, false, SweepDirection.Clockwise, true),
                            new LineSegment(new Point(31, 13), true),
                            new ArcSegment(new Point(31, 16), new Size(3, 3), 0, false, SweepDirection.Clockwise, true),
                            new PolyLineSegment(
                                new List<Point>
                                {
                                    new Point(17, 30),
                                    new Point(11, 32),
                                    new Point(13, 26),
                                    new Point(26, 13),
                                    new Point(30, 17),
                                    new Point(17, 30),
                                    new Point(11, 32),
                                    new Point(13, 26),
                                },
                            true),
                            new ArcSegment(new Point(17, 30), new Size(6, 6), 0, false, SweepDirection.Clockwise, true),
                        }
                        : new List<PathSegment>
                        {
                            new PolyLineSegment(
                                new List<Point>
                                {
                                    new Point(7.5, 12.5),
                                    new Point(13.5, 6.5)
                                },
                            true),
                            new ArcSegment(new Point(15.5, 8.5), new Size(1, 1), 0, false, SweepDirection.Clockwise, true),
                            new PolyLineSegment(
                                new List<Point>
                                {
                                    new Point(9.5, 14.5),
                                    new Point(6, 16),
                                    new Point(7.5, 12.5),
                                    new Point(12.5, 7.5),
                                    new Point(14.5, 9.5),
                                    new Point(9.5, 14.5),
                                    new Point(6, 16),
                                    new Point(7.5, 12.5),
                                },
                            true),
                            new ArcSegment(new Point(9.5, 14.5), new Size(2, 2), 0, false, SweepDirection.Clockwise, true),
                        },
                    true),
                };

                // These figures join the body in one PathGeometry, whose default EvenOdd rule
                // leaves any point inside an even number of figures unfilled: at size 16, (8,3)
                // lies inside the body and drawerPath3 only, so it stays empty and the icon
                // appears as outlines in one brush.
                if (IsQuickAccessAbove && IsParentQuickAccess && SaveType == SaveType.Save)
                    bodyFigures.AddRange(new List<PathFigure> { drawerPath2, drawerPath3, drawerPath4 });

                // Square of exactly IconSize from the origin, made from a hex string through
                // FromHexToBrush; it fixes the drawing's bounds to the full square so the other
                // figures keep their positions inside the DrawingBrush.
                drawingGroup.Children.Add(new GeometryDrawing(
                    "#00FFFFFF".FromHexToBrush(1.0),
                    new Pen(null, 0),
                    new RectangleGeometry(
                        new Rect(
                            0,
                            0,
                            IconSize,
                            IconSize)
                        )
                    )
                );

                // Brush choice, e.g. IsQuickAccessAbove true but IsParentQuickAccess false with
                // Save: the quick access test fails and the fixed hex brush is used; with SaveAs
                // it would be LineFill.
                drawingGroup.Children.Add(
                    new GeometryDrawing(
                        IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : SaveType == SaveType.Save ? "#FF922e9b".FromHexToBrush(1.0) : LineFill,
                        new Pen(null, 0),
                        new PathGeometry(bodyFigures)
                    )
                );

                // In the quick access style the overlay gets no fill and only a pen from
                // QuickAccessFill; otherwise LineFill2 fills it and the pen comes from DodgerBlue,
                // each through the ToPen extension.
                if (SaveType == SaveType.SaveAs)
                    drawingGroup.Children.Add(
                        new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? null : LineFill2,
                        (IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.DodgerBlue).ToPen(), new PathGeometry(saveAsPath) { FillRule = FillRule.Nonzero }));

                // The lighter inner fills are drawn unless the icon sits in the quick access
                // toolbar shown above the ribbon.
                if (!IsQuickAccessAbove || !IsParentQuickAccess)
                {
                    // Only Save gets this fixed-colour layer; it sits under the LineFill2 figures
                    // added next.
                    if (SaveType == SaveType.Save)
                        drawingGroup.Children.Add(
                            new GeometryDrawing(
                                "#FFD592D8".FromHexToBrush(1.0),
                                new Pen(null, 0),
                                new PathGeometry(
                                    new List<PathFigure>
                                    {
                                        drawerPath2
                                    }
                                )
                            )
                        );

                    // Save covers drawerPath2 with drawerPath3 and drawerPath4 in LineFill2;
                    // non-Save types fill drawerPath, plus drawerCorner when IconSize is not 16.
                    drawingGroup.Children.Add(
                        new GeometryDrawing(
                            LineFill2,
                            new Pen(null, 0),
                            new PathGeometry
                            (
                                SaveType != SaveType.Save
                                ? IconSize != 16.0
                                ? new List<PathFigure>
                                {
                                    drawerCorner,
                                    drawerPath,
                                }
                                : new List<PathFigure>
                                {
                                    drawerPath,
                                }
                                : new List<PathFigure>
                                {
                                    drawerPath3,
                                    drawerPath4,
                                }
                            )
                        )
                    );
                }

                // A frozen Freezable cannot be modified, so a frozen DrawingBrush or a Fill of any
                // other type is replaced by a new unstretched DrawingBrush holding this drawing.
                if (!(this.Fill is DrawingBrush) || this.Fill.IsFrozen)
                {
                    this.SetValue(Shape.FillProperty, new DrawingBrush { Drawing = drawingGroup, Stretch = Stretch.None });
                }
                else
                {
                    // Fill is an unfrozen DrawingBrush here. A Fill of another brush type got a
                    // new brush above.
                    var brush = (DrawingBrush)this.GetValue(Shape.FillProperty);
                    // Swaps only the Drawing of the existing brush object and writes that same
                    // object back as the local Fill value.
                    brush.Drawing = drawingGroup;
                    this.SetValue(Shape.FillProperty, brush);
                }

                // Shape paints this square with Fill, so the rendered icon is the DrawingBrush
                // content clipped to an IconSize square.
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

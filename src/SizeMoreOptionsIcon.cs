/*
 * A WPF Shape that draws a small layered icon in one of two layouts and, once loaded, works out
 * whether it sits inside a quick access menu item under a Fluent Ribbon. Each visual dependency
 * property redraws the icon and raises PropertyChanged through a shared callback. On Loaded, the
 * control walks up at most 12 ancestors: meeting a QuickAccessMenuItem sets IsParentQuickAccess,
 * and meeting a Ribbon binds IsQuickAccessAbove to that ribbon's quick access position.
 * DefiningGeometry then builds a DrawingGroup from these values, stores it in Fill as a
 * DrawingBrush, and returns a square of side IconSize for Shape to paint with that brush.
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
    public class SizeMoreOptionsIcon : Shape, INotifyPropertyChanged
    {
        /// <summary>
        /// Brush for the path layer when the icon is not in the quick-access-above state; its
        /// default is null, so that layer stays unpainted until a brush is given. Every property
        /// here uses AffectsRender and OnValueChanged, so any change schedules a new
        /// DefiningGeometry pass.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty =
            DependencyProperty.Register(nameof(LineFill), typeof(Brush), typeof(SizeMoreOptionsIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        public static readonly DependencyProperty LineFill2Property =
            DependencyProperty.Register(nameof(LineFill2), typeof(Brush), typeof(SizeMoreOptionsIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Default 16. DefiningGeometry treats exactly 16 as the small layout and any other value
        /// as the large layout, whose coordinates reach 30, while the backing square always scales
        /// with IconSize; for example, 32 gives a 32x32 square around the large shapes.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty =
			DependencyProperty.Register(nameof(IconSize), typeof(double), typeof(SizeMoreOptionsIcon), new FrameworkPropertyMetadata(16d, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Used for both the outer rectangle and the path when IsQuickAccessAbove and
        /// IsParentQuickAccess are both true, replacing DodgerBlue and LineFill.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty =
            DependencyProperty.Register(nameof(QuickAccessFill), typeof(Brush), typeof(SizeMoreOptionsIcon), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Normally not set by hand: the Loaded walk binds it to the ribbon's
        /// ShowQuickAccessToolBarAboveRibbon, so moving the toolbar redraws the icon.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty =
            DependencyProperty.Register(nameof(IsQuickAccessAbove), typeof(bool), typeof(SizeMoreOptionsIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        public static readonly DependencyProperty IsParentQuickAccessProperty =
            DependencyProperty.Register(nameof(IsParentQuickAccess), typeof(bool), typeof(SizeMoreOptionsIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Records that the ribbon binding has been made, so a later Loaded event does not bind
        /// again, and so the rest of the ancestor walk stops early.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty =
            DependencyProperty.Register(nameof(IsBound), typeof(bool), typeof(SizeMoreOptionsIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// CallerMemberName supplies the caller's name when none is passed; OnValueChanged passes
        /// the dependency property name instead.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>Occurs when a property value changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// All visual properties trigger a redraw, and they raise PropertyChanged with the
        /// property's name.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SizeMoreOptionsIcon)d).InvalidateVisual();
            ((SizeMoreOptionsIcon)d).OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                try
                {
                    var parent = VisualTreeHelper.GetParent((SizeMoreOptionsIcon) d);
                    var success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (parent is QuickAccessMenuItem)
                            success = ((SizeMoreOptionsIcon) d).IsParentQuickAccess = true;
                        else if (parent is Fluent.Ribbon && !((SizeMoreOptionsIcon) d).IsBound)
                        {
                            var binding = new Binding
                            {
                                Source = parent,
                                Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
                            };
                            ((SizeMoreOptionsIcon) d).SetBinding(IsQuickAccessAboveProperty, binding);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success)
                            ((SizeMoreOptionsIcon) d).IsParentQuickAccess = false;
                        else
                            parent = VisualTreeHelper.GetParent(parent);
                    });
                }
                catch
                {
                    ((SizeMoreOptionsIcon) d).IsParentQuickAccess = false;
                }
            }

            ((SizeMoreOptionsIcon) d).InvalidateVisual();
            ((SizeMoreOptionsIcon) d).OnPropertyChanged(e.Property.Name);
        }

        static SizeMoreOptionsIcon()
        {
            // Lets a theme style keyed on this type apply, rather than one keyed on a base type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SizeMoreOptionsIcon), new FrameworkPropertyMetadata(typeof(SizeMoreOptionsIcon)));
        }

        public SizeMoreOptionsIcon()
        {
            // With Stretch.None the returned square is drawn at its own coordinates instead of
            // being scaled to the layout slot, which keeps the hard-coded points aligned.
            Stretch = Stretch.None;
            // The ancestor search waits for Loaded, when the element is in the tree and its
            // parents can be reached.
            Loaded += SizeMoreOptionsIcon_Loaded;
        }

        /// <summary>
        /// Each of the 12 ForEach iterations looks at the current parent and usually moves one step
        /// up. A return inside the lambda only ends that iteration, so later iterations still run
        /// and exit at the same check. After a QuickAccessMenuItem is found the walk keeps
        /// climbing, so a Ribbon higher up can still be bound.
        /// </summary>
        private void SizeMoreOptionsIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts from the logical parent. If that is null, every iteration returns at the
                // null check except index 11, which clears IsParentQuickAccess because success is
                // still false.
                var parent = Parent;
                var success = false;
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    if (parent is QuickAccessMenuItem)
                    {
                        // Setting success here keeps the index-11 step from clearing the flag
                        // afterwards.
                        success = IsParentQuickAccess = true;
                        try
                        {
                            // Controls and Grids are stepped through their logical Parent and
                            // other elements through the visual tree, so the walk can switch
                            // between the two trees as it climbs.
                            if (parent is Control)
                                parent = ((Control)parent).Parent;
                            else if (parent is Grid)
                                parent = ((Grid)parent).Parent;
                            else
                                parent = VisualTreeHelper.GetParent(parent);
                        }
                        catch (Exception)
                        {
                            // If the logical step throws, the visual parent is tried; an exception
                            // from this call reaches the outer catch.
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                    }
                    else if (parent is Fluent.Ribbon && !IsBound)
                    {
                        var binding = new Binding
                        {
                            Source = parent,
                            Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
                        };
                        // The source is the Ribbon instance found here, so IsQuickAccessAbove
                        // follows that ribbon's setting. Because it replaces any local value, the
                        // binding is made only once, guarded by IsBound.
                        SetBinding(IsQuickAccessAboveProperty, binding);
                        IsBound = true;
                        success = true;
                    }
                    else
                    {
                        // On the iteration after the binding, parent is still the Ribbon and
                        // IsBound is now true, so this return ends every remaining iteration.
                        if (IsBound)
                            return;

                        // Index 11 is the last one; it resets IsParentQuickAccess only when
                        // neither a menu item nor a ribbon was met in the first 11 steps.
                        if (x == Enumerable.Range(0, 12).Max() && !success)
                            IsParentQuickAccess = false;
                        else
                        {
                            // Reaching the top of the tree stops the climb; later iterations land
                            // here again until index 11.
                            if (parent == null)
                                return;

                            try
                            {
                                if (parent is Control)
                                    parent = ((Control)parent).Parent;
                                else if (parent is Grid)
                                    parent = ((Grid)parent).Parent;
                                else
                                    parent = VisualTreeHelper.GetParent(parent);
                            }
                            catch (Exception)
                            {
                                parent = VisualTreeHelper.GetParent(parent);
                            }
                        }
                    }
                });
            }
            catch
            {
                // Any exception during the walk leaves the icon in the normal, non-quick-access
                // rendering.
                IsParentQuickAccess = false;
            }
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
        /// Private accessor; only the Loaded walk reads and writes the flag.
        /// </summary>
        private bool IsBound
        {
            get => (bool)GetValue(IsBoundProperty);
            set => SetValue(IsBoundProperty, value);
        }

        /// <summary>
        /// Rebuilt on every render pass: it composes the drawing from the current property values,
        /// stores it in Fill and returns a square of side IconSize. Children are painted in the
        /// order they are added, so later layers cover earlier ones.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                var dGroup = new DrawingGroup();
                // Index 0 is the outer rectangle and index 1 the inner one, inset by one unit on
                // each side. Small: 5..15 by 3..10 outside and 6..14 by 4..9 inside. Large: 14..29
                // by 6..15 outside and 15..28 by 7..14 inside.
                var geometryGroup = new List<Geometry>
                {
                    new RectangleGeometry(IconSize == 16
                        ? new Rect(5, 3, 10, 7)
                        : new Rect(14, 6, 15, 9)),
                    new RectangleGeometry(IconSize == 16
                        ? new Rect(6, 4, 8, 5)
                        : new Rect(15, 7, 13, 7))
                };

                // In the quick-access-above state the inner rectangle is cut out of the outer one,
                // leaving a one-unit frame; the inner rectangle itself is then not drawn.
                if (IsQuickAccessAbove && IsParentQuickAccess)
                    geometryGroup[0] = new CombinedGeometry(GeometryCombineMode.Exclude, geometryGroup[0], geometryGroup[1]);

                // A rectangle spanning 0..IconSize makes the drawing's bounds the whole square.
                // Without it the bounds would be those of the visible shapes only, and the
                // Stretch.None brush would center them, shifting the icon inside the square.
                dGroup.Children.Add(new GeometryDrawing("#00FFFFFF".FromHexToBrush(), new Pen(null, 0),
                    new RectangleGeometry(new Rect(0, 0, IconSize, IconSize))));

                // The outer rectangle uses a fixed DodgerBlue unless the quick-access-above state
                // applies. Pen(null, 0) draws no outline, here and on the other layers.
                dGroup.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.DodgerBlue, new Pen(null, 0), geometryGroup[0]));

                // One closed figure built from a polyline that traces the line pattern; its start
                // point and point list follow the same small or large choice as the rectangles,
                // with any size other than 16 taking the large list.
                dGroup.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, new Pen(null, 0),
                    new PathGeometry(new List<PathFigure>
                    {
                        new PathFigure(IconSize == 16 ? new Point(0,0) : new Point(2,2), new List<PathSegment>
                        {
                            new PolyLineSegment(IconSize != 16 
                                ? new List<Point>
                                {
                                    new Point(30,2),
                                    new Point(30,7),
                                    new Point(28,7),
                                    new Point(28,5),
                                    new Point(30,5),
                                    new Point(30,3),
                                    new Point(2,3),
                                    new Point(2,6),
                                    new Point(12,6),
                                    new Point(12,7),
                                    new Point(13,7),
                                    new Point(13,5),
                                    new Point(15,5),
                                    new Point(15,7),
                                    new Point(2,7),
                                    new Point(2,10),
                                    new Point(13,10),
                                    new Point(13,11),
                                    new Point(2,11),
                                    new Point(2,14),
                                    new Point(15,14),
                                    new Point(15,16),
                                    new Point(13,16),
                                    new Point(13,14),
                                    new Point(12,14),
                                    new Point(12,15),
                                    new Point(2,15),
                                    new Point(2,18),
                                    new Point(30,18),
                                    new Point(30,16),
                                    new Point(28,16),
                                    new Point(28,14),
                                    new Point(30,14),
                                    new Point(30,19),
                                    new Point(2,19),
                                    new Point(2,22),
                                    new Point(30,22),
                                    new Point(30,23),
                                    new Point(2,23),
                                    new Point(2,26),
                                    new Point(30,26),
                                    new Point(30,27),
                                    new Point(2,27)
                                }
                                : new List<Point>
                                {
                                    new Point(16,0),
                                    new Point(16,16),
                                    new Point(0,16),
                                    new Point(0,15),
                                    new Point(16,15),
                                    new Point(16,13),
                                    new Point(0,13),
                                    new Point(0,12),
                                    new Point(16,12),
                                    new Point(16,11),
                                    new Point(14,11),
                                    new Point(14,9),

                                    new Point(10,6),
                                    new Point(6,9),

                                    new Point(6,11),
                                    new Point(4,11),
                                    new Point(4,9),

                                    new Point(3,9),
                                    new Point(3,10),
                                    new Point(0,10),
                                    new Point(0,9),

                                    new Point(6,9),
                                    new Point(10,6),

                                    new Point(4,6),
                                    new Point(4,7),
                                    new Point(0,7),
                                    new Point(0,6),

                                    new Point(10,6),

                                    new Point(6,4),
                                    new Point(0,4),
                                    new Point(0,3),
                                    new Point(3,3),
                                    new Point(3,4),
                                    new Point(4,4),
                                    new Point(4,2),
                                    new Point(6,2), 
                                    new Point(6,4),

                                    new Point(10,6),
                                    new Point(14,9),

                                    new Point(16,9),
                                    new Point(16,4),
                                    new Point(14,4),
                                    new Point(14,2),
                                    new Point(16,2),
                                    new Point(16,1),
                                    new Point(0,1),
                                }, true)
                        }, true)
                    })));

                // Drawn after the outer rectangle, the inner rectangle in LineFill2 covers it
                // except for a one-unit DodgerBlue border.
                if (!IsQuickAccessAbove || !IsParentQuickAccess)
                    dGroup.Children.Add(new GeometryDrawing(LineFill2, new Pen(null, 0), geometryGroup[1]));

                DrawingBrush backingStoreAsDrawingBrush = null;
                // When Fill already holds an unfrozen DrawingBrush, the drawing is replaced in
                // place. A Fill of any other brush type is replaced by a new brush.
                if (Fill is DrawingBrush && !Fill.IsFrozen)
                {
                    backingStoreAsDrawingBrush =
                        (DrawingBrush)GetValue(FillProperty) ;
                    // Replacing Drawing on the existing brush keeps the same Fill instance, so the
                    // SetValue below finds the value unchanged and raises no further property
                    // change.
                    backingStoreAsDrawingBrush.Drawing = dGroup;
                }
                else
                {
                    // A brush made here is not frozen, so on the next pass it takes the in-place
                    // branch above. Stretch.None shows the drawing at its own coordinates.
                    backingStoreAsDrawingBrush = new DrawingBrush
                    {
                        Drawing = dGroup,
                        Stretch = Stretch.None
                    };
                }

                // This stores a local value, so it replaces any Fill from a style or binding. When
                // a new brush is stored, Fill changes and causes another render, and that pass
                // reuses the brush, so the cycle settles after one extra pass.
                SetValue(FillProperty , backingStoreAsDrawingBrush);
                // Shape fills this square with the Fill set above, so the returned geometry only
                // gives the icon its area; the visible shapes come from the brush.
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

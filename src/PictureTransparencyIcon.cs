/*
 * Draws a fixed set of filled shapes as a WPF Shape whose own outline is only an IconSize square;
 * the visible detail comes from a DrawingBrush that DefiningGeometry rebuilds and stores in Fill
 * each time the geometry is read. Every registered property shares one change callback that
 * invalidates rendering and raises PropertyChanged, so any brush or state change triggers a
 * redraw. On load the control walks up to twelve ancestors to learn whether it sits inside a
 * QuickAccessMenuItem and to bind IsQuickAccessAbove to the enclosing Ribbon. When both flags are
 * true, the shapes are drawn as cut-out outlines in one QuickAccessFill brush instead of layered
 * colors.
 */
using Fluent;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RibbonTests.Icons
{
    /// <summary>
    /// Implements INotifyPropertyChanged in addition to being a DependencyObject, so bindings to
    /// plain CLR change notifications also see every property change.
    /// </summary>
    public class PictureTransparencyIcon : Shape, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// LineFill through LineFill5 default to null, and a GeometryDrawing with a null brush
        /// paints nothing. LineFill3 fills geometries 0 and 2, LineFill4 fills 1, LineFill5 fills
        /// 3, LineFill fills 4 and LineFill2 fills 5.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty = DependencyProperty.Register("LineFill", typeof(Brush), typeof(PictureTransparencyIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        public static readonly DependencyProperty LineFill2Property = DependencyProperty.Register("LineFill2", typeof(Brush), typeof(PictureTransparencyIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        public static readonly DependencyProperty LineFill3Property = DependencyProperty.Register("LineFill3", typeof(Brush), typeof(PictureTransparencyIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        public static readonly DependencyProperty LineFill4Property = DependencyProperty.Register("LineFill4", typeof(Brush), typeof(PictureTransparencyIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        public static readonly DependencyProperty LineFill5Property = DependencyProperty.Register("LineFill5", typeof(Brush), typeof(PictureTransparencyIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        /// <summary>
        /// Only the exact value 16 selects the small coordinate set in DefiningGeometry. Any other
        /// value, for example 24 or 32, uses the larger set whose points reach 30, while the
        /// returned bounding square still uses IconSize itself.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register("IconSize", typeof(double), typeof(PictureTransparencyIcon), new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        /// <summary>
        /// Defaults to White and replaces every shape's brush when the icon is in the
        /// quick-access-above mode.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty = DependencyProperty.Register("QuickAccessFill", typeof(Brush), typeof(PictureTransparencyIcon), new FrameworkPropertyMetadata(System.Windows.Media.Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        /// <summary>
        /// Normally driven by the binding created in the Loaded handler rather than set directly;
        /// it only changes the drawing together with IsParentQuickAccess.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty = DependencyProperty.Register("IsQuickAccessAbove", typeof(bool), typeof(PictureTransparencyIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        public static readonly DependencyProperty IsParentQuickAccessProperty = DependencyProperty.Register("IsParentQuickAccess", typeof(bool), typeof(PictureTransparencyIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));
        /// <summary>
        /// Guards the Ribbon binding so the Loaded handler creates it at most once per instance,
        /// even if Loaded fires again.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty = DependencyProperty.Register("IsBound", typeof(bool), typeof(PictureTransparencyIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// OnValueChanged always passes e.Property.Name, so the CallerMemberName default only
        /// applies when this is called with no argument.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
            => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;


        static PictureTransparencyIcon()
        {
            // Makes implicit style lookup use this type as its key instead of inheriting the Shape
            // key.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PictureTransparencyIcon), new FrameworkPropertyMetadata(typeof(PictureTransparencyIcon)));
        }

        public PictureTransparencyIcon()
        {
            // Shape.Stretch is None so the square returned by DefiningGeometry is drawn at its own
            // size rather than scaled to the layout slot.
            Stretch = System.Windows.Media.Stretch.None;

            // The ancestor walk waits for Loaded because Parent is not yet set in the constructor.
            Loaded += PictureTransparencyIcon_Loaded;
        }

        /// <summary>
        /// Decides IsParentQuickAccess and sets up the Ribbon binding by stepping through ancestors
        /// one level per iteration.
        /// </summary>
        private void PictureTransparencyIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts from the logical Parent, not the visual parent.
                DependencyObject? _parent = Parent;
                bool _success = false;
                // Always runs exactly twelve steps; a return inside the lambda only ends the
                // current step, so after the walk is effectively over the remaining steps simply
                // do nothing.
                Enumerable.Range(0, 12).ToList().ForEach((x) =>
                {
                    // Example: icon inside a QuickAccessMenuItem inside a Ribbon. At step 0 the
                    // item is found, the flag is set and the walk climbs; later steps climb until
                    // the Ribbon is reached and bound.
                    if (_parent is QuickAccessMenuItem)
                    {
                        // _success records that a match was seen, which stops the final step from
                        // resetting IsParentQuickAccess to false.
                        _success = IsParentQuickAccess = true;
                        try
                        {
                            // Controls and Grids are climbed through their logical Parent; any
                            // other object is climbed through the visual tree.
                            if (_parent is Control)
                            {
                                _parent = ((Control)_parent).Parent;
                            }
                            else if (_parent is Grid)
                            {
                                _parent = ((Grid)_parent).Parent;
                            }
                            else
                            {
                                _parent = VisualTreeHelper.GetParent(_parent);
                            }
                        }
                        catch
                        {
                            _parent = VisualTreeHelper.GetParent(_parent);
                        }
                    }
                    else if (_parent is Ribbon && !IsBound)
                    {
                        // The source is the Ribbon instance itself, so IsQuickAccessAbove keeps
                        // following later changes of ShowQuickAccessToolBarAboveRibbon without
                        // another walk.
                        var _binding = new System.Windows.Data.Binding { Source = _parent, Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty) };
                        SetBinding(IsQuickAccessAboveProperty, _binding);
                        // _parent is not moved here, so every later step still sees the Ribbon,
                        // falls into the else branch, and returns at once because IsBound is now
                        // true.
                        IsBound = true;
                        _success = true;
                    }
                    else
                    {
                        // This also applies when Loaded fires again after the binding exists. Then
                        // only QuickAccessMenuItem parents are climbed, and IsParentQuickAccess is
                        // not reset.
                        if (IsBound) return;
                        // Max of the range is 11, the last step. If no QuickAccessMenuItem or
                        // Ribbon was met in steps 0 through 10, the flag is cleared at step 11
                        // before any further climbing.
                        if (x == Enumerable.Range(0, 12).Max() && !_success) IsParentQuickAccess = false;
                        else
                        {
                            // Once the walk passes the root, _parent is null and later steps do
                            // nothing except the reset check above.
                            if (_parent == null) return;
                            try
                            {
                                if (_parent is Control)
                                {
                                    _parent = ((Control)_parent).Parent;
                                }
                                else if (_parent is Grid)
                                {
                                    _parent = ((Grid)_parent).Parent;
                                }
                                else
                                {
                                    _parent = VisualTreeHelper.GetParent(_parent);
                                }
                            }
                            catch
                            {
                                _parent = VisualTreeHelper.GetParent(_parent);
                            }
                        }
                    }
                });
            }
            catch
            {
                // Any exception during the walk clears the flag, so the icon falls back to the
                // layered colored drawing.
                IsParentQuickAccess = false;
            }
        }

        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        public System.Windows.Media.Brush? LineFill
        {
            get => (System.Windows.Media.Brush?)GetValue(LineFillProperty);
            set => SetValue(LineFillProperty, value);
        }

        public System.Windows.Media.Brush? LineFill2
        {
            get => (System.Windows.Media.Brush?)GetValue(LineFill2Property);
            set => SetValue(LineFill2Property, value);
        }

        public System.Windows.Media.Brush? LineFill3
        {
            get => (System.Windows.Media.Brush?)GetValue(LineFill3Property);
            set => SetValue(LineFill3Property, value);
        }

        public System.Windows.Media.Brush? LineFill4
        {
            get => (System.Windows.Media.Brush?)GetValue(LineFill4Property);
            set => SetValue(LineFill4Property, value);
        }

        public System.Windows.Media.Brush? LineFill5
        {
            get => (System.Windows.Media.Brush?)GetValue(LineFill5Property);
            set => SetValue(LineFill5Property, value);
        }

        public System.Windows.Media.Brush? QuickAccessFill
        {
            get => (System.Windows.Media.Brush?)GetValue(QuickAccessFillProperty);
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
        /// Shared by every registered property. It redraws the icon and raises PropertyChanged with
        /// the name of the property that changed.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PictureTransparencyIcon)d).InvalidateVisual();
            ((PictureTransparencyIcon)d).OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                try
                {
                    DependencyObject? _parent = VisualTreeHelper.GetParent(((PictureTransparencyIcon)d));
                    bool _success = false;
                    Enumerable.Range(0, 12).ToList().ForEach((x) =>
                    {
                        if (_parent is QuickAccessMenuItem) _success = ((PictureTransparencyIcon)d).IsParentQuickAccess = true;
                        else if (_parent is Ribbon && !((PictureTransparencyIcon)d).IsBound)
                        {
                            var _binding = new System.Windows.Data.Binding { Source = _parent, Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty) };
                            ((PictureTransparencyIcon)d).SetBinding(IsQuickAccessAboveProperty, _binding);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !_success) ((PictureTransparencyIcon)d).IsParentQuickAccess = false;
                        else _parent = VisualTreeHelper.GetParent(_parent);
                    });
                }
                catch
                {
                    ((PictureTransparencyIcon)d).IsParentQuickAccess = false;
                }
            }
            ((PictureTransparencyIcon)d).InvalidateVisual();
            ((PictureTransparencyIcon)d).OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Reading this property has side effects. It rebuilds every drawing from the current
        /// property values and writes the result into Fill before returning the bounding square.
        /// </summary>
        protected override System.Windows.Media.Geometry DefiningGeometry
        {
            get {
                // Drawings added to the group are painted in order, so each later shape covers the
                // earlier ones.
                var _group = new DrawingGroup();

                // c is about 1.414, so c/4 is about 0.354 and c/2 about 0.707. These offsets shift
                // the inset points of geometries 3 and 7, for example (4, 6 + c/4) becomes (4,
                // 6.354).
                var c = Math.Sqrt(2.0);

                // Nine geometries by index: 0/1, 2/3, 4/5 and 6/7 are each an outer shape and a
                // slightly smaller inner one, and 8 is a circle. Each point picks its small or
                // large coordinates from IconSize.
                var geometry = new List<System.Windows.Media.Geometry> {
                    new PathGeometry(new List<PathFigure> {
                        new PathFigure(IconSize == 16 ? new Point (0, 2) : new Point (2, 5),
                        new List<PathSegment> {
                            new PolyLineSegment (new List<Point> {IconSize == 16 ? new Point (6,2) : new Point (14,5), IconSize == 16 ? new Point (6,14) : new Point (14,26), IconSize == 16 ? new Point (0,14) : new Point (2,26)}, true)
                        }, true),
                        new PathFigure(IconSize == 16 ? new Point (7, 0) : new Point (15,2),
                        new List<PathSegment> {
                            new PolyLineSegment (new List<Point> {IconSize == 16 ? new Point (8,0) : new Point (16,2), IconSize == 16 ? new Point (8,16) : new Point (16,30), IconSize == 16 ? new Point (7,16) : new Point (15, 30)}, true)
                        }, true)}),
                    new RectangleGeometry(IconSize == 16 ? new Rect (1,3,5,10) : new Rect(3,6,11,19)),
                    new PathGeometry(new List<PathFigure> {
                        new PathFigure(IconSize == 16 ? new Point (0, 14) : new Point (2, 26),
                        new List<PathSegment> {
                            new PolyLineSegment (new List<Point> {IconSize == 16 ? new Point (0,9) : new Point(2,19), IconSize == 16 ? new Point (4,5) : new Point (10.5,10.5), IconSize == 16 ? new Point (6,7) : new Point (14, 15), IconSize == 16 ? new Point (6,14) : new Point (14,26)}, true)
                        }, true)
                    }),
                    new PathGeometry(new List<PathFigure> {
                        new PathFigure(IconSize == 16 ? new Point (1, 13) : new Point (3, 25),
                        new List<PathSegment> {
                            new PolyLineSegment (new List<Point> {IconSize == 16 ? new Point (1,9) : new Point(3,19+(c/4)), IconSize == 16 ? new Point (4,6+(c/4)) : new Point (10.5,10.5 + (c/2)), IconSize == 16 ? new Point (6,8) : new Point (14, 15 + (c / 2)), IconSize == 16 ? new Point (6,13) : new Point (14,25)}, true)
                        }, true)
                    }),
                    new RectangleGeometry(IconSize == 16 ? new Rect (9,2,7,12) : new Rect (17,5,13,21)),
                    new RectangleGeometry(IconSize == 16 ? new Rect (9,3,6,10) : new Rect (17,6,12,19)),
                    new PathGeometry(new List<PathFigure>{new PathFigure(
                        IconSize == 16 ? new Point (9,13) : new Point (17,18),
                        new List<PathSegment> {
                            new PolyLineSegment (IconSize == 16 ? new List<Point> {new Point (9,10), new Point (11,8), new Point (15,12), new Point (15,13)} : new List<Point> {new Point (18.5,19.5), new Point (21.5,15.5), new Point (29,23), new Point (29,25), new Point(17,25)}, true)
                        }, true)}),
                    new PathGeometry(new List<PathFigure> {
                        new PathFigure(
                        IconSize == 16 ? new Point (9,13) : new Point (17,18 + (c/2)),
                        new List<PathSegment> {
                            new PolyLineSegment (new List<Point> {IconSize == 16 ? new Point (9,11) : new Point (23+ (c / 2),25), IconSize == 16 ? new Point (11,13) : new Point(17,25)}, true)
                        }, true),
                        new PathFigure(
                        IconSize == 16 ? new Point (15,13) : new Point (29,25),
                        new List<PathSegment> {
                            new PolyLineSegment (new List<Point> {IconSize == 16 ? new Point (12+ (c/4),13) : new Point(24+(c/4),25), IconSize == 16 ? new Point (10-(c/4),10+(c/2)) : new Point (18.5+(c/4),19.5+(c/4)), IconSize == 16 ? new Point (11,9+(c/4)) : new Point (21.5,15.5+(c/2)), IconSize == 16 ? new Point (15-(c/4),13) : new Point (29,23+(c/2))}, true)
                        }, true)
                    }),
                    (IconSize == 16 ? (System.Windows.Media.Geometry)new EllipseGeometry (new Point (12,5), 1,1) : new EllipseGeometry (new Point (24,11), 2,2))
                };

                // In quick-access mode each inner shape is subtracted from its outer partner,
                // leaving a thin band. At size 16, rectangle (9,2,7,12) minus (9,3,6,10) keeps a
                // 1-unit strip on the top, bottom and right, but none on the left, where both
                // share x = 9.
                if (IsQuickAccessAbove && IsParentQuickAccess)
                {
                    geometry[0] = new CombinedGeometry(GeometryCombineMode.Exclude, geometry[0], geometry[1]);
                    geometry[2] = new CombinedGeometry(GeometryCombineMode.Exclude, geometry[2], geometry[3]);
                    geometry[4] = new CombinedGeometry(GeometryCombineMode.Exclude, geometry[4], geometry[5]);
                    geometry[6] = new CombinedGeometry(GeometryCombineMode.Exclude, geometry[6], geometry[7]);
                }

                // Pen(null, 0.0) means no stroke; every shape is fill only.
                _group.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ?  QuickAccessFill : LineFill3, new Pen(null, 0.0), geometry[0]));
                // Inner shapes are added only in layered mode, because in quick-access mode they
                // have already been cut out of their outer partners.
                if (!IsQuickAccessAbove || !IsParentQuickAccess) _group.Children.Add(new GeometryDrawing(LineFill4, new Pen(null, 0.0), geometry[1]));
                _group.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill3, new Pen(null, 0.0), geometry[2]));
                if (!IsQuickAccessAbove || !IsParentQuickAccess) _group.Children.Add(new GeometryDrawing(LineFill5, new Pen(null, 0.0), geometry[3]));
                _group.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, new Pen(null, 0.0), geometry[4]));
                if (!IsQuickAccessAbove || !IsParentQuickAccess) _group.Children.Add(new GeometryDrawing(LineFill2, new Pen(null, 0.0), geometry[5]));
                // The last three shapes in layered mode use fixed colors parsed from hex strings
                // by ColorExtensions.FromHexToBrush, so no property controls them.
                _group.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : ExtensionMethods.ColorExtensions.FromHexToBrush("#FF005FBB"), new Pen(null, 0.0), geometry[6]));
                if (!IsQuickAccessAbove || !IsParentQuickAccess) _group.Children.Add(new GeometryDrawing(ExtensionMethods.ColorExtensions.FromHexToBrush("#FF50A9FF"), new Pen(null, 0.0), geometry[7]));
                // The circle in geometry 8 has radius 1 at (12,5) or radius 2 at (24,11). It is
                // added last in both modes, so it is always painted on top.
                _group.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : ExtensionMethods.ColorExtensions.FromHexToBrush("#FFD88C00"), new Pen(null, 0.0), geometry[8]));
                

                DrawingBrush _brush = null;
                // An existing unfrozen DrawingBrush in Fill is reused, with only its Drawing
                // replaced. Otherwise a new brush is created, also with no stretch, so the drawing
                // keeps its coordinates at 1:1.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen)
                {
                    _brush = new DrawingBrush() { Drawing = _group, Stretch = System.Windows.Media.Stretch.None };
                }
                else
                {
                    _brush = (DrawingBrush)GetValue(FillProperty);
                    _brush.Drawing = _group;
                }

                // Fill is reassigned on every read, so a Fill set from outside that is not an
                // unfrozen DrawingBrush is replaced by the generated brush.
                SetValue(FillProperty, _brush);

                // The returned square is only the area Shape fills with Fill; at the default size
                // it is (0, 0, 16, 16).
                return new RectangleGeometry(new Rect (0, 0, IconSize, IconSize));
            }
        }
    }
}

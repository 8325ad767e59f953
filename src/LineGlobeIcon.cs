/*
 * Draws a globe icon as a WPF Shape: DefiningGeometry builds a vector drawing of the globe, puts
 * it into Fill as a DrawingBrush and returns an IconSize square for that brush to paint. The
 * colour is LineFill, or QuickAccessFill when the icon sits under a Fluent QuickAccessMenuItem and
 * the owning Ribbon shows its quick access toolbar above the ribbon. On Loaded the icon walks up
 * its ancestors to learn those two facts, setting IsParentQuickAccess and binding
 * IsQuickAccessAbove to the Ribbon. Every dependency property change invalidates the visual and
 * raises PropertyChanged, so the drawing is rebuilt with current values.
 */
using Fluent;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RibbonTests.Icons{
    /// <summary>
    /// 地球儀のアイコン。中心：(102.6, 102.6)、半径：約102.6。
    /// IconSizeのデフォルトは16×16。
    /// </summary>
    public class LineGlobeIcon : Shape, INotifyPropertyChanged {
        /// <summary>
        /// Stretch None keeps the square geometry at IconSize instead of stretching it to the
        /// layout slot; the ancestor search waits for Loaded, when the icon has been placed in a
        /// tree and has a parent to start from.
        /// </summary>
        public LineGlobeIcon() {
            Stretch = Stretch.None;
            Loaded += LineGlobeIcon_Loaded;
        }

        /// <summary>
        /// Walks at most 12 ancestors from the logical Parent. Passing a QuickAccessMenuItem sets
        /// IsParentQuickAccess and keeps climbing; reaching a Ribbon binds IsQuickAccessAbove once
        /// and marks IsBound. If by the last iteration neither was found, IsParentQuickAccess is
        /// set false.
        /// </summary>
        private void LineGlobeIcon_Loaded(object sender, RoutedEventArgs e) {
            try {
                var parent = Parent;
                var success = false;
                // ForEach over 0..11 cannot break, so a return inside the lambda only skips the
                // current iteration; the local success carries what earlier iterations found.
                Enumerable.Range(0, 12).ToList().ForEach(x => {
                    // IsParentQuickAccess
                    if (parent is QuickAccessMenuItem) {
                        IsParentQuickAccess = true;
                        success = true;

                        try {
                            // Controls and Grids step to their logical Parent, any other element
                            // to its visual parent.
                            if (parent is Control) parent = (parent as Control).Parent;
                            else if (parent is Grid) parent = (parent as Grid).Parent;
                            else parent = VisualTreeHelper.GetParent(parent);
                        } catch {
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                    } else if (parent is Ribbon && !IsBound) {
                        var binding = new Binding();
                        binding.Source = parent;
                        binding.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                        // The binding keeps IsQuickAccessAbove following the Ribbon setting, so
                        // moving the toolbar rerenders the icon through OnValueChanged.
                        SetBinding(IsQuickAccessAboveProperty, binding);
                        // With IsBound set, every later iteration that is not at a
                        // QuickAccessMenuItem returns at once, and the Ribbon branch is never
                        // taken again, so the binding is made only once per icon.
                        IsBound = true;
                        success = true;
                    } else {
                        if (IsBound) return;
                        // Enumerable.Range(0, 12).Max() is 11, the final iteration.
                        if (x == Enumerable.Range(0, 12).Max() && !success) IsParentQuickAccess = false;
                        else {
                            // A null parent means the top of the tree was reached; the remaining
                            // iterations do nothing until the last one.
                            if (parent == null) return;
                            try {
                                if (parent is Control) parent = (parent as Control).Parent;
                                else if (parent is Grid) parent = (parent as Grid).Parent;
                                else parent = VisualTreeHelper.GetParent(parent);
                            } catch {
                                parent = VisualTreeHelper.GetParent(parent);
                            }
                        }
                    }
                });
            } catch {
                // Any exception from the walk, such as asking the visual tree for the parent of a
                // non-visual element, ends the search and treats the icon as outside the quick
                // access menu.
                IsParentQuickAccess = false;
            }
        }
        /// <summary>
        /// Brush for the globe lines in the normal case; with a null default the drawing paints
        /// nothing until one is set.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty
            = DependencyProperty.Register("LineFill", typeof(Brush),
                                          typeof(LineGlobeIcon),
                                          new FrameworkPropertyMetadata(default(Brush),
                                                                        FrameworkPropertyMetadataOptions.AffectsRender,
                                                                        new PropertyChangedCallback(OnValueChanged)));
        public Brush LineFill {
            get { return (Brush)GetValue(LineFillProperty); }
            set { SetValue(LineFillProperty, value); }
        }

        /// <summary>
        /// Side length of the square the icon occupies; the roughly 205-unit drawing is scaled into
        /// it, so at the default 16 each drawing unit is about 0.078 pixel.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty
            = DependencyProperty.Register("IconSize", typeof(double),
                                          typeof(LineGlobeIcon),
                                          new FrameworkPropertyMetadata(16.0,
                                                                        FrameworkPropertyMetadataOptions.AffectsRender,
                                                                        new PropertyChangedCallback(OnValueChanged)));
        public double IconSize {
            get { return (double)GetValue(IconSizeProperty); }
            set { SetValue(IconSizeProperty, value); }
        }

        /// <summary>
        /// Used instead of LineFill only when both IsQuickAccessAbove and IsParentQuickAccess are
        /// true.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty
            = DependencyProperty.Register("QuickAccessFill", typeof(Brush),
                                          typeof(LineGlobeIcon),
                                          new FrameworkPropertyMetadata(Brushes.White,
                                                                        FrameworkPropertyMetadataOptions.AffectsRender,
                                                                        new PropertyChangedCallback(OnValueChanged)));
        public Brush QuickAccessFill {
            get { return (Brush)GetValue(QuickAccessFillProperty); }
            set { SetValue(QuickAccessFillProperty, value); }
        }

        /// <summary>
        /// On Loaded this is bound to the Ribbon's ShowQuickAccessToolBarAboveRibbon, which
        /// replaces any value set locally before then.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty
            = DependencyProperty.Register("IsQuickAccessAbove", typeof(bool),
                                          typeof(LineGlobeIcon),
                                          new FrameworkPropertyMetadata(false,
                                                                        FrameworkPropertyMetadataOptions.AffectsRender,
                                                                        new PropertyChangedCallback(OnValueChanged)));
        public bool IsQuickAccessAbove {
            get { return (bool)GetValue(IsQuickAccessAboveProperty); }
            set { SetValue(IsQuickAccessAboveProperty, value); }
        }

        public static readonly DependencyProperty IsParentQuickAccessProperty
            = DependencyProperty.Register("IsParentQuickAccess", typeof(bool),
                                          typeof(LineGlobeIcon),
                                          new FrameworkPropertyMetadata(false,
                                                                        FrameworkPropertyMetadataOptions.AffectsRender,
                                                                        new PropertyChangedCallback(OnValueChanged)));
        public bool IsParentQuickAccess {
            get { return (bool)GetValue(IsParentQuickAccessProperty); }
            set { SetValue(IsParentQuickAccessProperty, value); }
        }

        /// <summary>
        /// Records that the Ribbon binding has been made; the CLR wrapper is private while the
        /// registered field is public.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty
            = DependencyProperty.Register("IsBound", typeof(bool),
                                          typeof(LineGlobeIcon),
                                          new FrameworkPropertyMetadata(false,
                                                                        FrameworkPropertyMetadataOptions.AffectsRender,
                                                                        new PropertyChangedCallback(OnValueChanged)));

        private bool IsBound {
            get { return (bool)GetValue(IsBoundProperty); }
            set { SetValue(IsBoundProperty, value); }
        }

        /// <summary>
        /// OnValueChanged passes the registered name, which matches each CLR wrapper name, so
        /// listeners see the property's own name.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Points the default style lookup at this type, so a style keyed by LineGlobeIcon in theme
        /// resources would apply to it.
        /// </summary>
        static LineGlobeIcon() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LineGlobeIcon), new FrameworkPropertyMetadata(typeof(LineGlobeIcon)));
        }

        /// <summary>
        /// Shared change callback of every property registered here: InvalidateVisual makes WPF
        /// rebuild the geometry and drawing, and PropertyChanged mirrors the change for
        /// INotifyPropertyChanged listeners.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (d as LineGlobeIcon).InvalidateVisual();
            (d as LineGlobeIcon).OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Same search as the Loaded handler but started from the visual parent and climbing only
        /// through the visual tree. A matched QuickAccessMenuItem or Ribbon is not climbed past and
        /// IsBound is not set here, so the remaining iterations meet the same ancestor again.
        /// </summary>
        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (e.NewValue != null) {
                try {
                    var parent = VisualTreeHelper.GetParent(d as LineGlobeIcon);
                    var success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x => {
                        // IsParentQuickAccess
                        if (parent is QuickAccessMenuItem) (d as LineGlobeIcon).IsParentQuickAccess = success = true;
                        else if (parent is Ribbon && !(d as LineGlobeIcon).IsBound) {
                            var binding = new Binding();
                            binding.Source = parent;
                            binding.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                            (d as LineGlobeIcon).SetBinding(LineGlobeIcon.IsQuickAccessAboveProperty, binding);
                        } else if (x == Enumerable.Range(0, 12).Max() && !success) (d as LineGlobeIcon).IsParentQuickAccess = false;
                        else parent = VisualTreeHelper.GetParent(parent);
                    });
                } catch {
                     (d as LineGlobeIcon).IsParentQuickAccess = false;
                }
            }
            (d as LineGlobeIcon).InvalidateVisual();
            (d as LineGlobeIcon).OnPropertyChanged(e.Property.Name);
        }

        protected override Geometry DefiningGeometry {
            get {
                // The fill is chosen on each rebuild: QuickAccessFill when both flags are true,
                // otherwise LineFill. The null pen draws no outline. Nonzero on the group unites
                // the overlapping lines, while the F 0 prefix gives the outline path even-odd
                // filling, so its inner circle leaves a hollow ring.
                var dr = new GeometryDrawing((IsQuickAccessAbove && IsParentQuickAccess) ? QuickAccessFill : LineFill,
                                                new Pen(null, 0),
                                                new GeometryGroup() {
                                                    FillRule = FillRule.Nonzero,
                                                    Children = new GeometryCollection() {
                                                        // 地球の円
                                                        Geometry.Parse("F 0 M 102.618,205.229 C 46.033,205.229 0.002,159.198 0.002,102.613 C 0.002,46.031 46.033,0 102.618,0 C 159.2,0 205.227,46.031 205.227,102.613 C 205.227,159.198 159.2,205.229 102.618,205.229 z M 102.618,8.618 C 50.789,8.618 8.616,50.784 8.616,102.613 C 8.616,154.442 50.786,196.608 102.618,196.608 C 154.443,196.608 196.606,154.446 196.606,102.613 C 196.606,50.784 154.444,8.618 102.618,8.618 z"),
                                                        // 赤道の線
                                                        new RectangleGeometry(new Rect(5.746, 98.304, 193.734, 8.618)),
                                                        // 緯度の線
                                                        Geometry.Parse("F 0 M 104.941,62.111 C 56.297,62.111 20.001,51.407 17.742,50.723 L 20.236,42.47 C 21.052,42.717 102.893,66.806 184.616,42.466 L 187.068,50.726 C 158.405,59.266 130.021,62.111 104.941,62.111 z"),
                                                        Geometry.Parse("F 0 M 20.416,160.572 L 17.957,152.312 C 102.228,127.231 183.855,151.285 187.29,152.312 L 184.796,160.568 C 183.976,160.318 102.142,136.24 20.416,160.572 z"),
                                                        // 経度の線
                                                        Geometry.Parse("F 0 M 69.399,196.168 C 26.933,96.747 63.584,8.604 63.959,7.727 L 71.886,11.105 C 71.521,11.95 36.352,96.861 77.326,192.782 L 69.399,196.168 z"),
                                                        Geometry.Parse("F 0 M 135.168,196.168 l -7.927,-3.382 c 40.971,-95.92 5.801,-180.832 5.436,-181.677 l 7.927,-3.378 C 140.973,8.604 177.627,96.747 135.168,196.168 z"),
                                                        // 中央の経線
                                                        new RectangleGeometry(new Rect(98.306, 5.744, 8.614, 197.302))
                                                    }
                                                });

                // A brush that is not a DrawingBrush, or is frozen and so cannot take a new
                // Drawing, is replaced by a fresh DrawingBrush; Uniform stretch keeps the globe
                // round inside the square.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen) SetValue(Shape.FillProperty, new DrawingBrush() {
                    Drawing = dr,
                    Stretch = Stretch.Uniform
                });
                else {
                    // Fill is an unfrozen DrawingBrush here; any other brush assigned from outside
                    // was replaced by a new one above.
                    var brush = (DrawingBrush)GetValue(Shape.FillProperty);
                    brush.Drawing = dr;
                    SetValue(Shape.FillProperty, brush);
                }

                // The shape's own geometry is only this square; the globe comes from the Fill
                // brush painted over it, so IconSize 32 gives a 32×32 area with the globe scaled
                // by about 32/205.2.
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

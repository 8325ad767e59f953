/*
 * Draws a capital A glyph as a WPF Shape, optionally with a bar under it, and picks its Fill from
 * LineFill and from where the icon sits in a Fluent ribbon. On Loaded it climbs up to twelve
 * ancestors. A Fluent QuickAccessMenuItem sets IsParentQuickAccess, and a Fluent Ribbon gets
 * IsQuickAccessAbove bound to its ShowQuickAccessToolBarAboveRibbon. Changes to those two flags
 * run OnQuickAccessPlacementChanged, which writes Fill, and LineFill changes write Fill through
 * OnLineFillChanged. Each registered callback raises PropertyChanged with the property's name, and
 * the geometry itself depends only on IsLauncher.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
namespace RibbonTests.Icons
{
    public class FontGroupIcon : Shape, INotifyPropertyChanged
    {
        /// <summary>
        /// The callbacks always pass e.Property.Name, so the event carries the registered name,
        /// e.g. "LineFill", not the caller's member name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Null is the default, and OnLineFillChanged skips null, so setting LineFill back to null
        /// leaves the last Fill in place.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty =
            DependencyProperty.Register("LineFill", typeof(Brush), typeof(FontGroupIcon),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnLineFillChanged)
            );
        /// <summary>
        /// Switches DefiningGeometry to the launcher layout: a smaller glyph plus an underline bar.
        /// </summary>
        public static readonly DependencyProperty IsLauncherProperty =
            DependencyProperty.Register("IsLauncher", typeof(bool), typeof(FontGroupIcon),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
            );
        /// <summary>
        /// Its callback only redraws and notifies, so a new brush reaches Fill the next time
        /// OnQuickAccessPlacementChanged runs.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty =
            DependencyProperty.Register("QuickAccessFill", typeof(Brush), typeof(FontGroupIcon),
            new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
            );
        /// <summary>
        /// Normally driven by the binding that the Loaded walk creates, and a change runs
        /// OnQuickAccessPlacementChanged.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty =
            DependencyProperty.Register("IsQuickAccessAbove", typeof(bool), typeof(FontGroupIcon),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnQuickAccessPlacementChanged)
            );
        /// <summary>
        /// The ancestor walk sets this true when it meets a QuickAccessMenuItem, and false when
        /// none turns up or the walk throws.
        /// </summary>
        public static readonly DependencyProperty IsParentQuickAccessProperty =
            DependencyProperty.Register("IsParentQuickAccess", typeof(bool), typeof(FontGroupIcon),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnQuickAccessPlacementChanged)
            );
        /// <summary>
        /// Stored on the instance, so it survives repeated Loaded events; once true, no second
        /// binding is made.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty =
            DependencyProperty.Register("IsBound", typeof(bool), typeof(FontGroupIcon),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
            );

        /// <summary>
        /// Shared callback for properties that only need a redraw and a PropertyChanged notice;
        /// AffectsRender also schedules a render.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FontGroupIcon)d).InvalidateVisual();
            ((FontGroupIcon)d).OnPropertyChanged(e.Property.Name);
        }
        /// <summary>
        /// Example: a LineFill of #80FFFFFF (white at half alpha) does not equal Colors.White
        /// (#FFFFFFFF), so Fill becomes black.
        /// </summary>
        private static void OnLineFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a pure white SolidColorBrush is kept as white. Every other brush, including
            // near-white and gradients, becomes black.
            if (e.NewValue != null)
            {
                ((FontGroupIcon)d).ClearValue(Shape.FillProperty);
                if ((e.NewValue as SolidColorBrush)?.Color == Colors.White)
                    ((FontGroupIcon)d).Fill = Brushes.White;
                else
                    ((FontGroupIcon)d).Fill = Brushes.Black;
            }
            ((FontGroupIcon)d).OnPropertyChanged(e.Property.Name);
        }
        /// <summary>
        /// Leaves Fill alone while IsParentQuickAccess is false, so an icon outside the quick
        /// access menu keeps the Fill that OnLineFillChanged set. Turning IsParentQuickAccess off
        /// also keeps the last written Fill.
        /// </summary>
        private static void OnQuickAccessPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (((FontGroupIcon)d).IsParentQuickAccess)
            {
                ((FontGroupIcon)d).ClearValue(Shape.FillProperty);
                // In the quick access toolbar shown above the ribbon, QuickAccessFill is taken as
                // it is. Below the ribbon, the same white/black rule as LineFill applies.
                if (((FontGroupIcon)d).IsQuickAccessAbove)
                    ((FontGroupIcon)d).Fill = ((FontGroupIcon)d).QuickAccessFill;
                else
                {
                    // Reads LineFill at call time. A null LineFill gives black here, while
                    // OnLineFillChanged would leave Fill untouched.
                    if ((((FontGroupIcon)d).LineFill as SolidColorBrush)?.Color == Colors.White)
                        ((FontGroupIcon)d).Fill = Brushes.White;
                    else
                        ((FontGroupIcon)d).Fill = Brushes.Black;
                }
            }
            ((FontGroupIcon)d).OnPropertyChanged(e.Property.Name);
        }
        /// <summary>
        /// Starts at the visual parent and climbs only with VisualTreeHelper. Any exception sets
        /// IsParentQuickAccess false.
        /// </summary>
        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                try
                {
                    DependencyObject p = VisualTreeHelper.GetParent((FontGroupIcon)d);
                    bool success = false;
                    // Runs twelve iterations, x = 0..11; in the else branch at x = 11 with success
                    // still false, the flag is set false instead of climbing.
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (p is Fluent.QuickAccessMenuItem)
                            ((FontGroupIcon)d).IsParentQuickAccess = true;
                        else if (p is Fluent.Ribbon && (((FontGroupIcon)d).IsBound != true))
                        {
                            Binding b = new Binding();
                            b.Source = p;
                            b.Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                            ((FontGroupIcon)d).SetBinding(FontGroupIcon.IsQuickAccessAboveProperty, b);
                        }
                        else
                        {
                            if (x == Enumerable.Range(0, 12).Max() && success.Equals(false))
                                ((FontGroupIcon)d).IsParentQuickAccess = false;
                            else
                                p = VisualTreeHelper.GetParent(p);
                        }
                    });
                    // The recolouring through OnQuickAccessPlacementChanged happens only when the
                    // walk found a QuickAccessMenuItem.
                    if (((FontGroupIcon)d).IsParentQuickAccess)
                        FontGroupIcon.OnQuickAccessPlacementChanged(d, e);
                }
                catch
                {
                    ((FontGroupIcon)d).IsParentQuickAccess = false;
                }
            }
        }
        static FontGroupIcon()
        {
            // Points default style lookup at this type, so a style keyed by FontGroupIcon applies
            // rather than Shape's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FontGroupIcon), new FrameworkPropertyMetadata(typeof(FontGroupIcon)));
        }

        public FontGroupIcon()
        {
            // Keeps the geometry unscaled at its own coordinates, so the glyph offsets and the
            // 16-unit bar are in device-independent units.
            this.Stretch = Stretch.None;
            // Loaded can fire again after the icon is re-attached; IsBound then keeps the walk
            // from binding a second time.
            this.Loaded += FontGroupIcon_Loaded;
        }
        private void FontGroupIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts from the logical parent. Each step prefers Control.Parent or Grid.Parent
                // and falls back to VisualTreeHelper.GetParent for other elements.
                DependencyObject p = this.Parent;
                bool success = false;
                // This walks at most 12 ancestors, x = 0..11. A return inside this lambda only
                // ends the current iteration, so after IsBound or when p is null, the remaining
                // iterations still run but do nothing.
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    // A quick access item marks success but keeps climbing, so the Ribbon above it
                    // can still be found and bound within the same twelve steps.
                    if (p is Fluent.QuickAccessMenuItem) { success = IsParentQuickAccess = true; try { if (p is Control) { p = ((Control)(p)).Parent; } else if (p is Grid) { p = ((Grid)(p)).Parent; } else { p = VisualTreeHelper.GetParent(p); } } catch { p = VisualTreeHelper.GetParent(p); } }
                    else if (p is Fluent.Ribbon && IsBound != true)
                    {
                        Binding binding = new Binding();
                        binding.Source = p;
                        binding.Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                        // Makes IsQuickAccessAbove follow the toolbar position, so each later move
                        // of the toolbar reruns OnQuickAccessPlacementChanged.
                        this.SetBinding(IsQuickAccessAboveProperty, binding);
                        // p is not advanced, so on the next iteration the same Ribbon falls into
                        // the else branch and returns there because IsBound is set.
                        IsBound = true;
                        success = true;
                    }
                    else
                    {
                        // If IsBound was already true from an earlier Loaded, every iteration
                        // returns here without climbing. That walk can then only mark
                        // IsParentQuickAccess when Parent itself is a QuickAccessMenuItem.
                        if (IsBound)
                            return;
                        // Tested before the null check, so the false is written on the last
                        // iteration even if p ran out earlier. Example: with no item or Ribbon in
                        // reach, iterations 0..10 climb or return, and iteration 11 sets false.
                        if (x == Enumerable.Range(0, 12).Max() && success.Equals(false))
                            IsParentQuickAccess = false;
                        else
                        {
                            if (p == null) return;
                            // VisualTreeHelper.GetParent throws for a non-Visual; if the fallback
                            // call throws as well, the outer catch handles it.
                            try { if (p is Control) { p = ((Control)(p)).Parent; } else if (p is Grid) { p = ((Grid)(p)).Parent; } else { p = VisualTreeHelper.GetParent(p); } } catch { p = VisualTreeHelper.GetParent(p); }
                        }
                    }
                });
            }
            catch
            {
                // Any failure during the walk leaves the icon treated as outside the quick access
                // menu.
                IsParentQuickAccess = false;
            }
        }

        public bool IsLauncher
        {
            get => (bool)GetValue(IsLauncherProperty);
            set => SetValue(IsLauncherProperty, value);
        }
        public Brush LineFill
        {
            get => (Brush)GetValue(LineFillProperty);
            set => SetValue(LineFillProperty, value);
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
        /// Private wrapper; only this class reads or writes the flag.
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
                // Holds the glyph and the optional bar, and Shape fills the whole group with Fill.
                GeometryGroup group = new GeometryGroup();

                // The geometry built from this text depends on the string, typeface and size, not
                // on the brush passed last.
                FormattedText formattedText = new FormattedText(
                    "A",
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(new FontFamily("Segoe UI"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                IsLauncher ? 14.63 : 18,
                Fill);

                // The origin shifts the text's layout box, so negative y values lift the glyph by
                // 4.15 or 5.122 units.
                Geometry txtGeom = formattedText.BuildGeometry(IsLauncher ? new Point(3.3, -4.15) : new Point(2.204, -5.122));

                group.Children.Add(txtGeom);
                // The bar is a 16 × 2 rectangle from y = 14 to 16, under the 14.63-size glyph.
                if (IsLauncher)
                    group.Children.Add(new RectangleGeometry(new Rect(0, 14, 16, 2)));

                return group;
            }
        }
    }
}

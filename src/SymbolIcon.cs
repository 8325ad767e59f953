/*
 * Draws a single text glyph as a WPF shape and recolours it when it sits in a quick-access menu of
 * a Fluent ribbon. When the icon is loaded, it walks up its parent chain for a fixed number of
 * steps. If it finds a quick-access menu item, it marks itself as inside one. If it finds the
 * ribbon, it binds IsQuickAccessAbove to the ribbon's toolbar-position property. Changes to
 * LineFill, IsQuickAccessAbove and IsParentQuickAccess set Fill, which the shape paints over the
 * glyph outline. IconSize picks one of two fixed glyph sizes and offsets.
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
    public class SymbolIcon : Shape, INotifyPropertyChanged
    {
        /// <summary>
        /// Registers every dependency property with AffectsRender, so any change schedules a new
        /// render. Each property also gets a callback that raises PropertyChanged and may rewrite
        /// Fill.
        /// </summary>
        static SymbolIcon()
        {
            // LineFill defaults to null. A null value leaves Fill untouched, because
            // OnLineFillChanged only rewrites Fill for non-null values.
            LineFillProperty = DependencyProperty.Register(nameof(LineFill), typeof(Brush),
                typeof(SymbolIcon),
                new FrameworkPropertyMetadata(
                    null, FrameworkPropertyMetadataOptions.AffectsRender, OnLineFillChanged));
            // The default of 1.0 selects the small glyph. DefiningGeometry compares for exactly
            // 1.0, so every other value, such as 2.0 or 1.5, gives the large glyph.
            IconSizeProperty = DependencyProperty.Register(nameof(IconSize), typeof(double),
                typeof(SymbolIcon),
                new FrameworkPropertyMetadata(
                    1.0d, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            AlignmentProperty = DependencyProperty.Register(nameof(Alignment), typeof(TextAlignment),
                typeof(SymbolIcon), new FrameworkPropertyMetadata(
                TextAlignment.Left, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            // QuickAccessFill is only copied into Fill while the icon is in a quick-access menu
            // that sits above the ribbon.
            QuickAccessFillProperty = DependencyProperty.Register(nameof(QuickAccessFill), typeof(Brush),
                typeof(SymbolIcon),
                new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            // Both placement flags share OnQuickAccessPlacementChanged, so a change to either one
            // recomputes Fill from the current state of both.
            IsQuickAccessAboveProperty = DependencyProperty.Register(nameof(IsQuickAccessAbove), typeof(bool),
                typeof(SymbolIcon),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnQuickAccessPlacementChanged));
            IsParentQuickAccessProperty = DependencyProperty.Register(nameof(IsParentQuickAccess), typeof(bool),
                typeof(SymbolIcon),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnQuickAccessPlacementChanged));
            // IsBound is a private flag that records that the ribbon binding exists, so later
            // Loaded walks do not bind again.
            IsBoundProperty = DependencyProperty.Register(nameof(IsBound), typeof(bool),
                typeof(SymbolIcon),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

            // Points the default style key at this type, so a style keyed by SymbolIcon in a theme
            // can apply to it.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SymbolIcon),
                new FrameworkPropertyMetadata(typeof(SymbolIcon)));
        }

        public SymbolIcon()
        {
            // Stretch.None draws the glyph at the coordinates DefiningGeometry gives it, so the
            // fixed offsets are kept and not scaled into the layout slot.
            Stretch = Stretch.None;
            // The walk runs on Loaded because the parent chain is only in place once the element
            // is in the tree.
            Loaded += SymbolIcon_Loaded;
        }

        /// <summary>
        /// Runs exactly 12 steps. Each step looks at the current ancestor p and either marks
        /// quick-access membership, binds to the ribbon, does nothing, or climbs one level. For
        /// example, with no parent, p is null from the first step. Steps 0 to 10 then return early,
        /// and step 11 clears IsParentQuickAccess.
        /// </summary>
        private void SymbolIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The walk starts at the logical parent, which is null when the icon has none.
                DependencyObject p = Parent;
                bool success = false;
                // The return statements inside the lambda only end the current step. ForEach still
                // runs all 12 steps.
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    // A quick-access menu item is marked, and the walk keeps climbing so that a
                    // ribbon further up can still be bound.
                    if (p is Fluent.QuickAccessMenuItem)
                    {
                        // Setting true triggers OnQuickAccessPlacementChanged, which recolours
                        // Fill for the current toolbar position.
                        success = IsParentQuickAccess = true;
                        try
                        {
                            // Climbing prefers the logical parent of controls and grids. Any other
                            // element uses its visual parent.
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
                            // VisualTreeHelper.GetParent throws for objects that are not visuals.
                            // In that case the exception leaves the lambda and is caught by the
                            // outer handler.
                            p = VisualTreeHelper.GetParent(p);
                        }
                    }
                    else if (p is Fluent.Ribbon && !IsBound)
                    {
                        // Binds to the ribbon instance, so moving its quick-access toolbar above
                        // or below the ribbon updates IsQuickAccessAbove and, through the
                        // placement callback, Fill.
                        var b = new Binding();
                        b.Source = p;
                        b.Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                        SetBinding(IsQuickAccessAboveProperty, b);
                        // p is not advanced here. All later steps then see IsBound and do nothing.
                        IsBound = true;
                        success = true;
                    }
                    else if (IsBound)
                    {
                        // After binding, the remaining steps of this walk and any later walk stop
                        // climbing.
                        return;
                    }
                    else if (x == Enumerable.Range(0, 12).Max() && !success)
                        IsParentQuickAccess = false;
                    else if (p == null)
                        return;
                    else
                    {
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
                });
            }
            catch
            {
                // Any failure during the walk leaves the icon treated as outside a quick-access
                // menu.
                IsParentQuickAccess = false;
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            // Raised by the dependency-property callbacks with the property's name, not the caller
            // name.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every property registered with this callback redraws the icon. It also raises
        /// PropertyChanged with the property's name.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SymbolIcon)d).InvalidateVisual();
            ((SymbolIcon)d).OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                try
                {
                    DependencyObject p = VisualTreeHelper.GetParent((DependencyObject)d);
                    bool success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (p is Fluent.QuickAccessMenuItem)
                            success = ((SymbolIcon)d).IsParentQuickAccess = true;
                        else if (p is Fluent.Ribbon && !((SymbolIcon)d).IsBound)
                        {
                            var b = new Binding();
                            b.Source = p;
                            b.Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                            ((SymbolIcon)d).SetBinding(IsQuickAccessAboveProperty, b);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success)
                            ((SymbolIcon)d).IsParentQuickAccess = false;
                        else
                            p = VisualTreeHelper.GetParent(p);
                    });
                }
                catch
                {
                    ((SymbolIcon)d).IsParentQuickAccess = false;
                }
            }

            ((SymbolIcon)d).InvalidateVisual();
            ((SymbolIcon)d).OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Fill is cleared first so that the local value set next replaces any earlier one. Only a
        /// white SolidColorBrush gives white; any other brush gives black.
        /// </summary>
        private static void OnLineFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                ((SymbolIcon)d).ClearValue(FillProperty);
                if ((e.NewValue as SolidColorBrush)?.Color == Colors.White)
                    ((SymbolIcon)d).Fill = Brushes.White;
                else
                    ((SymbolIcon)d).Fill = Brushes.Black;
            }

            ((SymbolIcon)d).OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Fill is only rewritten while IsParentQuickAccess is true. Outside quick-access menus,
        /// Fill keeps whatever LineFill or a style last set.
        /// </summary>
        private static void OnQuickAccessPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (((SymbolIcon)d).IsParentQuickAccess)
            {

                ((SymbolIcon)d).ClearValue(FillProperty);
                // Above the ribbon, the toolbar brush QuickAccessFill is used. Below it, the same
                // black or white choice as OnLineFillChanged is made from LineFill.
                if (((SymbolIcon)d).IsQuickAccessAbove)
                    ((SymbolIcon)d).Fill = ((SymbolIcon)d).QuickAccessFill;
                else
                {
                    if ((((SymbolIcon)d).LineFill as SolidColorBrush)?.Color == Colors.White)
                        ((SymbolIcon)d).Fill = Brushes.White;
                    else
                        ((SymbolIcon)d).Fill = Brushes.Black;
                }
            }

            ((SymbolIcon)d).OnPropertyChanged(e.Property.Name);
        }

        public TextAlignment Alignment
        {
            get => (TextAlignment)GetValue(AlignmentProperty);
            set => SetValue(AlignmentProperty, value);
        }

        public Brush LineFill
        {
            get => (Brush)GetValue(LineFillProperty);
            set => SetValue(LineFillProperty, value);
        }

        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        public Brush QuickAccessFill
        {
            get => (Brush)GetValue(QuickAccessFillProperty);
            set { SetValue(QuickAccessFillProperty, value); }
        }

        public bool IsQuickAccessAbove
        {
            get => (bool)GetValue(IsQuickAccessAboveProperty);
            set { SetValue(IsQuickAccessAboveProperty, value); }
        }

        public bool IsParentQuickAccess
        {
            get => (bool)GetValue(IsParentQuickAccessProperty);
            set { SetValue(IsParentQuickAccessProperty, value); }
        }

        /// <summary>
        /// Kept private so that only the Loaded walk sets it.
        /// </summary>
        private bool IsBound
        {
            get => (bool)GetValue(IsBoundProperty);
            set { SetValue(IsBoundProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                // Only the outline of the formatted text is used. The brush passed here does not
                // colour it, because the shape paints the geometry with Fill. Flow direction
                // follows the current UI culture.
                var text = new FormattedText("Ω", System.Globalization.CultureInfo.CurrentCulture,
                    System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight,
                    new Typeface(new FontFamily(IconSize == 1.0d ? "Segoe UI" : "Segoe UI SemiLight"), FontStyles.Normal, FontWeights.Normal,
                        FontStretches.Normal), IconSize == 1.0d ? 16.0d : 28.0d, Fill);

                // The origin shifts the glyph right and upward inside its box: (1.9, -3.6) for
                // size 1.0, otherwise (5.4, -4.6).
                return text.BuildGeometry(IconSize == 1.0d ? new Point(1.9, -3.6) : new Point(5.4, -4.6));
            }
        }

        /// <summary>
        /// All seven fields are assigned once in the static constructor.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty;
        public static readonly DependencyProperty IconSizeProperty;
        public static readonly DependencyProperty AlignmentProperty;
        public static readonly DependencyProperty QuickAccessFillProperty;
        public static readonly DependencyProperty IsQuickAccessAboveProperty;
        public static readonly DependencyProperty IsParentQuickAccessProperty;
        public static readonly DependencyProperty IsBoundProperty;
    }
}

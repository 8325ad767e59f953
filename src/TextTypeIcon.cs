/*
 * Draws a text-formatting icon (a letter such as B, I, U or A plus an optional accent) as a WPF
 * Shape whose Fill is a generated DrawingBrush. Every registered property change goes through
 * OnValueChanged, which invalidates rendering and raises PropertyChanged. Rendering then reads
 * DefiningGeometry, which builds the drawing, stores it in Fill and returns an IconSize square for
 * the Shape to paint with that brush. On Loaded, the icon walks up to twelve ancestors looking for
 * a QuickAccessMenuItem and a Ribbon, and binds IsQuickAccessAbove to the Ribbon. When both flags
 * hold, the glyph and accents switch to QuickAccessFill.
 */
using Fluent;
using RibbonTests.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RibbonTests.Icons
{
    /// <summary>
    /// Shape that draws one text-formatting glyph into its own Fill brush. The drawing is rebuilt
    /// whenever a registered property changes. It raises PropertyChanged with the name of the
    /// property that changed.
    /// </summary>
    public class TextTypeIcon : Shape, INotifyPropertyChanged
    {
        // Fields
        public static readonly DependencyProperty LineFillProperty;
        /// <summary>
        /// Defaults to 16. A value of exactly 16 selects the small glyph sizes and offsets in
        /// DefiningGeometry, and any other value selects the large ones.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty;
        public static readonly DependencyProperty TextTypeProperty;
        /// <summary>
        /// Defaults to Brushes.White. It replaces LineFill and the blue accents only when
        /// IsQuickAccessAbove and IsParentQuickAccess are both true.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty;
        public static readonly DependencyProperty IsQuickAccessAboveProperty;
        /// <summary>
        /// Set by the Loaded walk: true once a QuickAccessMenuItem is met among the ancestors,
        /// false when the walk throws or its last iteration is reached without any match.
        /// </summary>
        public static readonly DependencyProperty IsParentQuickAccessProperty;
        /// <summary>
        /// Marks that IsQuickAccessAbove has been bound to a Ribbon, so later iterations and later
        /// Loaded events do not bind again.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty;

        // Events
        public event PropertyChangedEventHandler PropertyChanged;

        // Methods
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            // With no subscribers nothing is raised. The callers here pass the dependency
            // property's registered name, such as "IconSize", so CallerMemberName does not supply
            // it.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Shared change callback of all seven registered properties, so a change to any of them,
        /// including the private IsBound, re-renders the icon and reaches PropertyChanged
        /// listeners.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextTypeIcon textTypeIcon = (TextTypeIcon)d;
            // Requests a new render, so DefiningGeometry runs again and rebuilds the drawing held
            // in Fill.
            textTypeIcon.InvalidateVisual();
            textTypeIcon.OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                try
                {
                    DependencyObject parent = VisualTreeHelper.GetParent((TextTypeIcon)d);
                    bool success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (parent is QuickAccessMenuItem)
                            success = ((TextTypeIcon)d).IsParentQuickAccess = true;
                        else if (parent is Ribbon && !((TextTypeIcon)d).IsBound)
                        {
                            Binding binding = new Binding
                            {
                                Source = parent,
                                Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
                            };

                            ((TextTypeIcon)d).SetBinding(IsQuickAccessAboveProperty, binding);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success)
                            ((TextTypeIcon)d).IsParentQuickAccess = false;
                        else
                            parent = VisualTreeHelper.GetParent(parent);
                    });
                }
                catch
                {
                    ((TextTypeIcon)d).IsParentQuickAccess = false;
                }
            }
            
            ((TextTypeIcon)d).InvalidateVisual();
            ((TextTypeIcon)d).OnPropertyChanged(e.Property.Name);
        }

        // Constructor
        static TextTypeIcon()
        {
            // LineFill defaults to null, so until it is set the letter geometry and the underline
            // and strike bars get no brush and paint nothing.
            LineFillProperty = DependencyProperty.Register(
                nameof(LineFill),
                typeof(Brush),
                typeof(TextTypeIcon),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(TextTypeIcon.OnValueChanged)));

            IconSizeProperty = DependencyProperty.Register(
                nameof(IconSize),
                typeof(double),
                typeof(TextTypeIcon),
                new FrameworkPropertyMetadata(16d, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(TextTypeIcon.OnValueChanged)));

            // Defaults to Grow, so an icon with no TextType set draws the letter A with the
            // chevron accent.
            TextTypeProperty = DependencyProperty.Register(
                nameof(TextType),
                typeof(TextType),
                typeof(TextTypeIcon),
                new FrameworkPropertyMetadata(TextType.Grow, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(TextTypeIcon.OnValueChanged)));

            QuickAccessFillProperty = DependencyProperty.Register(
                nameof(QuickAccessFill),
                typeof(Brush),
                typeof(TextTypeIcon),
                new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(TextTypeIcon.OnValueChanged)));

            IsQuickAccessAboveProperty = DependencyProperty.Register(
                nameof(IsQuickAccessAbove),
                typeof(bool),
                typeof(TextTypeIcon),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(TextTypeIcon.OnValueChanged)));

            IsParentQuickAccessProperty = DependencyProperty.Register(
                nameof(IsParentQuickAccess),
                typeof(bool),
                typeof(TextTypeIcon),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(TextTypeIcon.OnValueChanged)));

            IsBoundProperty = DependencyProperty.Register(
                nameof(IsBound),
                typeof(bool),
                typeof(TextTypeIcon),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(TextTypeIcon.OnValueChanged)));

            // Lets a theme style keyed by the TextTypeIcon type apply instead of the style for the
            // base Shape type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextTypeIcon), new FrameworkPropertyMetadata(typeof(TextTypeIcon)));
        }

        public TextTypeIcon()
        {
            // Stretch.None keeps the returned IconSize square at its own size instead of scaling
            // it to the layout slot. The drawing is scaled by the brush instead.
            this.Stretch = Stretch.None;

            // Ancestors can only be reached once the element is in a tree, so the search for the
            // quick-access menu item and the Ribbon waits for Loaded.
            Loaded += TextTypeIcon_Loaded;
        }

        /// <summary>
        /// Loaded can run again after the icon is re-added to a tree. IsBound stops a second
        /// binding. Because the IsBound check comes before the last-iteration check, a bound icon
        /// never has IsParentQuickAccess cleared by a later walk.
        /// </summary>
        private void TextTypeIcon_Loaded(object sender, RoutedEventArgs e)
        {
            // The walk starts at the logical parent. If that is null while the icon is unbound,
            // every iteration returns at the null check except the last, which sets
            // IsParentQuickAccess to false.
            DependencyObject parent = Parent;

            try
            {
                // Becomes true when a QuickAccessMenuItem or a Ribbon is reached. Only a false
                // value at the twelfth iteration (x == 11) clears IsParentQuickAccess.
                bool success = false;
                // Walks at most 12 ancestors. Each step either binds a Ribbon, moves one level
                // up, or returns early. Returning from the lambda only skips that iteration, so
                // the remaining iterations still run and do nothing once IsBound or a null parent
                // holds.
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    // The walk goes on past the menu item, so a Ribbon higher up can still be
                    // bound in the same pass.
                    if (parent is QuickAccessMenuItem)
                    {
                        success = IsParentQuickAccess = true;

                        try
                        {
                            // A Control or a Grid steps to its logical Parent. Any other element
                            // steps to its visual parent.
                            if (parent is Control control)
                            {
                                parent = control.Parent;
                            }
                            else if (parent is Grid grid)
                            {
                                parent = grid.Parent;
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
                        // Binding to the Ribbon's ShowQuickAccessToolBarAboveRibbon property makes
                        // IsQuickAccessAbove follow it. Each change runs OnValueChanged, which
                        // re-renders with or without QuickAccessFill.
                        Binding binding = new Binding
                        {
                            Source = parent,
                            Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
                        };

                        SetBinding(IsQuickAccessAboveProperty, binding);
                        // Once this is set, every remaining iteration returns at the IsBound
                        // check, so the walk stops moving upward.
                        IsBound = true;
                        success = true;
                    }
                    else if (IsBound)
                        return;
                    else if (x == Enumerable.Range(0, 12).Max() && !success)
                        IsParentQuickAccess = false;
                    else if (parent == null)
                        return;
                    else
                    {
                        // Example: an icon placed in a Grid inside a Button starts at the Grid,
                        // steps to the Grid's Parent (the Button), then to the Button's logical
                        // Parent.
                        try
                        {
                            if (parent is Control control)
                            {
                                parent = control.Parent;
                            }
                            else if (parent is Grid grid)
                            {
                                parent = grid.Parent;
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
                });
            }
            catch
            {
                // Any exception from the walk lands here and marks the icon as not being in a
                // quick-access menu item. One example is VisualTreeHelper.GetParent given an
                // element that is not a Visual.
                IsParentQuickAccess = false;
            }
        }

        // Properties
        public double IconSize
        {
            // The size checks in DefiningGeometry compare with exactly 16, so 15.9 or 20 both get
            // the large sizes and offsets.
            get { return (double)this.GetValue(TextTypeIcon.IconSizeProperty); }
            set { this.SetValue(TextTypeIcon.IconSizeProperty, value); }
        }

        public Brush LineFill
        {
            get { return (Brush)this.GetValue(TextTypeIcon.LineFillProperty); }
            set { this.SetValue(TextTypeIcon.LineFillProperty, value); }
        }

        public TextType TextType
        {
            // A TextType value with no explicit test in DefiningGeometry falls through to the
            // final "A" glyph and the last size and offset choices.
            get { return (TextType)this.GetValue(TextTypeIcon.TextTypeProperty); }
            set { this.SetValue(TextTypeIcon.TextTypeProperty, value); }
        }

        public Brush QuickAccessFill
        {
            get { return (Brush)this.GetValue(TextTypeIcon.QuickAccessFillProperty); }
            set { this.SetValue(TextTypeIcon.QuickAccessFillProperty, value); }
        }

        public bool IsQuickAccessAbove
        {
            // Normally fed by the binding set in the Loaded handler. Setting a local value
            // replaces that binding.
            get { return (bool)this.GetValue(TextTypeIcon.IsQuickAccessAboveProperty); }
            set { this.SetValue(TextTypeIcon.IsQuickAccessAboveProperty, value); }
        }

        public bool IsParentQuickAccess
        {
            get { return (bool)this.GetValue(TextTypeIcon.IsParentQuickAccessProperty); }
            set { this.SetValue(TextTypeIcon.IsParentQuickAccessProperty, value); }
        }

        private bool IsBound
        {
            // The CLR wrapper is private, but IsBoundProperty is public, so the flag can still be
            // read or set through GetValue and SetValue.
            get { return (bool)this.GetValue(TextTypeIcon.IsBoundProperty); }
            set { this.SetValue(TextTypeIcon.IsBoundProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                // Besides returning the outline, this getter rebuilds the whole drawing and writes
                // it into Fill. The icon's look therefore depends on the getter running after each
                // property change.
                DrawingGroup drawingGroup = new DrawingGroup();
                // This first child spans the full IconSize square, so the drawing's bounds are
                // that square rather than the glyph's ink. With Stretch.Uniform on the brush, this
                // keeps the glyph offsets below in place. At IconSize 16 the rectangle is
                // (0,0,16,16).
                drawingGroup.Children.Add(new GeometryDrawing("#00FFFFFF".FromHexToBrush(), new Pen(null, 0), new RectangleGeometry(new Rect(0, 0, this.IconSize, this.IconSize))));

                // Picks text, font family, weight and size per TextType and icon size. Example:
                // Superscript at IconSize 16 gives "x" in Segoe UI SemiBold at 14, and at 32 gives
                // "X" in Segoe UI Normal at 24. The brush passed here does not colour the result,
                // since only the geometry built from this text is drawn.
                FormattedText formattedText = new FormattedText(
                        this.TextType == TextType.ChangeCase
                            ? "Aa"
                            : this.TextType == TextType.Italic
                                ? "I"
                                : this.TextType == TextType.Strikethrough
                                    ? "ab"
                                    : this.TextType == TextType.Bold
                                        ? "B"
                                        : this.TextType == TextType.Underline
                                            ? "U"
                                            : this.TextType == TextType.Superscript || this.TextType == TextType.Subscript
                                                ? this.IconSize == 16 ? "x" : "X"
                                                : "A",
                        CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        new Typeface(new FontFamily(this.TextType == TextType.Strikethrough ? @"Segoe UI" + (this.IconSize == 16 ? @"" : @" SemiLight") : this.TextType == TextType.Italic ? @"Times New Roman" : @"Segoe UI" + (this.TextType == TextType.ChangeCase ? @" SemiLight" : @"")), this.TextType == TextType.Italic ? FontStyles.Italic : FontStyles.Normal, this.TextType == TextType.Bold ? this.IconSize == 16 ? FontWeights.SemiBold : FontWeights.Bold : this.TextType == TextType.Subscript ? this.IconSize == 16 ? FontWeights.SemiBold : FontWeights.Normal : this.TextType == TextType.Superscript ? this.IconSize == 16 ? FontWeights.SemiBold : FontWeights.Normal : FontWeights.Normal, FontStretches.Normal),
                        this.TextType == TextType.Bold ? this.IconSize == 16 ? 12 : 24 : this.TextType == TextType.ChangeCase ? this.IconSize == 16 ? 12 : 24 : this.TextType == TextType.ClearFormatting ? this.IconSize == 16 ? 12 : 24 : this.TextType == TextType.Grow ? this.IconSize == 16 ? 18 : 24 : this.TextType == TextType.Italic ? this.IconSize == 16 ? 14 : 25 : this.TextType == TextType.Shrink ? this.IconSize == 16 ? 12 : 18 : this.TextType == TextType.Strikethrough ? this.IconSize == 16 ? 12 : 22 : this.TextType == TextType.Subscript ? this.IconSize == 16 ? 14 : 24 : this.TextType == TextType.Superscript ? this.IconSize == 16 ? 14 : 24 : this.IconSize == 16 ? 12 : 24,
                        this.LineFill);
                // BuildGeometry takes the text's top-left origin, so these points position the
                // glyph, and a negative Y lifts it. Example: Bold at 16 places a 12-size "B" at
                // (4.1, -0.84), while at 32 a 24-size "B" goes at (7.7, -1.5).
                Geometry geometry = formattedText.BuildGeometry(
                    this.TextType == TextType.Bold
                        ? this.IconSize == 16 ? new Point(4.1, -0.84) : new Point(7.7, -1.5)
                        : this.TextType == TextType.ChangeCase
                            ? this.IconSize == 16 ? new Point(1.375, -1) : new Point(2.875, -1.5)
                            : this.TextType == TextType.ClearFormatting
                                ? this.IconSize == 16 ? new Point(4.1, -0.84) : new Point(8.3, -1.5)
                                : this.TextType == TextType.Grow
                                    ? this.IconSize == 16 ? new Point(2.2, -5.12) : new Point(6.9, -1.5)
                                    : this.TextType == TextType.Italic
                                        ? this.IconSize == 16 ? new Point(5.28, -0.14) : new Point(10.4, 1.5)
                                        : this.TextType == TextType.Shrink
                                            ? this.IconSize == 16 ? new Point(4.1, 1.26) : new Point(10, 4.95)
                                            : this.TextType == TextType.Strikethrough
                                                ? this.IconSize == 16 ? new Point(1.375, 0.875) : new Point(4.1, 0.3)
                                                : this.TextType == TextType.Subscript
                                                    ? this.IconSize == 16 ? new Point(2.72, -3.58) : new Point(5.75, -1.5)
                                                    : this.TextType == TextType.Superscript
                                                        ? this.IconSize == 16 ? new Point(2.68, -1.9) : new Point(5.75, -1.5)
                                                        : this.IconSize == 16 ? new Point(3.9, -1) : new Point(7.7, -1.8));
                // The glyph uses QuickAccessFill only when the toolbar is above the Ribbon and the
                // icon sits in a quick-access menu item. Otherwise it uses LineFill.
                drawingGroup.Children.Add(new GeometryDrawing(this.IsQuickAccessAbove && IsParentQuickAccess ? this.QuickAccessFill : this.LineFill, new Pen(null, 0), geometry));

                // Grow and Shrink add a small blue chevron to the right of the glyph: an
                // up-pointing chevron for Grow and a down-pointing one for Shrink. The large
                // coordinates are roughly the small ones doubled, for example (11,2) becomes
                // (20,5).
                if (this.TextType == TextType.Grow || this.TextType == TextType.Shrink)
                {
                    // The figure is closed and filled, so its start point and seven points outline
                    // a half-unit-thick V. Example: Shrink at 16 runs (11,2), (11.5,2), (13.5,4),
                    // (15.5,2), (16,2), (16,2.5), (13.5,5), (11,2.5) and back to the start.
                    drawingGroup.Children.Add(new GeometryDrawing(this.IsQuickAccessAbove && IsParentQuickAccess ? this.QuickAccessFill : Brushes.DodgerBlue, new Pen(null, 0), new PathGeometry(new List<PathFigure>()
                    {
                        new PathFigure(this.TextType == TextType.Shrink
                            ? this.IconSize == 16 ? new Point(11, 2) : new Point(20, 5)
                            : this.IconSize == 16 ? new Point(11, 4.5) : new Point(20, 9.5), new List<PathSegment>()
                            {
                                new PolyLineSegment((Point[])(this.TextType == TextType.Shrink
                                    ? this.IconSize == 16
                                        ? new Point[7]
                                            {
                                                new Point(11.5, 2),
                                                new Point(13.5, 4),
                                                new Point(15.5, 2),
                                                new Point(16, 2),
                                                new Point(16, 2.5),
                                                new Point(13.5, 5),
                                                new Point(11, 2.5)
                                            }
                                        : new Point[7]
                                            {
                                                new Point(20.5, 5),
                                                new Point(24.5, 9),
                                                new Point(28.5, 5),
                                                new Point(29, 5),
                                                new Point(29, 5.5),
                                                new Point(24.5, 10),
                                                new Point(20, 5.5)
                                            }
                                    : this.IconSize == 16
                                        ? new Point[7]
                                            {
                                                new Point(13.5, 2),
                                                new Point(16, 4.5),
                                                new Point(16, 5),
                                                new Point(15.5, 5),
                                                new Point(13.5, 3),
                                                new Point(11.5, 5),
                                                new Point(11, 5)
                                            }
                                        : new Point[7]
                                            {
                                                new Point(24.5, 5),
                                                new Point(29, 9.5),
                                                new Point(29, 10),
                                                new Point(28.5, 10),
                                                new Point(24.5, 6),
                                                new Point(20.5, 10),
                                                new Point(20, 10)
                                            }), true)
                            }, true)
                    })));
                }
                else if (this.TextType == TextType.Subscript || this.TextType == TextType.Superscript)
                {
                    // The small "2" beside the letter is size 7 at IconSize 16 and size 10
                    // otherwise, in Segoe UI SemiBold.
                    FormattedText formattedText2 = new FormattedText(@"2", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(new FontFamily(@"Segoe UI"), FontStyles.Normal, FontWeights.SemiBold, FontStretches.Normal), this.IconSize == 16 ? 7 : 10, this.LineFill);
                    // Subscript sits low and Superscript sits high. At 16 both start at x 10.3,
                    // with y 4.42 for Subscript versus 0.1 for Superscript.
                    Geometry geometry2 = formattedText2.BuildGeometry(
                        this.TextType == TextType.Subscript
                            ? this.IconSize == 16 ? new Point(10.3, 4.42) : new Point(20.75, 16.5)
                            : this.IconSize == 16 ? new Point(10.3, 0.1) : new Point(20.75, 0.5));
                    // This accent defaults to DodgerBlue rather than LineFill. It switches to
                    // QuickAccessFill under the same condition as the glyph.
                    drawingGroup.Children.Add(new GeometryDrawing(this.IsQuickAccessAbove && IsParentQuickAccess ? this.QuickAccessFill : Brushes.DodgerBlue, new Pen(null, 0), geometry2));
                }
                else if (this.TextType == TextType.Underline)
                {
                    // Underline bar, one unit tall: at (4, 12.5) with width 8 for IconSize 16, and
                    // at (7, 26.5) with width 18 otherwise.
                    drawingGroup.Children.Add(new GeometryDrawing(this.IsQuickAccessAbove && IsParentQuickAccess ? this.QuickAccessFill : this.LineFill, new Pen(null, 0), new RectangleGeometry(this.IconSize == 16 ? new Rect(4, 12.5, 8, 1) : new Rect(7, 26.5, 18, 1))));
                }
                else if (this.TextType == TextType.Strikethrough)
                {
                    // Strike bar, one unit tall, across the full width: 16 wide at y 10 for
                    // IconSize 16, and 32 wide at y 17 otherwise.
                    drawingGroup.Children.Add(new GeometryDrawing(this.IsQuickAccessAbove && IsParentQuickAccess ? this.QuickAccessFill : this.LineFill, new Pen(null, 0), new RectangleGeometry(this.IconSize == 16 ? new Rect(0, 10, 16, 1) : new Rect(0, 17, 32, 1))));
                }
                else if (this.TextType == TextType.ClearFormatting)
                {
                    // The eraser is defined in a 32-unit space, and the TransformGroup applies its
                    // children in order, scale then translate. At 16 the point (32,12) becomes
                    // (8,3), then (16,11), so the eraser fills the lower-right quarter from 8 to
                    // 16. Otherwise scale 0.5 and shift 16 place it from 16 to 32. Its three fixed
                    // colours ignore QuickAccessFill.
                    drawingGroup.Children.Add(new DrawingGroup
                    {
                        Transform = new TransformGroup()
                        {
                            Children = new TransformCollection()
                            {
                                new ScaleTransform()
                                {
                                    ScaleX = this.IconSize == 16 ? 0.25 : 0.5,
                                    ScaleY = this.IconSize == 16 ? 0.25 : 0.5
                                },
                                new TranslateTransform()
                                {
                                    X = this.IconSize == 16 ? 8 : 16,
                                    Y = this.IconSize == 16 ? 8 : 16
                                }
                            }
                        },
                        Children = new DrawingCollection()
                        {
                            new GeometryDrawing(ColorExtensions.FromHexToBrush("#FFE05050"), new Pen(null, 0), new PathGeometry(new List<PathFigure>()
                            {
                                new PathFigure(new Point(32, 12), new List<PathSegment>()
                                {
                                    new PolyLineSegment(new Point[5]
                                    {
                                        new Point(20, 0),
                                        new Point(0, 20),
                                        new Point(12, 32),
                                        new Point(27, 17),
                                        new Point(30, 10)
                                    }, true)
                                }, true)
                            })),
                            new GeometryDrawing(ColorExtensions.FromHexToBrush("#FFF99F9F"), new Pen(null, 0), new PathGeometry(new List<PathFigure>()
                            {
                                new PathFigure(new Point(0, 20), new List<PathSegment>()
                                {
                                    new PolyLineSegment(new Point[4]
                                    {
                                        new Point(12, 32),
                                        new Point(15, 25),
                                        new Point(5, 15),
                                        new Point(0, 20)
                                    }, true)
                                }, true)
                            })),
                            new GeometryDrawing(ColorExtensions.FromHexToBrush("#FFE87B7B"), new Pen(null, 0), new PathGeometry(new List<PathFigure>()
                            {
                                new PathFigure(new Point(12, 32), new List<PathSegment>()
                                {
                                    new PolyLineSegment(new Point[4]
                                    {
                                        new Point(27, 17),
                                        new Point(30, 10),
                                        new Point(15, 25),
                                        new Point(12, 32)
                                    }, true)
                                }, true)
                            }))
                        }
                    });
                }

                // A frozen brush cannot be changed, so only an unfrozen DrawingBrush already in
                // Fill is reused, by swapping its Drawing.
                DrawingBrush drawingBrush = null;
                if (!(this.Fill is DrawingBrush) || this.Fill.IsFrozen)
                    drawingBrush = new DrawingBrush()
                    {
                        Drawing = drawingGroup,
                        Stretch = Stretch.Uniform
                    };
                else
                {
                    // Fill is an unfrozen DrawingBrush here. Any other brush type got a new brush
                    // above.
                    drawingBrush = (DrawingBrush)base.GetValue(Shape.FillProperty);
                    drawingBrush.Drawing = drawingGroup;
                }

                // Writes the brush as a local value, so it takes over from any Fill given by a
                // style. When the brush was reused, the same instance is written back.
                this.SetValue(Shape.FillProperty, drawingBrush);

                // The Shape fills this square with Fill, so the uniformly stretched DrawingBrush
                // shows the icon inside an area IconSize wide and IconSize tall.
                return new RectangleGeometry(new Rect(0, 0, this.IconSize, this.IconSize));
            }
        }
    }
}

/*
 * Draws a two-tone printer icon as a WPF Shape whose look changes when it sits in a Fluent Ribbon
 * quick access menu item and the quick access toolbar is shown above the ribbon. On Loaded the
 * icon walks up to twelve ancestors. It sets IsParentQuickAccess and binds IsQuickAccessAbove to
 * the ribbon's ShowQuickAccessToolBarAboveRibbon. Every registered property affects render and,
 * through OnValueChanged, invalidates the visual and raises PropertyChanged. DefiningGeometry then
 * builds the drawing for the current state, hands it out as a DrawingBrush in Fill, and returns
 * only a square of IconSize.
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
using Ribbon = Fluent.Ribbon;

namespace RibbonTests.Icons {
    /// <summary>
    /// Implements INotifyPropertyChanged alongside its dependency properties, so listeners get a
    /// PropertyChanged for every property change, including the private IsBound.
    /// </summary>
    public class PrinterIcon : Shape, INotifyPropertyChanged {
        public static readonly DependencyProperty LineFillProperty;
        public static readonly DependencyProperty LineFill2Property;
        public static readonly DependencyProperty QuickAccessFillProperty;
        public static readonly DependencyProperty IconSizeProperty;
        public static readonly DependencyProperty IsQuickAccessAboveProperty;
        public static readonly DependencyProperty IsParentQuickAccessProperty;
        public static readonly DependencyProperty IsBoundProperty;


        /// <summary>
        /// OnValueChanged passes the registered dependency property name explicitly. Because every
        /// property is registered with nameof, that name matches the CLR property name a caller
        /// would get from CallerMemberName.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every property redraws and raises PropertyChanged with the property's name.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((PrinterIcon)d).InvalidateVisual();
            ((PrinterIcon)d).OnPropertyChanged(e.Property.Name);
        }


        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (e.NewValue != null) {
                try {
                    DependencyObject p = VisualTreeHelper.GetParent((PrinterIcon)d);

                    bool success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x => {
                        if (p is QuickAccessMenuItem) success = ((PrinterIcon)d).IsParentQuickAccess = true;
                        else if (p is Ribbon && !((PrinterIcon)d).IsBound) {
                            Binding binding = new Binding();
                            binding.Source = p;
                            binding.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                            ((PrinterIcon)d).SetBinding(IsQuickAccessAboveProperty, binding);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success) ((PrinterIcon)d).IsParentQuickAccess = false;
                        else p = VisualTreeHelper.GetParent(p);

                    });
                }
                catch {
                    ((PrinterIcon)d).IsParentQuickAccess = false;
                }
            }
            ((PrinterIcon)d).InvalidateVisual();
            ((PrinterIcon)d).OnPropertyChanged(e.Property.Name);
        }


        static PrinterIcon() {
            // Every property uses AffectsRender and OnValueChanged, so any change reruns
            // DefiningGeometry on the next render, including a binding update of
            // IsQuickAccessAbove coming from the ribbon. Defaults are no line brushes, a white
            // QuickAccessFill and IconSize 16, which selects the 16-unit coordinate set.
            LineFillProperty = DependencyProperty.Register(nameof(LineFill), typeof(Brush), typeof(PrinterIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            LineFill2Property = DependencyProperty.Register(nameof(LineFill2), typeof(Brush), typeof(PrinterIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            QuickAccessFillProperty = DependencyProperty.Register(nameof(QuickAccessFill), typeof(Brush), typeof(PrinterIcon), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            IconSizeProperty = DependencyProperty.Register(nameof(IconSize), typeof(double), typeof(PrinterIcon), new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            IsQuickAccessAboveProperty = DependencyProperty.Register(nameof(IsQuickAccessAbove), typeof(bool), typeof(PrinterIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            IsParentQuickAccessProperty = DependencyProperty.Register(nameof(IsParentQuickAccess), typeof(bool), typeof(PrinterIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            IsBoundProperty = DependencyProperty.Register(nameof(IsBound), typeof(bool), typeof(PrinterIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            // Makes WPF look up an implicit style keyed by the PrinterIcon type rather than the
            // Shape style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PrinterIcon), new FrameworkPropertyMetadata(typeof(PrinterIcon)));
        }


        public PrinterIcon() {
            // Stretch.None keeps the shape from scaling its returned square to the available
            // space, so the drawing keeps its IconSize coordinates. The ancestor walk waits for
            // Loaded because Parent and the visual tree are only filled in once the icon is placed
            // in a tree.
            Stretch = Stretch.None;
            Loaded += PrinterIcon_Loaded;
        }

        private void PrinterIcon_Loaded(object sender, RoutedEventArgs e) {
            try {
                // Starts at the logical parent and takes one ancestor per step for twelve steps.
                // Example: icon, then QuickAccessMenuItem, then a few containers, then Ribbon.
                // Step 0 sets IsParentQuickAccess and climbs, the middle steps climb, the Ribbon
                // step binds, and the remaining steps do nothing.
                DependencyObject p = Parent;
                bool success = false;
                Enumerable.Range(0, 12).ToList().ForEach(x => {
                    // success records that a QuickAccessMenuItem or Ribbon was met, so the last
                    // step does not clear the flag.
                    if (p is QuickAccessMenuItem) {
                        success = IsParentQuickAccess = true;
                        try {
                            // Controls and grids are climbed through their logical Parent and
                            // anything else through its visual parent. If the first lookup throws,
                            // the visual parent is tried instead.
                            if (p is Control pC) {
                                p = pC.Parent;
                            }
                            else if (p is Grid pG) {
                                p = pG.Parent;
                            }
                            else p = VisualTreeHelper.GetParent(p);
                        }
                        catch {
                            p = VisualTreeHelper.GetParent(p);
                        }

                    }
                    else if (p is Ribbon && !IsBound) {
                        Binding binding = new Binding();
                        binding.Source = p;
                        binding.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                        SetBinding(IsQuickAccessAboveProperty, binding);
                        IsBound = true;
                        success = true;
                    }
                    else if (IsBound) { }
                    else if (x == Enumerable.Range(0, 12).Max() && !success) IsParentQuickAccess = false;
                    else {
                        // Returning only ends this step of the ForEach. Later steps arrive here
                        // again with p still null until the last one.
                        if (p == null) return;
                        try {
                            if (p is Control pC) {
                                p = pC.Parent;
                            }
                            else if (p is Grid pG) {
                                p = pG.Parent;
                            }
                            else p = VisualTreeHelper.GetParent(p);
                        }
                        catch {
                            p = VisualTreeHelper.GetParent(p);
                        }
                    }
                });
            }
            catch {
                // A failure anywhere in the walk clears IsParentQuickAccess but leaves any binding
                // already made in place.
                IsParentQuickAccess = false;
            }
        }


        public Brush LineFill {
            get => (Brush)GetValue(LineFillProperty);
            set => SetValue(LineFillProperty, value);
        }

        public Brush LineFill2 {
            get => (Brush)GetValue(LineFill2Property);
            set => SetValue(LineFill2Property, value);
        }

        public double IconSize {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        public Brush QuickAccessFill {
            get => (Brush)GetValue(QuickAccessFillProperty);
            set => SetValue(QuickAccessFillProperty, value);
        }

        /// <summary>
        /// Normally driven by the binding set up in the Loaded walk. It only changes the drawing
        /// together with IsParentQuickAccess.
        /// </summary>
        public bool IsQuickAccessAbove {
            get => (bool)GetValue(IsQuickAccessAboveProperty);
            set => SetValue(IsQuickAccessAboveProperty, value);
        }
        public bool IsParentQuickAccess {
            get => (bool)GetValue(IsParentQuickAccessProperty);
            set => SetValue(IsParentQuickAccessProperty, value);
        }
        /// <summary>
        /// Private, but still a dependency property with AffectsRender, so setting it also triggers
        /// a redraw and a PropertyChanged.
        /// </summary>
        private bool IsBound {
            get => (bool)GetValue(IsBoundProperty);
            set => SetValue(IsBoundProperty, value);
        }


        protected override Geometry DefiningGeometry {
            get {
                // Rebuilt on every call from the current property values; nothing from the
                // previous drawing is kept.
                DrawingGroup imageDrawing = new DrawingGroup();

                // An IconSize of exactly 16 picks the first point of each pair, for example a body
                // outline running (4,0), (12,0), (12,5), (16,5) on a 16-unit grid. Any other
                // value, such as 32, picks the second set, whose points reach 30.
                List<PathFigure> printerUpper = new List<PathFigure>() { new PathFigure(IconSize == 16 ? new Point(4, 0) : new Point(8, 2), new List<PathSegment>() { new PolyLineSegment(new List<Point>() { IconSize == 16 ? new Point(12, 0) : new Point(24, 2), IconSize == 16 ? new Point(12, 5) : new Point(24, 12), IconSize == 16 ? new Point(16, 5) : new Point(30, 12), IconSize == 16 ? new Point(16, 12) : new Point(30, 25), IconSize == 16 ? new Point(12, 12) : new Point(24, 25), IconSize == 16 ? new Point(12, 16) : new Point(24, 30), IconSize == 16 ? new Point(4, 16) : new Point(8, 30), IconSize == 16 ? new Point(4, 12) : new Point(8, 25), IconSize == 16 ? new Point(0, 12) : new Point(2, 25), IconSize == 16 ? new Point(0, 5) : new Point(2, 12), IconSize == 16 ? new Point(4, 5) : new Point(8, 12) }, true) }, true) };

                PathFigure printerPaper = new PathFigure(IconSize == 16 ? new Point(5, 1) : new Point(9, 3), new List<PathSegment>() { new PolyLineSegment(new List<Point>() { IconSize == 16 ? new Point(11, 1) : new Point(23, 3), IconSize == 16 ? new Point(11, 5) : new Point(23, 12), IconSize == 16 ? new Point(5, 5) : new Point(9, 12), IconSize == 16 ? new Point(5, 6) : new Point(9,13), IconSize == 16 ? new Point(15, 6) : new Point(29, 13), IconSize == 16 ? new Point(15, 11) : new Point(29, 24), IconSize == 16 ? new Point(12, 11) : new Point(24, 24), IconSize == 16 ? new Point(12, 10) : new Point(24, 19), IconSize == 16 ? new Point(5, 10) : new Point(9, 19), IconSize == 16 ? new Point(5, 11) : new Point(9, 20), IconSize == 16 ? new Point(11, 11) : new Point(23, 20), IconSize == 16 ? new Point(11, 15) : new Point(23, 29), IconSize == 16 ? new Point(5, 15) : new Point(9, 29), IconSize == 16 ? new Point(5, 10) : new Point(9, 19), IconSize == 16 ? new Point(4, 10) : new Point(8, 19), IconSize == 16 ? new Point(4, 11) : new Point(8, 24), IconSize == 16 ? new Point(1, 11) : new Point(3, 24), IconSize == 16 ? new Point(1, 8) : new Point(3, 16), IconSize == 16 ? new Point(3, 8) : new Point(6, 16), IconSize == 16 ? new Point(3, 7) : new Point(6,14), IconSize == 16 ? new Point(2, 7) : new Point(4, 14), IconSize == 16 ? new Point(2, 8) : new Point(4, 16), IconSize == 16 ? new Point(1, 8) : new Point(3, 16), IconSize == 16 ? new Point(1, 6) : new Point(3, 13), IconSize == 16 ? new Point(5, 6) : new Point(9, 13)}, true) }, true);
                // PathGeometry fills with the EvenOdd rule by default. With the paper figure in
                // the same geometry as the body, their overlap is cut out, so a single
                // QuickAccessFill brush still shows the paper detail.
                if (IsQuickAccessAbove && IsParentQuickAccess) printerUpper.Add(printerPaper);


                // A transparent square from 0,0 to IconSize keeps the drawing's bounds at the full
                // icon. The brush therefore positions the figures by their own coordinates rather
                // than by their tighter outline.
                imageDrawing.Children.Add(new GeometryDrawing("#00FFFFFF".FromHexToBrush(), new Pen(null, 0), new RectangleGeometry(new Rect(0, 0, IconSize, IconSize))));

                imageDrawing.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, new Pen(null, 0), new PathGeometry(printerUpper)));
                // Outside the quick-access-above state, the paper is drawn as a second layer over
                // the body in LineFill2.
                if (!IsQuickAccessAbove || !IsParentQuickAccess) imageDrawing.Children.Add(new GeometryDrawing(LineFill2, new Pen(null, 0), new PathGeometry(new List<PathFigure>() { printerPaper })));



                // The drawing is delivered through Fill rather than returned as geometry; the
                // returned rectangle only gives the shape its IconSize bounds. A Fill of another
                // brush type set from outside, or a frozen one, is replaced by a new brush.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen) SetValue(FillProperty, new DrawingBrush() {
                    Drawing = imageDrawing,
                    Stretch = Stretch.None,
                });
                else {
                    // An unfrozen DrawingBrush already in Fill is reused and only gets the new
                    // drawing.
                    DrawingBrush fill = (DrawingBrush)GetValue(FillProperty);
                    fill.Drawing = imageDrawing;
                    SetValue(FillProperty, fill);
                }

                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }

        }


    }

}

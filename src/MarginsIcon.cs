/*
 * Draws a page-margins icon as a WPF Shape: DefiningGeometry builds a square, an outer page, an
 * inner page and a margin outline, paints them into a DrawingGroup that becomes the shape's Fill,
 * and returns the square as the shape's geometry. The registered dependency properties all use
 * OnValueChanged, which redraws the icon and raises PropertyChanged. After loading, the icon walks
 * up its parents to learn whether it sits in a Fluent QuickAccessMenuItem and to bind
 * IsQuickAccessAbove to an ancestor Ribbon. Only when both of those flags are true does the
 * drawing switch to the ring-shaped QuickAccessFill style.
 */
using Microsoft.Win32;
using RibbonTests.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace RibbonTests.Icons
{
    /// <summary>
    /// Implements INotifyPropertyChanged beside the dependency properties, so bindings that listen
    /// to PropertyChanged see every change that OnValueChanged reports.
    /// </summary>
    public class MarginsIcon : System.Windows.Shapes.Shape, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Brush for the outer page in the normal mode; it defaults to null, which leaves that part
        /// unpainted until a value is set.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty = DependencyProperty.Register(
          "LineFill", typeof(Brush), typeof(MarginsIcon),
          new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Brush for the inner page, drawn only in the normal mode; it also defaults to null.
        /// </summary>
        public static readonly DependencyProperty LineFill2Property = DependencyProperty.Register(
          "LineFill2", typeof(Brush), typeof(MarginsIcon),
          new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Defaults to 16, the one value that selects the small coordinate set in DefiningGeometry.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register(
          "IconSize", typeof(double), typeof(MarginsIcon),
          new FrameworkPropertyMetadata((double)16, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Defaults to White and replaces both LineFill and the DodgerBlue outline when
        /// IsQuickAccessAbove and IsParentQuickAccess are both true.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty = DependencyProperty.Register(
          "QuickAccessFill", typeof(Brush), typeof(MarginsIcon),
          new FrameworkPropertyMetadata(System.Windows.Media.Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Normally not set by hand: the Loaded walk binds it to an ancestor Ribbon's
        /// ShowQuickAccessToolBarAboveRibbon property.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty = DependencyProperty.Register(
          "IsQuickAccessAbove", typeof(bool), typeof(MarginsIcon),
          new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Set by the parent walks, true when a QuickAccessMenuItem is found above the icon and
        /// false when the walk fails or throws.
        /// </summary>
        public static readonly DependencyProperty IsParentQuickAccessProperty = DependencyProperty.Register(
          "IsParentQuickAccess", typeof(bool), typeof(MarginsIcon),
          new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Guards the Ribbon binding so that it is made once; because it uses OnValueChanged,
        /// setting it also redraws the icon and raises PropertyChanged.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty = DependencyProperty.Register(
          "IsBound", typeof(bool), typeof(MarginsIcon),
          new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// CallerMemberName supplies the calling member's name when no name is passed;
        /// OnValueChanged always passes the dependency property's name instead.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every registered property uses this callback, so any change to a colour, size or
        /// quick-access flag redraws the icon through DefiningGeometry. The PropertyChanged name is
        /// the name of the property that changed.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MarginsIcon)d).InvalidateVisual();
            ((MarginsIcon)d).OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Walks at most twelve visual ancestors with VisualTreeHelper.GetParent, looking for a
        /// QuickAccessMenuItem or a Ribbon, then redraws and raises PropertyChanged whether or not
        /// a walk ran.
        /// </summary>
        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null new value skips the walk, but the redraw and notification below still happen.
            if (e.NewValue != null)
            {
                try
                {
                    // Any exception in the walk, including one from GetParent, lands in the catch,
                    // which sets IsParentQuickAccess to false.
                    var parent = VisualTreeHelper.GetParent((MarginsIcon)d);

                    var success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        if (parent as Fluent.QuickAccessMenuItem != null)
                        {
                            // The chained assignment sets both the local success flag and the
                            // property to true.
                            success = ((MarginsIcon)d).IsParentQuickAccess = true;
                        }
                        else if (parent as Fluent.Ribbon != null && !((MarginsIcon)d).IsBound)
                        {
                            var binding = new System.Windows.Data.Binding();
                            binding.Source = parent;
                            binding.Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                            ((MarginsIcon)d).SetBinding(MarginsIcon.IsQuickAccessAboveProperty, binding);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && success != true)
                        {
                            ((MarginsIcon)d).IsParentQuickAccess = false;
                        }
                        else
                            parent = VisualTreeHelper.GetParent(parent);
                    });
                }
                catch
                {
                    ((MarginsIcon)d).IsParentQuickAccess = false;
                }
            }
            ((MarginsIcon)d).InvalidateVisual();
            ((MarginsIcon)d).OnPropertyChanged(e.Property.Name);
        }


        /// <summary>
        /// Overriding DefaultStyleKey lets a theme style keyed on the MarginsIcon type apply to it
        /// instead of the Shape style.
        /// </summary>
        static MarginsIcon()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
              typeof(MarginsIcon), new FrameworkPropertyMetadata(typeof(MarginsIcon)));
        }

        public MarginsIcon()
        {
            // With Stretch.None, Shape does not scale the returned square to the element's size,
            // so IconSize sets the drawn size.
            Stretch = Stretch.None;
            // The parent walk has to wait for Loaded, because before that the element has no
            // parents to search.
            this.Loaded += MarginsIcon_Loaded;
        }

        /// <summary>
        /// Climbs up to twelve levels from the logical Parent. Control and Grid move on through
        /// their logical Parent; anything else moves through VisualTreeHelper.GetParent. A return
        /// inside the ForEach lambda ends only that iteration, so the loop always runs all twelve
        /// steps.
        /// </summary>
        private void MarginsIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var parent = this.Parent;

                var success = false;
                // Branch order matters: a QuickAccessMenuItem is checked before the Ribbon, and
                // the final-iteration check comes before the null check. Example: with parent
                // already null and success false, x=11 still reaches the final-iteration branch
                // and sets IsParentQuickAccess to false.
                Enumerable.Range(0, 12).ToList().ForEach(x => {
                    if (parent as Fluent.QuickAccessMenuItem != null)
                    {
                        // After marking the item, the walk keeps climbing so that a Ribbon higher
                        // up can still be bound in a later iteration.
                        success = IsParentQuickAccess = true;
                        try
                        {
                            if (parent as System.Windows.Controls.Control != null)
                            {
                                parent = (parent as System.Windows.Controls.Control).Parent;
                            }
                            else if (parent as System.Windows.Controls.Grid != null)
                            {
                                parent = (parent as System.Windows.Controls.Grid).Parent;
                            }
                            else
                            {
                                parent = VisualTreeHelper.GetParent(parent);
                            }
                        }
                        catch
                        {
                            // If this second GetParent call throws as well, the exception escapes
                            // to the outer catch.
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                    }
                    else if (parent as Fluent.Ribbon != null && !IsBound)
                    {
                        var binding = new System.Windows.Data.Binding();
                        binding.Source = parent;
                        binding.Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                        SetBinding(IsQuickAccessAboveProperty, binding);
                        // Once IsBound is true, every later iteration takes the IsBound branch and
                        // does nothing. A later Loaded event also finds IsBound true and leaves
                        // the existing binding in place.
                        IsBound = true;
                        success = true;
                    }
                    else if (IsBound)
                    {
                        // Ends only the current iteration; the remaining values of x come back
                        // here.
                        return;
                    }
                    else if (x == Enumerable.Range(0, 12).Max() && success != true)
                    {
                        // Reached on the twelfth step (x=11) when neither a QuickAccessMenuItem
                        // nor a Ribbon was found.
                        IsParentQuickAccess = false;
                    }
                    else if (parent == null)
                    {
                        // The top of the tree has been passed, so this iteration does nothing;
                        // later ones also stop here until the final-iteration branch runs.
                        return;
                    }
                    else
                    {
                        try
                        {
                            if (parent as System.Windows.Controls.Control != null)
                            {
                                parent = (parent as System.Windows.Controls.Control).Parent;
                            }
                            else if (parent as System.Windows.Controls.Grid != null)
                            {
                                parent = (parent as System.Windows.Controls.Grid).Parent;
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
                // A failure anywhere in the walk counts as not being inside the quick-access menu.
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

        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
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
        /// It has no access modifier, so it is private; only the Loaded handler sets it.
        /// </summary>
        bool IsBound
        {
            get => (bool)GetValue(IsBoundProperty);
            set => SetValue(IsBoundProperty, value);
        }
        /// <summary>
        /// Each read rebuilds the whole picture and writes it into Fill, then returns the IconSize
        /// square. The square is the shape's geometry, and the drawing brush paints the visible
        /// parts inside it.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                // A null brush with zero thickness draws no outline around the parts.
                var pen = new Pen(null, 0);
                var drawingGroup = new DrawingGroup();
                // Index 0 is the full square, 1 the outer page, 2 the inner page and 3 the
                // margin outline. An IconSize of exactly 16 selects the small coordinates. Any
                // other value selects the large ones, which reach x=28 and y=30, so they are laid
                // out for a larger square whatever IconSize is.
                var geometries = new List<Geometry>
                {
                    new RectangleGeometry(new Rect(0, 0, IconSize, IconSize)),
                    new RectangleGeometry(IconSize == 16 ? new Rect(1, 0, 13, 16) : new Rect(5, 2, 23, 28)),
                    new RectangleGeometry(IconSize == 16 ? new Rect(2, 1, 11, 14) : new Rect(6, 3, 21, 26)),
                    new PathGeometry(
                        new List<PathFigure>() { new PathFigure(IconSize == 16 ? new Point(4, 1) : new Point(10, 3),
                        new List<PathSegment>() { new PolyLineSegment(new List<Point>()
                        {
                            IconSize == 16 ? new Point(5,1) : new Point(11,3),
                            IconSize == 16 ? new Point(5,3) : new Point(11,7),
                            IconSize == 16 ? new Point(10,3) : new Point(22,7),
                            IconSize == 16 ? new Point(10,1) : new Point(22,3),
                            IconSize == 16 ? new Point(11,1) : new Point(23,3),
                            IconSize == 16 ? new Point(11,3) : new Point(23,7),
                            IconSize == 16 ? new Point(13,3) : new Point(27,7),
                            IconSize == 16 ? new Point(13,4) : new Point(27,8),
                            IconSize == 16 ? new Point(5,4) : new Point(11,8),
                            IconSize == 16 ? new Point(5,12) : new Point(11,24),
                            IconSize == 16 ? new Point(10,12) : new Point(22,24),
                            IconSize == 16 ? new Point(10,4) : new Point(22,8),
                            IconSize == 16 ? new Point(11,4) : new Point(23,8),
                            IconSize == 16 ? new Point(11,12) : new Point(23,24),
                            IconSize == 16 ? new Point(13,12) : new Point(27,24),
                            IconSize == 16 ? new Point(13,13) : new Point(27,25),
                            IconSize == 16 ? new Point(11,13) : new Point(23,25),
                            IconSize == 16 ? new Point(11,15) : new Point(23,29),
                            IconSize == 16 ? new Point(10,15) : new Point(22,29),
                            IconSize == 16 ? new Point(10,13) : new Point(22,25),
                            IconSize == 16 ? new Point(5,13) : new Point(11,25),
                            IconSize == 16 ? new Point(5,15) : new Point(11,29),
                            IconSize == 16 ? new Point(4,15) : new Point(10,29),
                            IconSize == 16 ? new Point(4,13) : new Point(10,25),
                            IconSize == 16 ? new Point(2,13) : new Point(6,25),
                            IconSize == 16 ? new Point(2,12) : new Point(6,24),
                            IconSize == 16 ? new Point(4,12) : new Point(10,24),
                            IconSize == 16 ? new Point(4,4) : new Point(10,8),
                            IconSize == 16 ? new Point(2,4) : new Point(6,8),
                            IconSize == 16 ? new Point(2,3) : new Point(6,7),
                            IconSize == 16 ? new Point(4,3) : new Point(10,7)},
                        true)}, true)})
                };
                // Quick-access mode cuts the inner page out of the outer page. Example: with
                // IconSize 16, Rect(1,0,13,16) minus Rect(2,1,11,14) leaves a frame one unit wide
                // on each side.
                if (IsQuickAccessAbove && IsParentQuickAccess)
                    geometries[1] = new CombinedGeometry(GeometryCombineMode.Exclude, geometries[1], geometries[2]);

                // The full square is drawn first so that the drawing's bounds always cover the
                // whole square; the Uniform brush then keeps the other parts in their places
                // within it. Its brush comes from a hex string through the FromHexToBrush
                // extension.
                drawingGroup.Children.Add(new GeometryDrawing("#00FFFFFF".FromHexToBrush(1), pen, geometries[0]));
                // The outer page or ring uses QuickAccessFill in quick-access mode and LineFill
                // otherwise.
                drawingGroup.Children.Add(
                   new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill, pen, geometries[1]));
                // The inner page only gets its own fill in the normal mode. In the plain mode it
                // is already a hole in geometries[1].
                if (!IsQuickAccessAbove || !IsParentQuickAccess)
                    drawingGroup.Children.Add(new GeometryDrawing(LineFill2, pen, geometries[2]));
                // The margin outline is fixed to DodgerBlue in the normal mode, whatever LineFill
                // and LineFill2 are set to.
                drawingGroup.Children.Add(new GeometryDrawing(
                    IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : System.Windows.Media.Brushes.DodgerBlue, pen, geometries[3]));

                // A Fill that is already an unfrozen DrawingBrush is reused; any other Fill is
                // replaced by a new brush. Reusing it keeps any properties set on the existing
                // brush and replaces only its drawing.
                DrawingBrush drawingBrush = null;
                // A frozen brush cannot be changed, so a frozen DrawingBrush is treated like any
                // other Fill and replaced.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen)
                    drawingBrush = new DrawingBrush { Drawing = drawingGroup, Stretch = Stretch.Uniform };
                else
                {
                    // Reading FillProperty here gives the same brush that Fill returned in the
                    // check above.
                    drawingBrush = (DrawingBrush)GetValue(System.Windows.Shapes.Shape.FillProperty);
                    drawingBrush.Drawing = drawingGroup;
                }
                // Writing Fill inside the getter keeps the picture and the returned geometry in
                // step each time WPF reads DefiningGeometry.
                SetValue(System.Windows.Shapes.Shape.FillProperty, drawingBrush);

                // Returning the whole square, not a part, makes the shape's bounds match the
                // IconSize square in both modes.
                return geometries[0];
            }
        }
    }
}

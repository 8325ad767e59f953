/*
 * Draws a right-pointing arrow icon as a WPF Shape whose geometry is a plain IconSize square and
 * whose look comes from a DrawingBrush that DefiningGeometry builds and writes into Fill. Every
 * dependency property is registered with AffectsRender and the shared OnValueChanged callback,
 * which requests a new render and raises PropertyChanged under the property's name. When the icon
 * loads, it climbs up to twelve ancestors to learn whether it sits in a QuickAccessMenuItem and to
 * bind IsQuickAccessAbove to the nearest Ribbon's ShowQuickAccessToolBarAboveRibbon. Only when
 * both flags are true is the arrow painted with QuickAccessFill instead of its fixed hex color.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Fluent;
using RibbonTests.ExtensionMethods;

namespace RibbonTests.Icons
{
    /// <summary>
    /// Implements INotifyPropertyChanged alongside its dependency properties, so plain
    /// PropertyChanged subscribers also see each change.
    /// </summary>
    public class GoToIcon : Shape, INotifyPropertyChanged
    {
        /// <summary>
        /// When called without an argument, CallerMemberName supplies the calling member's name,
        /// but the callbacks here always pass the dependency property's name instead.
        /// </summary>
        protected void OnPropertyChanged(
    [System.Runtime.CompilerServices.CallerMemberName] string name = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Shared change callback for all five properties: it requests a new render so the drawing
    /// reflects the new value, then forwards the change as PropertyChanged under the registered
    /// name, for example "IconSize".
    /// </summary>
    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        GoToIcon icon = (GoToIcon)d;
        icon.InvalidateVisual();
        icon.OnPropertyChanged(e.Property.Name);
    }

    /// <summary>
    /// Edge length of the square icon, default 16. Exactly 16 selects the small coordinate set in
    /// DefiningGeometry; any other value selects the large set, whose points reach 29.75 and so fit
    /// a 32 square.
    /// </summary>
    public static readonly DependencyProperty IconSizeProperty =
      DependencyProperty.Register("IconSize", typeof(double), typeof(GoToIcon),
        new FrameworkPropertyMetadata((double)16,
          FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

    /// <summary>
    /// Brush for the arrow used only while both IsQuickAccessAbove and IsParentQuickAccess are
    /// true; white by default.
    /// </summary>
    public static readonly DependencyProperty QuickAccessFillProperty = DependencyProperty.Register(
        "QuickAccessFill", typeof(Brush), typeof(GoToIcon),
        new FrameworkPropertyMetadata(Brushes.White,
        FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

    /// <summary>
    /// Follows the Ribbon's ShowQuickAccessToolBarAboveRibbon once the Loaded walk binds it; false
    /// until then.
    /// </summary>
    public static readonly DependencyProperty IsQuickAccessAboveProperty = DependencyProperty.Register("IsQuickAccessAbove",
            typeof(bool), typeof(GoToIcon),
        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender
        , OnValueChanged));

    /// <summary>
    /// Set true by the Loaded walk when a QuickAccessMenuItem is among the ancestors, and set false
    /// when the last step has found none or the walk throws.
    /// </summary>
    public static readonly DependencyProperty IsParentQuickAccessProperty = DependencyProperty.Register(
        "IsParentQuickAccess", typeof(bool), typeof(GoToIcon),
        new FrameworkPropertyMetadata(false,
        FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));


    /// <summary>
    /// Marks that the Ribbon binding has been made, so later steps of the walk neither bind again
    /// nor climb any further.
    /// </summary>
    public static readonly DependencyProperty IsBoundProperty = DependencyProperty.Register("IsBound",
            typeof(bool), typeof(GoToIcon),
        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender
        , OnValueChanged));

    /// <summary>
    /// Static callback with the same ancestor checks as the Loaded handler, but starting from the
    /// visual parent; whatever the checks do, it ends by re-rendering and raising PropertyChanged
    /// like OnValueChanged.
    /// </summary>
    private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue != null)
        {
            try
            {
                var parent = VisualTreeHelper.GetParent(d);

                bool success = false;

                Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                    if (parent is QuickAccessMenuItem)
                    {
                        success = ((GoToIcon)d).IsParentQuickAccess = true;
                    }
                    else if (parent is Ribbon && !((GoToIcon)d).IsBound)
                    {
                        Binding binding = new Binding
                        {
                            Source = parent,
                            Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty),
                        };
                        ((GoToIcon)d).SetBinding(IsQuickAccessAboveProperty, binding);
                    }
                    else if(x == Enumerable.Range(0, 12).Max() && !success)
                    {
                        ((GoToIcon)d).IsParentQuickAccess = false;
                    }
                    else
                    {
                        parent = VisualTreeHelper.GetParent(parent);
                    }
                });
            }
            catch
            {
                ((GoToIcon)d).IsParentQuickAccess = false;
            }
        }
        ((GoToIcon)d).InvalidateVisual();
        ((GoToIcon)d).OnPropertyChanged(e.Property.Name);
    }

    /// <summary>
    /// Points DefaultStyleKey at this type, so a style keyed on GoToIcon is the one looked up for
    /// it.
    /// </summary>
    static GoToIcon()
    {
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(GoToIcon),
          new FrameworkPropertyMetadata(typeof(GoToIcon)));
    }
    public GoToIcon()
    { 
        // Stretch None keeps the Shape from scaling the IconSize square, so drawing coordinates
        // map one to one onto the element.
        Stretch = System.Windows.Media.Stretch.None;
        // The ancestor walk waits for Loaded because Parent is not yet set while the constructor
        // runs.
        this.Loaded += GoToIcon_Loaded;
    }

    /// <summary>
    /// Climbs from the logical Parent for up to twelve steps, x from 0 to 11, moving through
    /// FrameworkElement.Parent for Controls and Grids and through the visual parent otherwise. A
    /// return inside the lambda only ends that step; ForEach still runs all twelve.
    /// </summary>
    private void GoToIcon_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            var parent = Parent;

            // Records whether a QuickAccessMenuItem or Ribbon was reached; if it is still false on
            // the step with x == 11, IsParentQuickAccess is cleared.
            bool success = false;

            Enumerable.Range(0, 12).ToList().ForEach(x =>
            {
                if (parent is QuickAccessMenuItem)
                {
                    // Being inside a QuickAccessMenuItem sets the flag, and the walk keeps
                    // climbing so that a Ribbon further up can still be bound.
                    success = IsParentQuickAccess = true;
                    try
                    {
                        if(parent is System.Windows.Controls.Control)
                        {
                            parent = ((System.Windows.Controls.Control)parent).Parent;
                        }
                        else if (parent is System.Windows.Controls.Grid)
                        {
                            parent = ((System.Windows.Controls.Grid)parent).Parent;
                        }
                        else
                        {
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                    }
                    catch
                    {
                        // If reading the logical parent throws, the visual parent is tried
                        // instead; an exception from that as well ends the whole walk in the outer
                        // catch.
                        parent = VisualTreeHelper.GetParent(parent);
                    }
                }
                else if (parent is Ribbon && !IsBound)
                {
                    // From here on IsQuickAccessAbove follows the Ribbon's setting, and each
                    // change to it runs OnValueChanged and redraws the arrow.
                    Binding binding = new Binding
                    {
                        Source = parent,
                        Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty),
                    };
                    SetBinding(IsQuickAccessAboveProperty, binding);
                    // parent is not advanced in this branch, so every later step sees the same
                    // Ribbon with IsBound true and returns at once.
                    IsBound = true;
                    success = true;
                }
                else
                {
                    if (IsBound)
                    {
                        return;
                    }
                    // Example: an icon outside any Ribbon or quick access item climbs until parent
                    // is null; the step with x == 11 still reaches this check before the null test
                    // and clears IsParentQuickAccess.
                    if (x == Enumerable.Range(0, 12).Max() && !success)
                    {
                        IsParentQuickAccess = false;
                    }
                    else
                    {
                        // A null parent means the top of the tree was reached; each remaining step
                        // returns here until the final step's check above.
                        if (parent == null)
                        {
                            return;
                        }
                        try
                        {
                            if (parent is System.Windows.Controls.Control)
                            {
                                parent = ((System.Windows.Controls.Control)parent).Parent;
                            }
                            else if (parent is System.Windows.Controls.Grid)
                            {
                                parent = ((System.Windows.Controls.Grid)parent).Parent;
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
                }
            });
        }
        catch
        {
            // An exception anywhere in the walk, the binding included, leaves the icon treated as
            // not inside a quick access item.
            IsParentQuickAccess = false;
        }
    }

    public double IconSize
    {
      get
      {
        return (double)GetValue(IconSizeProperty);
      }
      set
      {
        SetValue(IconSizeProperty, value);
      }
    }

    public Brush QuickAccessFill
    {
        get
        {
            return (Brush)GetValue(QuickAccessFillProperty);
        }
        set
        {
            SetValue(QuickAccessFillProperty, value);
        }
    }

    public bool IsQuickAccessAbove
    {
        get
        {
            return (bool)GetValue(IsQuickAccessAboveProperty);
        }
        set
        {
            SetValue(IsQuickAccessAboveProperty, value);
        }
    }

    public bool IsParentQuickAccess
    {
        get
        {
            return (bool)GetValue(IsParentQuickAccessProperty);
        }
        set
        {
            SetValue(IsParentQuickAccessProperty, value);
        }
    }

    /// <summary>
    /// Private wrapper, so only this class reads or sets the flag, even though its dependency
    /// property field is public.
    /// </summary>
    private bool IsBound
    {
        get
        {
            return (bool)GetValue(IsBoundProperty);
        }
        set
        {
            SetValue(IsBoundProperty, value);
        }
    }

    protected override Geometry DefiningGeometry
    {
      get
      {
                // Builds the icon drawing and stores it in Fill as a side effect, then returns
                // only the IconSize square, which the Shape fills with that brush.
                var group = new DrawingGroup();
                // A fully transparent square from (0,0) to (IconSize,IconSize) makes the drawing's
                // bounds span the whole icon, so with Stretch None the arrow keeps its offset
                // inside the square.
                group.Children.Add(new GeometryDrawing("#00FFFFFF".FromHexToBrush(), new Pen(null, 0), new RectangleGeometry(new Rect(0, 0, IconSize, IconSize))));

                // The arrow is one closed polygon drawn with a null, zero-width Pen, so it has no
                // outline. At size 16 the shaft runs from x 3 to 11 between y 8 and 9, and the
                // head's tip is at (12.75, 8.5).
                group.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : "#FF1E8BCD".FromHexToBrush(), new Pen(null, 0), new PathGeometry(new List<PathFigure>()
                {
                    new PathFigure(IconSize == 16 ? new Point(3, 9) : new Point(2, 17), new List<PathSegment>()
                    {
                        new PolyLineSegment(new List<Point>()
                        {
                            IconSize == 16 ? new Point(11, 9) : new Point(28, 17),
                            IconSize == 16 ? new Point(8, 12) : new Point(20, 25),
                            IconSize == 16 ? new Point(8.75, 12.75) : new Point(20.75, 25.75),
                            IconSize == 16 ? new Point(12.75, 8.5) : new Point(29.75, 16.5),
                            IconSize == 16 ? new Point(8.75, 4.25) : new Point(20.75, 7.25),
                            IconSize == 16 ? new Point(8, 5) : new Point(20, 8),
                            IconSize == 16 ? new Point(11, 8) : new Point(28, 16),
                            IconSize == 16 ? new Point(3, 8) : new Point(2, 16),
                        }, true)
                    }, true),
                })));


                // A frozen brush cannot be modified and a brush of another type has no Drawing, so
                // in either case a new DrawingBrush replaces Fill.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen)
                    SetValue(Shape.FillProperty, new DrawingBrush
                    {
                        Drawing = group,
                        Stretch = Stretch.None
                    });
                else
                {
                    // Reuses the existing unfrozen DrawingBrush so only its Drawing changes.
                    var brush = GetValue(Shape.FillProperty) as DrawingBrush;
                    brush.Drawing = group;
                    SetValue(Shape.FillProperty, brush);
                }
        // The returned geometry is only the square; everything visible comes from the Fill brush
        // set above.
        return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
      }
    }
  }

  
}

/*
 * Draws an icon made of a slanted four-sided body above a framed band at the bottom, whose fill
 * follows SelectedColor, as a DrawingBrush that DefiningGeometry writes into Fill while returning
 * a plain IconSize square. All eight dependency properties share OnValueChanged, which requests a
 * new render and raises PropertyChanged. On Loaded the icon climbs up to twelve ancestors to
 * detect a QuickAccessMenuItem and to bind IsQuickAccessAbove to the nearest Ribbon; at that
 * moment it also binds SelectedColor to the main window's HighlightColorPicker. When both quick
 * access flags hold, frame and body use QuickAccessFill and the body becomes a rim; otherwise they
 * are gray and the body is painted with LineFill and LineFill2.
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
    public class HighlightIcon : Shape, INotifyPropertyChanged
    {
        /// <summary>
        /// When called without an argument, CallerMemberName supplies the caller's name, but
        /// OnValueChanged always passes the dependency property's name.
        /// </summary>
        protected void OnPropertyChanged(
    [System.Runtime.CompilerServices.CallerMemberName] string name = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Shared change callback for all eight properties: it requests a new render so the drawing
    /// reflects the new value, then raises PropertyChanged under the registered name, for example
    /// "SelectedColor".
    /// </summary>
    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        HighlightIcon icon = (HighlightIcon)d;
        icon.InvalidateVisual();
        icon.OnPropertyChanged(e.Property.Name);
    }

    /// <summary>
    /// Color of the bottom band, default Transparent, so until the color picker binding exists the
    /// gray frame beneath shows through.
    /// </summary>
    public static readonly DependencyProperty SelectedColorProperty =
      DependencyProperty.Register("SelectedColor", typeof(Color), typeof(HighlightIcon),
        new FrameworkPropertyMetadata(Colors.Transparent,
          FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

    /// <summary>
    /// Fills the inset inner part of the body in the normal look; null by default, and a null brush
    /// leaves that part unfilled.
    /// </summary>
    public static readonly DependencyProperty LineFill2Property =
      DependencyProperty.Register("LineFill2", typeof(Brush), typeof(HighlightIcon),
        new FrameworkPropertyMetadata(null,
          FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

    /// <summary>
    /// Fills the body's four-sided part in the normal look; it is drawn before LineFill2, so
    /// LineFill2 covers its inner part and LineFill remains visible as a thin rim.
    /// </summary>
    public static readonly DependencyProperty LineFillProperty =
      DependencyProperty.Register("LineFill", typeof(Brush), typeof(HighlightIcon),
        new FrameworkPropertyMetadata(null,
          FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

    /// <summary>
    /// Exactly 16 selects the small offsets (band from y 12, frame inner edge at 13); every other
    /// value uses 24 and 25 and the large body coordinates, laid out for a 32 square.
    /// </summary>
    public static readonly DependencyProperty IconSizeProperty =
      DependencyProperty.Register("IconSize", typeof(double), typeof(HighlightIcon),
        new FrameworkPropertyMetadata((double)16,
          FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

    /// <summary>
    /// Brush for frame and body used only while both IsQuickAccessAbove and IsParentQuickAccess are
    /// true; white by default.
    /// </summary>
    public static readonly DependencyProperty QuickAccessFillProperty = DependencyProperty.Register(
        "QuickAccessFill", typeof(Brush), typeof(HighlightIcon),
        new FrameworkPropertyMetadata(Brushes.White,
        FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

    /// <summary>
    /// Follows the Ribbon's ShowQuickAccessToolBarAboveRibbon once the Loaded walk binds it; false
    /// until then.
    /// </summary>
    public static readonly DependencyProperty IsQuickAccessAboveProperty = DependencyProperty.Register("IsQuickAccessAbove",
            typeof(bool), typeof(HighlightIcon),
        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender
        , OnValueChanged));

    /// <summary>
    /// Set true by the Loaded walk when a QuickAccessMenuItem is among the ancestors, and false
    /// when the last step found none or the walk throws.
    /// </summary>
    public static readonly DependencyProperty IsParentQuickAccessProperty = DependencyProperty.Register(
        "IsParentQuickAccess", typeof(bool), typeof(HighlightIcon),
        new FrameworkPropertyMetadata(false,
        FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));


    /// <summary>
    /// Marks that the Ribbon and color bindings have been made, so later steps of the walk neither
    /// bind again nor climb further.
    /// </summary>
    public static readonly DependencyProperty IsBoundProperty = DependencyProperty.Register("IsBound",
            typeof(bool), typeof(HighlightIcon),
        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender
        , OnValueChanged));

    /// <summary>
    /// Static callback with the same ancestor checks as HighlightIcon_Loaded but starting from the
    /// visual parent; a null new value returns before any work.
    /// </summary>
    private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue == null)
        {
            return;
        }
        try
        {
            var parent = VisualTreeHelper.GetParent(d);

            bool success = false;

            Enumerable.Range(0, 12).ToList().ForEach(x =>
            {
                if (parent is QuickAccessMenuItem)
                {
                    success = ((HighlightIcon)d).IsParentQuickAccess = true;
                }
                else if (parent is Ribbon && !((HighlightIcon)d).IsBound)
                {
                    Binding binding = new Binding
                    {
                        Source = parent,
                        Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty),
                    };
                    ((HighlightIcon)d).SetBinding(IsQuickAccessAboveProperty, binding);
                }
                else if(x == Enumerable.Range(0, 12).Max() && !success)
                {
                    ((HighlightIcon)d).IsParentQuickAccess = false;
                }
                else
                {
                    parent = VisualTreeHelper.GetParent(parent);
                }
            });
        }
        catch
        {
            ((HighlightIcon)d).IsParentQuickAccess = false;
        }
    }

    static HighlightIcon()
    {
        // Points DefaultStyleKey at this type, so a style keyed on HighlightIcon is the one looked
        // up for it.
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HighlightIcon),
          new FrameworkPropertyMetadata(typeof(HighlightIcon)));
    }
    public HighlightIcon()
    { 
        // Stretch None keeps the Shape from scaling the IconSize square, so drawing coordinates
        // map one to one onto the element.
        Stretch = System.Windows.Media.Stretch.None;
        // The ancestor walk waits for Loaded because Parent is not yet set while the constructor
        // runs.
        this.Loaded += HighlightIcon_Loaded;
    }

    /// <summary>
    /// Climbs from the logical Parent for up to twelve steps, x from 0 to 11, through
    /// FrameworkElement.Parent for Controls and Grids and through the visual parent otherwise. A
    /// return inside the lambda only ends that step; ForEach still runs all twelve.
    /// </summary>
    private void HighlightIcon_Loaded(object sender, RoutedEventArgs e)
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
                    // climbing so a Ribbon further up can still be bound.
                    success = IsParentQuickAccess = true;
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
                        // If reading the logical parent throws, the visual parent is tried; an
                        // exception from that as well ends the walk in the outer catch.
                        parent = VisualTreeHelper.GetParent(parent);
                    }
                }
                else if (parent is Ribbon && !IsBound)
                {
                    Binding binding = new Binding
                    {
                        Source = parent,
                        Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty),
                    };
                    // From here on IsQuickAccessAbove follows the Ribbon's setting, and each
                    // change runs OnValueChanged and switches between the quick access and normal
                    // look.
                    SetBinding(IsQuickAccessAboveProperty, binding);
                    IsBound = true;
                    // parent is not advanced in this branch, so every later step sees the same
                    // Ribbon with IsBound true and returns at once.
                    success = true;
                    // Dispatcher.Invoke runs the delegate on the application's UI thread. The
                    // binding needs Application.Current.MainWindow to be a MainWindow exposing
                    // HighlightColorPicker, and an exception from it ends the walk in the outer
                    // catch.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Binding highlightColorBinding = new Binding
                        {
                            Source = (Application.Current.MainWindow as MainWindow).HighlightColorPicker,
                            Path = new PropertyPath(ColorGallery.SelectedColorProperty),
                        };
                        // SelectedColor now follows the ColorGallery's SelectedColor, so picking a
                        // color repaints the band through OnValueChanged.
                        this.SetBinding(HighlightIcon.SelectedColorProperty, highlightColorBinding);
                    });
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
            // An exception anywhere in the walk, the bindings included, leaves the icon treated as
            // not inside a quick access item.
            IsParentQuickAccess = false;
        }
    }

    public Color SelectedColor
    {
      get
      {
        return (Color)GetValue(SelectedColorProperty);
      }
      set
      {
        SetValue(SelectedColorProperty, value);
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

    public Brush LineFill2
    {
      get
      {
        return (Brush)GetValue(LineFill2Property);
      }
      set
      {
        SetValue(LineFill2Property, value);
      }
    }

    public Brush LineFill
    {
      get
      {
        return (Brush)GetValue(LineFillProperty);
      }
      set
      {
        SetValue(LineFillProperty, value);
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
                // Collects up to four GeometryDrawings in order: frame and body, the SelectedColor
                // band, then LineFill and LineFill2 only in the normal look; later drawings paint
                // over earlier ones.
                var group = new DrawingGroup();

                // At size 16 the first figure traces the outer rectangle (0,12)-(16,16) and then
                // the inner one (1,13)-(15,15) in a single polygon, leaving a 1-unit frame; the
                // second is the slanted body from (1.5,11) up to (11,0) and (13.5,2.5).
                List<PathFigure> figures = new List<PathFigure>()
                {
                    new PathFigure(new Point(0, IconSize == 16 ? 12 : 24), new List<PathSegment>()
                    {
                        new PolyLineSegment(new List<Point>()
                        {
                            new Point(IconSize, IconSize == 16 ? 12 : 24),
                            new Point(IconSize, IconSize),
                            new Point(0, IconSize),
                            new Point(0, IconSize == 16 ? 13 : 25),
                            new Point(1, IconSize == 16 ? 13 : 25),
                            new Point(1, IconSize - 1),
                            new Point(IconSize - 1, IconSize - 1),
                            new Point(IconSize - 1, IconSize == 16 ? 13 : 25),
                            new Point(0, IconSize == 16 ? 13 : 25),
                        }, true),
                    }, true),
                    new PathFigure(IconSize == 16 ? new Point(1.5, 11) : new Point(4.5, 23), new List<PathSegment>()
                    {
                        new PolyLineSegment(new List<Point>()
                        {
                            IconSize == 16 ? new Point(5,6) : new Point(9.5, 15.5),
                            IconSize == 16 ? new Point(11, 0) : new Point(23.5, 1.5),
                            IconSize == 16 ? new Point(13.5, 2.5) : new Point(29.5, 7.5),
                            IconSize == 16 ? new Point(7.5, 8.5) : new Point(15.5, 21.5),
                            IconSize == 16 ? new Point(5, 11) : new Point(11, 23),
                        }, true)
                    }, true),
                };

                // d = √2/2 ≈ 0.7071 pulls the body's four corners inward: at size 16, (5,6)
                // becomes (5.7071,6), (11,0) becomes (11,0.7071) and (13.5,2.5) becomes
                // (12.7929,2.5), giving a slightly smaller quadrilateral.
                var d = Math.Sqrt(2) / 2;
                List<PathFigure> figures2 =
                    new List<PathFigure>()
                    {
                        new PathFigure(IconSize == 16 ? new Point(5 + d, 6) : new Point(9.5 + d, 15.5), new List<PathSegment>()
                        {
                            new PolyLineSegment(new List<Point>()
                            {
                                IconSize == 16 ? new Point(11,d) : new Point(23.5, 1.5 + d),
                                IconSize == 16 ? new Point(13.5-d, 2.5) : new Point(29.5 - d, 7.5),
                                IconSize == 16 ? new Point(7.5, 8.5-d) : new Point(15.5, 21.5 - d),
                            }, true)
                        }, true),
                    };
                


                // Adding the inset to the same PathGeometry, whose default fill rule is even-odd,
                // cuts it out of the body, so in the quick access look the body is drawn as a rim.
                if (IsQuickAccessAbove && IsParentQuickAccess)
                {
                    figures.AddRange(figures2);
                }

                // Gray is the fixed color of frame and body in the normal look, where LineFill and
                // LineFill2 then paint over most of the body.
                group.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess? QuickAccessFill : Brushes.Gray, new Pen(null, 0), new PathGeometry(figures)));

                // The band covers y 12 to 16 at size 16, four units tall, or y 24 to 32 at size
                // 32, and paints over the bottom of the frame.
                group.Children.Add(new GeometryDrawing(SelectedColor.ToBrush(), new Pen(null, 0), new PathGeometry(new List<PathFigure>()
                {
                    new PathFigure(new Point(0, IconSize == 16 ? 12 : 24), new List<PathSegment>()
                    {
                        new PolyLineSegment(new List<Point>()
                        {
                            new Point(IconSize, IconSize == 16 ? 12 : 24),
                            new Point(IconSize, IconSize),
                            new Point(0, IconSize),
                        }, true),
                    }, true),
                })));

                // Normal look: the body's quadrilateral gets LineFill and its inset gets
                // LineFill2, leaving the gray tip near (1.5,11) visible.
                if (!IsQuickAccessAbove || !IsParentQuickAccess)
                {
                    group.Children.Add(new GeometryDrawing(LineFill, new Pen(null, 0), new PathGeometry(new List<PathFigure>()
                    {
                        new PathFigure(IconSize == 16 ? new Point(5, 6) : new Point(9.5, 15.5), new List<PathSegment>()
                        {
                            new PolyLineSegment(new List<Point>()
                            {
                                IconSize == 16 ? new Point(11, 0) : new Point(23.5, 1.5),
                                IconSize == 16 ? new Point(13.5, 2.5) : new Point(29.5, 7.5),
                                IconSize == 16 ? new Point(7.5, 8.5) : new Point(15.5, 21.5),
                            }, true),
                        }, true),
                    })));

                    // figures2 is reused here on its own, so it fills the inset rather than
                    // cutting it out as it does in the quick access look.
                    group.Children.Add(new GeometryDrawing(LineFill2, new Pen(null, 0), new PathGeometry(figures2)));
                }

                DrawingBrush brush = null;
                // A frozen brush cannot have its Drawing replaced and a brush of another type has
                // no Drawing, so those cases get a new DrawingBrush.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen)
                    brush = (new DrawingBrush
                    {
                        Drawing = group,
                        Stretch = Stretch.None
                    });
                else
                {
                    // Fill is an unfrozen DrawingBrush here; any other brush type got a new one.
                    brush = (DrawingBrush)GetValue(Shape.FillProperty);
                    brush.Drawing = group;
                }
                // Both branches end in this one SetValue, so Fill always holds the brush carrying
                // the drawing just built.
                SetValue(Shape.FillProperty, brush);
        // The returned geometry is only the square; everything visible comes from the Fill brush
        // set above.
        return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
      }
    }
  }

  
}

/*
 * Draws a magnifying-glass icon as a WPF Shape. The picture lives in a DrawingBrush assigned to
 * Fill, while the shape's own geometry is only an IconSize square. The glass is an ellipse of
 * GlassRadius plus a handle line, stroked with LineBrush and filled with LineFill. When the icon
 * sits in a quick-access menu item and the ribbon shows its toolbar above, it is instead stroked
 * with QuickAccessFill and left hollow. Property changes invalidate the visual and raise
 * PropertyChanged, while non-null brush changes and every read of DefiningGeometry rebuild Fill.
 * On Loaded the control walks up to twelve ancestors to detect a QuickAccessMenuItem and bind
 * IsQuickAccessAbove to the enclosing Ribbon.
 */
using RibbonTests.ExtensionMethods;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RibbonTests.Icons
{
   /// <summary>
   /// PropertyChanged is raised from the dependency property callbacks, using the registered
   /// property name, which matches the CLR property name through nameof.
   /// </summary>
   public class Zoom : Shape, System.ComponentModel.INotifyPropertyChanged
   {
      #region LineFill

      /// <summary>
      /// A change goes through OnBrushChanged, which rebuilds the Fill brush. A null new value
      /// skips the rebuild and only invalidates.
      /// </summary>
      public static readonly DependencyProperty LineBrushProperty =
          DependencyProperty.Register(nameof(LineBrush), typeof(Brush), typeof(Zoom), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnBrushChanged));

      public Brush LineBrush
      {
         get { return (Brush)GetValue(LineBrushProperty); }
         set { SetValue(LineBrushProperty, value); }
      }

      /// <summary>
      /// Fills the interior of the glass ellipse; the handle line is never filled. It is dropped,
      /// leaving the ellipse hollow, when both IsQuickAccessAbove and IsParentQuickAccess are true.
      /// </summary>
      public static readonly DependencyProperty LineFillProperty =
          DependencyProperty.Register(nameof(LineFill), typeof(Brush), typeof(Zoom), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnBrushChanged));

      public Brush LineFill
      {
         get { return (Brush)GetValue(LineFillProperty); }
         set { SetValue(LineFillProperty, value); }
      }

      #endregion

      #region Glass Radius

      /// <summary>
      /// Radius of the glass; it sets both the ellipse and the handle positions. With the default 3
      /// the ellipse is centred at (6.5, 3) and the handle runs from (0, 9.5) to (4.15, 5.35).
      /// </summary>
      public static readonly DependencyProperty GlassRadiusProperty =
          DependencyProperty.Register(nameof(GlassRadius), typeof(double), typeof(Zoom), new FrameworkPropertyMetadata(3.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

      public double GlassRadius
      {
         get { return (double)GetValue(GlassRadiusProperty); }
         set { SetValue(GlassRadiusProperty, value); }
      }

      #endregion

      #region Icon Size

      /// <summary>
      /// Side of the square returned by DefiningGeometry and the axis for right-to-left mirroring;
      /// it does not scale the drawing. The default 16 gives 16×16 bounds with the mirror line at x
      /// = 8.
      /// </summary>
      public static readonly DependencyProperty IconSizeProperty =
          DependencyProperty.Register(nameof(IconSize), typeof(double), typeof(Zoom), new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

      public double IconSize
      {
         get { return (double)GetValue(IconSizeProperty); }
         set { SetValue(IconSizeProperty, value); }
      }

      #endregion

      #region RTL
      /// <summary>
      /// Independent of FrameworkElement.FlowDirection; only this value is read when deciding
      /// whether to mirror the drawing.
      /// </summary>
      public static readonly DependencyProperty DirectionProperty =
          DependencyProperty.Register(nameof(Direction), typeof(FlowDirection), typeof(Zoom), new FrameworkPropertyMetadata(FlowDirection.LeftToRight, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

      public FlowDirection Direction
      {
         get { return (FlowDirection)GetValue(DirectionProperty); }
         set { SetValue(DirectionProperty, value); }
      }

      #endregion
      // On Value Changed - inputs change data
      private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         (d as Zoom).InvalidateVisual();
         (d as Zoom).OnPropertyChanged(e.Property.Name);
      }

      /// <summary>
      /// Rebuilds Fill from the current values of all inputs, not only the brush that changed,
      /// producing the same drawing as DefiningGeometry.
      /// </summary>
      private static void OnBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         if (e.NewValue != null)
         {
            (d as Zoom).ClearValue(FillProperty);

            // ClearValue above removes the local Fill, so the reuse check below sees Fill's style
            // or default value rather than the previous local brush.
            var drawing = new DrawingGroup();
            // Ellipse to the right of the handle: its centre x is 2r + 0.5 and its centre y is r,
            // so its top touches y = 0.
            drawing.Children.Add(
               new GeometryDrawing(
                  (d as Zoom).IsQuickAccessAbove && (d as Zoom).IsParentQuickAccess ? null : (d as Zoom).LineFill,
                  (!(d as Zoom).IsQuickAccessAbove || !(d as Zoom).IsParentQuickAccess ? (d as Zoom).LineBrush : (d as Zoom).QuickAccessFill).ToPen(),
                 new EllipseGeometry
                 {
                    Center = new Point(((d as Zoom).GlassRadius * 2) + 0.5, (d as Zoom).GlassRadius),
                    RadiusX = (d as Zoom).GlassRadius,
                    RadiusY = (d as Zoom).GlassRadius
                 }
               )
            );
            // Handle from the left edge at y = 3r + 0.5 up toward the ellipse's lower left; it is
            // given no fill brush.
            drawing.Children.Add(
               new GeometryDrawing(
                  null,
                  (!(d as Zoom).IsQuickAccessAbove || !(d as Zoom).IsParentQuickAccess ? (d as Zoom).LineBrush : (d as Zoom).QuickAccessFill).ToPen(),
                  new LineGeometry
                  {
                     StartPoint = new Point(0, 2 * (d as Zoom).GlassRadius + 0.5 + (d as Zoom).GlassRadius),
                     EndPoint = new Point((-1 * .6166666666666667 * (d as Zoom).GlassRadius) - 0.5 + (2 * (d as Zoom).GlassRadius) + 0.5, .6166666666666667 * (d as Zoom).GlassRadius + 0.5 + (d as Zoom).GlassRadius)
                  }
               )
            );
            // ScaleX = -1 mirrors around x = IconSize / 2; with IconSize 16 a point at x = 4.15
            // lands at 11.85.
            if ((d as Zoom).Direction == FlowDirection.RightToLeft)
               drawing.Transform = new ScaleTransform { CenterX = (d as Zoom).IconSize / 2, CenterY = (d as Zoom).IconSize / 2, ScaleX = -1 };

            DrawingBrush brush = null;
            // A frozen brush cannot be modified, so it is replaced by a new DrawingBrush, as is
            // any Fill that is not a DrawingBrush.
            if (!((d as Zoom).Fill is DrawingBrush) || (d as Zoom).Fill.IsFrozen)
               brush = new DrawingBrush { Drawing = drawing, Stretch = Stretch.None };
            else
            {
               // Reads the same value as Fill; only Drawing changes, so the brush object and its
               // other settings stay in place.
               brush = (d as Zoom).GetValue(FillProperty) as DrawingBrush;
               brush.Drawing = drawing;
            }
            (d as Zoom).SetValue(FillProperty, brush);
         }

         (d as Zoom).InvalidateVisual();
         (d as Zoom).OnPropertyChanged(e.Property.Name);
      }

      /// <summary>
      /// Raised from OnValueChanged, OnBrushChanged and OnQuickAccessStateChanged with the changed
      /// dependency property's name.
      /// </summary>
      public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
      /// <summary>
      /// Listeners receive the name of the changed property.
      /// </summary>
      protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
      {
         // The null-conditional call makes raising with no subscribers a no-op.
         PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
      }

      /// <summary>
      /// Each read of this getter builds a new DrawingGroup and writes it into Fill as a side
      /// effect, so requesting the geometry also refreshes the picture. The returned geometry only
      /// supplies the shape's bounds.
      /// </summary>
      protected override Geometry DefiningGeometry
      {
         get
         {
            var drawing = new DrawingGroup();
            drawing.Children.Add(
               new GeometryDrawing(
                  IsQuickAccessAbove && IsParentQuickAccess ? null : LineFill,
                  (!IsQuickAccessAbove || !IsParentQuickAccess ? LineBrush : QuickAccessFill).ToPen(),
                 new EllipseGeometry
                 {
                    Center = new Point((GlassRadius * 2) + 0.5, GlassRadius),
                    RadiusX = GlassRadius,
                    RadiusY = GlassRadius
                 }
               )
            );
            drawing.Children.Add(
               new GeometryDrawing(
                  null,
                  (!IsQuickAccessAbove || !IsParentQuickAccess ? LineBrush : QuickAccessFill).ToPen(),
                  new LineGeometry
                  {
                     StartPoint = new Point(0, 2 * GlassRadius + 0.5 + GlassRadius),
                     EndPoint = new Point((-1 * .6166666666666667 * GlassRadius) - 0.5 + (2 * GlassRadius) + 0.5, .6166666666666667 * GlassRadius + 0.5 + GlassRadius)
                  }
               )
            );
            if (Direction == FlowDirection.RightToLeft)
               drawing.Transform = new ScaleTransform { CenterX = IconSize / 2, CenterY = IconSize / 2, ScaleX = -1 };

            DrawingBrush brush = null;
            // Stretch.None on the brush keeps the drawing's coordinates unscaled inside the
            // square.
            if (!(Fill is DrawingBrush) || Fill.IsFrozen)
               brush = new DrawingBrush { Drawing = drawing, Stretch = Stretch.None };
            else
            {
               // An existing unfrozen DrawingBrush in Fill is reused and only its Drawing is
               // replaced.
               brush = GetValue(FillProperty) as DrawingBrush;
               brush.Drawing = drawing;
            }
            // Writes a local Fill value, which takes precedence over any Fill from a style.
            SetValue(FillProperty, brush);

            // With IconSize 16 this is the rectangle from (0,0) to (16,16), painted by the
            // DrawingBrush in Fill.
            return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
         }
      }
      /// <summary>
      /// Sets the default style key to Zoom so a theme style keyed by this type is looked up.
      /// </summary>
      static Zoom()
      {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Zoom), new FrameworkPropertyMetadata(typeof(Zoom)));
      }
      public Zoom()
      {
         // Stretch.None keeps Shape from scaling the square geometry to the available size.
         Stretch = Stretch.None;
         // Ancestor detection runs on Loaded, when the element is attached to its parents.
         Loaded += Zoom_Loaded;
      }

      #region QuickAccessFill

      /// <summary>
      /// Stroke brush for both the ellipse and the handle in the quick-access-above case; the
      /// default is white.
      /// </summary>
      public static readonly DependencyProperty QuickAccessFillProperty =
          DependencyProperty.Register(nameof(QuickAccessFill), typeof(Brush), typeof(Zoom), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

      public Brush QuickAccessFill
      {
         get { return (Brush)GetValue(QuickAccessFillProperty); }
         set { SetValue(QuickAccessFillProperty, value); }
      }

      #endregion

      #region IsQuickAccessAbove

      /// <summary>
      /// Set by the binding made in Zoom_Loaded to the Ribbon's ShowQuickAccessToolBarAboveRibbon;
      /// together with IsParentQuickAccess it selects the quick-access styling.
      /// </summary>
      public static readonly DependencyProperty IsQuickAccessAboveProperty =
          DependencyProperty.Register(nameof(IsQuickAccessAbove), typeof(bool), typeof(Zoom), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

      public bool IsQuickAccessAbove
      {
         get { return (bool)GetValue(IsQuickAccessAboveProperty); }
         set { SetValue(IsQuickAccessAboveProperty, value); }
      }

      #endregion
      #region IsParentQuickAccess

      /// <summary>
      /// Set true when a QuickAccessMenuItem is found among the ancestors, and set false when the
      /// walk ends without success or throws.
      /// </summary>
      public static readonly DependencyProperty IsParentQuickAccessProperty =
          DependencyProperty.Register(nameof(IsParentQuickAccess), typeof(bool), typeof(Zoom), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

      public bool IsParentQuickAccess
      {
         get { return (bool)GetValue(IsParentQuickAccessProperty); }
         set { SetValue(IsParentQuickAccessProperty, value); }
      }

      #endregion

      /// <summary>
      /// Records that IsQuickAccessAbove has been bound, so Zoom_Loaded binds at most once; changes
      /// still raise PropertyChanged through OnValueChanged.
      /// </summary>
      public static readonly DependencyProperty IsBoundProperty =
          DependencyProperty.Register(nameof(IsBound), typeof(bool), typeof(Zoom), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

      private bool IsBound
      {
         get { return (bool)GetValue(IsBoundProperty); }
         set { SetValue(IsBoundProperty, value); }
      }

      private void Zoom_Loaded(object sender, RoutedEventArgs e)
      {
         try
         {
            var parent = Parent;
            var success = false;
            // Runs exactly twelve iterations, x = 0 to 11; a return inside the lambda ends only
            // that iteration, not the walk.
            Enumerable.Range(0, 12).ToList().ForEach(x =>
            {
               if (parent is Fluent.QuickAccessMenuItem)
               {
                  // Marks the icon as inside the quick-access menu; the walk keeps climbing so the
                  // Ribbon can still be bound.
                  success = IsParentQuickAccess = true;
                  // Climbs to the logical Parent for a Control or Grid, otherwise to the visual
                  // parent. If the step throws, the visual parent is tried again, and a second
                  // throw reaches the outer catch.
                  try
                  {
                     if (parent is Control)
                        parent = (parent as Control).Parent;
                     else if (parent is Grid)
                        parent = (parent as Grid).Parent;
                     else
                        parent = VisualTreeHelper.GetParent(parent);
                  }
                  catch
                  {
                     parent = VisualTreeHelper.GetParent(parent);
                  }
               }
               else if (parent is Fluent.Ribbon && (!IsBound))
               {
                  // parent is not advanced after binding, so every later iteration lands in the
                  // else branch and returns because IsBound is now true.
                  var b = new System.Windows.Data.Binding();
                  b.Source = parent;
                  b.Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                  SetBinding(IsQuickAccessAboveProperty, b);
                  IsBound = true;
                  success = true;
               }
               else
               {
                  // Once bound, remaining iterations that are not at a QuickAccessMenuItem do
                  // nothing; this also holds on a later Loaded event, because IsBound is never
                  // reset here.
                  if (IsBound)
                     return;

                  // Max() of the range is 11, so this fires on the final iteration only when
                  // neither a menu item nor a Ribbon was met. It is checked before the null test,
                  // so a walk that reached the top of the tree still ends with IsParentQuickAccess
                  // = false.
                  if (x == Enumerable.Range(0, 12).Max() && !success)
                     IsParentQuickAccess = false;
                  else
                  {
                     // The top of the tree has been reached; intermediate iterations return here
                     // and only x = 11 reaches the check above.
                     if (parent == null)
                        return;

                     try
                     {
                        if (parent is Control)
                           parent = (parent as Control).Parent;
                        else if (parent is Grid)
                           parent = (parent as Grid).Parent;
                        else
                           parent = VisualTreeHelper.GetParent(parent);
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
            // Any exception from the walk leaves the icon in its normal styling.
            IsParentQuickAccess = false;
         }
      }

      /// <summary>
      /// This variant climbs only the visual tree. It binds to the ribbon without setting IsBound,
      /// then rebuilds Fill in the same way as OnBrushChanged.
      /// </summary>
      private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         if (e.NewValue != null)
         {
            try
            {
               // Starts from the visual parent, whereas Zoom_Loaded starts from the logical
               // Parent.
               var parent = VisualTreeHelper.GetParent(d as Zoom);
               var success = false;
               // Only the final else advances parent, so once a QuickAccessMenuItem or Ribbon is
               // reached, the later iterations repeat that branch on the same element.
               Enumerable.Range(0, 12).ToList().ForEach(x =>
                {
                   if (parent is Fluent.QuickAccessMenuItem)
                      success = (d as Zoom).IsParentQuickAccess = true;
                   else if (parent is Fluent.Ribbon && !(d as Zoom).IsBound)
                   {
                      var b = new System.Windows.Data.Binding();
                      b.Source = parent;
                      b.Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                      (d as Zoom).SetBinding(IsQuickAccessAboveProperty, b);
                   }
                   else if (x == Enumerable.Range(0, 12).Max() && !success)
                      (d as Zoom).IsParentQuickAccess = false;
                   else
                      parent = VisualTreeHelper.GetParent(parent);
                });
               (d as Zoom).ClearValue(FillProperty);
               // Same rebuild as OnBrushChanged, now using the IsParentQuickAccess value and
               // binding the walk has just set.
               var drawing = new DrawingGroup();
               drawing.Children.Add(
                  new GeometryDrawing(
                     (d as Zoom).IsQuickAccessAbove && (d as Zoom).IsParentQuickAccess ? null : (d as Zoom).LineFill,
                     (!(d as Zoom).IsQuickAccessAbove || !(d as Zoom).IsParentQuickAccess ? (d as Zoom).LineBrush : (d as Zoom).QuickAccessFill).ToPen(),
                    new EllipseGeometry
                    {
                       Center = new Point(((d as Zoom).GlassRadius * 2) + 0.5, (d as Zoom).GlassRadius),
                       RadiusX = (d as Zoom).GlassRadius,
                       RadiusY = (d as Zoom).GlassRadius
                    }
                  )
               );
               drawing.Children.Add(
                  new GeometryDrawing(
                     null,
                     (!(d as Zoom).IsQuickAccessAbove || !(d as Zoom).IsParentQuickAccess ? (d as Zoom).LineBrush : (d as Zoom).QuickAccessFill).ToPen(),
                     new LineGeometry
                     {
                        StartPoint = new Point(0, 2 * (d as Zoom).GlassRadius + 0.5 + (d as Zoom).GlassRadius),
                        EndPoint = new Point((-1 * .6166666666666667 * (d as Zoom).GlassRadius) - 0.5 + (2 * (d as Zoom).GlassRadius) + 0.5, .6166666666666667 * (d as Zoom).GlassRadius + 0.5 + (d as Zoom).GlassRadius)
                     }
                  )
               );
               if ((d as Zoom).Direction == FlowDirection.RightToLeft)
                  drawing.Transform = new ScaleTransform { CenterX = (d as Zoom).IconSize / 2, CenterY = (d as Zoom).IconSize / 2, ScaleX = -1 };

               DrawingBrush brush = null;
               // After ClearValue above, this sees Fill's style or default value, and a frozen or
               // non-DrawingBrush value is replaced by a new brush.
               if (!((d as Zoom).Fill is DrawingBrush) || (d as Zoom).Fill.IsFrozen)
                  brush = new DrawingBrush { Drawing = drawing, Stretch = Stretch.None };
               else
               {
                  brush = (d as Zoom).GetValue(FillProperty) as DrawingBrush;
                  brush.Drawing = drawing;
               }
               (d as Zoom).SetValue(FillProperty, brush);
            }
            catch
            {
               (d as Zoom).IsParentQuickAccess = false;
            }
         }

         (d as Zoom).InvalidateVisual();
         (d as Zoom).OnPropertyChanged(e.Property.Name);
      }    
   }
}

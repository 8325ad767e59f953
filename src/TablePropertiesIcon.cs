/*
 * Draws a table-properties icon as a WPF Shape: the visible picture is a DrawingBrush put into
 * Fill, while the shape's own geometry is only an IconSize square. Every registered dependency
 * property has AffectsRender metadata and OnValueChanged, so a change repaints the icon and raises
 * PropertyChanged with the registered name. On Loaded the icon climbs up to twelve ancestors. It
 * notes whether a QuickAccessMenuItem encloses it and, on reaching a Fluent Ribbon, binds
 * IsQuickAccessAbove to that ribbon's quick-access-above flag. When both flags are true, the
 * drawing collapses into one QuickAccessFill silhouette instead of the four-colour version.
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

namespace RibbonTests.Icons
{
    /// <summary>
    /// Предоставляет пользовательский элемент управления Shape, который отображает значок свойств таблицы
    /// </summary>
    public class TablePropertiesIcon : Shape, INotifyPropertyChanged
    {
        /// <summary>
        /// Brush for the outer frame geometry in the normal rendering; it is ignored in
        /// quick-access mode, where QuickAccessFill replaces it.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty = DependencyProperty.Register("LineFill", typeof(Brush), typeof(TablePropertiesIcon),
              new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Brush for the strip geometry built from pF2; it is drawn only in the normal rendering.
        /// </summary>
        public static readonly DependencyProperty LineFill2Property = DependencyProperty.Register("LineFill2", typeof(Brush), typeof(TablePropertiesIcon),
          new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Default 16. Only the exact value 16 selects the small coordinate set; any other value,
        /// such as 24 or 32, uses the large set whose points reach x = 30.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register("IconSize", typeof(double), typeof(TablePropertiesIcon),
          new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Defaults to white and paints both drawings that remain in quick-access mode.
        /// </summary>
        public static readonly DependencyProperty QuickAccessFillProperty = DependencyProperty.Register("QuickAccessFill", typeof(Brush), typeof(TablePropertiesIcon),
          new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Usually driven by the binding made in the Loaded handler; it stays false when no Ribbon
        /// ancestor is found.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty = DependencyProperty.Register("IsQuickAccessAbove", typeof(bool), typeof(TablePropertiesIcon),
              new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Set true by the Loaded walk once a QuickAccessMenuItem ancestor is met, and reset to
        /// false on the last iteration when nothing was found.
        /// </summary>
        public static readonly DependencyProperty IsParentQuickAccessProperty = DependencyProperty.Register("IsParentQuickAccess", typeof(bool), typeof(TablePropertiesIcon),
              new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
        /// <summary>
        /// Guards against creating the ribbon binding twice. It is a dependency property, so
        /// setting it also repaints and raises PropertyChanged for "IsBound".
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty = DependencyProperty.Register("IsBound", typeof(bool), typeof(TablePropertiesIcon),
              new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

        /// <summary>
        /// Вызывает при изменении любого свойства
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] String name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        /// <summary>
        /// Вызывается, когда свойство меняет значение
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Метод. Вызывается при изменении свойств
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TablePropertiesIcon)d).InvalidateVisual();
            ((TablePropertiesIcon)d).OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                try
                {
                    var parent = VisualTreeHelper.GetParent((TablePropertiesIcon)d);
                    bool success = false;
                    Enumerable.Range(0, 12).ToList().ForEach(x => {
                        if (parent is QuickAccessMenuItem) success = ((TablePropertiesIcon)d).IsParentQuickAccess = true;
                        else if (parent is Fluent.Ribbon && !((TablePropertiesIcon)d).IsBound)
                        {
                            var bind = new Binding();
                            bind.Source = parent;
                            bind.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                            ((TablePropertiesIcon)d).SetBinding(IsQuickAccessAboveProperty, bind);
                        }
                        else if (x == Enumerable.Range(0, 12).Max() && !success) ((TablePropertiesIcon)d).IsParentQuickAccess = false;
                        else parent = VisualTreeHelper.GetParent(parent);
                    });
                }
                catch
                {
                    ((TablePropertiesIcon)d).IsParentQuickAccess = false;
                }
            }
            ((TablePropertiesIcon)d).InvalidateVisual();
            ((TablePropertiesIcon)d).OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Статический конструктор класса TablePropertiesIcon
        /// </summary>
        static TablePropertiesIcon() =>
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TablePropertiesIcon), new FrameworkPropertyMetadata(typeof(TablePropertiesIcon)));

        /// <summary>
        /// Конструктор класса TablePropertiesIcon
        /// </summary>
        public TablePropertiesIcon()
        {
            // Stretch.None keeps the returned square at IconSize pixels instead of scaling it to
            // the layout slot, so the brush paints exactly that area.
            this.Stretch = Stretch.None;
            // The ancestor search waits for Loaded, by which time the element has been placed in
            // its tree.
            this.Loaded += TablePropertiesIcon_Loaded;
        }

        /// <summary>
        /// The result is stored only in IsParentQuickAccess and IsQuickAccessAbove;
        /// DefiningGeometry reads both on its next run.
        /// </summary>
        private void TablePropertiesIcon_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The walk starts from the logical Parent rather than the visual parent.
                var parent = Parent;
                // Records whether a QuickAccessMenuItem or a Ribbon was met; it matters only for
                // the reset on the final iteration.
                bool success = false;
                // At most twelve steps. A return inside the lambda ends just that step, like
                // continue. Example: icon, then a QuickAccessMenuItem two levels up, then a Ribbon
                // four levels up: the flag is set at step 2, the binding at step 4, and steps 5 to
                // 11 return at once.
                Enumerable.Range(0, 12).ToList().ForEach(x => {
                    if (parent is QuickAccessMenuItem)
                    {
                        // The walk keeps climbing after this, so a Ribbon further up can still be
                        // found and bound.
                        success = IsParentQuickAccess = true;
                        try
                        {
                            // Controls and Grids step through their logical Parent; any other
                            // element steps through the visual tree.
                            if (parent is Control) parent = ((Control)parent).Parent;
                            else if (parent is Grid) parent = ((Grid)parent).Parent;
                            else parent = VisualTreeHelper.GetParent(parent);
                        }
                        catch
                        {
                            // When the logical step throws, the visual tree is tried instead; a
                            // second throw escapes to the outer catch.
                            parent = VisualTreeHelper.GetParent(parent);
                        }
                    }
                    else if (parent is Fluent.Ribbon && !IsBound)
                    {
                        // Binds to the given Ribbon instance by its dependency property, so
                        // toggling the toolbar position on the ribbon updates IsQuickAccessAbove
                        // and repaints the icon.
                        var bind = new Binding();
                        bind.Source = parent;
                        bind.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                        SetBinding(IsQuickAccessAboveProperty, bind);
                        // Once IsBound is true, every later step returns at once, so the walk
                        // stops climbing here.
                        IsBound = true;
                        // Prevents the final-iteration reset, though an icon found directly under
                        // the Ribbon keeps IsParentQuickAccess at its default false.
                        success = true;
                    }
                    else if (IsBound) return;
                    else if (x == Enumerable.Range(0, 12).Max() && !success) IsParentQuickAccess = false;
                    else
                    {
                        // With a null parent the step ends without moving. Later steps repeat this
                        // until step 11, which runs the reset above when nothing was found.
                        if (parent == null) return;
                        try
                        {
                            if (parent is Control) parent = ((Control)parent).Parent;
                            else if (parent is Grid) parent = ((Grid)parent).Parent;
                            else parent = VisualTreeHelper.GetParent(parent);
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
                // Any exception escaping the walk lands here; a binding already made stays in
                // place.
                IsParentQuickAccess = false;
            }
        }

        /// <summary>
        /// Возвращает или задает размер значка, который должен быть отображен
        /// </summary>
        public double IconSize
        {
            get { return (double)this.GetValue(IconSizeProperty); }
            set { this.SetValue(IconSizeProperty, value); }
        }

        /// <summary>
        /// Возвращает или задает цвет заливки объекта
        /// </summary>
        public Brush LineFill
        {
            get { return (Brush)this.GetValue(LineFillProperty); }
            set { this.SetValue(LineFillProperty, value); }
        }
        /// <summary>
        /// Возвращает или задает цвет заливки объекта
        /// </summary>
        public Brush LineFill2
        {
            get { return (Brush)this.GetValue(LineFill2Property); }
            set { this.SetValue(LineFill2Property, value); }
        }
        /// <summary>
        /// Возвращает или задает цвет заливки объекта
        /// </summary>
        public Brush QuickAccessFill
        {
            get { return (Brush)this.GetValue(QuickAccessFillProperty); }
            set { this.SetValue(QuickAccessFillProperty, value); }
        }
        /// <summary>
        /// Возвращает или задает значение, указывающее, находится ли панель быстрого доступа выше ленты
        /// </summary>
        public bool IsQuickAccessAbove
        {
            get { return (bool)this.GetValue(IsQuickAccessAboveProperty); }
            set { this.SetValue(IsQuickAccessAboveProperty, value); }
        }
        /// <summary>
        /// No setter outside the Loaded walk is shown; DefiningGeometry needs both this and
        /// IsQuickAccessAbove to be true for quick-access mode.
        /// </summary>
        public bool IsParentQuickAccess
        {
            get { return (bool)this.GetValue(IsParentQuickAccessProperty); }
            set { this.SetValue(IsParentQuickAccessProperty, value); }
        }
        /// <summary>
        /// Private wrapper around IsBoundProperty, used only by the Loaded walk.
        /// </summary>
        private bool IsBound
        {
            get { return (bool)this.GetValue(IsBoundProperty); }
            set { this.SetValue(IsBoundProperty, value); }
        }

        /// <summary>
        /// Возвращает сведения об очертаниях данного значка
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            // Builds four geometries in a fixed order: frame, top bar, strips, glyph. It picks
            // brushes from the two quick-access flags, pushes the drawing into Fill and returns a
            // plain square.
            get
            {
                var drawingGroup = new DrawingGroup();
                // A null brush with zero thickness means the shapes are filled only, never
                // outlined.
                var pen = new Pen(null, 0);
                List<Geometry> geometries = new List<Geometry>();
                List<List<PathFigure>> pathFigures = new List<List<PathFigure>>();
                #region Path
                // Frame for size 16: an L-shaped band (0,0)-(16,0)-(16,6)-(6,6)-(6,16)-(0,16) plus
                // a separate square from (7,7) to (16,16).
                List<PathFigure> pF1 = new List<PathFigure>();
                pF1.Add(new PathFigure(new Point(0, 0),
                        new List<PathSegment>() { new PolyLineSegment(new List<Point>()
                        { new Point(IconSize == 16 ? 16 : 28, 0), IconSize == 16 ? new Point(16, 6) : new Point(28, 14),
                        IconSize == 16 ? new Point(6, 6) : new Point(17, 14),IconSize == 16 ? new Point(6, 16) : new Point(17, 28),new Point(0, IconSize == 16 ? 16 : 28)
                        }, true) }, true));
                pF1.Add(new PathFigure(IconSize == 16 ? new Point(7, 7) : new Point(18, 15),
                        new List<PathSegment>() { new PolyLineSegment(new List<Point>()
                        { IconSize == 16 ? new Point(16, 7) : new Point(30, 15),
                        IconSize == 16 ? new Point(16, 16) : new Point(30, 30),
                        IconSize == 16 ? new Point(7, 16) : new Point(18, 30),
                        }, true) }, true));
                geometries.Add(new PathGeometry(pF1));
                #endregion
                // Top bar at (1,1): 14 by 2 in the small set, 26 by 3 in the large set. It lies
                // inside the upper band of the frame.
                geometries.Add(new RectangleGeometry(new Rect(1,1, IconSize == 16 ? 14 : 26,IconSize == 16 ? 2 : 3)));
                #region Path
                List<PathFigure> pF2 = new List<PathFigure>();
                // One closed polyline per size traces the strips inside the frame. The small and
                // large lists differ in length, so each must stay self-consistent when edited.
                pF2.Add(new PathFigure(new Point(1, IconSize == 16 ? 4 : 5),
                        new List<PathSegment>() { new PolyLineSegment(IconSize == 16 ? new List<Point>()
                {
                        new Point(15,4),
                        new Point(15,6),
                        new Point(6,6),new Point(6,15),new Point(1,15),
                        new Point(1,8),new Point(5,8),new Point(5,11),
                        new Point(1,11),new Point(1,12),new Point(5,12),
                        new Point(5,15),new Point(6,15),new Point(6,6),
                        new Point(11,6),new Point(11,4),new Point(10,4),
                        new Point(10,6),new Point(6,6),new Point(6,4),
                        new Point(5,4),new Point(5,7),new Point(1,7)
                } : new List<Point>()
                {
                        new Point(27,5),
                        new Point(27,14),
                        new Point(17,14),new Point(17,27),new Point(1,27),
                        new Point(1,13),new Point(18,13),new Point(18,14),
                        new Point(17,14),new Point(17,19),new Point(10,19),
                        new Point(10,13),new Point(9,13),new Point(9,19),
                        new Point(1,19),new Point(1,20),new Point(9,20),
                        new Point(9,27),new Point(10,27),new Point(10,20),
                        new Point(17,20),new Point(17,14),new Point(19,14),
                        new Point(19,13),new Point(27,13),new Point(27,12),
                        new Point(19,12),new Point(19,5),new Point(18,5),
                        new Point(18,12),new Point(10,12),new Point(10,5),
                        new Point(9,5),new Point(9,12),new Point(1,12)
                }, true) }, true));
                // Square (8,8)-(15,15) sits one unit inside the frame's lower-right square
                // (7,7)-(16,16).
                pF2.Add(new PathFigure(IconSize == 16 ? new Point(8, 8) : new Point(19, 16),
                        new List<PathSegment>() { new PolyLineSegment(new List<Point>()
                        {IconSize == 16 ? new Point(15, 8) : new Point(29, 16),
                        IconSize == 16 ? new Point(15, 15) : new Point(29, 29), 
                        IconSize == 16 ? new Point(8, 15) : new Point(19, 29)
 }, true) }, true));
                geometries.Add(new PathGeometry(pF2));
                #endregion



                #region Path
                List<PathFigure> pF3 = new List<PathFigure>();
                // Glyph inside the lower-right square. It is added last, so it is geometries[3]
                // and is painted on top of everything else.
                pF3.Add(new PathFigure(IconSize == 16 ? new Point(9, 9) : new Point(20, 18),
                        new List<PathSegment>() { new PolyLineSegment(IconSize == 16 ? new List<Point>()
                {
                        new Point(11,9),
                        new Point(11,10),
                        new Point(14,10),
                        new Point(14,11),
                        new Point(12,11),
                        new Point(12,10),
                        new Point(11,10),
                        new Point(11,13),
                        new Point(14,13),
                        new Point(14,14),
                        new Point(12,14),
                        new Point(12,13),
                        new Point(11,13),
                        new Point(11,14),
                        new Point(9,14),
                        new Point(9,12),
                        new Point(11,12),
                        new Point(11,11),
                        new Point(9,11)
                } : new List<Point>()
                {
                        new Point(23,18),
                        new Point(23,19),
                        new Point(28,19),new Point(28,20),new Point(24,20),
                        new Point(24,19),new Point(21,19),new Point(21,20),
                        new Point(22,20),new Point(22,19),new Point(23,19),
                        new Point(23,24),new Point(21,24),new Point(21,25),
                        new Point(22,25),new Point(22,24),new Point(28,24),
                        new Point(28,25),new Point(24,25),new Point(24,24),
                        new Point(23,24),new Point(23,26),new Point(20,26),
                        new Point(20,23),new Point(23,23),new Point(23,21),
                        new Point(20,21)
                }, true) }, true));
                geometries.Add(new PathGeometry(pF3));
                #endregion
                // In quick-access mode the bar and the strips are subtracted from the frame, so
                // they show as holes in one single-colour shape rather than as separate fills.
                if (IsQuickAccessAbove && IsParentQuickAccess)
                    geometries[0] = new CombinedGeometry(GeometryCombineMode.Exclude,
                            new CombinedGeometry(GeometryCombineMode.Exclude, geometries[0], geometries[1]), geometries[2]);
                // geometries[0] is either the plain frame or the combined shape from the step
                // above.
                drawingGroup.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess? QuickAccessFill : LineFill, pen, geometries[0]));
                // Fixed colour for the top bar, parsed from the hex string by the ColorExtensions
                // helper; this drawing is skipped in quick-access mode because the bar is already
                // cut out.
                if(!IsQuickAccessAbove || !IsParentQuickAccess) drawingGroup.Children.Add(new GeometryDrawing(ColorExtensions.FromHexToBrush("#FFC8C6C4"), pen, geometries[1]));
                // Strips use LineFill2 only in the normal rendering.
                if (!IsQuickAccessAbove || !IsParentQuickAccess) drawingGroup.Children.Add(new GeometryDrawing(LineFill2, pen, geometries[2]));
                // The glyph is always drawn: QuickAccessFill in quick-access mode, otherwise
                // DodgerBlue.
                drawingGroup.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess? QuickAccessFill : Brushes.DodgerBlue, pen, geometries[3]));

                DrawingBrush drawingBrush = null;
                // A frozen brush can't be changed, so it is replaced, the same as any other brush
                // type.
                if (!(Fill is DrawingBrush) || Fill.IsFrozen)
                    drawingBrush = new DrawingBrush { Drawing = drawingGroup, Stretch = Stretch.Uniform };
                else
                {
                    // When Fill is already an unfrozen DrawingBrush its Drawing is replaced; any
                    // other kind of brush assigned to Fill got a new brush above.
                    drawingBrush = (DrawingBrush)GetValue(Shape.FillProperty);
                    // Reusing an unfrozen DrawingBrush keeps the Fill object the same and changes
                    // only its content.
                    drawingBrush.Drawing = drawingGroup;
                }
                // Fill is rewritten each time the geometry is read, so the brush always matches
                // the current property values.
                this.SetValue(Shape.FillProperty, drawingBrush);
                // The drawing is stretched uniformly into this IconSize square; the small
                // coordinate set spans 0 to 16, so at IconSize 16 it maps one to one.
                return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
            }
        }
    }
}

/*
 * Draws a playback-settings icon (a speaker, three sound waves and a gear) as a WPF Shape whose
 * outline is an IconSize square and whose picture is a DrawingBrush it installs as its own Fill.
 * On Loaded the control examines at most twelve ancestors to learn whether it sits inside a Fluent
 * QuickAccessMenuItem and, on meeting a Ribbon, binds IsQuickAccessAbove to that ribbon's
 * ShowQuickAccessToolBarAboveRibbon. When both flags are true the icon switches from a filled look
 * to an outline look stroked with QuickAccessFill, with the gear cut out of the speaker. Every
 * dependency property change invalidates the visual and raises PropertyChanged, so
 * DefiningGeometry rebuilds the drawing from the current values.
 */
namespace RibbonTests.Icons
{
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

    using ColorExtensions = RibbonTests.ExtensionMethods.ColorExtensions;

    /// <summary>
    ///     Кастомная фигура графической кнопки запуска диалогового окна настроек воспроизведения видео/аудио
    /// </summary>
    public class PlaybackSettingsLauncherIcon : Shape, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Identifiers of the six dependency properties; they are assigned in the static
        /// constructor, each with AffectsRender and the OnValueChanged callback, so any value
        /// change repaints the icon and is reported through PropertyChanged.
        /// </summary>
        public static readonly DependencyProperty LineFillProperty;
        /// <summary>
        /// Side length of the square returned by DefiningGeometry, 32.0 by default; the glyph
        /// coordinates stay fixed and the brush scales them into this square.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty;
        public static readonly DependencyProperty QuickAccessFillProperty;
        /// <summary>
        /// Normally not set directly: the Loaded walk binds it to the ribbon's
        /// ShowQuickAccessToolBarAboveRibbon when it meets a Ribbon.
        /// </summary>
        public static readonly DependencyProperty IsQuickAccessAboveProperty;
        /// <summary>
        /// Written by the Loaded walk: true once a QuickAccessMenuItem is met, false on the last
        /// step if nothing was found or if the walk throws.
        /// </summary>
        public static readonly DependencyProperty IsParentQuickAccessProperty;
        /// <summary>
        /// Guard so the Ribbon binding is created at most once per instance, even if Loaded fires
        /// again after the control is re-added to a tree.
        /// </summary>
        public static readonly DependencyProperty IsBoundProperty;

        #endregion

        #region Events

        /// <summary>
        ///     Событие изменения свойства зависимости
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        ///     Извещает об изменении свойства зависимости
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            // With no subscribers the null-conditional call does nothing; the shown callers pass
            // the dependency property's registered name, which equals the CLR property name
            // because registration uses nameof, so a change to IconSize is reported as "IconSize".
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #region Methods

        /// <summary>
        ///     Отрисовываем фигуру в случае изменения цвета заливки
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PlaybackSettingsLauncherIcon)d).InvalidateVisual();

            ((PlaybackSettingsLauncherIcon)d).OnPropertyChanged(e.Property.Name);
        }

        private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                {
                    try
                    {
                        var parent = VisualTreeHelper.GetParent((PlaybackSettingsLauncherIcon)d);
                        var success = false;
                        Enumerable.Range(0, 12).ToList().ForEach(x =>
                            {
                                if (parent is QuickAccessMenuItem)
                                {
                                    success = ((PlaybackSettingsLauncherIcon)d).IsParentQuickAccess = true;
                                }
                                else if (parent is Ribbon && !((PlaybackSettingsLauncherIcon)d).IsBound)
                                {
                                    var binding = new Binding();
                                    binding.Source = parent;
                                    binding.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                                    ((PlaybackSettingsLauncherIcon)d).SetBinding(IsQuickAccessAboveProperty, binding);
                                }
                                else if (x == Enumerable.Range(0, 12).Max() && !success)
                                {
                                    ((PlaybackSettingsLauncherIcon)d).IsParentQuickAccess = false;
                                }
                                else
                                {
                                    parent = VisualTreeHelper.GetParent(parent);
                                }
                            });
                    }
                    catch
                    {
                        ((PlaybackSettingsLauncherIcon)d).IsParentQuickAccess = false;
                    }
                }
            }

            ((PlaybackSettingsLauncherIcon)d).InvalidateVisual();

            ((PlaybackSettingsLauncherIcon)d).OnPropertyChanged(e.Property.Name);
        }

        #endregion

        /// <summary>
        ///     Пререгистрация зависимосного свойства для задания нужного поведения
        /// </summary>
        static PlaybackSettingsLauncherIcon()
        {
            #region Static Constructors

            // ReSharper disable once PossiblyMistakenUseOfParamsMethod
            LineFillProperty = DependencyProperty.Register(nameof(LineFill), typeof(Brush), typeof(PlaybackSettingsLauncherIcon), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            // The default must be the double literal 32.0, not the int 32, because WPF rejects a
            // default whose type differs from the registered property type when the property is
            // registered.
            IconSizeProperty = DependencyProperty.Register(nameof(IconSize), typeof(double), typeof(PlaybackSettingsLauncherIcon), new FrameworkPropertyMetadata(32.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            QuickAccessFillProperty = DependencyProperty.Register(nameof(QuickAccessFill), typeof(Brush), typeof(PlaybackSettingsLauncherIcon), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            // Both quick-access flags start false, so until Loaded proves otherwise the icon uses
            // the filled look with LineFill, LightGray and DodgerBlue.
            IsQuickAccessAboveProperty = DependencyProperty.Register(nameof(IsQuickAccessAbove), typeof(bool), typeof(PlaybackSettingsLauncherIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            IsParentQuickAccessProperty = DependencyProperty.Register(nameof(IsParentQuickAccess), typeof(bool), typeof(PlaybackSettingsLauncherIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
            // IsBound is registered with AffectsRender and OnValueChanged like the others, so
            // setting it in the Loaded handler also triggers a repaint and a PropertyChanged for
            // "IsBound".
            IsBoundProperty = DependencyProperty.Register(nameof(IsBound), typeof(bool), typeof(PlaybackSettingsLauncherIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

            // Points the default style key at this type, so an implicit style keyed by
            // PlaybackSettingsLauncherIcon in the theme resources is applied to every instance.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PlaybackSettingsLauncherIcon), new FrameworkPropertyMetadata(typeof(PlaybackSettingsLauncherIcon)));
            #endregion
        }

        #region Constructors and Destructors

        /// <summary>
        ///     Регистрация обработчиков событий в конструкторе
        /// </summary>
        public PlaybackSettingsLauncherIcon()
        {
            // With Stretch.None the Shape draws the square from DefiningGeometry at its own
            // coordinates instead of scaling it to the layout slot, so IconSize alone sets the
            // drawn size.
            this.Stretch = Stretch.None;
            // Ancestor lookup waits for Loaded because Parent is not set until the element is
            // placed in a tree; Loaded can fire more than once, which is why IsBound is checked
            // inside the walk.
            this.Loaded += this.PlaybackSettingsLauncherIcon_Loaded;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Walks upward from the logical parent for twelve iterations of one lambda; each iteration
        /// either records a QuickAccessMenuItem and climbs, binds to a Ribbon without climbing, or
        /// climbs one step. Example: icon in a QuickAccessMenuItem whose ancestor four steps up is
        /// a Ribbon: x=0 sets IsParentQuickAccess, x=1..3 climb, x=4 binds and sets IsBound, and
        /// x=5..11 each return at once because IsBound is true.
        /// </summary>
        private void PlaybackSettingsLauncherIcon_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception thrown during the walk ends it entirely and leaves IsParentQuickAccess
            // false, even if an earlier iteration had already set it true.
            try
            {
                // Starts at the logical parent; if that is null, every iteration sees null,
                // x=0..10 return at the null check and x=11 sets IsParentQuickAccess to false.
                DependencyObject p = this.Parent;
                // Becomes true once a QuickAccessMenuItem is met or a binding is made; it only
                // decides whether the last iteration resets IsParentQuickAccess.
                bool success = false;

                // Search across 12 scopes for 'Ribbon' or 'QuickAccessMenuItem'
                Enumerable.Range(0, 12).ToList().ForEach(x =>
                    {
                        // A QuickAccessMenuItem ancestor switches on the quick-access look, but
                        // the walk keeps climbing so a Ribbon further up can still be bound.
                        if (p is QuickAccessMenuItem)
                        {
                            // Chained assignment: the dependency property is set to true and that
                            // value is then copied into success.
                            success = this.IsParentQuickAccess = true;
                            try
                            {
                                // Climb one level: Controls and Grids use their logical Parent,
                                // anything else its visual parent, so the walk can cross into the
                                // visual tree when the logical chain differs.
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
                                // If reading a logical parent throws, falls back to the visual
                                // parent; an exception here too reaches the outer catch and ends
                                // the walk.
                                p = VisualTreeHelper.GetParent(p);
                            }
                        }
                        else if (p is Ribbon && !this.IsBound)
                        {
                            // The source is the Ribbon instance itself and the path is given by
                            // the dependency property identifier, so the ribbon's setting flows
                            // into IsQuickAccessAbove and repaints the icon whenever the toolbar
                            // position changes.
                            var binding = new Binding();
                            binding.Source = p;
                            binding.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
                            this.SetBinding(IsQuickAccessAboveProperty, binding);
                            // p is not advanced after binding, so later iterations see the same
                            // Ribbon again, fail the !IsBound test and stop at the early return
                            // below.
                            this.IsBound = true;
                            success = true;
                        }
                        else
                        {
                            // Once bound, every further iteration does nothing: this is what keeps
                            // the x=11 reset from running after a successful bind.
                            if (this.IsBound)
                            {
                                // This return leaves only the current lambda call, not the
                                // ForEach, so the remaining iterations still run and return here
                                // too. On a repeated Loaded with IsBound already true, p never
                                // advances and only a direct QuickAccessMenuItem parent is
                                // recognised again.
                                return;
                            }

                            // Enumerable.Range(0, 12).Max() is 11, so this branch fires only on
                            // the last iteration, and only when neither a QuickAccessMenuItem nor
                            // a Ribbon was met.
                            if (x == Enumerable.Range(0, 12).Max() && !success)
                            {
                                this.IsParentQuickAccess = false;
                            }
                            else
                            {

                                // Reached the top of both trees; each remaining iteration returns
                                // here until x=11, where the branch above clears
                                // IsParentQuickAccess if nothing was found.
                                if (p == null)
                                {
                                    return;
                                }

                                // Same one-level climb as in the QuickAccessMenuItem branch:
                                // logical Parent for Controls and Grids, visual parent otherwise,
                                // with a visual-parent fallback on exception.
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
                        }
                    });
            }
            catch
            {
                // Any failure in the walk is treated as not being inside a quick-access item.
                this.IsParentQuickAccess = false;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Размер иконки в пикселях
        /// </summary>
        public double IconSize
        {
            // Only the size of the square changes with this value; the glyph coordinates below are
            // fixed and the Uniform DrawingBrush scales them into the square.
            get => (double)this.GetValue(IconSizeProperty);
            set => this.SetValue(IconSizeProperty, value);
        }

        /// <summary>
        ///     Цвет заливки фигуры
        /// </summary>
        public Brush LineFill
        {
            // Fill of the speaker and gear in the normal look; in the quick-access look they are
            // drawn with no fill, so this brush is not used there.
            get => (Brush)this.GetValue(LineFillProperty);
            set => this.SetValue(LineFillProperty, value);
        }

        /// <summary>
        ///     Цвет границ для отображения дополнительных подчеркиваний при родительском Fluent.QuickAccessMenuItem элементе
        /// </summary>
        public Brush QuickAccessFill
        {
            // Brush of the pen for every glyph part in the quick-access look; in the normal look
            // LightGray and DodgerBlue are used instead.
            get => (Brush)this.GetValue(QuickAccessFillProperty);
            set => this.SetValue(QuickAccessFillProperty, value);
        }

        /// <summary>
        ///     Свойство зависимости, указывающее на то, отображается ли панель быстрых инструментов над лентой
        /// </summary>
        public bool IsQuickAccessAbove
        {
            // Set through the binding created in the Loaded handler; together with
            // IsParentQuickAccess it selects the outline look.
            get => (bool)this.GetValue(IsQuickAccessAboveProperty);
            set => this.SetValue(IsQuickAccessAboveProperty, value);
        }

        /// <summary>
        ///     Свойство зависимости, указывающее на то, является ли родитель Fluent.QuickAccessMenuItem
        /// </summary>
        public bool IsParentQuickAccess
        {
            // Set by the Loaded walk; the outline look requires it and IsQuickAccessAbove to be
            // true together.
            get => (bool)this.GetValue(IsParentQuickAccessProperty);
            set => this.SetValue(IsParentQuickAccessProperty, value);
        }

        /// <summary>
        ///     Свойство зависимости, указывающее на то, привязано ли свойство зависимости IsQuickAccessAbove к Fluent.Ribbon
        /// </summary>
        private bool IsBound
        {
            // Private accessor over a public dependency property; only the Loaded handler writes
            // it.
            get => (bool)this.GetValue(IsBoundProperty);
            set => this.SetValue(IsBoundProperty, value);
        }

        /// <summary>
        ///     Оттисовка фигуры
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            // Rebuilds all geometries and drawings on every read and, as a side effect, installs
            // the result as the Shape's Fill before returning the square.
            get
            {
                // Collects the four drawings below. The geometries list holds by index: 0 the
                // speaker polygon from (0,14) through (13,5) and (13,26), closed; 1 three open
                // clockwise arcs of radius 3, 5 and 7; 2 the gear; 3 the IconSize square; 4 the
                // gear without its centre hole. The gear's body is a circle centred at (15,24)
                // made of two half-circle arcs, since the chord from x=10.5 to 19.5 is 9 = 2×4.5;
                // a radius 1.75 circle inside it becomes a hole under PathGeometry's default
                // EvenOdd fill; six radius 1.5 circles are unioned on as teeth.
                var group = new DrawingGroup();

                // Малая стрелочка
                var geometries = new List<Geometry>
                                    {
                                        new PathGeometry(
                                            new List<PathFigure>
                                                {
                                                    new PathFigure(new Point(0, 14),
                                                        new List<PathSegment>
                                                            {
                                                                new PolyLineSegment(
                                                                    new List<Point>
                                                                        {
                                                                            new Point(0, 11), new Point(5, 11),
                                                                            new Point(11, 5), new Point(13, 5),
                                                                            new Point(13, 26), new Point(11, 26),
                                                                            new Point(5, 20), new Point(0, 20)
                                                                        }, true)
                                                            }, true)
                                                }),

                                        // Волны
                                        new PathGeometry(
                                            new List<PathFigure>
                                                {
                                                    new PathFigure(new Point(17, 13),
                                                        new List<PathSegment>
                                                            {
                                                                new ArcSegment(new Point(17, 18), new Size(3, 3),
                                                                    0, false, SweepDirection.Clockwise, true)
                                                            }, false),
                                                    new PathFigure(new Point(18, 11),
                                                        new List<PathSegment>
                                                            {
                                                                new ArcSegment(new Point(18, 20), new Size(5, 5),
                                                                    0, false, SweepDirection.Clockwise, true)
                                                            }, false),
                                                    new PathFigure(new Point(19, 9),
                                                        new List<PathSegment>
                                                            {
                                                                new ArcSegment(new Point(19, 22), new Size(7, 7),
                                                                    0, false, SweepDirection.Clockwise, true)
                                                            }, false)
                                                })
                                     };

                // Болт с гайкой
                geometries.Add(new CombinedGeometry(
                                GeometryCombineMode.Union,
                                new PathGeometry(
                                    new List<PathFigure>
                                        {
                                             new PathFigure(new Point(10.5, 24),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(19.5, 24), new Size(4.5, 4.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(10.5, 24), new Size(4.5, 4.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, true),
                                             new PathFigure(new Point(13.25, 24),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(16.75, 24), new Size(1.75, 1.75),
                                                                0, false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(13.25, 24), new Size(1.75, 1.75),
                                                                0, false, SweepDirection.Clockwise, true)
                                                    }, true)
                                        }),
                                new PathGeometry(
                                    new List<PathFigure>
                                        {
                                             new PathFigure(new Point(11, 20),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(14, 20), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(11, 20), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, true),
                                             new PathFigure(new Point(16, 20),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(19, 20), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(16, 20), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, true),
                                             new PathFigure(new Point(11, 28),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(14, 28), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(11, 28), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, true),
                                                 new PathFigure(new Point(16, 28),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(19, 28), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(16, 28), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, true),
                                             new PathFigure(new Point(9, 24),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(12, 24), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(9, 24), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, true),
                                             new PathFigure(new Point(18, 24),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(21, 24), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(18, 24), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, true)
                                        })));

                // Сам квадрат
                geometries.Add(new RectangleGeometry(new Rect(0, 0, this.IconSize, this.IconSize)));

                // Болт с гайкой
                geometries.Add(new CombinedGeometry(
                                GeometryCombineMode.Union,
                                new PathGeometry(
                                    new List<PathFigure>
                                        {
                                             new PathFigure(new Point(10.5, 24),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(19.5, 24), new Size(4.5, 4.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(10.5, 24), new Size(4.5, 4.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, true)
                                        }),
                                new PathGeometry(
                                    new List<PathFigure>
                                        {
                                             new PathFigure(new Point(11, 20),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(14, 20), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(11, 20), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, true),
                                             new PathFigure(new Point(16, 20),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(19, 20), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(16, 20), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, true),
                                             new PathFigure(new Point(11, 28),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(14, 28), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(11, 28), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, true),
                                                 new PathFigure(new Point(16, 28),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(19, 28), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(16, 28), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, true),
                                             new PathFigure(new Point(9, 24),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(12, 24), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(9, 24), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, true),
                                             new PathFigure(new Point(18, 24),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(21, 24), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(18, 24), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, true)
                                        })));

                geometries.Add(new CombinedGeometry(
                                GeometryCombineMode.Union,
                                new PathGeometry(
                                    new List<PathFigure>
                                        {
                                             new PathFigure(new Point(10.5, 24),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(19.5, 24), new Size(4.5, 4.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(10.5, 24), new Size(4.5, 4.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, false)
                                        }),
                                new PathGeometry(
                                    new List<PathFigure>
                                        {
                                             new PathFigure(new Point(11, 20),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(14, 20), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(11, 20), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, false),
                                             new PathFigure(new Point(16, 20),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(19, 20), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(16, 20), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, false),
                                             new PathFigure(new Point(11, 28),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(14, 28), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(11, 28), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, false),
                                                 new PathFigure(new Point(16, 28),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(19, 28), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(16, 28), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, false),
                                             new PathFigure(new Point(9, 24),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(12, 24), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(9, 24), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, false),
                                             new PathFigure(new Point(18, 24),
                                                new List<PathSegment>
                                                    {
                                                        new ArcSegment(new Point(21, 24), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true),
                                                        new ArcSegment(new Point(18, 24), new Size(1.5, 1.5), 0,
                                                                false, SweepDirection.Clockwise, true)
                                                    }, false)
                                        })));

                // Outline look: both flags true. The gear spans roughly x 9..21 and y 18.5..29.5
                // (teeth at y 20 and 28 with radius 1.5), while the speaker covers x 0..13 and y
                // 5..26, so the two overlap around x 9..13, y 18.5..26.
                if (this.IsQuickAccessAbove && this.IsParentQuickAccess)
                {
                    // Subtracts the solid gear silhouette (index 4, no centre hole) from the
                    // speaker, so the outlined speaker stops at the gear's edge instead of
                    // crossing it.
                    geometries[0] = new CombinedGeometry(
                                    GeometryCombineMode.Exclude,
                                    geometries[0],
                                    geometries[4]);
                }

                // Speaker: filled with LineFill and outlined in LightGray in the normal look; no
                // fill and a QuickAccessFill outline in the outline look. Children are painted in
                // the order added, so later drawings cover this one.
                group.Children.Add(new GeometryDrawing(
                                    this.IsQuickAccessAbove && this.IsParentQuickAccess ?
                                        null : this.LineFill,
                                    (this.IsQuickAccessAbove && this.IsParentQuickAccess ? this.QuickAccessFill : Brushes.LightGray).ToPen(
                                        PenLineCap.Flat,
                                        null,
                                        PenLineCap.Square,
                                        PenLineJoin.Miter,
                                        null,
                                        PenLineCap.Square,
                                        1),
                                    geometries[0]));
                // Waves are open figures and get only a pen, never a fill; the pen brush follows
                // the same choice as the speaker's.
                group.Children.Add(new GeometryDrawing(
                                    null,
                                    (this.IsQuickAccessAbove && this.IsParentQuickAccess && this.IsParentQuickAccess ? this.QuickAccessFill : Brushes.LightGray).ToPen(
                                        PenLineCap.Flat,
                                        null,
                                        PenLineCap.Square,
                                        PenLineJoin.Miter,
                                        null,
                                        PenLineCap.Square,
                                        1),
                                   geometries[1]));
                // Gear with its centre hole, added after the speaker so it is painted on top; its
                // outline is DodgerBlue in the normal look and QuickAccessFill in the outline
                // look.
                group.Children.Add(new GeometryDrawing(
                                    this.IsQuickAccessAbove && this.IsParentQuickAccess ?
                                        null : this.LineFill,
                                    (this.IsQuickAccessAbove && this.IsParentQuickAccess ? this.QuickAccessFill : Brushes.DodgerBlue).ToPen(
                                        PenLineCap.Flat,
                                        null,
                                        PenLineCap.Square,
                                        PenLineJoin.Miter,
                                        null,
                                        PenLineCap.Square,
                                        1),
                                   geometries[2]));
                // The IconSize square with neither brush nor pen, so it paints nothing itself; it
                // is the same geometry the property returns as the Shape's outline.
                group.Children.Add(new GeometryDrawing(
                                    null,
                                    null,
                                   geometries[3]));

                // Brush that carries the drawing; it becomes the Shape's Fill, and the Shape
                // paints it into the returned square.
                DrawingBrush drawingBrush = null;

                // A frozen Freezable cannot be modified, so only an unfrozen DrawingBrush already
                // in Fill is reused; on the first read Fill is not a DrawingBrush and a new one is
                // created, and later reads update that same brush.
                if (!(this.Fill is DrawingBrush) || this.Fill.IsFrozen)
                {
                    // Uniform stretch scales the drawing to fit the painted square while keeping
                    // its aspect ratio, which is how a change of IconSize resizes the glyphs.
                    drawingBrush = new DrawingBrush
                    {
                        Drawing = group,
                        Stretch = Stretch.Uniform
                    };
                }
                else
                {
                    // Fill is an unfrozen DrawingBrush here. A Fill of another brush type set
                    // from outside got a new brush above.
                    drawingBrush = (DrawingBrush)this.GetValue(FillProperty);
                    // Replacing Drawing updates the existing brush in place, so the SetValue below
                    // receives the same brush instance.
                    drawingBrush.Drawing = group;
                }

                // Writes a local value, which takes precedence over a Fill from a style setter, so
                // any brush supplied through a style or XAML is replaced on the first geometry
                // read.
                this.SetValue(FillProperty, drawingBrush);

                // The Shape's outline is the IconSize square, unscaled under Stretch.None, and its
                // Fill paints the icon drawing into that square.
                return geometries[3];
            }
        }

        #endregion
    }
}

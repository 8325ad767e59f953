using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RibbonTests.Icons
{
    public partial class ZoomIcon : Grid, System.ComponentModel.INotifyPropertyChanged
    {
        // Using a DependencyProperty as the backing store for LineBrush.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LineBrushProperty =
            DependencyProperty.Register("LineBrush", typeof(Brush), typeof(ZoomIcon),
                new FrameworkPropertyMetadata(default,
                    FrameworkPropertyMetadataOptions.AffectsRender, OnLineBrushChanged));

        // Using a DependencyProperty as the backing store for LineFill.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LineFillProperty =
            DependencyProperty.Register("LineFill", typeof(Brush), typeof(ZoomIcon),
                new FrameworkPropertyMetadata(default,
                    FrameworkPropertyMetadataOptions.AffectsRender, OnLineFillChanged));

        // Using a DependencyProperty as the backing store for VisualLineBrush.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty VisualLineBrushProperty =
            DependencyProperty.Register("VisualLineBrush", typeof(Brush), typeof(ZoomIcon),
                new FrameworkPropertyMetadata(default,
                    FrameworkPropertyMetadataOptions.AffectsRender, NotifyPropertyChanged));

        // Using a DependencyProperty as the backing store for VisualLineFill.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty VisualLineFillProperty =
            DependencyProperty.Register("VisualLineFill", typeof(Brush), typeof(ZoomIcon),
                new FrameworkPropertyMetadata(default,
                    FrameworkPropertyMetadataOptions.AffectsRender, NotifyPropertyChanged));

        // Using a DependencyProperty as the backing store for GlassRadius.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty GlassRadiusProperty =
            DependencyProperty.Register("GlassRadius", typeof(double), typeof(ZoomIcon),
                new FrameworkPropertyMetadata((double)3,
                    FrameworkPropertyMetadataOptions.AffectsRender, NotifyPropertyChanged));

        // Using a DependencyProperty as the backing store for Direction.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DirectionProperty =
            DependencyProperty.Register("Direction", typeof(FlowDirection), typeof(ZoomIcon),
                new FrameworkPropertyMetadata(FlowDirection.LeftToRight,
                    FrameworkPropertyMetadataOptions.AffectsRender, NotifyPropertyChanged));

        /// <summary>
        /// InitializeComponent loads the XAML part of this Grid, named "Parent", and must run
        /// before the icon is used.
        /// </summary>
        public ZoomIcon()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The static callbacks below pass the name of the property that changed.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Runs when LineBrush changes and maps it to VisualLineBrush: black stays black, and every
        /// other colour becomes white.
        /// </summary>
        private static void OnLineBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // If the new value is null, VisualLineBrush keeps its last value, but the notification
            // below is still raised.
            if (e.NewValue != null)
            {
                (d as ZoomIcon).ClearValue(VisualLineBrushProperty);
                // Color equality compares all four channels, so only #FF000000 counts; for
                // example, #FF101010 gives white.
                if ((e.NewValue as SolidColorBrush)?.Color == Colors.Black)
                    (d as ZoomIcon).VisualLineBrush = Brushes.Black;
                else
                    (d as ZoomIcon).VisualLineBrush = Brushes.White;
            }
            (d as ZoomIcon).OnPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// This mirrors OnLineBrushChanged for LineFill with the test reversed: white stays white,
        /// and every other colour becomes black.
        /// </summary>
        private static void OnLineFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                (d as ZoomIcon).ClearValue(VisualLineFillProperty);
                // Only #FFFFFFFF counts as white; for example, #FFFEFEFE gives black.
                if ((e.NewValue as SolidColorBrush)?.Color == Colors.White)
                    (d as ZoomIcon).VisualLineFill = Brushes.White;
                else
                    (d as ZoomIcon).VisualLineFill = Brushes.Black;
            }
            (d as ZoomIcon).OnPropertyChanged(e.Property.Name);

        }
        /// <summary>
        /// This callback only notifies. Clearing and then setting a visual brush from the callbacks
        /// above can raise it up to twice before OnLineBrushChanged or OnLineFillChanged fires.
        /// </summary>
        private static void NotifyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ZoomIcon).OnPropertyChanged(e.Property.Name);
        }

        public Brush LineBrush
        {
            get { return (Brush)GetValue(LineBrushProperty); }
            set { SetValue(LineBrushProperty, value); }
        }

        public Brush LineFill
        {
            get { return (Brush)GetValue(LineFillProperty); }
            set { SetValue(LineFillProperty, value); }
        }

        /// <summary>
        /// This brush can be set directly, but the next LineBrush change replaces it.
        /// </summary>
        public Brush VisualLineBrush
        {
            get { return (Brush)GetValue(VisualLineBrushProperty); }
            set { SetValue(VisualLineBrushProperty, value); }
        }

        /// <summary>
        /// This brush can be set directly, but the next LineFill change replaces it.
        /// </summary>
        public Brush VisualLineFill
        {
            get { return (Brush)GetValue(VisualLineFillProperty); }
            set { SetValue(VisualLineFillProperty, value); }
        }

        /// <summary>
        /// Defaults to 3. No validate or coerce callback is registered, so zero or negative values
        /// are kept as given.
        /// </summary>
        public double GlassRadius
        {
            get { return (double)GetValue(GlassRadiusProperty); }
            set { SetValue(GlassRadiusProperty, value); }
        }

        /// <summary>
        /// This is separate from the inherited FlowDirection, and it defaults to LeftToRight.
        /// </summary>
        public FlowDirection Direction
        {
            get { return (FlowDirection)GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}

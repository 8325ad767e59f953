/*
 * A WPF icon control whose LineFill, VisualLineFill and Alignment are dependency properties that
 * also raise INotifyPropertyChanged, so bindings of either kind see changes. All three are
 * registered with AffectsRender. Assigning LineFill drives VisualLineFill through a change
 * callback that reduces any brush to plain white or black.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using RibbonTests.ExtensionMethods;

namespace RibbonTests.Icons
{
    public partial class AlignmentIcon : INotifyPropertyChanged
    {
        protected void OnPropertyChanged([CallerMemberName] string name = null)
           => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        public event PropertyChangedEventHandler PropertyChanged;

        public static readonly DependencyProperty LineFillProperty =
            DependencyProperty.Register("LineFill", typeof(Brush), typeof(AlignmentIcon), new FrameworkPropertyMetadata(default, FrameworkPropertyMetadataOptions.AffectsRender,
            OnLineFillChanged));

        /// <summary>
        /// Only a SolidColorBrush whose colour equals Colors.White gives a white VisualLineFill;
        /// any other brush, such as a solid #FFFFFFFE or a gradient, gives black. A null LineFill
        /// leaves VisualLineFill as it was, yet PropertyChanged for LineFill is still raised.
        /// Clearing the local value before assigning makes VisualLineFill pass through its default,
        /// so its own callback can fire even when the resulting brush is the same.
        /// </summary>
        private static void OnLineFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null) 
            {
                ((AlignmentIcon)d).ClearValue(VisualLineFillProperty);

                if ((e.NewValue as SolidColorBrush)?.Color == Colors.White)
                    ((AlignmentIcon)d).VisualLineFill = Brushes.White;
                else
                    ((AlignmentIcon)d).VisualLineFill = Brushes.Black;
            }
            ((AlignmentIcon)d).OnPropertyChanged(e.Property.Name);
        }

        public static readonly DependencyProperty VisualLineFillProperty =
            DependencyProperty.Register("VisualLineFill", typeof(Brush), typeof(AlignmentIcon), new FrameworkPropertyMetadata(default, FrameworkPropertyMetadataOptions.AffectsRender,
            NotifyPropertyChanged));


        /// <summary>
        /// Shares the NotifyPropertyChanged callback with VisualLineFill, which raises
        /// PropertyChanged with the name of the property that changed.
        /// </summary>
        public static readonly DependencyProperty AlignmentProperty =
            DependencyProperty.Register(nameof(Alignment), typeof(TextAlignment), typeof(AlignmentIcon), new FrameworkPropertyMetadata(default(TextAlignment), FrameworkPropertyMetadataOptions.AffectsRender, NotifyPropertyChanged));

        /// <summary>
        /// Relays a dependency property change to INotifyPropertyChanged listeners under the
        /// registered property name.
        /// </summary>
        private static void NotifyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => ((AlignmentIcon)d).OnPropertyChanged(e.Property.Name);

        public AlignmentIcon()
            => InitializeComponent();
        public Brush LineFill
        {
            get { return (Brush)GetValue(LineFillProperty); }
            set { SetValue(LineFillProperty, value); }
        }
        public Brush VisualLineFill
        {
            get { return (Brush)GetValue(VisualLineFillProperty); }
            set { SetValue(VisualLineFillProperty, value); }
        }
        public TextAlignment Alignment
        {
            get { return (TextAlignment)GetValue(AlignmentProperty); }
            set { SetValue(AlignmentProperty, value); }
        }
    }
}

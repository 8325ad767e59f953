using System.Windows;
using Fluent;

namespace RibbonTests
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            // Must run first: named ribbon controls stay null until the markup loads.
            InitializeComponent();
        }
    }
}

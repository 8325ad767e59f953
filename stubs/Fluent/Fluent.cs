// Stand-in for the Fluent.Ribbon library, which no package source here serves. It holds only
// the types and members that RibbonTests uses, each built on the plain WPF control nearest to it,
// so that WPF does the real work. It is not the library itself.
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("urn:fluent-ribbon", "Fluent")]

namespace Fluent
{
    public class RibbonWindow : Window
    {
    }

    /// <summary>
    /// Lays its QuickAccessMenuItem children out in one row, above the other children when
    /// ShowQuickAccessToolBarAboveRibbon is true and below them when it is false; the other
    /// children are stacked at full width. Its context menu holds one checkable item that
    /// switches ShowQuickAccessToolBarAboveRibbon.
    /// </summary>
    public class Ribbon : Panel
    {
        public static readonly DependencyProperty ShowQuickAccessToolBarAboveRibbonProperty =
            DependencyProperty.Register(nameof(ShowQuickAccessToolBarAboveRibbon), typeof(bool), typeof(Ribbon),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsArrange));

        public bool ShowQuickAccessToolBarAboveRibbon
        {
            get { return (bool)GetValue(ShowQuickAccessToolBarAboveRibbonProperty); }
            set { SetValue(ShowQuickAccessToolBarAboveRibbonProperty, value); }
        }

        public Ribbon()
        {
            MenuItem showAbove = new MenuItem { Header = "Show Quick Access Toolbar Above the Ribbon", IsCheckable = true };
            showAbove.SetBinding(MenuItem.IsCheckedProperty, new Binding(nameof(ShowQuickAccessToolBarAboveRibbon)) { Source = this });
            ContextMenu = new ContextMenu { Items = { showAbove } };
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            double rowWidth = 0, rowHeight = 0, width = 0, height = 0;
            foreach (UIElement child in InternalChildren)
            {
                if (child is QuickAccessMenuItem)
                {
                    child.Measure(new Size(double.PositiveInfinity, availableSize.Height));
                    rowWidth += child.DesiredSize.Width;
                    rowHeight = System.Math.Max(rowHeight, child.DesiredSize.Height);
                }
                else
                {
                    child.Measure(new Size(availableSize.Width, double.PositiveInfinity));
                    width = System.Math.Max(width, child.DesiredSize.Width);
                    height += child.DesiredSize.Height;
                }
            }
            return new Size(System.Math.Max(rowWidth, width), rowHeight + height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double rowHeight = InternalChildren.OfType<QuickAccessMenuItem>().Select(x => x.DesiredSize.Height).DefaultIfEmpty().Max();
            double othersHeight = InternalChildren.Cast<UIElement>().Where(x => !(x is QuickAccessMenuItem)).Sum(x => x.DesiredSize.Height);
            double rowTop = ShowQuickAccessToolBarAboveRibbon ? 0 : othersHeight;
            double left = 0, top = ShowQuickAccessToolBarAboveRibbon ? rowHeight : 0;
            foreach (UIElement child in InternalChildren)
            {
                if (child is QuickAccessMenuItem)
                {
                    child.Arrange(new Rect(left, rowTop, child.DesiredSize.Width, rowHeight));
                    left += child.DesiredSize.Width;
                }
                else
                {
                    child.Arrange(new Rect(0, top, finalSize.Width, child.DesiredSize.Height));
                    top += child.DesiredSize.Height;
                }
            }
            return finalSize;
        }
    }

    /// <summary>
    /// Puts its content, a button, into the quick access toolbar; it is a direct child of the Ribbon.
    /// </summary>
    public class QuickAccessMenuItem : ContentControl
    {
    }

    /// <summary>
    /// A ribbon tab. Its groups are the items of a horizontal ItemsControl that is the tab's
    /// content, so each group's logical parent is a Control under the tab.
    /// </summary>
    [ContentProperty(nameof(Groups))]
    public class RibbonTabItem : TabItem
    {
        private readonly ItemsControl groupsHost = new ItemsControl();

        public RibbonTabItem()
        {
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            groupsHost.ItemsPanel = new ItemsPanelTemplate(panel);
            Content = groupsHost;
        }

        public ItemCollection Groups => groupsHost.Items;
    }

    public class RibbonGroupBox : ToolBar
    {
    }

    public class Button : System.Windows.Controls.Button
    {
    }

    public class ToggleButton : System.Windows.Controls.Primitives.ToggleButton
    {
    }

    public class ComboBox : System.Windows.Controls.ComboBox
    {
    }

    /// <summary>
    /// Its Header is the button face and its Content drops down.
    /// </summary>
    public class SplitButton : Expander
    {
    }

    public class Spinner : Slider
    {
    }

    public class InRibbonGallery : ListBox
    {
    }

    /// <summary>
    /// The File menu: its content opens under it.
    /// </summary>
    public class Backstage : Expander
    {
    }

    /// <summary>
    /// A Backstage that is open at start.
    /// </summary>
    public class StartScreen : Backstage
    {
        public StartScreen()
        {
            IsExpanded = true;
        }
    }

    public class BackstageTabControl : TabControl
    {
    }

    public class BackstageTabItem : TabItem
    {
    }

    /// <summary>
    /// Lists the named colours of System.Windows.Media.Colors; picking one sets SelectedColor.
    /// </summary>
    public class ColorGallery : ListBox
    {
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register(nameof(SelectedColor), typeof(Color?), typeof(ColorGallery),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public ColorGallery()
        {
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(WrapPanel));
            ItemsPanel = new ItemsPanelTemplate(panel);
            ScrollViewer.SetHorizontalScrollBarVisibility(this, ScrollBarVisibility.Disabled);
            Width = 200;
            foreach (PropertyInfo named in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                Color color = (Color)named.GetValue(null);
                Items.Add(new Rectangle { Width = 14, Height = 14, Fill = new SolidColorBrush(color), Tag = color, ToolTip = named.Name });
            }
        }

        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectedItem is Rectangle swatch)
                SelectedColor = (Color)swatch.Tag;
        }
    }
}

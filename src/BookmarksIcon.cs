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
using static RibbonTests.ExtensionMethods.ColorExtensions;

namespace RibbonTests.Icons
{
	/// <summary>
	/// Follow steps 1a or 1b and then 2 to use this custom control in a XAML file.
	///
	/// Step 1a) Using this custom control in a XAML file that exists in the current project.
	/// Add this XmlNamespace attribute to the root element of the markup file where it is 
	/// to be used:
	///
	///     xmlns:MyNamespace="clr-namespace:RibbonTests.Icons"
	///
	///
	/// Step 1b) Using this custom control in a XAML file that exists in a different project.
	/// Add this XmlNamespace attribute to the root element of the markup file where it is 
	/// to be used:
	///
	///     xmlns:MyNamespace="clr-namespace:RibbonTests.Icons;assembly=RibbonTests"
	///
	/// You will also need to add a project reference from the project where the XAML file lives
	/// to this project and Rebuild to avoid compilation errors:
	///
	///     Right click on the target project in the Solution Explorer and
	///     "Add Reference"->"Projects"->[Select this project]
	///
	///
	/// Step 2)
	/// Go ahead and use your control in the XAML file.
	///
	///     <MyNamespace:BookmarksIcon/>
	///
	/// </summary>
	public class BookmarksIcon : Shape, INotifyPropertyChanged
	{
		/// <summary>
		/// The quick-access colour defaults to white and is used only when both quick-access flags
		/// are true.
		/// </summary>
		public static readonly DependencyProperty QuickAccessFillProperty = DependencyProperty.Register("QuickAccessFill", typeof(Brush), typeof(BookmarksIcon), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
		/// <summary>
		/// The default size 16 is also the only size that gets the thicker 1-unit outline.
		/// </summary>
		public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register("IconSize", typeof(double), typeof(BookmarksIcon), new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

		public static readonly DependencyProperty IsQuickAccessAboveProperty =
			DependencyProperty.Register("IsQuickAccessAbove", typeof(bool), typeof(BookmarksIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
		public static readonly DependencyProperty IsParentQuickAccessProperty =
			DependencyProperty.Register("IsParentQuickAccess", typeof(bool), typeof(BookmarksIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));
		public static readonly DependencyProperty IsBoundProperty = DependencyProperty.Register("IsBound", typeof(bool), typeof(BookmarksIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged));

		//To handle NotifiyPropertyChanged
		protected void OnPropertyChanged([CallerMemberName] string name = null)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Every registered property shares this callback, so a change to any of them redraws the
		/// icon and raises PropertyChanged with the name of the property that changed.
		/// </summary>
		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			( ( BookmarksIcon )d ).InvalidateVisual();
			( ( BookmarksIcon )d ).OnPropertyChanged(e.Property.Name);
		}

		private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue != null)
			{
				try
				{
					var parent = VisualTreeHelper.GetParent( (BookmarksIcon)d );
					var success = false;
					Enumerable.Range( 0, 12 ).ToList().ForEach( x =>
					{
						if ( parent is Fluent.QuickAccessMenuItem )
						{
							( ( BookmarksIcon )d ).IsParentQuickAccess = true;
							return;
						}

						if ( parent is Fluent.Ribbon && !( ( BookmarksIcon )d ).IsBound )
						{
							Binding binding = new Binding
							{
								Source = parent,
								Path = new PropertyPath( Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty )
							};

							( ( BookmarksIcon )d ).SetBinding( IsQuickAccessAboveProperty, binding );
						}
						else if ( x == Enumerable.Range( 0, 12 ).Max() &&
						          !success )
							( ( BookmarksIcon )d ).IsParentQuickAccess = false;

					} );
				}
				catch
				{
					( ( BookmarksIcon )d ).IsParentQuickAccess = false;
				}
			}

			( ( BookmarksIcon )d ).InvalidateVisual();

			( ( BookmarksIcon )d ).OnPropertyChanged(e.Property.Name);
		}

		static BookmarksIcon()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( BookmarksIcon ), new FrameworkPropertyMetadata( typeof( BookmarksIcon ) ) );
		}

		public BookmarksIcon()
		{
			// With Stretch.None the IconSize square is drawn as-is and not scaled to the layout
			// slot.
			this.Stretch = Stretch.None;
			this.Loaded += BookmarksIcon_Loaded;
		}

		/// <summary>
		/// Walks up the parents for at most 12 steps after loading. A quick access menu item
		/// ancestor marks the icon as shown in the toolbar. A Ribbon ancestor binds
		/// IsQuickAccessAbove to the ribbon's toolbar-position setting.
		/// </summary>
		private void BookmarksIcon_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				var parent = this.Parent;
				var success = false;
				// Each pass looks at the current parent and moves up one level, using the logical
				// Parent for controls and grids and the visual parent otherwise.
				Enumerable.Range(0, 12).ToList().ForEach(x => {
					if (parent is Fluent.QuickAccessMenuItem)
					{
						this.IsParentQuickAccess = success = true;
						try
						{
							if (parent is Control c)
							{
								parent = c.Parent;
							}
							else if (parent is Grid g)
							{
								parent = g.Parent;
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
						return;
					}

					// IsBound stops the binding from being made again if Loaded fires more than
					// once.
					if (parent is Fluent.Ribbon && !this.IsBound)
					{
						var binding = new Binding
						{
							Source = parent,
							Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty)
						};
						this.SetBinding(IsQuickAccessAboveProperty, binding);

						// Setting IsBound stops the walk on the next pass.
						this.IsBound = success = true;
					}
					else if (this.IsBound)
					{
						return;
					}
					else
					{
						// If the last of the 12 passes is reached without finding either ancestor,
						// the icon is treated as not being in the toolbar.
						if (x == Enumerable.Range(0, 12).Max() && !success)
							this.IsParentQuickAccess = false;
						else if (parent == null)
							return;
						else
						{
							try
							{
								if (parent is Control c)
								{
									parent = c.Parent;
								}
								else if (parent is Grid g)
								{
									parent = g.Parent;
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
				this.IsParentQuickAccess = false;
			}
		}

		public double IconSize
		{
			get { return ( double )GetValue( IconSizeProperty ); }
			set { SetValue( IconSizeProperty, value ); }
		}

		public Brush QuickAccessFill
		{
			get { return ( Brush )GetValue( QuickAccessFillProperty ); }
			set { SetValue( QuickAccessFillProperty, value ); }
		}

		public bool IsQuickAccessAbove
		{
			get { return ( bool )GetValue( IsQuickAccessAboveProperty ); }
			set { SetValue( IsQuickAccessAboveProperty, value ); }
		}

		public bool IsParentQuickAccess
		{
			get { return ( bool )GetValue( IsParentQuickAccessProperty ); }
			set { SetValue( IsParentQuickAccessProperty, value ); }
		}

		bool IsBound
		{
			get { return ( bool )GetValue( IsBoundProperty ); }
			set { SetValue( IsBoundProperty, value ); }
		}

		/// <summary>
		/// The outline is drawn once in a 9x15 figure and shown through Fill as a DrawingBrush with
		/// Uniform stretch, while the returned geometry is only an IconSize square; at the default
		/// 16 the figure scales to fit the square's height.
		/// </summary>
		protected override Geometry DefiningGeometry
		{
			get
			{
				// The quick-access look applies only when both flags are true: the toolbar sits
				// above the ribbon and the icon is inside a quick access menu item. In that case
				// the shape has no fill and only the outline shows.
				var fill = this.IsQuickAccessAbove && this.IsParentQuickAccess
					? null
					: "#8F7EF0FF".FromHexToBrush(1);


				// The outline is 1 unit thick at the default size 16 and 0.5 at any other size.
				Pen pen = (this.IsQuickAccessAbove && this.IsParentQuickAccess
						? this.QuickAccessFill
						: Brushes.DodgerBlue)
					.ToPen(
						startLineCap: PenLineCap.Flat,
						dashStyle: null,
						dashCap: PenLineCap.Flat,
						lineJoin: PenLineJoin.Miter,
						miterLimit: null,
						endLineCap: PenLineCap.Flat,
						thickness: this.IconSize == 16d ? 1d : .5d);

				//bookmark shape
				var databookmarkBackground = new GeometryDrawing(fill, pen, new PathGeometry(new List<PathFigure>{
					new PathFigure(new Point(0, 0), new List<PathSegment> {
						new PolyLineSegment(new List<Point>{
							new Point(9, 0),
							new Point(9, 15),
							new Point(4.5, 11),
							new Point(0, 15),
						}, true)
					}, true)
				}));

				// The first render creates the DrawingBrush; later renders reuse it and only swap
				// its drawing, so the brush stays the same object.
				if (!(this.Fill is DrawingBrush) || this.Fill.IsFrozen)
				{
					this.SetValue(FillProperty, new DrawingBrush
					{
						Drawing = databookmarkBackground,
						Stretch = Stretch.Uniform,
					});

					//width: set output size here
					var rect = new System.Windows.Rect(0, 0, this.IconSize, this.IconSize);
					var resizedRectangle = new RectangleGeometry(rect);
					return resizedRectangle;
				}
				else
				{
					// Fill holds an unfrozen DrawingBrush here; a Fill of any other brush type, or
					// a frozen one, was replaced by a new DrawingBrush above.
					var data = ( DrawingBrush )this.GetValue(FillProperty);
					data.Drawing = databookmarkBackground;
					this.SetValue(FillProperty, data);

					//width: set output size here
					var rect = new System.Windows.Rect(0, 0, this.IconSize, this.IconSize);
					RectangleGeometry resizedRectangle = new RectangleGeometry(rect);
					return resizedRectangle;
				}
			}
		}
	}
}

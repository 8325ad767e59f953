#region TableCellAlignmentIcon
using RibbonTests.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
#endregion

namespace RibbonTests.Icons
{
	/// <summary>
	/// Vector icon painted through its own Fill brush. IconSize 16 gives the small layout, and any
	/// other value gives the 32-unit layout. When IsQuickAccessAbove and IsParentQuickAccess are
	/// both true, it switches to a single-colour outline in QuickAccessFill.
	/// </summary>
	public class TableCellAlignmentIcon : Shape, INotifyPropertyChanged
	{
		#region Events
		protected void OnPropertyChanged([CallerMemberName] string name = null)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region DependencyProperties
		/// <summary>
		/// Dependency property for the LineFill.
		/// <para />
		/// Linefill represents the paintbrush used to apply color to most of the image (except the area that the alignment hints fills).
		/// </summary>
		public static readonly DependencyProperty LineFillProperty = DependencyProperty.Register("LineFill", typeof(Brush), typeof(TableCellAlignmentIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(TableCellAlignmentIcon.OnValueChanged)));

		/// <summary>
		/// Dependency property for the Linefill2.
		/// <para />
		/// Linefill2 represents the second paintbrush used to apply color to the image.
		/// It applies unless <see cref="IsQuickAccessAboveProperty"/> and <see cref="IsParentQuickAccessProperty"/> are both True.
		/// </summary>
		public static readonly DependencyProperty LineFill2Property = DependencyProperty.Register("LineFill2", typeof(Brush), typeof(TableCellAlignmentIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(TableCellAlignmentIcon.OnValueChanged)));

		/// <summary>
		/// Dependency property for the icon size.
		/// <para />
		/// The icon size value defines the supported size ratio of the icon.
		/// </summary>
		public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register("IconSize", typeof(double), typeof(TableCellAlignmentIcon), new FrameworkPropertyMetadata(16d, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(TableCellAlignmentIcon.OnValueChanged)));

		/// <summary>
		/// Dependency property for the cell content alignment.
		/// <para />
		/// The cell content alignment indicates where the content lines are drawn inside the cell.
		/// </summary>
		public static readonly DependencyProperty CellContentAlignmentProperty = DependencyProperty.Register("CellContentAlignment", typeof(CellContentAlignment), typeof(TableCellAlignmentIcon), new FrameworkPropertyMetadata(CellContentAlignment.Center, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(TableCellAlignmentIcon.OnValueChanged)));

		/// <summary>
		/// Dependency property for the quick access fill.
		/// <para />
		/// The quick access fill indicates the color used to make the image contrast and stand out when <see cref="IsQuickAccessAboveProperty"/> and <see cref="IsParentQuickAccessProperty"/> are both True.
		/// </summary>
		public static readonly DependencyProperty QuickAccessFillProperty = DependencyProperty.Register("QuickAccessFill", typeof(Brush), typeof(TableCellAlignmentIcon), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(TableCellAlignmentIcon.OnValueChanged)));

		/// <summary>
		/// Dependency property for QuickAccessState.
		/// <para />
		/// The quick access state indicates whether the quick access toolbar is shown above or below the ribbon control (off by default is False).
		/// </summary>
		public static readonly DependencyProperty IsQuickAccessAboveProperty = DependencyProperty.Register("IsQuickAccessAbove", typeof(bool), typeof(TableCellAlignmentIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(TableCellAlignmentIcon.OnValueChanged)));

		/// <summary>
		/// Dependency property for IsInQuickAccess.
		/// <para />
		/// Is In Quick Access indicates whether the image visually shows that it has been placed in the quick access toolbar (off by default is False).
		/// </summary>
		public static readonly DependencyProperty IsParentQuickAccessProperty = DependencyProperty.Register("IsParentQuickAccess", typeof(bool), typeof(TableCellAlignmentIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(TableCellAlignmentIcon.OnValueChanged)));

		/// <summary>
		/// Dependency property for IsBound.
		/// </summary>
		public static readonly DependencyProperty IsBoundProperty = DependencyProperty.Register("IsBound", typeof(bool), typeof(TableCellAlignmentIcon), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(TableCellAlignmentIcon.OnValueChanged)));
		#endregion

		#region Methods
		/// <summary>
		/// Any registered property change redraws the icon and raises PropertyChanged.
		/// </summary>
		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((TableCellAlignmentIcon)d).InvalidateVisual();
			((TableCellAlignmentIcon)d).OnPropertyChanged(e.Property.Name);
		}

		/// <summary>
		/// Same ancestor walk as the Loaded handler, but through visual parents only. It ends with
		/// a redraw and a change notification.
		/// </summary>
		private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue != null)
			{
				try
				{
					DependencyObject p = VisualTreeHelper.GetParent((TableCellAlignmentIcon)d);
					bool success = false;

					Enumerable.Range(0, 12).ToList().ForEach(x =>
					{
						if (p is Fluent.QuickAccessMenuItem)
						{
							success = ((TableCellAlignmentIcon)d).IsParentQuickAccess = true;
						}
						else if (p is Fluent.Ribbon && !((TableCellAlignmentIcon)d).IsBound)
						{
							Binding b = new Binding();
							b.Source = p;
							b.Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);

							((TableCellAlignmentIcon)d).SetBinding(TableCellAlignmentIcon.IsQuickAccessAboveProperty, b);
						}
						else if (x == Enumerable.Range(0, 12).Max() && !success)
						{
							((TableCellAlignmentIcon)d).IsParentQuickAccess = false;
						}
						else
						{
							p = VisualTreeHelper.GetParent(p);
						}
					});
				}
				catch
				{
					((TableCellAlignmentIcon)d).IsParentQuickAccess = false;
				}
			}

			((TableCellAlignmentIcon)d).InvalidateVisual();
			((TableCellAlignmentIcon)d).OnPropertyChanged(e.Property.Name);
		}
		#endregion

		#region Constructors
		static TableCellAlignmentIcon()
		{
			// Points the default style lookup at this type rather than at Shape.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TableCellAlignmentIcon), new FrameworkPropertyMetadata(typeof(TableCellAlignmentIcon)));
		}

		public TableCellAlignmentIcon()
		{
			// Stretch None keeps the geometry and drawing at their unit sizes instead of scaling
			// them to the layout slot.
			Stretch = Stretch.None;

			// Quick-access detection and the Ribbon binding happen on Loaded, because the
			// ancestors are only in place once the icon is in the tree.
			this.Loaded += this.TableCellAlignmentIcon_Loaded;
		}

		/// <summary>
		/// Walks up at most 12 ancestors. Control and Grid are climbed through their logical
		/// Parent, and anything else (or a failing step) through the visual parent. Any exception
		/// leaves IsParentQuickAccess false.
		/// </summary>
		private void TableCellAlignmentIcon_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				DependencyObject p = this.Parent;
				bool success = false;

				// Every one of the 12 iterations runs. A return inside the lambda only ends the
				// current step, not the walk.
				Enumerable.Range(0, 12).ToList().ForEach(x =>
				{
					// Finding a QuickAccessMenuItem marks the icon as placed in the quick access
					// toolbar. The walk then keeps climbing so the Ribbon can still be bound.
					if (p is Fluent.QuickAccessMenuItem)
					{
						success = IsParentQuickAccess = true;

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
					else if (p is Fluent.Ribbon && !IsBound)
					{
						Binding b = new Binding();
						b.Source = p;
						b.Path = new PropertyPath(Fluent.Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);

						this.SetBinding(TableCellAlignmentIcon.IsQuickAccessAboveProperty, b);
						IsBound = true;
						success = true;
					}
					else if (IsBound)
					{
						return;
					}
					else if (x == Enumerable.Range(0, 12).Max() && !success)
					{
						IsParentQuickAccess = false;
					}
					else if (p == null)
					{
						return;
					}
					else
					{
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
				});
			}
			catch
			{
				IsParentQuickAccess = false;
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// 16 selects the small layout. Every other value uses the fixed 32-unit coordinates,
		/// although the backing square and geometry still take IconSize.
		/// </summary>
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

		public CellContentAlignment CellContentAlignment
		{
			get
			{
				return (CellContentAlignment)GetValue(CellContentAlignmentProperty);
			}
			set
			{
				SetValue(CellContentAlignmentProperty, value);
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
		/// Private flag set once the Ribbon binding exists. It is a dependency property, so setting
		/// it also triggers a redraw.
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

		/// <summary>
		/// When overridden in a derived class, returns a <see cref="T:System.Windows.Media.Geometry" /> value that represents a defining geometry of this <see cref="T:System.Windows.Shapes.Shape" /> object.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.Windows.Media.Geometry" /> value that represents a defining geometry of this <see cref="T:System.Windows.Shapes.Shape" /> object.
		/// </returns>
		protected override Geometry DefiningGeometry
		{
			get
			{
				DrawingGroup drawings = new DrawingGroup();
				Pen p = new Pen(null, 0);
				// The outer and inner cell rectangles. At 16 the outer square is 0..16 and the
				// inner is 1..15, which leaves a one-unit frame. Otherwise they are 2..30 and
				// 3..29, which is the 32-unit layout.
				List<Geometry> geos = new List<Geometry>
				{
					new RectangleGeometry(IconSize == 16 ? new Rect(0, 0, IconSize, IconSize) : new Rect(2, 2, 28, 28)),
					new RectangleGeometry(IconSize == 16 ? new Rect(1, 1, 14, 14) : new Rect(3, 3, 26, 26))
				};

				// In the quick-access-above state, the outer rectangle becomes a ring by cutting
				// out the inner one. The inner fill below is then skipped, so the cell interior
				// stays see-through.
				if (IsQuickAccessAbove && IsParentQuickAccess)
					geos[0] = new CombinedGeometry(GeometryCombineMode.Exclude, geos[0], geos[1]);

				// A transparent square from 0,0 to IconSize fixes the bounds of the drawing.
				// Without it, the bounds would shrink to the visible shapes, and at the large size
				// the frame starting at 2,2 would shift inside the brush.
				drawings.Children.Add(new GeometryDrawing(
					"#00FFFFFF".FromHexToBrush(),
					new Pen(null, 0),
					new RectangleGeometry(new Rect(0, 0, IconSize, IconSize))));

				drawings.Children.Add(new GeometryDrawing(
					IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill,
					new Pen(null, 0),
					geos[0]));

				// LineFill2 paints the cell interior only outside the quick-access-above state.
				if (!(IsQuickAccessAbove && IsParentQuickAccess))
					drawings.Children.Add(new GeometryDrawing(
						LineFill2,
						new Pen(null, 0),
						geos[1]));

				// The content lines show the alignment. Each CellContentAlignment value picks a
				// horizontal offset that keeps line ends flush. At 32, right alignment puts the
				// lines at 10+16, 6+20 and 12+14, which all end at 26. At 16, right alignment puts
				// them at 3+10 and 7+6, which both end at 13. The final fallback branch covers
				// Center and any value not listed. The third line is an empty rectangle at size
				// 16, so only two lines show there.
				drawings.Children.Add(
					new GeometryDrawing(
						IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.DodgerBlue, new Pen(null, 0), new GeometryGroup()
						{
							Children = new GeometryCollection() {
								new RectangleGeometry(
									CellContentAlignment == CellContentAlignment.TopLeft ? (IconSize == 16 ? new Rect(3, 3, 10, 1) : new Rect(6, 6, 16, 1)) :
									CellContentAlignment == CellContentAlignment.TopCenter ? (IconSize == 16 ? new Rect(3, 3, 10, 1) : new Rect(8, 6, 16, 1)) :
									CellContentAlignment == CellContentAlignment.TopRight ? (IconSize == 16 ? new Rect(3, 3, 10, 1) : new Rect(10, 6, 16, 1)) :
									CellContentAlignment == CellContentAlignment.MiddleLeft ? (IconSize == 16 ? new Rect(3, 6, 10, 1) : new Rect(6, 11, 16, 1)) :
									CellContentAlignment == CellContentAlignment.MiddleRight ? (IconSize == 16 ? new Rect(3, 6, 10, 1) : new Rect(10, 11, 16, 1)) :
									CellContentAlignment == CellContentAlignment.BottomLeft ? (IconSize == 16 ? new Rect(3, 9, 10, 1) : new Rect(6, 17, 16, 1)) :
									CellContentAlignment == CellContentAlignment.BottomCenter ? (IconSize == 16 ? new Rect(3, 9, 10, 1) : new Rect(8, 17, 16, 1)) :
									CellContentAlignment == CellContentAlignment.BottomRight ? (IconSize == 16 ? new Rect(3, 9, 10, 1) : new Rect(10, 17, 16, 1)) :
									(IconSize == 16 ? new Rect(3, 6, 10, 1) : new Rect(8, 11, 16, 1))
								),
								new RectangleGeometry(
									CellContentAlignment == CellContentAlignment.TopLeft ? (IconSize == 16 ? new Rect(3, 6, 6, 1) : new Rect(6, 10, 20, 1)) :
									CellContentAlignment == CellContentAlignment.TopCenter ? (IconSize == 16 ? new Rect(5, 6, 6, 1) : new Rect(6, 10, 20, 1)) :
									CellContentAlignment == CellContentAlignment.TopRight ? (IconSize == 16 ? new Rect(7, 6, 6, 1) : new Rect(6, 10, 20, 1)) :
									CellContentAlignment == CellContentAlignment.MiddleLeft ? (IconSize == 16 ? new Rect(3, 9, 6, 1) : new Rect(6, 15, 20, 1)) :
									CellContentAlignment == CellContentAlignment.MiddleRight ? (IconSize == 16 ? new Rect(7, 9, 6, 1) : new Rect(6, 15, 20, 1)) :
									CellContentAlignment == CellContentAlignment.BottomLeft ? (IconSize == 16 ? new Rect(3, 12, 6, 1) : new Rect(6, 21, 20, 1)) :
									CellContentAlignment == CellContentAlignment.BottomCenter ? (IconSize == 16 ? new Rect(5, 12, 6, 1) : new Rect(6, 21, 20, 1)) :
									CellContentAlignment == CellContentAlignment.BottomRight ? (IconSize == 16 ? new Rect(7, 12, 6, 1) : new Rect(6, 21, 20, 1)) :
									(IconSize == 16 ? new Rect(5, 9, 6, 1) : new Rect(6, 15, 20, 1))
								),
								new RectangleGeometry(IconSize == 16 ? new Rect(0, 0, 0, 0) : 
									CellContentAlignment == CellContentAlignment.TopLeft ? new Rect(6, 14, 14, 1) :
									CellContentAlignment == CellContentAlignment.TopCenter ? new Rect(9, 14, 14, 1) :
									CellContentAlignment == CellContentAlignment.TopRight ? new Rect(12, 14, 14, 1) :
									CellContentAlignment == CellContentAlignment.MiddleLeft ? new Rect(6, 19, 14, 1) :
									CellContentAlignment == CellContentAlignment.MiddleRight ? new Rect(12, 19, 14, 1) :
									CellContentAlignment == CellContentAlignment.BottomLeft ? new Rect(6, 25, 14, 1) :
									CellContentAlignment == CellContentAlignment.BottomCenter ? new Rect(9, 25, 14, 1) :
									CellContentAlignment == CellContentAlignment.BottomRight ? new Rect(12, 25, 14, 1) :
									new Rect(9, 19, 14, 1)
								)
							}
						}
				));

				DrawingBrush db = null;

				// The drawing reaches the screen only through Fill. If a Fill brush is already
				// set, it is reused and only its Drawing is replaced. Otherwise a new DrawingBrush
				// with Stretch None is created, so the drawing keeps its natural units.
				if (!(Fill is DrawingBrush) || Fill.IsFrozen)
					db = new DrawingBrush { Drawing = drawings, Stretch = Stretch.None };
				else
				{
					// The existing Fill is an unfrozen DrawingBrush here, so it is read back and
					// given the new drawing.
					db = (DrawingBrush)GetValue(Shape.FillProperty);
					db.Drawing = drawings;
				}

				SetValue(Shape.FillProperty, db);

				// The defining geometry is always the full IconSize square, so the Fill brush
				// covers the whole icon area.
				return new RectangleGeometry(new Rect(0, 0, IconSize, IconSize));
			}
		}
		#endregion
	}
}

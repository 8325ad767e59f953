/*
 * Draws a glyph made of horizontal bars with an arrow beside the shorter middle bars, as a WPF
 * Shape in either a 16-unit or a larger 32-unit point layout. Every registered dependency property
 * routes through OnValueChanged, so any setting change invalidates the visual and DefiningGeometry
 * rebuilds the drawing. That getter composes a DrawingGroup, stores it in Fill as a DrawingBrush,
 * and returns a plain IconSize square for the brush to paint. When the control loads, a walk up
 * its parents sets IsParentQuickAccess on meeting a QuickAccessMenuItem and binds
 * IsQuickAccessAbove to the enclosing Ribbon. When both flags are true, the bars and the arrow
 * switch to QuickAccessFill.
 */
#pragma warning disable IDE1006

#region Using Directives

using RibbonTests.ExtensionMethods;

using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System;

using Fluent;
using System.Linq;
using System.Collections.Generic;
#endregion

#nullable enable

namespace RibbonTests.Icons
{
	/// <summary>
	///		Icon inspired by Word 2016 Ribbon
	/// </summary>
	/// <remarks>
	/// This control is generated from an SVG, so might be unnecessarily complex
	/// </remarks>
	public class IndentIcon : Shape, INotifyPropertyChanged
	{
		#region Settings

		#region Properties

		#region LineFill

		/// <summary>
		/// Brush for the bars only; the arrow uses its own brush choice in DefiningGeometry. The
		/// default is null, so the bars need this set before they get a brush. It is also set aside
		/// in favour of QuickAccessFill while IsQuickAccessAbove and IsParentQuickAccess are both
		/// true.
		/// </summary>
		public static readonly DependencyProperty LineFillProperty = DependencyProperty.Register
		(
			"LineFill",
			typeof(Brush),
			typeof(IndentIcon),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
		);

		public Brush LineFill
		{
			get => (Brush) GetValue(LineFillProperty);
			set => SetValue(LineFillProperty, value);
		}

		#endregion

		#region IconSize

		/// <summary>
		/// Only the exact value 16 selects the 16-unit point layout; any other value, including 32,
		/// selects the larger layout, whose coordinates run from 2 to 30. The points are never
		/// multiplied by IconSize. The size reaches the screen through the returned rectangle and
		/// the background square, which the DrawingBrush stretches the drawing onto.
		/// </summary>
		public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register
		(
			"IconSize",
			typeof(double),
			typeof(IndentIcon),
			new FrameworkPropertyMetadata((double) 16, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
		);

		public double IconSize
		{
			get => (double) GetValue(IconSizeProperty);
			set => SetValue(IconSizeProperty, value);
		}

		#endregion

		#region ArrowDirection

		/// <summary>
		/// Only the exact value 1 takes the first branch of every point choice. Any other number,
		/// including 2 or -1, draws the mirrored arrow. In both layouts and on either side, 1 points
		/// the arrow toward the lines. In the 16 layout with ArrowSide 0, 1 puts the arrow tip at x =
		/// 7, and any other value puts the tip at x = 1.
		/// </summary>
		public static readonly DependencyProperty ArrowDirectionProperty = DependencyProperty.Register
		(
			"ArrowDirection",
			typeof(double),
			typeof(IndentIcon),
			new FrameworkPropertyMetadata((double) 1, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
		);

		public double ArrowDirection
		{
			get => (double) GetValue(ArrowDirectionProperty);
			set => SetValue(ArrowDirectionProperty, value);
		}

		#endregion

		#region ArrowSide

		/// <summary>
		/// Only the exact value 0 keeps the arrow on the left and the short bars on the right; any
		/// other value mirrors the x coordinates. For example, in the 16 layout the short bars move
		/// from x 9–15 to x 1–7 and the arrow moves into x 9–15. In the larger layout the short
		/// bars always end at x 16, so only their outer end moves between 30 and 2.
		/// </summary>
		public static readonly DependencyProperty ArrowSideProperty = DependencyProperty.Register
		(
			"ArrowSide",
			typeof(double),
			typeof(IndentIcon),
			new FrameworkPropertyMetadata((double) 0, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
		);

		public double ArrowSide
		{
			get => (double) GetValue(ArrowSideProperty);
			set => SetValue(ArrowSideProperty, value);
		}

		#endregion

		#region QuickAccessFill

		/// <summary>
		/// Defaults to white. It replaces both the bar brush and the DodgerBlue arrow brush, but
		/// only while IsQuickAccessAbove and IsParentQuickAccess are both true.
		/// </summary>
		public static readonly DependencyProperty QuickAccessFillProperty = DependencyProperty.Register
		(
			"QuickAccessFill",
			typeof(Brush),
			typeof(IndentIcon),
			new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
		);

		public Brush QuickAccessFill
		{
			get => (Brush) GetValue(QuickAccessFillProperty);
			set => SetValue(QuickAccessFillProperty, value);
		}

		#endregion

		#region IsQuickAccessAbove

		/// <summary>
		/// Bound in IndentIcon_Loaded to the enclosing Ribbon's ShowQuickAccessToolBarAboveRibbon
		/// property. If no Ribbon is found within the walk, it keeps its false default unless it is
		/// set from outside. On its own it changes no colour.
		/// </summary>
		public static readonly DependencyProperty IsQuickAccessAboveProperty = DependencyProperty.Register
		(
			"IsQuickAccessAbove",
			typeof(Boolean),
			typeof(IndentIcon),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
		);

		public Boolean IsQuickAccessAbove
		{
			get => (Boolean) GetValue(IsQuickAccessAboveProperty);
			set => SetValue(IsQuickAccessAboveProperty, value);
		}

		#endregion

		#region IsParentQuickAccess

		/// <summary>
		/// The Loaded walk sets this to true when it meets a QuickAccessMenuItem. It is set to
		/// false when the walk reaches its last step without any match, or when the walk throws. It
		/// only matters together with IsQuickAccessAbove.
		/// </summary>
		public static readonly DependencyProperty IsParentQuickAccessProperty = DependencyProperty.Register
		(
			"IsParentQuickAccess",
			typeof(Boolean),
			typeof(IndentIcon),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
		);

		public Boolean IsParentQuickAccess
		{
			get => (Boolean) GetValue(IsParentQuickAccessProperty);
			set => SetValue(IsParentQuickAccessProperty, value);
		}

		#endregion

		#region IsBound

		/// <summary>
		/// Records that the Ribbon binding has been made. Later steps of the same walk, and later
		/// Loaded events, therefore skip the Ribbon branch instead of binding again.
		/// </summary>
		public static readonly DependencyProperty IsBoundProperty = DependencyProperty.Register
		(
			"IsBound",
			typeof(Boolean),
			typeof(IndentIcon),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnValueChanged)
		);

		Boolean IsBound
		{
			get => (Boolean) GetValue(IsBoundProperty);
			set => SetValue(IsBoundProperty, value);
		}

		#endregion

		#endregion
		#endregion
		#region INotifyPropertyChanged Implementation

		public event PropertyChangedEventHandler? PropertyChanged;
		/// <summary>
		/// OnValueChanged passes the registered property name explicitly. A call with no argument
		/// would report the calling member's name instead.
		/// </summary>
		protected void OnPropertyChanged([CallerMemberName] string? name = null) => PropertyChanged?.Invoke
		(
			this,
			new PropertyChangedEventArgs(name)
		);

		#endregion

		#region Invalidator

		/// <summary>
		/// Every registered property routes here, so any change redraws the icon. PropertyChanged
		/// is raised with the property's name.
		/// </summary>
		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((IndentIcon) d).InvalidateVisual();
			((IndentIcon) d).OnPropertyChanged(e.Property.Name);
		}

		private static void OnQuickAccessStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue is not null)
			{
				try
				{
					DependencyObject? p = VisualTreeHelper.GetParent((IndentIcon) d);

					bool success = false;

					Enumerable.Range(0, 12).ToList()
					      .ForEach(x =>
					               {
						               if (p is QuickAccessMenuItem)
							               success = ((IndentIcon) d).IsParentQuickAccess = true;
						               else if (p is Ribbon && !((IndentIcon) d).IsBound)
						               {
							               Binding binding = new();
							               binding.Source = p;
							               binding.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
							               ((IndentIcon) d).SetBinding(IsQuickAccessAboveProperty, binding);
						               }
						               else if (x == Enumerable.Range(0, 12).Max() && !success)
							               ((IndentIcon) d).IsParentQuickAccess = false;
						               else 
							               p = VisualTreeHelper.GetParent(p);
					               }
					              );
				}
				catch
				{
					((IndentIcon) d).IsParentQuickAccess = false;
				}
			}

			((IndentIcon) d).InvalidateVisual();
			((IndentIcon) d).OnPropertyChanged(e.Property.Name);
		}

		/// <summary>
		/// Points DefaultStyleKey at this type, so a style keyed on IndentIcon is the one looked up
		/// for it.
		/// </summary>
		static IndentIcon()
			=> DefaultStyleKeyProperty.OverrideMetadata(typeof(IndentIcon),
			                                            new FrameworkPropertyMetadata(typeof(IndentIcon)));

		/// <summary>
		/// Stretch.None keeps the returned IconSize square at its own size instead of stretching it
		/// to the layout slot. The Loaded handler does the parent walk, which needs the element to
		/// be placed in a tree.
		/// </summary>
		public IndentIcon()
		{
			Stretch = Stretch.None;
			Loaded += IndentIcon_Loaded;
		}

		#endregion
		#region Event Handlers

		/// <summary>
		/// Walks at most 12 steps up from the logical Parent, one step for each value 0 to 11. A
		/// QuickAccessMenuItem sets the flag and the walk keeps climbing, so the Ribbon further up
		/// can still be bound. Each return only ends the current lambda call, not the loop, so all
		/// 12 iterations always run.
		/// </summary>
		private void IndentIcon_Loaded(object? sender, RoutedEventArgs e)
		{
			try
			{
				// The walk starts from the logical parent. Each step afterwards picks a logical or
				// visual parent depending on the element's type.
				DependencyObject? p = Parent;

				bool success = false; //these icons will either be quickaccess or directly on ribbon, thats 12 steps max
				Enumerable.Range(0, 12)
				  .ToList()
				  .ForEach(x =>
				  {
					  // Example: an icon whose Parent is a QuickAccessMenuItem. Step 0 sets
					  // IsParentQuickAccess and success and climbs one level, and the following
					  // steps carry on toward the Ribbon.
					  if (p is QuickAccessMenuItem)
					  {
						  success = IsParentQuickAccess = true;
						  try
						  {
							  // Control and Grid elements climb by their logical Parent; anything
							  // else climbs by its visual parent. If that throws, the catch falls
							  // back to the visual parent.
							  if (p is Control)
								  p = (p as Control)!.Parent; 
							  else if (p is Grid)
								  p = (p as Grid)!.Parent;
							  else
								  p = VisualTreeHelper.GetParent(p);
						  } catch
						  {
							  p = VisualTreeHelper.GetParent(p);
						  }
					  }
					  else if (p is Ribbon && IsBound is false)
					  {
						  // The binding's Source is the Ribbon object itself, so later changes to
						  // ShowQuickAccessToolBarAboveRibbon flow into IsQuickAccessAbove, and
						  // the AffectsRender metadata redraws the icon. p is not advanced after
						  // binding, so the next step sees the same Ribbon with IsBound already
						  // true.
						  Binding binding = new();
						  binding.Source = p;
						  binding.Path = new PropertyPath(Ribbon.ShowQuickAccessToolBarAboveRibbonProperty);
						  SetBinding(IsQuickAccessAboveProperty, binding);
						  IsBound = true;
						  success = true;
					  }
					  else
					  {
						  // Once bound, p still points at the Ribbon, so every remaining step ends
						  // here without climbing.
						  if (IsBound)
							  return;
						  // Enumerable.Range(0, 12).Max() is 11, the final step. Reaching it with
						  // success still false resets IsParentQuickAccess. This check comes
						  // before the null check, so a walk that has already run out of parents
						  // still applies it.
						  if (x == Enumerable.Range(0, 12).Max() && !success)
							  IsParentQuickAccess = false;
						  else
						  { 
							  // A null p means the top of the tree was reached. p stays null, so
							  // each later step ends here until step 11 is handled by the check
							  // above.
							  if (p is null)
								  return;

							  try
							  {
								  if (p is Control)
									  p = (p as Control)!.Parent; 
								  else if (p is Grid)
									  p = (p as Grid)!.Parent;
								  else
									  p = VisualTreeHelper.GetParent(p);
							  } catch
							  {
								  p = VisualTreeHelper.GetParent(p);
							  }
						  }
					  }
				  });
			} catch
			{
				// An exception from any step, including the fallback GetParent inside the inner
				// catch, stops the remaining steps and clears IsParentQuickAccess. A binding
				// already set by an earlier step stays in place.
				IsParentQuickAccess = false;
			}
		}
		#endregion
		#region Overrides of Shape

		/// <summary>
		/// Builds a fresh DrawingGroup on every read, so each invalidation after a property change
		/// redraws from the current values. The visible picture travels through Fill, not through
		/// the returned geometry.
		/// </summary>
		protected override Geometry DefiningGeometry
		{
			get
			{
				DrawingGroup drawingGroup = new();

				// This transparent square covering 0 to IconSize on both axes sets the drawing's
				// bounds to the full icon square. Without it, the Uniform DrawingBrush would
				// enlarge the bars and arrow to their own tight bounds instead of keeping their
				// place in the icon.
				drawingGroup.Children.Add(new GeometryDrawing(ColorExtensions.FromHexToBrush("#00FFFFFF"), new Pen(null, 0),
				                                              new RectangleGeometry(new Rect(0,0, IconSize, IconSize)))
				);

				// The bars take QuickAccessFill only when both flags hold. For example, an icon
				// inside a QuickAccessMenuItem while the toolbar sits below the ribbon keeps
				// LineFill.
				Brush foreground = IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : LineFill;
				// A pen with no brush and zero width, so the bars are filled but never stroked.
				Pen p = new Pen(null, 0);
				List<PathFigure> pathFigures = new List<PathFigure>();
				// One closed polygon traces all the bars. It runs along the top bar, down the
				// outer edge and back along the bottom bar, then climbs the same outer edge while
				// zigzagging through the middle bars. Because that climb retraces the descent, the
				// gaps cancel out and only the bars are filled. In the 16 layout with ArrowSide 0,
				// this gives full bars at y 1–2 and 13–14 spanning x 1–15, and short bars at y 5–6
				// and 9–10 spanning x 9–15, leaving x 1–7 for the arrow.
				pathFigures.Add
				(
				 new
					 PathFigure(new Point(IconSize == 16 ? ArrowSide == 0 ? 1 : 15 : ArrowSide == 0 ? 2 : 30, IconSize == 16 ? 1 : 5),
				                                 new List<PathSegment>()
				                                 {
					                                 new PolyLineSegment
					                                 (
					                                  IconSize == 16
						                                  ? new List<Point>()
						                                    {
							                                    new Point(ArrowSide == 0 ? 15 : 1,
							                                              1),
							                                    new Point(ArrowSide == 0 ? 15 : 1,
							                                              14),
							                                    new Point(ArrowSide == 0 ? 1 : 15,
							                                              14),
							                                    new Point(ArrowSide == 0 ? 1 : 15,
							                                              13),
							                                    new Point(ArrowSide == 0 ? 15 : 1,
							                                              13),
							                                    new Point(ArrowSide == 0 ? 15 : 1,
							                                              10),
							                                    new Point(ArrowSide == 0 ? 9 : 7,
							                                              10),
							                                    new Point(ArrowSide == 0 ? 9 : 7,
							                                              9),
							                                    new Point(ArrowSide == 0 ? 15 : 1,
							                                              9),
							                                    new Point(ArrowSide == 0 ? 15 : 1,
							                                              6),
							                                    new Point(ArrowSide == 0 ? 9 : 7,
							                                              6),
							                                    new Point(ArrowSide == 0 ? 9 : 7,
							                                              5),
							                                    new Point(ArrowSide == 0 ? 15 : 1,
							                                              5),
							                                    new Point(ArrowSide == 0 ? 15 : 1,
							                                              2),
							                                    new Point(ArrowSide == 0 ? 1 : 15,
							                                              2)
						                                    }
						                                  : new List<Point>()
						                                    {
							                                    new Point(ArrowSide == 0 ? 30 : 2,
							                                              5),
							                                    new Point(ArrowSide == 0 ? 30 : 2,
							                                              26),
							                                    new Point(ArrowSide == 0 ? 2 : 30,
							                                              26),
							                                    new Point(ArrowSide == 0 ? 2 : 30,
							                                              25),
							                                    new Point(ArrowSide == 0 ? 30 : 2,
							                                              25),
							                                    new Point(ArrowSide == 0 ? 30 : 2,
							                                              21),
							                                    new Point(16,
							                                              21),
							                                    new Point(16,
							                                              20),
							                                    new Point(ArrowSide == 0 ? 30 : 2,
							                                              20),
							                                    new Point(ArrowSide == 0 ? 30 : 2,
							                                              16),
							                                    new Point(16,
							                                              16),
							                                    new Point(16,
							                                              15),
							                                    new Point(ArrowSide == 0 ? 30 : 2,
							                                              15),
							                                    new Point(ArrowSide == 0 ? 30 : 2,
							                                              11),
							                                    new Point(16,
							                                              11),
							                                    new Point(16,
							                                              10),
							                                    new Point(ArrowSide == 0 ? 30 : 2,
							                                              10),
							                                    new Point(ArrowSide == 0 ? 30 : 2,
							                                              6),
							                                    new Point(ArrowSide == 0 ? 2 : 30,
							                                              6)
						                                    },
					                                  true
					                                 )
				                                 },
				                                 true
				                                )
				);

				drawingGroup.Children.Add(new GeometryDrawing(foreground, p, new PathGeometry(pathFigures)));

				// The arrow is DodgerBlue unless both quick access flags hold. IconSize == 16 and
				// ArrowSide == 0 choose one of four closed arrows, and ArrowDirection flips the
				// tip and chevron within each. Example for the larger layout with ArrowSide 0 and
				// direction 1: the shaft runs from x 2 to 11 at y 15–16 with the tip at (13,
				// 15.5), just short of the short bars that start at x 16. Any other direction puts
				// the tip at (2, 15.5) and runs the shaft to x 13.
				drawingGroup.Children.Add(new GeometryDrawing(IsQuickAccessAbove && IsParentQuickAccess ? QuickAccessFill : Brushes.DodgerBlue, new Pen(null, 0),
				                                              new PathGeometry(new List<PathFigure>()
				                                                               {
					                                                               IconSize == 16 
						                                                               ? ArrowSide == 0
							                                                                 ? new PathFigure(new Point(ArrowDirection == 1 ? 7 : 1, 7), new List<PathSegment>()
							                                                                                                                            {
								                                                                                                                            new PolyLineSegment(new List<Point>()
								                                                                                                                                                {
									                                                                                                                                                new Point(4, 4),
									                                                                                                                                                new Point(ArrowDirection == 1 ? 3.25 : 4.75, 4.75),
									                                                                                                                                                new Point(ArrowDirection == 1 ? 5 : 3, 6.5),
									                                                                                                                                                new Point(ArrowDirection == 1 ? 1 : 7, 6.5),
									                                                                                                                                                new Point(ArrowDirection == 1 ? 1 : 7, 7.5),
									                                                                                                                                                new Point(ArrowDirection == 1 ? 5 : 3, 7.5),
									                                                                                                                                                new Point(ArrowDirection == 1 ? 3.25 : 4.75, 9.25),
									                                                                                                                                                new Point(4, 10)
								                                                                                                                                                }, true)
							                                                                                                                            }, true)
							                                                                 : new PathFigure(new Point(ArrowDirection == 1 ? 9 : 15, 7), new List<PathSegment>()
							                                                                                                                              {
								                                                                                                                              new PolyLineSegment(new List<Point>()
								                                                                                                                                                  {
									                                                                                                                                                  new Point(12, 4),
									                                                                                                                                                  new Point(ArrowDirection == 1 ? 12.75 : 11.25, 4.75),
									                                                                                                                                                  new Point(ArrowDirection == 1 ? 11 : 13, 6.5),
									                                                                                                                                                  new Point(ArrowDirection == 1 ? 15 : 9, 6.5),
									                                                                                                                                                  new Point(ArrowDirection == 1 ? 15 : 9, 7.5),
									                                                                                                                                                  new Point(ArrowDirection == 1 ? 11 : 13, 7.5),
									                                                                                                                                                  new Point(ArrowDirection == 1 ? 12.75 : 11.25, 9.25),
									                                                                                                                                                  new Point(12, 10)
								                                                                                                                                                  }, true)
							                                                                                                                              }, true)
						                                                               : ArrowSide == 0
							                                                                 ? new PathFigure(new Point(ArrowDirection == 1 ? 2 : 13, 15), new List<PathSegment>()
							                                                                                                                               {
								                                                                                                                               new PolyLineSegment(new List<Point>()
								                                                                                                                                                   {
									                                                                                                                                                   new Point(ArrowDirection == 1 ? 11 : 4,     15),
									                                                                                                                                                   new Point(ArrowDirection == 1 ? 7.25 : 7.75, 11.75),
									                                                                                                                                                   new Point(ArrowDirection == 1 ? 8 : 7,       11),
									                                                                                                                                                   new Point(ArrowDirection == 1 ? 13 : 2,      15.5),
									                                                                                                                                                   new Point(ArrowDirection == 1 ? 8 : 7,       20),
									                                                                                                                                                   new Point(ArrowDirection == 1 ? 7.25 : 7.75, 19.25),
									                                                                                                                                                   new Point(ArrowDirection == 1 ? 11 : 4,      16),
									                                                                                                                                                   new Point(ArrowDirection == 1 ? 2 : 13,      16)
								                                                                                                                                                   }, true)
							                                                                                                                               }, true)
							                                                                 : new PathFigure(new Point(ArrowDirection == 1 ? 30 : 19, 15), new List<PathSegment>()
							                                                                                                                                {
								                                                                                                                                new PolyLineSegment(new List<Point>()
								                                                                                                                                                    {
									                                                                                                                                                    new Point(ArrowDirection == 1 ? 21 : 28,     15),
									                                                                                                                                                    new Point(ArrowDirection == 1 ? 24.75 : 24.25, 11.75),
									                                                                                                                                                    new Point(ArrowDirection == 1 ? 24 : 25,       11),
									                                                                                                                                                    new Point(ArrowDirection == 1 ? 19 : 30,      15.5),
									                                                                                                                                                    new Point(ArrowDirection == 1 ? 24 : 25,       20),
									                                                                                                                                                    new Point(ArrowDirection == 1 ? 24.75 : 24.25, 19.25),
									                                                                                                                                                    new Point(ArrowDirection == 1 ? 21 : 28,      16),
									                                                                                                                                                    new Point(ArrowDirection == 1 ? 30 : 19,      16)
								                                                                                                                                                    }, true)
							                                                                                                                                }, true)
				                                                               }))
				);
				DrawingBrush drawingBrush = null;
				// On the first pass Fill is null and a new brush is made. Later passes reuse the
				// brush already in Fill and swap only its Drawing. A Fill set from outside that is
				// not an unfrozen DrawingBrush is replaced by a new brush.
				if (!(Fill is DrawingBrush) || Fill.IsFrozen) drawingBrush = new DrawingBrush() { Drawing = drawingGroup, Stretch = Stretch.Uniform };
				else
				{ drawingBrush = (DrawingBrush)GetValue(FillProperty); drawingBrush.Drawing = drawingGroup; }
				// The Shape paints its returned rectangle with this brush, which is the only route
				// by which the bars and arrow reach the screen.
				SetValue(FillProperty, drawingBrush);

				// Returns the IconSize square, which Stretch.None draws at that size. The brush
				// maps the drawing's bounds, which are the background square, onto it. For
				// example, IconSize 32 with the larger layout maps units one to one, and the bars
				// stay within x 2–30.
				return new RectangleGeometry(new Rect(0,0, IconSize, IconSize));
			}
		}

		#endregion
	}
}

/*
 * Adds three two-way bindable properties to a Xamarin.Forms Label. Each CLR property only wraps
 * GetValue and SetValue, so values from XAML, bindings or code all land in the same bindable
 * store.
 */
using Xamarin.Forms;

namespace SmartTracker.Views.Controls
{
	/// <summary>
	/// Label with adptative Font
	/// </summary>
	public class AdaptativeLabel : Label
	{
		public static readonly BindableProperty ForceRedrawProperty =
			BindableProperty.Create(nameof(ForceRedraw), typeof(bool), typeof(AdaptativeLabel),
				false, BindingMode.TwoWay);

		/// <summary>
		/// Defaults to 1f rather than 0. The registered type must stay float, because the getter
		/// casts GetValue straight to float.
		/// </summary>
		public static readonly BindableProperty CorrectionSizeProperty =
			BindableProperty.Create(nameof(CorrectionSize), typeof(float), typeof(AdaptativeLabel),
				1f, BindingMode.TwoWay);

		public static readonly BindableProperty NotResizeProperty =
			BindableProperty.Create(nameof(NotResize), typeof(bool), typeof(AdaptativeLabel),
				false, BindingMode.TwoWay);
		/// <summary>
		/// Force Redraw
		/// </summary>
		public bool ForceRedraw
		{
			get => (bool)GetValue(ForceRedrawProperty);
			set => SetValue(ForceRedrawProperty, value);
		}

		/// <summary>
		/// CorrectionSize
		/// </summary>
		public float CorrectionSize
		{
			get => (float)GetValue(CorrectionSizeProperty);
			set => SetValue(CorrectionSizeProperty, value);
		}

		public bool NotResize
		{
			get => (bool)GetValue(NotResizeProperty);
			set => SetValue(NotResizeProperty, value);
		}
	}
}

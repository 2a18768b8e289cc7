/*
 * Declares an Entry subclass with four bindable styling values: border color, border width, corner
 * radius and inner padding. They live in the bindable property system, so XAML, styles and
 * bindings can set them like any built-in property. The class only stores these values and does no
 * drawing of its own; each CLR property is a thin typed wrapper over its static field.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace garlaVia.Controls
{
    /// <summary>
    /// Asks for this type's XAML to be compiled at build time rather than parsed at run time.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class RoundedEntry : Entry
    {
        public RoundedEntry()
        {
        }
        #region
        /**
         * BindableProperties definitions
         * Including Corner Radius, Border Color and Border Width.
         */

        public static BindableProperty BorderColorProperty =
            BindableProperty.Create(
                propertyName: nameof(BorderColor),
                returnType: typeof(Color),
                declaringType: typeof(RoundedEntry),
                defaultValue: null);

        /// <summary>
        /// Both accessors go through the bindable store, so direct assignment, a style setter and a
        /// binding all share one value.
        /// </summary>
        public Color BorderColor
        {
            set { base.SetValue(BorderColorProperty, value); }
            get { return (Color)base.GetValue(BorderColorProperty); }
        }

        public static BindableProperty BorderWidthProperty =
           BindableProperty.Create(
               propertyName: nameof(BorderWidth),
               returnType: typeof(float),
               declaringType: typeof(RoundedEntry),
               defaultValue: null);

        /// <summary>
        /// The getter casts the stored object to float, so a value set through the bindable store
        /// has to be a float.
        /// </summary>
        public float BorderWidth
        {
            set { base.SetValue(BorderWidthProperty, value); }
            get { return (float)base.GetValue(BorderWidthProperty); }
        }

        public static BindableProperty BorderRadiusProperty =
            BindableProperty.Create(
                propertyName: nameof(BorderRadius),
                returnType: typeof(float),
                declaringType: typeof(RoundedEntry),
                defaultValue: null);

        public float BorderRadius
        {
            set { base.SetValue(BorderRadiusProperty, value); }
            get { return (float)base.GetValue(BorderRadiusProperty); }
        }

        public static BindableProperty InnerPaddingProperty =
            BindableProperty.Create(
                propertyName: nameof(InnerPadding),
                returnType: typeof(int),
                declaringType: typeof(RoundedEntry),
                defaultValue: null);

        public int InnerPadding
        {
            set { base.SetValue(InnerPaddingProperty, value); }
            get { return (int)base.GetValue(InnerPaddingProperty); }
        }

        #endregion
    }
}

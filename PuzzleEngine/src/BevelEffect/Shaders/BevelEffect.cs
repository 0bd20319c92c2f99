/*
 * Wraps a compiled pixel shader as an effect with two image inputs and six numeric settings. Each
 * dependency property is tied to a fixed shader slot: Input and Shape to sampler registers 0 and
 * 1, and the doubles to constant registers 0 through 5. Setting a property pushes its value to the
 * shader through the registered callback, and the constructor pushes every initial value once so
 * the shader starts with the defaults.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace BevelEffect.Shaders
{
    /// <summary>
    /// VisualPiece finds this effect in its template, assigns Shape a bitmap of the piece outline,
    /// and drives Angle.
    /// </summary>
    public class BevelEffect : ShaderEffect
    {
        /// <summary>
        /// Input is the sampler in register 0, which the effect system fills with the rendered
        /// element the effect is applied to unless a brush is set explicitly.
        /// </summary>
        public static readonly DependencyProperty InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(BevelEffect), 0);
        /// <summary>
        /// Each double property's metadata pairs a default with PixelShaderConstantCallback(n), so
        /// any change is copied to constant register n; Width starts at 70, Angle at 0, and the
        /// others at 1.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(BevelEffect), new System.Windows.PropertyMetadata(70.0, ShaderEffect.PixelShaderConstantCallback(0)));
        public static readonly DependencyProperty AmountProperty = DependencyProperty.Register("Amount", typeof(double), typeof(BevelEffect), new System.Windows.PropertyMetadata(1.0, ShaderEffect.PixelShaderConstantCallback(1)));
        public static readonly DependencyProperty Invert_redProperty = DependencyProperty.Register("Invert_red", typeof(double), typeof(BevelEffect), new System.Windows.PropertyMetadata(1.0, ShaderEffect.PixelShaderConstantCallback(2)));
        public static readonly DependencyProperty Invert_greenProperty = DependencyProperty.Register("Invert_green", typeof(double), typeof(BevelEffect), new System.Windows.PropertyMetadata(1.0, ShaderEffect.PixelShaderConstantCallback(3)));
        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(BevelEffect), new System.Windows.PropertyMetadata(0.0, ShaderEffect.PixelShaderConstantCallback(4)));
        public static readonly DependencyProperty Soft_sobelProperty = DependencyProperty.Register("Soft_sobel", typeof(double), typeof(BevelEffect), new System.Windows.PropertyMetadata(1.0, ShaderEffect.PixelShaderConstantCallback(5)));
        /// <summary>
        /// Shape is a second sampler in register 1; it has no default value and stays unset until a
        /// brush is assigned.
        /// </summary>
        public static readonly DependencyProperty ShapeProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Shape", typeof(BevelEffect), 1);

        /// <summary>
        /// Change callbacks only fire when a value changes, so the UpdateShaderValue calls below
        /// are what copy the default values into the shader registers once the shader is assigned.
        /// </summary>
        public BevelEffect()
        {
            PixelShader pixelShader = new PixelShader();
            pixelShader.UriSource = new System.Uri("/PuzzlePieces;component/Effects/Bevel.ps", System.UriKind.Relative);
            base.PixelShader = pixelShader;
            base.UpdateShaderValue(InputProperty);
            base.UpdateShaderValue(WidthProperty);
            base.UpdateShaderValue(AmountProperty);
            base.UpdateShaderValue(Invert_redProperty);
            base.UpdateShaderValue(Invert_greenProperty);
            base.UpdateShaderValue(AngleProperty);
            base.UpdateShaderValue(Soft_sobelProperty);
            base.UpdateShaderValue(ShapeProperty);
        }
        /// <summary>
        /// Typed wrappers over the dependency properties; setting them goes through SetValue, so
        /// the register callbacks run.
        /// </summary>
        public Brush Input
        {
            get
            {
                return (Brush)base.GetValue(InputProperty);
            }
            set
            {
                base.SetValue(InputProperty, value);
            }
        }
        public double Width
        {
            get
            {
                return (double)base.GetValue(WidthProperty);
            }
            set
            {
                base.SetValue(WidthProperty, value);
            }
        }
        public double Amount
        {
            get
            {
                return (double)base.GetValue(AmountProperty);
            }
            set
            {
                base.SetValue(AmountProperty, value);
            }
        }
        public double Invert_red
        {
            get
            {
                return (double)base.GetValue(Invert_redProperty);
            }
            set
            {
                base.SetValue(Invert_redProperty, value);
            }
        }
        public double Invert_green
        {
            get
            {
                return (double)base.GetValue(Invert_greenProperty);
            }
            set
            {
                base.SetValue(Invert_greenProperty, value);
            }
        }
        public double Angle
        {
            get
            {
                return (double)base.GetValue(AngleProperty);
            }
            set
            {
                base.SetValue(AngleProperty, value);
            }
        }
        public double Soft_sobel
        {
            get
            {
                return (double)base.GetValue(Soft_sobelProperty);
            }
            set
            {
                base.SetValue(Soft_sobelProperty, value);
            }
        }
        public Brush Shape
        {
            get
            {
                return (Brush)base.GetValue(ShapeProperty);
            }
            set
            {
                base.SetValue(ShapeProperty, value);
            }
        }
    }
}

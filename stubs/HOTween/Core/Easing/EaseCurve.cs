// Stands in for HOTween 1's ease equations (Holoville.HOTween.Core.Easing): the curve of each EaseType used by src/.
using System;

namespace Holoville.HOTween.Core.Easing
{
	public static class EaseCurve
	{
		const float BackOvershoot = 1.70158f;

		/// <summary>経過時間 t / 長さ d の位置での進み具合 (0 から 1、Back と Elastic は越える)</summary>
		public static float Evaluate(EaseType ease, float t, float d, float amplitude = 0f, float period = 0f)
		{
			if (d <= 0f || t >= d)
			{
				return 1f;
			}
			if (t <= 0f)
			{
				return 0f;
			}
			float x = t / d;
			switch (ease)
			{
				case EaseType.EaseInSine: return 1f - MathF.Cos(x * MathF.PI / 2f);
				case EaseType.EaseOutSine: return MathF.Sin(x * MathF.PI / 2f);
				case EaseType.EaseInOutSine: return -0.5f * (MathF.Cos(MathF.PI * x) - 1f);
				case EaseType.EaseInQuad: return In(x, 2);
				case EaseType.EaseOutQuad: return Out(x, 2);
				case EaseType.EaseInOutQuad: return InOut(x, 2);
				case EaseType.EaseInCubic: return In(x, 3);
				case EaseType.EaseOutCubic: return Out(x, 3);
				case EaseType.EaseInOutCubic: return InOut(x, 3);
				case EaseType.EaseInQuart: return In(x, 4);
				case EaseType.EaseOutQuart: return Out(x, 4);
				case EaseType.EaseInOutQuart: return InOut(x, 4);
				case EaseType.EaseInQuint: return In(x, 5);
				case EaseType.EaseOutQuint: return Out(x, 5);
				case EaseType.EaseInOutQuint: return InOut(x, 5);
				case EaseType.EaseInExpo: return MathF.Pow(2f, 10f * (x - 1f));
				case EaseType.EaseOutExpo: return 1f - MathF.Pow(2f, -10f * x);
				case EaseType.EaseInOutExpo: return x < 0.5f ? MathF.Pow(2f, 20f * x - 10f) / 2f : (2f - MathF.Pow(2f, -20f * x + 10f)) / 2f;
				case EaseType.EaseInCirc: return 1f - MathF.Sqrt(1f - x * x);
				case EaseType.EaseOutCirc: return MathF.Sqrt(1f - (x - 1f) * (x - 1f));
				case EaseType.EaseInOutCirc: return x < 0.5f ? (1f - MathF.Sqrt(1f - 4f * x * x)) / 2f : (MathF.Sqrt(1f - (2f * x - 2f) * (2f * x - 2f)) + 1f) / 2f;
				case EaseType.EaseInBack: return x * x * ((BackOvershoot + 1f) * x - BackOvershoot);
				case EaseType.EaseOutBack: x -= 1f; return x * x * ((BackOvershoot + 1f) * x + BackOvershoot) + 1f;
				case EaseType.EaseInOutBack:
				{
					float s = BackOvershoot * 1.525f;
					x *= 2f;
					if (x < 1f)
					{
						return 0.5f * (x * x * ((s + 1f) * x - s));
					}
					x -= 2f;
					return 0.5f * (x * x * ((s + 1f) * x + s) + 2f);
				}
				case EaseType.EaseInBounce: return 1f - BounceOut(1f - x);
				case EaseType.EaseOutBounce: return BounceOut(x);
				case EaseType.EaseInOutBounce: return x < 0.5f ? (1f - BounceOut(1f - 2f * x)) / 2f : (1f + BounceOut(2f * x - 1f)) / 2f;
				case EaseType.EaseInElastic: return Elastic(x - 1f, d, amplitude, period == 0f ? d * 0.3f : period, -1f);
				case EaseType.EaseOutElastic: return Elastic(x, d, amplitude, period == 0f ? d * 0.3f : period, 1f);
				case EaseType.EaseInOutElastic:
				{
					float p = period == 0f ? d * 0.45f : period;
					x = x * 2f - 1f;
					return x < 0f ? 0.5f * Elastic(x, d, amplitude, p, -1f) : 0.5f * Elastic(x, d, amplitude, p, 1f) + 0.5f;
				}
				default: return x;
			}
		}

		static float In(float x, int pow)
		{
			return MathF.Pow(x, pow);
		}

		static float Out(float x, int pow)
		{
			return 1f - MathF.Pow(1f - x, pow);
		}

		static float InOut(float x, int pow)
		{
			return x < 0.5f ? MathF.Pow(2f, pow - 1) * MathF.Pow(x, pow) : 1f - MathF.Pow(2f - 2f * x, pow) / 2f;
		}

		static float BounceOut(float x)
		{
			if (x < 1f / 2.75f)
			{
				return 7.5625f * x * x;
			}
			if (x < 2f / 2.75f)
			{
				x -= 1.5f / 2.75f;
				return 7.5625f * x * x + 0.75f;
			}
			if (x < 2.5f / 2.75f)
			{
				x -= 2.25f / 2.75f;
				return 7.5625f * x * x + 0.9375f;
			}
			x -= 2.625f / 2.75f;
			return 7.5625f * x * x + 0.984375f;
		}

		/// <summary>Penner の Elastic: sign -1 は In (x は 1 を引いた値)、1 は Out。振幅が 1 未満なら 1 として扱う</summary>
		static float Elastic(float x, float d, float amplitude, float period, float sign)
		{
			float a = amplitude;
			float s;
			if (a < 1f)
			{
				a = 1f;
				s = period / 4f;
			}
			else
			{
				s = period / (2f * MathF.PI) * MathF.Asin(1f / a);
			}
			float wave = a * MathF.Pow(2f, sign * -10f * x) * MathF.Sin((x * d - s) * 2f * MathF.PI / period);
			return sign < 0f ? -wave : wave + 1f;
		}
	}
}

// Stands in for HOTween 1's property plug-ins: reads and writes one named property or field of a tween target by reflection.
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Core
{
	internal class TweenProperty
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		readonly string _name;
		readonly object _value;
		readonly bool _isRelative;
		internal readonly EaseType? easeType;
		/// <summary>動かす成分 (-1 は全体)</summary>
		readonly int _axis;
		PropertyInfo _property;
		FieldInfo _field;
		Type _type;
		float[] _start;
		float[] _end;
		string _startText;
		string _endText;

		internal TweenProperty(string name, object value, bool isRelative, EaseType? easeType, int axis)
		{
			_name = name;
			_value = value;
			_isRelative = isRelative;
			this.easeType = easeType;
			_axis = axis;
		}

		/// <summary>開始値と終了値を決める (isFrom なら入れ替える)</summary>
		internal void Startup(object target, bool isFrom)
		{
			for (Type t = target.GetType(); t != null && _type == null; t = t.BaseType)
			{
				_property = t.GetProperty(_name, Flags);
				_field = _property == null ? t.GetField(_name, Flags) : null;
				_type = _property?.PropertyType ?? _field?.FieldType;
			}
			if (_type == null)
			{
				Debug.LogWarning("HOTween: " + target.GetType().Name + " has no property or field named " + _name);
				return;
			}
			object current = Get(target);
			if (_type == typeof(string))
			{
				_startText = (string)current ?? "";
				_endText = _isRelative ? _startText + _value : _value.ToString();
			}
			else
			{
				_start = ToComponents(current);
				float[] value = ToComponents(_value);
				if (_start == null || value == null)
				{
					Debug.LogWarning("HOTween: cannot tween " + _name + " of type " + _type.Name + " to " + _value);
					_type = null;
					return;
				}
				_end = (float[])_start.Clone();
				for (int i = 0; i < _end.Length; i++)
				{
					if (_axis >= 0 && i != _axis)
					{
						continue;
					}
					float v = _axis >= 0 ? value[0] : i < value.Length ? value[i] : 0f;
					// 回転は近い向きへ回す
					_end[i] = _isRelative ? _start[i] + v : _type == typeof(Quaternion) ? _start[i] + Mathf.DeltaAngle(_start[i], v) : v;
				}
			}
			if (isFrom)
			{
				(_start, _end) = (_end, _start);
				(_startText, _endText) = (_endText, _startText);
			}
		}

		/// <summary>進み具合 f (0 で開始値、1 で終了値) の値を書く</summary>
		internal void Apply(object target, float f)
		{
			if (_type == null)
			{
				return;
			}
			if (_type == typeof(string))
			{
				int n = (int)Math.Round(Math.Clamp(f, 0f, 1f) * _endText.Length);
				Set(target, _endText.Substring(0, n) + (_startText.Length > n ? _startText.Substring(n) : ""));
				return;
			}
			float[] c = _axis >= 0 ? ToComponents(Get(target)) : new float[_start.Length];
			for (int i = 0; i < c.Length; i++)
			{
				if (_axis < 0 || i == _axis)
				{
					c[i] = _start[i] + (_end[i] - _start[i]) * f;
				}
			}
			Set(target, FromComponents(c));
		}

		object Get(object target)
		{
			return _property != null ? _property.GetValue(target) : _field.GetValue(target);
		}

		void Set(object target, object value)
		{
			if (_property != null)
			{
				_property.SetValue(target, value);
			}
			else
			{
				_field.SetValue(target, value);
			}
		}

		/// <summary>値を成分の並びにする (Quaternion はオイラー角)</summary>
		static float[] ToComponents(object value)
		{
			// Only float, int, Vector2, Vector3, Color and Quaternion values give components; any
			// other type, such as Vector4, Rect or Color32, yields null and Startup skips the
			// property with a warning, whereas HOTween has plug-ins that tween those types.
			switch (value)
			{
				case float f: return new[] { f };
				case int i: return new[] { (float)i };
				case Vector2 v: return new[] { v.x, v.y };
				case Vector3 v: return new[] { v.x, v.y, v.z };
				case Color c: return new[] { c.r, c.g, c.b, c.a };
				case Quaternion q: return ToComponents(q.eulerAngles);
				default: return null;
			}
		}

		object FromComponents(float[] c)
		{
			if (_type == typeof(float)) return c[0];
			if (_type == typeof(int)) return (int)Math.Round(c[0]);
			if (_type == typeof(Vector2)) return new Vector2(c[0], c[1]);
			if (_type == typeof(Vector3)) return new Vector3(c[0], c[1], c[2]);
			if (_type == typeof(Color)) return new Color(c[0], c[1], c[2], c[3]);
			return Quaternion.Euler(c[0], c[1], c[2]);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using NCalc;
using NCalc.Exceptions;
using UnityEngine;

namespace CoreSystem
{
	/// <summary>
	/// Base of the script/event classes. An event text is an NCalc expression; a function in it
	/// calls this object's public method of that name (case-sensitive) with the evaluated
	/// arguments, e.g. "SetOver('next')" or "OnNodePreEvent()". Parameters come from
	/// ParameterSetter and changed ones go back through ParameterGetter.
	/// </summary>
	public class EventClassBase
	{
		public enum EventType
		{
			Init,
			Tag,
			Scene,
			Pre,
			Post,
			End,
			Load,
			Select,
		}

		public EventClassBase()
		{
		}

		/// <summary>
		/// Runs the event `name`; derived classes first take their context from arg. Returns the
		/// expression's value, or null when this object has no such function.
		/// </summary>
		public virtual object callFunction(string name, params object[] arg)
		{
			return ExecNcalc(name);
		}

		public virtual void ParameterSetter(Dictionary<string, object> pam)
		{
		}

		public virtual void ParameterGetter(string name, object value)
		{
		}

		/// <summary>
		/// Evaluates the expression. A function this object does not have, or an expression that
		/// fails, gives null.
		/// </summary>
		public object ExecNcalc(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			var pam = new Dictionary<string, object>();
			ParameterSetter(pam);
			var before = new Dictionary<string, object>(pam);

			var e = new Expression(name);
			foreach (var item in pam)
			{
				e.Parameters[item.Key] = item.Value;
			}
			e.EvaluateFunction += (fn, args) =>
			{
				MethodInfo m = FindMethod(fn, args.Parameters.Count);
				if (m == null)
				{
					return;
				}
				ParameterInfo[] ps = m.GetParameters();
				object[] values = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
				{
					values[i] = (i < args.Parameters.Count) ? ConvertArg(args.Parameters.Evaluate(i), ps[i].ParameterType) : ps[i].DefaultValue;
				}
				try
				{
					args.Result = m.Invoke(m.IsStatic ? null : this, values);
				}
				catch (TargetInvocationException ex)
				{
					throw ex.InnerException;
				}
			};

			object result = null;
			try
			{
				result = e.Evaluate();
			}
			catch (NCalcFunctionNotFoundException)
			{
				return null;
			}
			catch (Exception ex)
			{
				Debug.LogError("ExecNcalc(" + name + ") " + ex.Message);
				return null;
			}

			foreach (var item in e.Parameters)
			{
				object old;
				if (!before.TryGetValue(item.Key, out old) || !Equals(old, item.Value))
				{
					ParameterGetter(item.Key, item.Value);
				}
			}
			return result;
		}

		/// <summary>
		/// Public method of this object with the name that takes count arguments (optional
		/// parameters may be left out).
		/// </summary>
		private MethodInfo FindMethod(string fn, int count)
		{
			MethodInfo best = null;
			foreach (MethodInfo m in GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
			{
				if (m.Name != fn || m.IsGenericMethodDefinition)
				{
					continue;
				}
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == count)
				{
					return m;
				}
				if (ps.Length > count && ps[count].IsOptional && best == null)
				{
					best = m;
				}
			}
			return best;
		}

		private static object ConvertArg(object v, Type t)
		{
			if (v == null)
			{
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			}
			if (t.IsInstanceOfType(v))
			{
				return v;
			}
			if (t.IsEnum)
			{
				return (v is string) ? Enum.Parse(t, (string)v) : Enum.ToObject(t, Convert.ToInt64(v, CultureInfo.InvariantCulture));
			}
			if (t == typeof(string))
			{
				return Convert.ToString(v, CultureInfo.InvariantCulture);
			}
			return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
		}
	}
}

// Stand-in for the runtime's macro compiler (assembly VulcanMacroCompiler): calls of functions by name.
// A name is looked up, when the call first runs, among the public static methods of the classes named
// Functions: first in the calling module's assembly, then in the runtime (VulcanRTFuncs.Functions),
// then in every other loaded assembly (e.g. the report functions). Among the overloads the one whose
// parameter types fit the argument values best is called; arguments are converted by __Usual's own
// conversion operators.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Vulcan.Runtime;

namespace Vulcan.Macro
{
	internal sealed class FunctionCall
	{
		readonly string name;
		readonly Module module;
		MethodInfo[] methods;
		ParameterInfo[][] parameters;

		public FunctionCall(string name, Module module)
		{
			this.name = name;
			this.module = module;
		}

		public __Usual Invoke(__Usual[] vals)
		{
			if (methods == null)
			{
				MethodInfo[] found = Find(name, module);
				if (found == null)
					throw Error.VOError((uint)GenCodes.EG_NOFUNC, name, name, 0u, new __Array(vals));
				parameters = Array.ConvertAll(found, m => m.GetParameters());
				methods = found;
			}
			int best = -1, bestScore = -1;
			for (int i = 0; i < methods.Length; i++)
			{
				int s = Score(parameters[i], vals);
				if (s > bestScore) { best = i; bestScore = s; }
			}
			if (best < 0)
				throw Error.VOError((uint)GenCodes.EG_ARG, name, name, 0u, new __Array(vals));
			object[] args = Arguments(parameters[best], vals);
			object ret;
			try
			{
				ret = methods[best].Invoke(null, args);
			}
			catch (TargetInvocationException ex) when (ex.InnerException != null)
			{
				ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
				throw;
			}
			if (methods[best].ReturnType == typeof(void)) return __Usual._NIL;
			return ret is __Usual u ? u : __Usual.op_Implicit(ret);
		}

		static bool IsParams(ParameterInfo[] ps)
		{
			return ps.Length > 0 && ps[ps.Length - 1].IsDefined(typeof(ParamArrayAttribute), false);
		}

		// How well the values fit the parameters: -1 if they don't, higher is better.
		static int Score(ParameterInfo[] ps, __Usual[] vals)
		{
			bool isParams = IsParams(ps);
			int fixedCount = isParams ? ps.Length - 1 : ps.Length;
			if (!isParams && vals.Length > ps.Length) return -1;
			int total = isParams ? 0 : 1;
			for (int i = 0; i < fixedCount; i++)
			{
				Type t = Plain(ps[i].ParameterType);
				int s;
				if (i < vals.Length) s = Fit(t, vals[i]);
				else s = ps[i].IsOptional || t == typeof(__Usual) ? 0 : -1;
				if (s < 0) return -1;
				total += s;
			}
			if (isParams)
			{
				Type et = ps[ps.Length - 1].ParameterType.GetElementType();
				for (int i = fixedCount; i < vals.Length; i++)
				{
					int s = Fit(et, vals[i]);
					if (s < 0) return -1;
					total += s;
				}
			}
			return total;
		}

		static Type Plain(Type t) { return t.IsByRef ? t.GetElementType() : t; }

		static readonly Type[] Numeric =
		{
			typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(short), typeof(ushort), typeof(byte),
			typeof(sbyte), typeof(double), typeof(float), typeof(decimal), typeof(__VOFloat)
		};

		static int Fit(Type t, __Usual u)
		{
			if (t == typeof(__Usual)) return 3;
			if (t.IsPointer || t == typeof(IntPtr) && !VulcanRTFuncs.Functions.IsPtr(u)) return -1;
			object o = __Usual.ToObject(u);
			if (t == typeof(object)) return 1;
			if (o == null) return t.IsValueType ? -1 : 1;
			if (t.IsInstanceOfType(o)) return 4;
			if (Array.IndexOf(Numeric, o.GetType()) >= 0 && (Array.IndexOf(Numeric, t) >= 0 || t.IsEnum)) return 2;
			if (o is __VODate && t == typeof(DateTime)) return 2;
			if (o is string && t == typeof(__Symbol) || o is __Symbol && t == typeof(string)) return 1;
			if (o is string && t == typeof(__Psz)) return 0;
			return -1;
		}

		static object[] Arguments(ParameterInfo[] ps, __Usual[] vals)
		{
			bool isParams = IsParams(ps);
			int fixedCount = isParams ? ps.Length - 1 : ps.Length;
			var args = new object[ps.Length];
			for (int i = 0; i < fixedCount; i++)
			{
				if (i < vals.Length) args[i] = Convert(vals[i], Plain(ps[i].ParameterType));
				else if (ps[i].IsOptional) args[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : Type.Missing;
				else args[i] = __Usual._NIL;
			}
			if (isParams)
			{
				Type et = ps[ps.Length - 1].ParameterType.GetElementType();
				var rest = Array.CreateInstance(et, Math.Max(0, vals.Length - fixedCount));
				for (int i = fixedCount; i < vals.Length; i++) rest.SetValue(Convert(vals[i], et), i - fixedCount);
				args[ps.Length - 1] = rest;
			}
			return args;
		}

		static readonly Dictionary<Type, MethodInfo> Conversions = new Dictionary<Type, MethodInfo>();

		// __Usual to a parameter type, through __Usual's own conversion operators.
		internal static object Convert(__Usual u, Type t)
		{
			if (t == typeof(__Usual)) return u;
			if (t == typeof(object)) return __Usual.ToObject(u);
			if (t.IsEnum) return Enum.ToObject(t, Convert(u, Enum.GetUnderlyingType(t)));
			MethodInfo op;
			lock (Conversions)
			{
				if (!Conversions.TryGetValue(t, out op))
				{
					op = typeof(__Usual).GetMethods(BindingFlags.Public | BindingFlags.Static)
						.FirstOrDefault(m => (m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == t
							&& m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(__Usual));
					Conversions[t] = op;
				}
			}
			if (op != null) return op.Invoke(null, new object[] { u });
			object o = __Usual.ToObject(u);
			if (o == null || t.IsInstanceOfType(o)) return o;
			return System.Convert.ChangeType(o, t);
		}

		// ---- lookup of the functions by name

		static readonly Dictionary<Assembly, Dictionary<string, List<MethodInfo>>> Index =
			new Dictionary<Assembly, Dictionary<string, List<MethodInfo>>>();

		static MethodInfo[] Find(string name, Module module)
		{
			var order = new List<Assembly>();
			if (module != null) order.Add(module.Assembly);
			order.Add(typeof(VulcanRTFuncs.Functions).Assembly);
			order.AddRange(AppDomain.CurrentDomain.GetAssemblies());
			foreach (Assembly a in order.Distinct())
			{
				if (Functions(a).TryGetValue(name, out List<MethodInfo> list)) return list.ToArray();
			}
			return null;
		}

		static Dictionary<string, List<MethodInfo>> Functions(Assembly a)
		{
			lock (Index)
			{
				if (Index.TryGetValue(a, out var byName)) return byName;
				byName = new Dictionary<string, List<MethodInfo>>(StringComparer.OrdinalIgnoreCase);
				Type[] types;
				try { types = a.IsDynamic ? new Type[0] : a.GetTypes(); }
				catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
				foreach (Type t in types.Where(t => t.Name == "Functions" && t.IsPublic))
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
					{
						var obsolete = (ObsoleteAttribute)Attribute.GetCustomAttribute(m, typeof(ObsoleteAttribute));
						if (m.IsGenericMethodDefinition || m.IsSpecialName || obsolete != null && obsolete.IsError) continue;
						if (!byName.TryGetValue(m.Name, out var list)) byName[m.Name] = list = new List<MethodInfo>();
						list.Add(m);
					}
				}
				Index[a] = byName;
				return byName;
			}
		}
	}
}
